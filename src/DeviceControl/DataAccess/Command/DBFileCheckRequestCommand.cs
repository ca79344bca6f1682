/*
 * Request carrying a file path to check; the path must not be blank.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class DBFileCheckRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public string file_path { get; set; }
	}
}
