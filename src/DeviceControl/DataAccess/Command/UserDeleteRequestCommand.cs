/*
 * Request to delete the user given by m_user_id, with no validation.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class UserDeleteRequestCommand : CommandBase {
		public int m_user_id { get; set; }
	}
}
