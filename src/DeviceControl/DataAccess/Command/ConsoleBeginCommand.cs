/*
 * Begin command carrying a console string for one main unit.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class ConsoleBeginCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? m_unit_id { get; set; }

		/// <summary>
		/// command_str is required, must be 1–78 characters long, and every character must lie in
		/// U+0000–U+00FF.
		/// </summary>
		[ValidateAttribute.NotBlank("eID_0002")]
        [ValidateAttribute.StringLength("eID_0003", 1, 78)]
		[ValidateAttribute.StringRegex("eID_0005", "^[\x00-\xff]+$")]
        public string command_str { get; set; }
	}
}
