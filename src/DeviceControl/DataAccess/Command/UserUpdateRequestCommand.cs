/*
 * The user add request plus the user id, marked NotBlank.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class UserUpdateRequestCommand : UserAddRequestCommand {
		[ValidateAttribute.NotBlank("eID_0002")]
		public int m_user_id { get; set; }
	}
}
