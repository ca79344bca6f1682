using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class UserUpdateRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0002")]
		public int m_user_id { get; set; }

		[ValidateAttribute.NotBlank("eID_0002")]
        [ValidateAttribute.StringLength("eID_0003", 1, 30)]
		[ValidateAttribute.StringRegex("eID_0005", "^([^<>'\"])+$")]
        public string login_id { get; set; }

		[ValidateAttribute.NotBlank("eID_0002")]
		public string login_password { get; set; }
		[ValidateAttribute.NotBlank("eID_0002")]
		public string m_user_authority_id { get; set; }
		public int[] m_unit_id_list { get; set; }
	}
}
