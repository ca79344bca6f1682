/*
 * Update request for one main unit. unit_type and m_unit_id are required, and every other field is
 * optional and unvalidated: the image as a string or as bytes, old and new passwords, and antenna
 * and mic DTO arrays.
 */
using DeviceControl.Common.Validate;
using DeviceControl.DataAccess.Dto;

namespace DeviceControl.DataAccess.Command {
	class MainUnitInfoUpdateRequestCommand : CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public int? unit_type { get; set; }

		[ValidateAttribute.NotBlank("eID_0000")]
		public int? m_unit_id { get; set; }
        public string unit_name { get; set; }
        public string image_data { get; set; }

        // 2014/03/18 Ver.1.1.0 webサーバ形態とアプリ形態の機材情報取得部を共通化 Start
        public byte[] image_binary {get;set;}
        public string old_password { get; set; }
        public string new_password { get; set; }
        // 2014/03/18 Ver.1.1.0 webサーバ形態とアプリ形態の機材情報取得部を共通化 End

        public int? stby_time { get; set; }

        public AntennaInfoDto[] antenna_unit_data { get; set; }

		public MicInfoDto[] mic_data { get; set; }

        /// <summary>
        /// This is a nullable int here, while UnitInfoDto holds the same name as a bool.
        /// </summary>
        public int? isSecurityEnhanceMode { get; set; }             // セキュリティ設定/Security Settings
    }
}
