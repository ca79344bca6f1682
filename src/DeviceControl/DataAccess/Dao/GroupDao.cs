/*
 * Reads and maintains groups in m_group and their unit links in m_group_unit_matching. Lookups
 * return either whole lists or one zero-based page together with a match count. Updates and adds
 * write the unit links with a single multi-row insert built from the unit ids. Deletes remove the
 * links before the group. Each reader opened here is closed once it has been read, and existGroup
 * counts groups that share a name, optionally leaving one id out.
 */
using DeviceControl.DataAccess.Dto;

namespace DeviceControl.DataAccess.Dao
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Linq;

    using DeviceControl.Common;

    /// <summary>
    /// グループ情報操作
    /// </summary>
    class GroupDao : BaseDao
    {
        /// <summary>
        /// DAO生成
        /// </summary>
        /// <param name="conn">DB接続</param>
        public GroupDao(IDbConnection conn)
            : base(conn)
        { }

        #region 参照系
        /**
         * グループ一覧取得
         */
        public ArrayList getGroupList()
        {
            // Returns every group as a GroupInfoDto, ordered by id; a null reader yields an empty
            // list.
            ArrayList rst = new ArrayList();

            string sql = "select m_group.* from m_group";
            sql += " order by m_group_id";

            var dr = base.Conn.RunSql(sql);
            if (dr != null)
            {
                while (dr.Read())
                {
                    rst.Add(new GroupInfoDto(dr));
                }
                dr.Close();
            }
            return rst;
        }

        /**
         * 選択ユニット一覧取得
         */
        public ArrayList getSelectedUnitList(int groupId)
        {
            // Returns the id, name and IP address of each unit linked to groupId, ordered by unit
            // id. A group with no links gives an empty list.
            ArrayList rst = new ArrayList();

            string sql = "select u.m_unit_id, u.unit_name, u.ip_address from m_group_unit_matching m inner join m_unit u on m.m_unit_id = u.m_unit_id";
            sql += " where m.m_group_id = :m_group_id";
            sql += " order by u.m_unit_id";

            var dr = base.Conn.RunSql(sql,
                            new Dictionary<String, Object> { { "m_group_id", groupId.ToString() } });
            if (dr != null)
            {
                while (dr.Read())
                {
                    rst.Add(new UnitSelectDto(dr));
                }
                dr.Close();
            }
            return rst;
        }

        /// <summary>
        /// グループ一覧取得
        /// </summary>
        /// <param name="page">ページ数</param>
        /// <param name="query">検索内容</param>
        /// <param name="data_num">１ページのデータ件数</param>
        /// <returns>RecordInfoListDto</returns>
        public RecordInfoListDto getGroupList(int? page, string query, int? data_num)
        {
            // page is zero-based: page 2 with data_num 10 gives offset 20, which is rows 21 to 30.
            // A non-empty query is passed through SqlFormater.FormatParam and wrapped in % for a
            // contains match, with '/' declared as the LIKE escape character. An empty query lists
            // all groups, and the query parameter is still passed even though the SQL does not use
            // it.
            RecordInfoListDto rst = new RecordInfoListDto();

            ArrayList list = new ArrayList();

            string sql = "select m_group.* from m_group";
            sql += " where 1=1 ";
            if (!String.IsNullOrEmpty(query))
            {
                sql += " and group_name like :query escape '/'";
            }
            sql += " order by m_group_id";
            sql += " asc limit :limit";
            sql += " offset :offset";

            var dr = base.Conn.RunSql(sql,
                            new Dictionary<String, Object>
                                {
                                    {
                                        "query",
                                        "%"
                                            + (String.IsNullOrEmpty(query)
                                                   ? query
                                                   : SqlFormater.FormatParam(query)) + "%"
                                    },
                                    { "limit", data_num.ToString() },
                                    { "offset", (page * data_num).ToString() }
                                });

            if (dr != null)
            {
                while (dr.Read())
                {
                    list.Add(new GroupInfoDto(dr));
                }
                dr.Close();
            }

            // record_count holds the total number of matching groups across all pages, counted
            // with the same filter, not only the rows on this page.
            rst.record_count = this.getTablePageNum(query);

            rst.record_list = list.ToArray();

            return rst;
        }

        /// <summary>
        /// Despite its name, this returns the count of groups whose name matches query, or of all
        /// groups when query is empty.
        /// </summary>
        public int getTablePageNum(string query)
        {
            int rst = 0;
            string sql = "select count(*) as count from m_group ";
            if (!String.IsNullOrEmpty(query))
            {
                sql += " where group_name like :query escape '/'";
            }

            var dr = base.Conn.RunSql(sql,
                    new Dictionary<String, Object> {{"query", "%"
                        + (String.IsNullOrEmpty(query)
                            ? query
                            : SqlFormater.FormatParam(query)) + "%"
                    }});

            if (dr != null)
            {
                if (dr.Read())
                {
                    // A null reader or a missing row leaves the count at 0.
                    rst = Convert.ToInt32(dr["count"]);
                }
                dr.Close();
            }
            return rst;
        }
        #endregion 

        #region 更新系
        /// <summary>
        /// グループ情報更新
        /// </summary>
        /// <param name="m_group_id"></param>
        /// <param name="group_name"></param>
        /// <param name="m_unit_id_list"></param>
        public void updateGroup(int? m_group_id, string group_name, int[] m_unit_id_list)
        {
            // Renames the group, deletes all its unit links, then inserts the given ones, so the
            // stored links end up equal to m_unit_id_list. A null or empty list leaves the group
            // with no units.
            string sql = null;

            sql = "update m_group set ";
            sql += "group_name=:group_name ";
            sql += "where m_group_id=:m_group_id";

            base.Conn.RunSqlNonQuery(sql,
                new Dictionary<String, Object>
                    {
                    { "m_group_id", m_group_id }, 
                    { "group_name", group_name }
                });

            sql = "delete from m_group_unit_matching where m_group_id=:groupId";

            base.Conn.RunSqlNonQuery(sql,
                new Dictionary<String, Object>
                    {
                    { "groupId", m_group_id.ToString() }
                });

            if (m_unit_id_list != null && m_unit_id_list.Length > 0)
            {
                sql = "insert into m_group_unit_matching(m_group_id, m_unit_id) values ";
                Dictionary<String, Object> param = new Dictionary<String, Object>
                {
                    { "groupId", m_group_id.ToString() }
                };

                for (int idx = 0; idx < m_unit_id_list.Length; idx++)
                {

                    // Each unit gets its own named parameter. For example, ids 3 and 5 build
                    // values (:groupId,:unit3),(:groupId,:unit5) with unit3 = "3" and unit5 = "5".
                    // A duplicate id makes param.Add throw after the old links have already been
                    // deleted.
                    sql += "(:groupId,:unit" + m_unit_id_list[idx].ToString() + ")";

                    if (idx != m_unit_id_list.Length - 1)
                    {
                        sql += ",";
                    }
                    param.Add("unit" + m_unit_id_list[idx].ToString(), m_unit_id_list[idx].ToString());

                }
                base.Conn.RunSqlNonQuery(sql, param);

            }
        }
        /// <summary>
        /// グループ情報追加
        /// </summary>
        /// <param name="group_name"></param>
        /// <param name="m_unit_id_list"></param>
        public int addGroup(string group_name, int[] m_unit_id_list)
        {
            int rst = -1;
            string sql = null;

            sql = "insert into m_group(group_name) ";
            sql += "values(:group_name)";
            // The same batch returns the new row's id through SQLite's last_insert_rowid(), the
            // rowid of the latest insert on this connection.
            sql += ";select last_insert_rowid() from m_group;";

            var dr = base.Conn.RunSql(sql,
                        new Dictionary<String, Object>
                            {
                                { "group_name", group_name }
                            });
            // Units are linked only when an id is read; otherwise -1 is returned and no links are
            // written.
            if (dr.Read())
            {
                rst = Convert.ToInt32(dr[0]);
                dr.Close();
                if (m_unit_id_list != null && m_unit_id_list.Length > 0)
                {
                    // Builds the same multi-row insert as updateGroup, keyed to the new id. A
                    // duplicate unit id makes param.Add throw after the group row already exists.
                    sql = "insert into m_group_unit_matching(m_group_id, m_unit_id) values ";
                    Dictionary<String, Object> param = new Dictionary<String, Object>
                    {
                        { "groupId", rst.ToString() }
                    };

                    for (int idx = 0; idx < m_unit_id_list.Length; idx++)
                    {

                        sql += "(:groupId,:unit" + m_unit_id_list[idx].ToString() + ")";

                        if (idx != m_unit_id_list.Length - 1)
                        {
                            sql += ",";
                        }
                        param.Add("unit" + m_unit_id_list[idx].ToString(),
                            m_unit_id_list[idx].ToString());

                    }
                    base.Conn.RunSqlNonQuery(sql, param);
                }
            }

            return rst;
        }

        /// <summary>
        /// グループ情報を削除
        /// </summary>
        /// <param name="m_group_id">m_group_id</param>
        public void deleteGroup(int m_group_id)
        {
            string sql = null;

            // Link rows are deleted first so that none is left pointing at a group that no longer
            // exists.
            sql = "delete from m_group_unit_matching where m_group_id=:m_group_id";

            base.Conn.RunSqlNonQuery(sql,
                new Dictionary<String, Object>
                    {
                        { "m_group_id", m_group_id.ToString()}
                    });

            sql = "delete from m_group ";
            sql += "where m_group_id=:m_group_id";

            base.Conn.RunSqlNonQuery(sql,
                new Dictionary<String, Object>
                    {
                        { "m_group_id", m_group_id.ToString()}
                    });
        }

        #endregion 

        #region 共通処理
        /// <summary>
        /// グループ情報存在チェック
        /// </summary>
        /// <param name="group_name">グループ名称</param>
        /// <param name="id">グループID</param>
        /// <returns>存在フラグ(true:存在 false:存在しない)</returns>
        public bool existGroup(string group_name, Object id = null)
        {
            // Counts groups with exactly this name. When id is given, that group is left out, so a
            // group being renamed does not match itself. With id null, Convert.ToInt32 gives 0 and
            // the parameter is bound but not used.
            bool rst = false;
            try
            {
                string sql = "select count(*) as count from";
                sql += " m_group ";
                sql += "where group_name = :group_name";
                if (id != null)
                {
                    sql += " and m_group_id != :m_group_id";
                }

                var dr = base.Conn.RunSql(sql,
                         new Dictionary<String, Object>
                             {
                                 { "group_name", group_name },
                                 { "m_group_id", Convert.ToInt32(id).ToString() }
                             });
                if (dr != null)
                {
                    if (dr.Read())
                    {
                        // Any count above zero, such as 2 for a name already used twice, reports
                        // the name as taken.
                        rst = Convert.ToInt32(dr["count"]) > 0;
                    }
                    dr.Close();
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and rethrown unchanged, so callers still see the original
                // exception.
                Log.Error("", ex);
                throw;
            }
            return rst;
        }

        /// <summary>
        /// グループ情報を取得
        /// </summary>
        /// <returns>グループ件数</returns>
        public int getGroupCount()
        {
            // Counts all groups with no filter, passing an empty parameter dictionary.
            int rst = 0;
            string sql = "select count(*) as count from m_group ";

            var dr = base.Conn.RunSql(sql, new Dictionary<String, Object>());

            if (dr != null)
            {
                if (dr.Read())
                {
                    rst = Convert.ToInt32(dr["count"]);
                }
                dr.Close();
            }
            return rst;
        }
        #endregion
    }
}
