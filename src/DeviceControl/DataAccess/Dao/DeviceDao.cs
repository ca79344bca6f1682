/*
 * Loads units from the database and expands each one into a UnitExtInfoDto with its group and user
 * links, its microphones per channel and its antennas. Both public methods run a unit query and
 * pass the open reader to getDeviceDto. For each unit row, getDeviceDto issues four more queries
 * on the same connection and closes each of those readers itself. The callers close the unit
 * reader afterwards. Nothing is written back.
 */
using DeviceControl.DataAccess.Dto;

namespace DeviceControl.DataAccess.Dao
{
    using System;
    using System.Collections.Generic;

    class DeviceDao : BaseDao
    {

        public DeviceDao(IDbConnection conn)
            : base(conn)
        { }

        /// <summary>
        /// A positive m_user_id limits the result to units matched to that user. The default -1,
        /// zero or any negative value returns all units. Both cases are ordered by m_unit_id.
        /// </summary>
        public List<DeviceDto> getUnitInfoList(int m_user_id = -1)
        {
            List<DeviceDto> rst = new List<DeviceDto>();

            String sql;

            System.Data.Common.DbDataReader m_unit_values = null;
            if (m_user_id > 0)
            {
                sql =
                    "select u.* from m_unit u, m_user_unit_matching uum "
                    + "where u.m_unit_id = uum.m_unit_id and uum.m_user_id = :m_user_id";
                sql += " order by m_unit_id";
                m_unit_values = base.Conn.RunSql(sql, new Dictionary<String, Object> { {"m_user_id", m_user_id} });
            }
            else
            {

                sql =
                    "select u.* from m_unit u ";
                sql += " order by m_unit_id";
                m_unit_values = base.Conn.RunSql(sql);
            }

            if (m_unit_values != null)
            {
                rst = this.getDeviceDto(m_unit_values);
                m_unit_values.Close();
            }

            return rst;
        }
        /// <summary>
        /// Returns a list holding the one unit with this id, or an empty list when no row matches.
        /// </summary>
        public List<DeviceDto> getOneUnitInfo(int unit_id)
        {
            List<DeviceDto> rst = new List<DeviceDto>();

            String sql;

            System.Data.Common.DbDataReader m_unit_values = null;
            sql =
                "select u.* from m_unit u ";
            sql += " where m_unit_id = :m_unit_id ";

            m_unit_values = base.Conn.RunSql(sql,
                new Dictionary<String, Object> { { "m_unit_id", unit_id } });

            if (m_unit_values != null)
            {
                rst = this.getDeviceDto(m_unit_values);
                m_unit_values.Close();
            }

            return rst;
        }

