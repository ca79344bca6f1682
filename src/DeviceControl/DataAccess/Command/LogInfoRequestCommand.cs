/*
 * Log request for one main unit; only m_unit_id is validated, and log_type defaults to 0.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class LogInfoRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? m_unit_id { get; set; }
		public int log_type { get; set; }
	}
}
