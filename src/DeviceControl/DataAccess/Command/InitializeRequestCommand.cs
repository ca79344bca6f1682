/*
 * Initialize request for one main unit; both the unit ID and init_category must not be blank.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class InitializeRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? m_unit_id { get; set; }

		[ValidateAttribute.NotBlank("eID_0000")]
		public int? init_category { get; set; }
	}
}
