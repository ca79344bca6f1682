using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class UnitUpdateRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? m_unit_id { get; set; }
		[ValidateAttribute.StringRegex("eID_0005", "^(((25[0-5]|2[0-4]\\d|1\\d{2}|[1-9]\\d|[0-9])\\.){3}(25[0-5]|2[0-4]\\d|1\\d{2}|[1-9]\\d|[0-9]))$")]
        public string ip_address { get; set; }
		public string password { get; set; }
		[ValidateAttribute.NumberRange("eID_0008", 0, 65535)]
        public int port { get; set; }
		[ValidateAttribute.NumberRange("eID_0008", 0, 3)]
        public int exit_unit_count { get; set; }
    }
}
