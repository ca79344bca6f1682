/*
 * Holds a log id and count with the raw log parameter bytes, unparsed.
 */
using System.Data.Common;

namespace DeviceControl.DataAccess.Dto
{
    class LogInfoDto : BaseDto
    {
        //ログID
        public int log_id { get; set; }

        //ログ件数
        public int log_count { get; set; }

        //ログパラメータ
        public byte[] log_parameter { get; set; }
    }
}
