/*
 * Request to register a mic on a channel of one main unit. The unit ID and channel_no are
 * required; flag is optional.
 */
using DeviceControl.Common.Validate;

namespace DeviceControl.DataAccess.Command {
	class MicRegisterRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? m_unit_id { get; set; }
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? channel_no { get; set; }
        public int? flag { get; set; }                              // 要求項目番号 16.マイク画面個別操作対応 20120213
	}
}
