/*
 * Holds a unit's id and name together with its battery and error status codes; every value is set
 * by callers.
 */
using System.Data.Common;

namespace DeviceControl.DataAccess.Dto
{
    class ErrorNotifyDto : BaseDto
    {
        //本機ID
        public int m_unit_id { get; set; }

        //本機名称
        public string unit_name { get; set; }

        //電池残量状態
        public int battery_status { get; set; }

        //エラー状態
        public int error_status { get; set; }
    }
}
