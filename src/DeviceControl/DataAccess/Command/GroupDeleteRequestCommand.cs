/*
 * Request to delete the group given by m_group_id.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class GroupDeleteRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0002")]
		public int m_group_id { get; set; }
	}
}
