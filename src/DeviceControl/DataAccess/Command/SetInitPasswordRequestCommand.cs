/*
 * Request to set one main unit's initial password; both fields must not be blank.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class SetInitPasswordRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? m_unit_id { get; set; }

		[ValidateAttribute.NotBlank("eID_0002")]
		public string password { get; set; }
	}
}
