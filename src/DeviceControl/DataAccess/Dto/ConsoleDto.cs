/*
 * Pairs a unit id with a response text and has no behaviour of its own.
 */
using System.Data.Common;
using System.Web.Script.Serialization;

namespace DeviceControl.DataAccess.Dto
{
    class ConsoleDto : BaseDto
    {
        public int m_unit_id { get; set; }
        public string response_info { get; set; }
    }
}
