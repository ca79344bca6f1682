/*
 * Row holding a unit ID, name and address, built from values or from the current DbDataReader row.
 * The parameterless constructor is private, so every instance is filled.
 */
using System;
using System.Data.Common;

namespace DeviceControl.DataAccess.Dto {
	class UnitSelectDto : BaseDto
	{
        private UnitSelectDto() { }

        public UnitSelectDto(int m_unit_id, string unit_name, string ip_address) {
            this.m_unit_id = m_unit_id;
            this.unit_name = unit_name;
            this.ip_address = ip_address;
        }
        /// <summary>
        /// Reads the m_unit_id, unit_name and ip_address columns; Convert.ToInt32 throws on a
        /// DBNull id.
        /// </summary>
        public UnitSelectDto(DbDataReader dataReader) {
            m_unit_id = Convert.ToInt32(dataReader["m_unit_id"]);
            unit_name = dataReader["unit_name"].ToString();
            ip_address = dataReader["ip_address"].ToString();
        }

        public int m_unit_id { get; set; }
        public string unit_name { get; set; }
        public string ip_address { get; set; }
    }
}
