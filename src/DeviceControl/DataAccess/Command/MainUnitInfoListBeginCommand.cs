/*
 * Paged begin command for unit information; category, page and data_num must each be non-blank.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class MainUnitInfoListBeginCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? category { get; set; }

		[ValidateAttribute.NotBlank("eID_0000")]
		public int? page { get; set; }

		[ValidateAttribute.NotBlank("eID_0000")]
		public int? data_num { get; set; }
	}
}
