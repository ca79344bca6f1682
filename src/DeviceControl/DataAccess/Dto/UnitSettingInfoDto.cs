/*
 * Editable settings of one unit, built from explicit values or from a DbDataReader row. The
 * parameterless constructor is private, so one of these two filling constructors must be used.
 */
using System;
using System.Data.Common;
using DeviceControl.Common;

namespace DeviceControl.DataAccess.Dto {
	class UnitSettingInfoDto : BaseDto
	{
        private UnitSettingInfoDto() { }

        /// <summary>
        /// Stores every argument as given, password included, with no encryption or decryption
        /// step.
        /// </summary>
        public UnitSettingInfoDto(int? m_unit_id, string unit_name, string password, string ip_address, string subnet_mask, string default_gateway, int port, int exit_unit_count) {
            this.m_unit_id = m_unit_id;
            this.unit_name = unit_name;
            this.password = password;
            this.ip_address = ip_address;
            this.subnet_mask = subnet_mask;
            this.default_gateway = default_gateway;
            this.port = port;
            this.exit_unit_count = exit_unit_count;
        }
        public UnitSettingInfoDto(DbDataReader dataReader) {
            m_unit_id = Convert.ToInt32(dataReader["m_unit_id"]);
            unit_name = dataReader["unit_name"].ToString();
            password = dataReader["password"].ToString();
            // Runs after the raw read and overwrites the column text with the result of
            // SecurityUtil.PWDecryptByAES. The explicit constructor has no such step.
            password = SecurityUtil.PWDecryptByAES(password, "<SECRET_KEY>", "<PASSWORD_HASH>");	// 画面表示時には復号化成功
            ip_address = dataReader["ip_address"].ToString();
            subnet_mask = dataReader["subnet_mask"].ToString();
            default_gateway = dataReader["default_gateway"].ToString();
            // Convert.ToInt32 throws on a DBNull port or exit_unit_count, so both columns need
            // values.
            port = Convert.ToInt32(dataReader["port"]);
            exit_unit_count = Convert.ToInt32(dataReader["exit_unit_count"]);
        }

        public int? m_unit_id { get; set; }
        public string unit_name { get; set; }
        public string password { get; set; }
        public string ip_address { get; set; }
        public string subnet_mask { get; set; }
        public string default_gateway { get; set; }
        public int port { get; set; }
        /// <summary>
        /// Nullable, though both public constructors assign it an int.
        /// </summary>
        public int? exit_unit_count { get; set; }
    }
}
