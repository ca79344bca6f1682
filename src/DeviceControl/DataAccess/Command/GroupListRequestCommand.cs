/*
 * Paged group list request; page and data_num are required, while query may be null.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class GroupListRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0002")]
		public int? page { get; set; }
		public string query { get; set; }
		[ValidateAttribute.NotBlank("eID_0002")]
		public int? data_num { get; set; }
	}
}
