/*
 * Manages the m_user table and the m_user_unit_matching rows that link users to units, using the
 * same Conn.RunSql and RunSqlNonQuery pattern with named ':' parameters. A login check matches
 * login_id and login_password in a single query, and the list and count methods share one like
 * filter on login_id. Saving a user replaces all of its unit links: the old rows are deleted and
 * the given unit ids are inserted in one multi-row statement. deleteUser removes the links before
 * the user row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DeviceControl.DataAccess.Dto;
using System.Data.Common;
using DeviceControl.Common;

namespace DeviceControl.DataAccess.Dao
{
    class UserDao : BaseDao
    {
        public UserDao(IDbConnection conn)
            : base(conn)
        {
        }

        /// <summary>
        /// Returns a LoginDto only when a row matches both login_id and login_password, with role
        /// filled from m_user_authority_id. No match or a null reader gives null.
        /// </summary>
        public LoginDto getLoginInfo(string username, string password)
        {
            LoginDto result = null;

            string query = "select m_user.* from m_user where m_user.login_id=:username and login_password=:password";
            DbDataReader readerLoginInfo = Conn.RunSql(query, new Dictionary<string, object>{ {"username", username}, { "password", password} });
            if (readerLoginInfo != null && readerLoginInfo.Read())
            {
                result = new LoginDto(Convert.ToInt32(readerLoginInfo["m_user_authority_id"]), 
                                      Convert.ToInt32(readerLoginInfo["m_user_id"]), 
                                      readerLoginInfo["login_id"].ToString());
            }
            if (readerLoginInfo != null)
            {
                readerLoginInfo.Close();
            }

            return result;
        }

        /// <summary>
        /// Lists the units linked to a user, ordered by unit id. The inner join drops links whose
        /// unit row no longer exists, and each row supplies only id, name and IP address to
        /// UnitSelectDto.
        /// </summary>
        public System.Collections.ArrayList getSelectedUnitList(int userId)
        {
            System.Collections.ArrayList arrayListData = new System.Collections.ArrayList();
            
            string query = "select u.m_unit_id, u.unit_name, u.ip_address from m_user_unit_matching m inner join m_unit u on m.m_unit_id = u.m_unit_id";
            query += " where m.m_user_id = :userId";
            query += " order by u.m_unit_id";
            DbDataReader readerSelectedUnitList 
            = Conn.RunSql( query, 
            new Dictionary<string, object>{ {"userId", userId.ToString()} });
            if (readerSelectedUnitList != null)
            {
                while (readerSelectedUnitList.Read())
                {
                    //dto
                    arrayListData.Add(new UnitSelectDto(readerSelectedUnitList));
                }
                readerSelectedUnitList.Close();
            }
            
            return arrayListData;
        }

        /// <summary>
        /// Pages users the same way getUnitList pages units: zero-based page, offset of page times
        /// data_num, an optional substring match on login_id, and record_count taken from
        /// getTablePageNum with the same query.
        /// </summary>
        public RecordInfoListDto getUserList(int? page, string query, int? data_num)
        {
             RecordInfoListDto listDto = new RecordInfoListDto();
            ArrayList arrayListData = new ArrayList();

            string sql = "select m_user.* from m_user";
            sql += " where 1=1 ";
            if (!String.IsNullOrEmpty(query))
            {
                sql += " and login_id like :query escape '/'";
            }
            sql += " order by m_user_id";
            sql += " asc limit :limit";
            sql += " offset :offset";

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
                    arrayListData.Add(new UserSettingInfoDto(reader));

                }
                reader.Close();
            }
            listDto.record_count = getTablePageNum(query);
            listDto.record_list = arrayListData.ToArray();
            return listDto;
        }
        
        /// <summary>
        /// Updates the user's columns, then replaces its unit links wholesale: all existing links
        /// are deleted and the given list is inserted. An empty list leaves the user with no linked
        /// units, and the array must not be null because its Length is read.
        /// </summary>
        public void updateUser(int m_user_id, string login_id, string login_password,
                                   string m_user_authority_id, 
                                   int[] m_unit_id_list)
        {
            string sql = null;
            sql = "update m_user set ";
            sql += "login_id=:login_id, ";
            sql += "login_password=:login_password, ";
            sql += "m_user_authority_id=:m_user_authority_id ";
            sql += "where m_user_id=:m_user_id";
            Conn.RunSqlNonQuery(sql,
                new Dictionary<string, object>
                {
                    {"login_id", login_id},
                    {"login_password", login_password},
                    {"m_user_authority_id", m_user_authority_id},
                    {"m_user_id", m_user_id.ToString()}
                });
            sql = "delete from m_user_unit_matching where m_user_id=:userId";
            Conn.RunSqlNonQuery(sql, new Dictionary<string, object>{ {"userId", m_user_id.ToString()} });
            if (m_unit_id_list.Length != 0)
            {
                sql = "insert into m_user_unit_matching(m_user_id, m_unit_id) values ";
                Dictionary<string, object> param = new Dictionary<string, object>{ {"userId", m_user_id.ToString()} };
                // Placeholders are named after the unit id, not the loop index, so ids {3, 7} give
                // '(:userId,:unit3),(:userId,:unit7)' with one shared :userId. A repeated id makes
                // Dictionary.Add throw, so ids must be distinct.
                for (int i = 0; i < m_unit_id_list.Length; i++)
                {
                    sql += "(:userId,:unit" + m_unit_id_list[i].ToString() + ")";
                    if (i != m_unit_id_list.Length - 1) { sql += ","; }
                    param.Add("unit" + m_unit_id_list[i].ToString(), m_unit_id_list[i].ToString());
                }
                Conn.RunSqlNonQuery(sql, param);
            }
        }
        
        /// <summary>
        /// Inserts a user and returns its new id from last_insert_rowid(), read by column position.
        /// It returns -1 when no row comes back, and unit links are written only once an id is
        /// known.
        /// </summary>
        public int addUser(string login_id, string login_password,
                            string m_user_authority_id, 
                            int[] m_unit_id_list)
        {
            string sql = null;
            int m_user_id = -1;
            sql = "insert into m_user(login_id, login_password, m_user_authority_id) ";
            sql += "values(:login_id,";
            sql += ":login_password,";
            sql += ":m_user_authority_id)";
            sql += ";select last_insert_rowid() from m_user;";
            DbDataReader reader = Conn.RunSql(sql,
                new Dictionary<string, object>
                {
                    {"login_id", login_id},
                    {"login_password", login_password},
                    {"m_user_authority_id", m_user_authority_id}
                });
            if (reader.Read())
            {
                m_user_id = Convert.ToInt32(reader[0]);
                reader.Close();
                // Unit links are built exactly as in updateUser, with the same rule that ids must
                // be distinct.
                if (m_unit_id_list.Length != 0)
                {
                    sql = "insert into m_user_unit_matching(m_user_id, m_unit_id) values ";
                    Dictionary<string, object> param = new Dictionary<string, object>{ {"userId", m_user_id.ToString()}};
                    for (int i = 0; i < m_unit_id_list.Length; i++)
                    {
                        sql += "(:userId,:unit" + m_unit_id_list[i].ToString() + ")";
                        if (i != m_unit_id_list.Length - 1) { sql += ","; }
                        param.Add("unit" + m_unit_id_list[i].ToString(), m_unit_id_list[i].ToString());
                    }
                    Conn.RunSqlNonQuery(sql, param);
                }
            }
            return m_user_id;
        }
        
        /// <summary>
        /// Removes the user's unit links before the user row, so a failure in the second delete
        /// leaves no link pointing at a missing user.
        /// </summary>
        public void deleteUser(int m_user_id)
        {
            string sql = null;
            sql = "delete from m_user_unit_matching where m_user_id=:userId";
            Conn.RunSqlNonQuery(sql, new Dictionary<string, object> { { "userId", m_user_id.ToString() } });

            sql = "delete from m_user ";
            sql += "where m_user_id=:userId";
            Conn.RunSqlNonQuery(sql, new Dictionary<string, object> { { "userId", m_user_id.ToString() } });
        }

        /// <summary>
        /// Reports whether a user already has login_id. id excludes the user being edited; when id
        /// is null, Convert.ToInt32(null) supplies an unused 0. Errors are logged and rethrown.
        /// </summary>
        public bool existUser(string login_id, object id = null)
        {
            bool result = false;
            try
            {

                string sql = "select count(*) as count from";
                sql += " m_user ";
                sql += "where login_id = :login_id";
                
                if (id != null)
                {
                    sql += " and m_user_id != :m_user_id";
                }
                DbDataReader reader = Conn.RunSql(sql,
                new Dictionary<string, object>{
                    {"login_id", login_id},
                    {"m_user_id", Convert.ToInt32(id).ToString()}});
                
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
        /// Counts all users matching the login_id filter used by getUserList, ignoring paging.
        /// Returns 0 when the reader is null.
        /// </summary>
        public int getTablePageNum(string query)
        {
            int result = 0;

            string sql = "select count(*) as count from m_user ";
            if (!String.IsNullOrEmpty(query))
            {
                sql += " where login_id like :query escape '/'";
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
        /// Returns the stored login_password for a login_id. An unknown user and a null reader both
        /// give an empty string, which looks the same as an empty stored password.
        /// </summary>
        public string getLoginPassword(string username)
        {
            string result = "";
            string query = "select login_password from m_user where m_user.login_id=:username";
            DbDataReader reader = Conn.RunSql(query, new Dictionary<string, object>{ {"username", username} });
            if (reader != null)
            {
                if (reader.Read())
                {
                    result = reader["login_password"].ToString();
                }
                reader.Close();
            }

            return result;
        }

        /// <summary>
        /// Counts every user with no filter, returning 0 when the reader is null.
        /// </summary>
        public int getUserCount()
        {
            int result = 0;

            string sql = "select count(*) as count from m_user ";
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
