/*
 * Result of a successful login: UserDao.getLoginInfo fills role, user id and login id through the
 * constructor. The remaining properties stay 0 or null until callers set them.
 */
using System.Data.Common;
using System.Web.Script.Serialization;

namespace DeviceControl.DataAccess.Dto
{
    class LoginDto : BaseDto
    {
        /// <summary>
        /// 権限IDのパラメータ
        /// </summary>
        public LoginDto(int role, int m_user_id, string login_id)
        {
            this.role = role;
            this.m_user_id = m_user_id;
            this.login_id = login_id;
        }

        public int role { get; set; }
        public int conn_mode { get; set; }
        public int m_user_id { get; set; }
        public string login_id { get; set; }
        public int jump_page { get; set; }
        public int init_user_password { get; set; }
        public string self_ip { get; set; }
    }
}
