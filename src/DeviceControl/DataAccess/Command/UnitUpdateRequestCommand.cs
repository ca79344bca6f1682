/*
 * The unit add request plus a nullable unit id marked NotBlank.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class UnitUpdateRequestCommand : UnitAddRequestCommand {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? m_unit_id { get; set; }
	}
}
