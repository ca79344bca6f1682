/*
 * Request to begin a walk test, naming the object by category and number and the unit by id; all
 * three are nullable and marked NotBlank.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class WalkTestBeginCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? object_category { get; set; }

		[ValidateAttribute.NotBlank("eID_0000")]
		public int? object_no { get; set; }

		[ValidateAttribute.NotBlank("eID_0000")]
		public int? m_unit_id { get; set; }
	}
}
