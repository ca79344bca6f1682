/*
 * User row with an ID, login name, password and authority ID, built from values or from a
 * DbDataReader row.
 */
using System;
using System.Data.Common;

namespace DeviceControl.DataAccess.Dto {
	class UserSettingInfoDto : BaseDto
	{
        private UserSettingInfoDto() { }

        public UserSettingInfoDto(int m_user_id, string login_id, string login_password, string m_user_authority_id) {
            this.m_user_id = m_user_id;
            this.login_id = login_id;
            this.login_password = login_password;
            this.m_user_authority_id = m_user_authority_id;
        }
        public UserSettingInfoDto(DbDataReader dataReader) {
            // Convert.ToInt32 throws if the m_user_id column is DBNull.
            m_user_id = Convert.ToInt32(dataReader["m_user_id"]);
            login_id = dataReader["login_id"].ToString();
            // Copied as stored, with no decryption step, unlike the unit password in
            // UnitSettingInfoDto.
            login_password = dataReader["login_password"].ToString();
            m_user_authority_id = dataReader["m_user_authority_id"].ToString();
        }

        public int m_user_id { get; set; }
        public string login_id { get; set; }
        public string login_password { get; set; }
        public string m_user_authority_id { get; set; }
    }
}