        /// <summary>
        /// Reads the reader to its end. For each unit row it fills the DTO from the columns, then
        /// runs the group, user, microphone and antenna queries keyed by m_unit_id before adding
        /// the DTO to the result.
        /// </summary>
        private List<DeviceDto> getDeviceDto(System.Data.Common.DbDataReader dataReader)
        {
            String sql;
            List<DeviceDto> rst = new List<DeviceDto>();
            while (dataReader.Read())
            {

                UnitExtInfoDto unit_info = new UnitExtInfoDto();

                unit_info.m_unit_id = Convert.ToInt32(dataReader["m_unit_id"]);
                unit_info.unit_name = dataReader["unit_name"].ToString();
                unit_info.ip_address = dataReader["ip_address"].ToString();
                unit_info.port = Convert.ToInt32(dataReader["port"].ToString());
                unit_info.subnet_mask = dataReader["subnet_mask"].ToString();
                unit_info.default_gateway = dataReader["default_gateway"].ToString();
                unit_info.password = dataReader["password"].ToString();
                // The stored column holds an encrypted password, and the DTO receives the text
                // that SecurityUtil.PWDecryptByAES returns for it.
                unit_info.password = DeviceControl.Common.SecurityUtil.PWDecryptByAES(
                    unit_info.password,
                    "<SECRET_KEY>",
                    "<PASSWORD_HASH>");
                unit_info.exit_unit_count = Convert.ToInt32(dataReader["exit_unit_count"].ToString());
                unit_info.unit_image_enable = Convert.ToInt32(dataReader["unit_image_enable"].ToString());
                unit_info.unit_image = dataReader["unit_image"].ToString();
                // These values are not read from the row: every unit loaded here gets this device
                // type, LAN mode, status 0 and channel number 0.
                unit_info.device_type = "DectMic";
                unit_info.conn_mode = "lan";
                unit_info.unit_status = 0;
                unit_info.unit_ch_num = 0;
                // Writes into slots the DTO must already provide; the three versions occupy
                // indexes 0 to 2.
                unit_info.unit_version_list[0] = dataReader["version1"].ToString();
                unit_info.unit_version_list[1] = dataReader["version2"].ToString();
                unit_info.unit_version_list[2] = dataReader["version3"].ToString();
                object obj = dataReader["operation_mode_ext"];
                // A SQL NULL comes back as DBNull, whose text is empty, so it takes neither branch
                // and the DTO keeps its initial value. Only non-empty text is parsed as an
                // integer.
                if (obj == null)
                {
                    unit_info.isOperationModeExtOn = null;
                }
                else if (!"".Equals(obj.ToString()))
                {
                    unit_info.isOperationModeExtOn = Convert.ToInt32(obj.ToString());
                }
                obj = dataReader["operation_mode_ext_pair"];
                if (obj == null)
                {
                    unit_info.isOperationModeExtPair = null;
                }
                else if (!"".Equals(obj.ToString()))
                {
                    unit_info.isOperationModeExtPair = Convert.ToInt32(obj.ToString());
                }
                // Unlike the two flags above, a missing or empty model_info is set to 0.
                obj = dataReader["model_info"];
                if (obj == null || "".Equals(obj.ToString()))
                {
                    unit_info.modelInfo = 0;
                }
                else
                {
                    unit_info.modelInfo = Convert.ToUInt32(obj.ToString());
                }
                // Group and user links are gathered as id lists, each sorted ascending, and added
                // to lists the DTO already holds.
                sql = "select m_group_id from m_group_unit_matching where m_unit_id = :m_unit_id order by m_group_id";
                var dbResult = base.Conn.RunSql(sql, new Dictionary<String, Object>
                {
                    { "m_unit_id", unit_info.m_unit_id }
                });
                while (dbResult.Read())
                {
                    unit_info.group_id_list.Add(Convert.ToInt32(dbResult["m_group_id"]));
                }
                dbResult.Close();
                sql = "select m_user_id from m_user_unit_matching where m_unit_id = :m_unit_id order by m_user_id";
                dbResult = base.Conn.RunSql(sql, new Dictionary<String, Object>
                {
                    { "m_unit_id", unit_info.m_unit_id }
                });
                while (dbResult.Read())
                {
                    unit_info.user_id_list.Add(Convert.ToInt32(dbResult["m_user_id"]));
                }
                dbResult.Close();

                sql =
                    "select m_mic.* from m_mic where m_unit_id = :m_unit_id ";
                // Used microphones are read first, then the rest, each ordered by microphone
                // number.
                sql += " order by is_used desc, mic_no asc";

                dbResult = base.Conn.RunSql(sql,
                   new Dictionary<String, Object> { { "m_unit_id", unit_info.m_unit_id } });

                while (dbResult.Read())
                {
                    MicInfoDto mic_info = new MicInfoDto();

                    mic_info.m_mic_id = Convert.ToInt32(dbResult["m_mic_id"]);
                    mic_info.mic_name = dbResult["mic_name"].ToString();
                    mic_info.mic_color = Convert.ToInt32(dbResult["mic_color"]);
                    mic_info.mic_reg_ch = Convert.ToInt32(dbResult["mic_reg_ch"]);
                    mic_info.mic_no = Convert.ToInt32(dbResult["mic_no"]);
                    mic_info.dect_id = Convert.ToInt32(dbResult["dect_id"]);
                    mic_info.is_used = Convert.ToInt32(dbResult["is_used"]);

                    // Microphones with dect_id 0 are not attached to any channel.
                    if (mic_info.dect_id != 0)
                    {
                        if (unit_info.is_with_a)
                        {
                            // For a unit with is_with_a set, when both extension-mode flags are
                            // stored as 0, microphones registered on channels above 7 are dropped:
                            // mic_reg_ch 9 is skipped and 7 is kept. A null flag keeps every
                            // channel.
                            if (unit_info.isOperationModeExtOn != null && unit_info.isOperationModeExtOn == 0
                                && unit_info.isOperationModeExtPair != null && unit_info.isOperationModeExtPair == 0
                                && mic_info.mic_reg_ch > 7)
                            {
                                continue;
                            }
                        }
                        // The registered channel is used as the index into channel_info_list, so
                        // it must fall within that list's range.
                        unit_info.channel_info_list[mic_info.mic_reg_ch.Value].mic_info_list.Add(mic_info);
                    }
                }

                dbResult.Close();

                sql =
                  "select m_antenna.* from m_antenna where m_unit_id = :m_unit_id ";
                sql += " order by m_antenna_id";
                dbResult = base.Conn.RunSql(sql,
                   new Dictionary<String, Object> { { "m_unit_id", unit_info.m_unit_id } });

                // Antennas fill ant_info_list in read order (0, 1, 2, ...), sorted by m_antenna_id
                // rather than antenna_no. The list must already have a slot for each row.
                int idx = 0;

                while (dbResult.Read())
                {
                    AntennaInfoDto ant_info = new AntennaInfoDto();

                    ant_info.m_antenna_id = Convert.ToInt32(dbResult["m_antenna_id"]);
                    ant_info.ant_name = dbResult["antenna_name"].ToString();
                    ant_info.ant_no = Convert.ToInt32(dbResult["antenna_no"]);

                    unit_info.ant_info_list[idx++] = ant_info;
                }
                rst.Add(unit_info);
                dbResult.Close();
            }

            return rst;
        }
    }
}
