/*
 * Carries one data array for target, deviceNo and vupTarget. dataLen is a separate field and is
 * not derived from the array.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class VersionVupDataCommand : CommandBase {
		public int target { get; set; }
		public int deviceNo { get; set; }
		public int vupTarget { get; set; }
		public byte[] data { get; set; }
        public int dataLen { get; set; }
    }
}
