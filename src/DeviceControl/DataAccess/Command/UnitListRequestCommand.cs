/*
 * Paged unit list request; page and data_num are required, and query is optional.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class UnitListRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? page { get; set; }
		public string query { get; set; }
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? data_num { get; set; }
	}
}
