/*
 * Command carrying the target, deviceNo and vupTarget integers, none of them validated.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class VersionVupCommand : CommandBase {
		public int target { get; set; }
		public int deviceNo { get; set; }
		public int vupTarget { get; set; }
	}
}
