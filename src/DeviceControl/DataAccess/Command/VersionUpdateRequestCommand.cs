/*
 * Request to update versions on one unit: the unit id, object and version categories, the target
 * object numbers, and the file content, with NotBlank on three of them.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class VersionUpdateRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int m_unit_id { get; set; }
		public int object_category { get; set; }
		public int version_category { get; set; }
		[ValidateAttribute.NotBlank("eID_0000")]
		public int[] object_list { get; set; }

		// ファームウェアファイル（Base64）
		[ValidateAttribute.NotBlank("eID_0002")]
		public string file_content { get; set; }
	}
}
