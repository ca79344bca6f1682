/*
 * Group row holding an ID and a name, built either from explicit values or from the current row of
 * a DbDataReader.
 */
using System;
using System.Data.Common;

namespace DeviceControl.DataAccess.Dto {
	class GroupInfoDto : BaseDto
	{
        /// <summary>
        /// The parameterless constructor is private, so callers must use one of the two filling
        /// constructors.
        /// </summary>
        private GroupInfoDto(){}

        public GroupInfoDto(int m_group_id, string group_name) {
            this.m_group_id = m_group_id;
            this.group_name = group_name;
        }
        /// <summary>
        /// Reads the m_group_id and group_name columns; Convert.ToInt32 throws on a DBNull id.
        /// </summary>
        public GroupInfoDto(DbDataReader dataReader) {
            this.m_group_id = Convert.ToInt32(dataReader["m_group_id"]);
            this.group_name = dataReader["group_name"].ToString();
        }

        public int m_group_id { get; set; }
        public string group_name { get; set; }
    }
}
