/*
 * Request to rename a group and replace its unit ID list.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class GroupUpdateRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0002")]
		public int m_group_id { get; set; }
		/// <summary>
		/// The new name must be 1–30 characters, with none of &lt; &gt; ' or "; the unit list is
		/// not validated.
		/// </summary>
		[ValidateAttribute.NotBlank("eID_0002")]
        [ValidateAttribute.StringLength("eID_0003", 1, 30)]
		[ValidateAttribute.StringRegex("eID_0005", "^([^<>'\"])+$")]
		public string group_name { get; set; }

		public int[] m_unit_id_list { get; set; }
	}
}
