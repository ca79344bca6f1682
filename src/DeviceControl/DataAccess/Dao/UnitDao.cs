/*
 * Reads and writes the m_unit table and the m_mic and m_antenna rows that belong to each unit.
 * Queries go through Conn.RunSql, which returns a reader, and statements go through
 * Conn.RunSqlNonQuery; both take named ':' parameters in a dictionary. Every reader is drained
 * into DTOs or a count and then closed, and a null reader yields an empty list, zero or false.
 * addUnit creates a unit with one blank mic row per mic number and one blank antenna row per
 * antenna number. SaveRealTimeData later overwrites those rows, mics by unit id and mic number and
 * antennas by antenna id, while deleteUnit removes them before the unit row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DeviceControl.DataAccess.Dto;
using DeviceControl.Common;
using DeviceControl.Device.Wrapper;
using System.Data.Common;

namespace DeviceControl.DataAccess.Dao
{
    class UnitDao : BaseDao
    {
        public UnitDao(IDbConnection conn)
            : base(conn)
        {
        }

        /// <summary>
        /// Returns every unit ordered by m_unit_id, each row wrapped in a UnitSelectDto. The list
        /// is empty when the table is empty or RunSql returns null.
        /// </summary>
        public ArrayList getALLSelectableUnitList() 
        {
            ArrayList arrayListData = new ArrayList();

            string sql = "select m_unit.* from m_unit";
            sql += " order by m_unit_id";

            DbDataReader reader = Conn.RunSql(sql, null);
            if (reader != null)
            {
                while (reader.Read())
                {
                    //dto
                    arrayListData.Add(new UnitSelectDto(reader));
                }
                reader.Close();
            }

            return arrayListData;
        }
        
        /// <summary>
        /// Returns one page of units, optionally filtered by a substring of unit_name, together
        /// with the total number of matching rows. The offset is page times data_num, so page is
        /// zero-based: page 2 with data_num 10 skips 20 rows and returns rows 21 to 30 in id order.
        /// </summary>
        public RecordInfoListDto getUnitList(int? page, string query, int? data_num)
        {
            RecordInfoListDto listDto = new RecordInfoListDto();
            ArrayList arrayListData = new ArrayList();

            string sql = "select m_unit.* from m_unit";
            sql += " where 1=1 ";
            // The like clause is added only for a non-empty query. Otherwise the query parameter
            // is still passed but is never referenced.
            if (!String.IsNullOrEmpty(query))
            {
                sql += " and unit_name like :query escape '/'";
            }
            sql += " order by m_unit_id";
            sql += " asc limit :limit";
            sql += " offset :offset";

            // The search text is wrapped in % on both sides so it matches anywhere in the name.
            // For an empty or null query this builds an unused '%%' value.
            DbDataReader reader = Conn.RunSql(sql,
                new Dictionary<string, object>
                {
                    {"query", "%" + (String.IsNullOrEmpty(query)?query:SqlFormater.FormatParam(query)) + "%"},
                    {"limit", data_num.ToString()},
                    {"offset",(page * data_num).ToString()}
                });
            if (reader != null)
            {
                while (reader.Read())
                {
                    //dto
                    arrayListData.Add(new UnitSettingInfoDto(reader));
                }
                reader.Close();
            }
            // record_count comes from a separate count query with the same filter, so it is the
            // number of all matching rows, not pages, and ignores limit and offset.
            listDto.record_count = getTablePageNum(query);
            listDto.record_list = arrayListData.ToArray();
            return listDto;
        }
        
        /// <summary>
        /// Overwrites the connection settings of one unit by id and sends each value as a string.
        /// unit_name and the unit's mic and antenna rows are left untouched.
        /// </summary>
        public void updateUnit(int? m_unit_id, string ip_address, int port,
                                string password, int exit_unit_count)
        {
            string sql = null;
            sql = "update m_unit set ";
            sql += "ip_address=:ip_address, ";
            sql += "port=:port, ";
            sql += "password=:password, ";
            sql += "exit_unit_count=:exit_unit_count ";
            sql += "where m_unit_id=:m_unit_id";

            Conn.RunSqlNonQuery(sql,
                new Dictionary<string, object>
                {
                    {"ip_address", ip_address},
                    {"port", port.ToString()},
                    {"password", password},
                    {"exit_unit_count", exit_unit_count.ToString()},
                    {"m_unit_id", m_unit_id.ToString()}
                });
        }
        
        /// <summary>
        /// Changes only the password column of the unit with the given id. If the id does not
        /// exist, no row changes.
        /// </summary>
        public void updateUnitPW(int? m_unit_id, string password)
        {
            string sql = null;
            sql = "update m_unit set ";
            sql += "password=:password ";
            sql += "where m_unit_id=:m_unit_id";

            Conn.RunSqlNonQuery(sql,
                new Dictionary<string, object>
                {
                    {"password", password},
                    {"m_unit_id", m_unit_id.ToString()}
                });
        }
        
        /// <summary>
        /// Inserts a unit with unit_image_enable fixed at 0 and returns its new id, after first
        /// creating the unit's placeholder mic and antenna rows.
        /// </summary>
        public int addUnit(string ip_address, int port, string password, int exit_unit_count, string unit_name)
        {
            string sql = null;
            sql = "insert into m_unit(ip_address, port, password, exit_unit_count, unit_name, unit_image_enable) ";
            sql += "values(:ip_address,";
            sql += ":port, ";
            sql += ":password, ";
            sql += ":exit_unit_count, ";
            sql += ":unit_name, ";
            sql += "0)";
            // The second statement reads SQLite's last_insert_rowid() in the same batch, so it
            // returns the id just inserted on this connection. Because it selects from m_unit it
            // yields one identical row per unit, and only the first row is read.
            sql += ";select last_insert_rowid() as m_unit_id from m_unit";

            DbDataReader reader = Conn.RunSql(sql,
                new Dictionary<string, object>
                {
                    {"ip_address", ip_address},
                    {"port", port.ToString()},
                    {"password", password},
                    {"exit_unit_count", exit_unit_count.ToString()},
                    {"unit_name", unit_name}
                });
            reader.Read();
            int m_unit_id = Convert.ToInt32(reader["m_unit_id"]);
            reader.Close();

            // Builds one multi-row insert with a numbered set of placeholders per mic, so names
            // stay unique within the single parameter dictionary. With two mics the text ends
            // '(:mic_name0,...,:mic_no0),(:mic_name1,...,:mic_no1),' before the trailing comma is
            // cut. Each mic starts with an empty name, colour 0, registered channel 0 and mic_no
            // equal to its index, 0 to PMDC_SND_MAX_MIC_NUM-1.
            Dictionary<string, object> param = new Dictionary<string, object>();
            sql = "insert into m_mic(mic_name, mic_color, mic_reg_ch, m_unit_id, mic_no) values ";
            for (int i = 0; i < DeviceConst.PMDC_SND_MAX_MIC_NUM; i++)
            {
                sql += "(:mic_name" + i + ",";
                sql += ":mic_color" + i + ",";
                sql += ":mic_reg_ch" + i + ",";
                sql += ":m_unit_id" + i + ",";
                sql += ":mic_no" + i + "),";
                param.Add("mic_name" + i, "");
                param.Add("mic_color" + i, 0);
                param.Add("mic_reg_ch" + i, 0);
                param.Add("m_unit_id" + i, m_unit_id);
                param.Add("mic_no" + i, i);
            }
            // Drops the comma left after the last value group.
            sql = sql.Substring(0, sql.Length - 1);
            Conn.RunSqlNonQuery(sql, param);
            // Clearing is required because the antenna loop reuses keys such as m_unit_id0, and
            // Dictionary.Add throws on a duplicate key.
            param.Clear();

            // Uses the same pattern for antennas: one row per antenna_no from 0 to
            // PMDC_SND_MAX_ANTENNA_NUM-1, each with an empty name.
            sql = "insert into m_antenna(antenna_name, m_unit_id, antenna_no) values ";
            for (int i = 0; i < DeviceConst.PMDC_SND_MAX_ANTENNA_NUM; i++)
            {
                sql += "(:antenna_name" + i + ",";
                sql += ":m_unit_id" + i + ",";
                sql += ":antenna_no" + i + "),";
                param.Add("antenna_name" + i, "");
                param.Add("m_unit_id" + i, m_unit_id);
                param.Add("antenna_no" + i, i);
            }
            sql = sql.Substring(0, sql.Length - 1);
            Conn.RunSqlNonQuery(sql, param);

            return m_unit_id;
        }

        /// <summary>
        /// Removes the unit's group links, user links, mic rows and antenna rows, then the unit
        /// itself, each as a separate statement. The unit row goes last, so if an earlier step
        /// throws, the unit still exists and no remaining row refers to a missing unit.
        /// </summary>
        public void deleteUnit(int? m_unit_id)
        {
            string sql = null;
            sql = "delete from m_group_unit_matching ";
            sql += "where m_unit_id=:m_unit_id";
            Conn.RunSqlNonQuery(sql, new Dictionary<string, object> { { "m_unit_id", m_unit_id.ToString() } });

            sql = "delete from m_user_unit_matching ";
            sql += "where m_unit_id=:m_unit_id";
            Conn.RunSqlNonQuery(sql, new Dictionary<string, object> { { "m_unit_id", m_unit_id.ToString() } });

            sql = "delete from m_mic ";
            sql += "where m_unit_id=:m_unit_id";
            Conn.RunSqlNonQuery(sql, new Dictionary<string, object> { { "m_unit_id", m_unit_id.ToString() } });

            sql = "delete from m_antenna ";
            sql += "where m_unit_id=:m_unit_id";
            Conn.RunSqlNonQuery(sql, new Dictionary<string, object> { { "m_unit_id", m_unit_id.ToString() } });

            sql = "delete from m_unit ";
            sql += "where m_unit_id=:m_unit_id";
            Conn.RunSqlNonQuery(sql, new Dictionary<string, object> { { "m_unit_id", m_unit_id.ToString() } });
        }

        /// <summary>
        /// Reports whether a unit already uses unit_name. Passing id excludes that unit, so keeping
        /// a unit's current name while editing it is not counted as a conflict.
        /// </summary>
        public bool existUnit(string unit_name, object id = null)
        {
            bool result = false;
            try
            {

                string sql = "select count(*) as count from";
                sql += " m_unit ";
                sql += "where unit_name = :unit_name";

                if (id != null)
                {
                    sql += " and m_unit_id != :m_unit_id";
                }
                // m_unit_id is always supplied: Convert.ToInt32(null) gives 0, and the parameter
                // is only used when id is not null. A non-numeric id makes Convert throw inside
                // the try.
                DbDataReader reader = Conn.RunSql(sql,
                new Dictionary<string, object>{
                    {"unit_name", unit_name},
                    {"m_unit_id", Convert.ToInt32(id).ToString()}});

                if (reader != null)
                {
                    if (reader.Read())
                        result = Convert.ToInt32(reader["count"]) > 0;
                    reader.Close();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and rethrown, so callers still receive the original exception.
                Log.Error("", e);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Reports whether a unit already has the same ip_address and port pair. As in existUnit,
        /// id excludes the unit being edited, and port is passed as an int rather than a string.
        /// </summary>
        public bool existIPAndPort(string ip_address, int port, object id = null)
        {
            bool result = false;
            try
            {

                string sql = "select count(*) as count from";
                sql += " m_unit ";
                sql += "where ip_address = :ip_address ";
                sql += " and port = :port";

                if (id != null)
                {
                    sql += " and m_unit_id != :m_unit_id";
                }
                DbDataReader reader = Conn.RunSql(sql,
                new Dictionary<string, object>{
                    {"ip_address", ip_address},
                    {"port", port},
                    {"m_unit_id", Convert.ToInt32(id).ToString()}});

                if (reader != null)
                {
                    if (reader.Read())
                        result = Convert.ToInt32(reader["count"]) > 0;
                    reader.Close();
                }
            }
            catch (Exception e)
            {
                Log.Error("", e);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Counts units matching the same like filter as getUnitList, so the total agrees with the
        /// paged rows. Returns 0 when the reader is null.
        /// </summary>
        private int getTablePageNum(string query)
        {
            int result = 0;

            string sql = "select count(*) as count from m_unit ";
            if (!String.IsNullOrEmpty(query))
            {
                sql += " where unit_name like :query escape '/'";
            }
            DbDataReader reader = Conn.RunSql(sql,
           new Dictionary<string, object>{
              {"query", "%" + (String.IsNullOrEmpty(query)?query:SqlFormater.FormatParam(query)) + "%"}});
            if (reader != null)
            {
                if (reader.Read())
                    result = Convert.ToInt32(reader["count"]);
                reader.Close();
            }

            return result;
        }
        
        /// <summary>
        /// Writes a snapshot of a unit's live state as three separate batches: first the m_unit
        /// columns, then every mic row of the unit, then the listed antenna rows.
        /// </summary>
        public void SaveRealTimeData(UnitExtInfoDto unitInfoDto)
        {
            string sql = "update m_unit set unit_name=:unit_name, unit_image_enable=:unit_image_enable, unit_image=:unit_image,version1=:version1,version2=:version2,version3=:version3,operation_mode_ext=:operation_mode_ext,operation_mode_ext_pair=:operation_mode_ext_pair,model_info=:model_info where m_unit_id=:m_unit_id";
            // unit_version_list must hold at least three entries, mapped from indexes 0 to 2 onto
            // version1 to version3. A shorter list throws while the parameters are built, before
            // any statement runs.
            Conn.RunSqlNonQuery(sql, new Dictionary<string, object>{
                {"unit_name", unitInfoDto.unit_name},
                {"unit_image_enable", unitInfoDto.unit_image_enable},
                {"unit_image", unitInfoDto.unit_image},
                {"m_unit_id", unitInfoDto.m_unit_id},
                {"version1", unitInfoDto.unit_version_list[0]},
                {"version2", unitInfoDto.unit_version_list[1]},
                {"version3", unitInfoDto.unit_version_list[2]},
                {"operation_mode_ext", unitInfoDto.isOperationModeExtOn},
                {"operation_mode_ext_pair", unitInfoDto.isOperationModeExtPair},
                {"model_info", unitInfoDto.modelInfo}});

            // Mic updates are collected into one batch of ';'-separated statements. i numbers each
            // statement's placeholders and keeps counting across channels, so every key stays
            // unique.
            sql = "";
            Dictionary<string, object> param = new Dictionary<string, object>();
            int i = 0;
            HashSet<int> micNoSet = new HashSet<int>();
            foreach (ChannelInfoDto ch in unitInfoDto.channel_info_list)
            {
                foreach (MicInfoDto mic in ch.mic_info_list)
                {
                    sql += "update m_mic set ";
                    sql += "mic_name=:mic_name" + i + ",";
                    sql += "mic_color=:mic_color" + i + ",";
                    sql += "mic_reg_ch=:mic_reg_ch" + i + ",";
                    sql += "dect_id=:dect_id" + i + ",";
                    sql += "is_used=:is_used" + i;
                    sql += " where m_unit_id=:m_unit_id" + i;
                    sql += " and mic_no=:mic_no" + i + ";";

                    param.Add("mic_name" + i, mic.mic_name);
                    param.Add("mic_color" + i, mic.mic_color);
                    param.Add("mic_reg_ch" + i, mic.mic_reg_ch);
                    param.Add("dect_id" + i, mic.dect_id);
                    param.Add("is_used" + i, mic.is_used);
                    param.Add("m_unit_id" + i, unitInfoDto.m_unit_id);
                    param.Add("mic_no" + i, mic.mic_no);
                    i++;

                    // mic_no must be non-null here, since .Value throws otherwise. The set records
                    // which mic numbers the device reported.
                    micNoSet.Add(mic.mic_no.Value);
                }
            }
            // Every mic number from 0 to PMDC_SND_MAX_MIC_NUM-1 that was not reported is reset to
            // an empty name and zeros. For example, with a maximum of 4 and reported mics 0 and 2,
            // statements 0 and 1 update those mics and statements 2 and 3 reset mics 1 and 3. If a
            // number is reported twice, both updates run and the later values remain.
            for (int micNo = 0; micNo < DeviceConst.PMDC_SND_MAX_MIC_NUM; micNo++)
            {
                if (!micNoSet.Contains(micNo))
                {
                    sql += "update m_mic set ";
                    sql += "mic_name=:mic_name" + i + ",";
                    sql += "mic_color=:mic_color" + i + ",";
                    sql += "mic_reg_ch=:mic_reg_ch" + i + ",";
                    sql += "dect_id=:dect_id" + i + ",";
                    sql += "is_used=:is_used" + i;
                    sql += " where m_unit_id=:m_unit_id" + i;
                    sql += " and mic_no=:mic_no" + i + ";";

                    param.Add("mic_name" + i, "");
                    param.Add("mic_color" + i, 0);
                    param.Add("mic_reg_ch" + i, 0);
                    param.Add("dect_id" + i, 0);
                    param.Add("is_used" + i, 0);
                    param.Add("m_unit_id" + i, unitInfoDto.m_unit_id);
                    param.Add("mic_no" + i, micNo);
                    i++;
                }
            }
            Conn.RunSqlNonQuery(sql, param);

            // Numbering restarts at 0 and the dictionary is cleared, so the antenna keys cannot
            // collide with leftover mic keys.
            sql = "";
            i = 0;
            param.Clear();
            // Antennas are matched by m_antenna_id alone, not by unit. Unlike mics, antennas
            // missing from ant_info_list are left unchanged.
            foreach (AntennaInfoDto ant in unitInfoDto.ant_info_list)
            {
                sql += "update m_antenna set ";
                sql += "antenna_name=:antenna_name" + i + ",";
                sql += "antenna_no=:antenna_no" + i;
                sql += " where m_antenna_id=:m_antenna_id" + i + ";";

                param.Add("antenna_name" + i, ant.ant_name);
                param.Add("antenna_no" + i, ant.ant_no);
                param.Add("m_antenna_id" + i, ant.m_antenna_id);
                i++;
            }
            Conn.RunSqlNonQuery(sql, param);
        }

        /// <summary>
        /// Returns the stored password of one unit, or null when no row exists or the reader is
        /// null.
        /// </summary>
        public string getPasswordForId(int id)
        {
            string password = null;

            string sql = "select password from m_unit where m_unit_id = :m_unit_id";
            DbDataReader reader = Conn.RunSql(sql,
           new Dictionary<string, object>{
                {"m_unit_id", id}});
            if (reader != null && reader.Read())
            {
                password = Convert.ToString(reader["password"]);
            }
            if (reader != null)
                reader.Close();

            return password;
        }

        /// <summary>
        /// Counts every unit with no filter, returning 0 when the reader is null.
        /// </summary>
        public int getUnitCount()
        {
            int result = 0;

            string sql = "select count(*) as count from m_unit ";
            DbDataReader reader = Conn.RunSql(sql,
           new Dictionary<string, object>{});
            if (reader != null)
            {
                if (reader.Read())
                    result = Convert.ToInt32(reader["count"]);
                reader.Close();
            }

            return result;
        }
    }
}
