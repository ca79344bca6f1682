/*
 * Reads every function access-right row, joined to its function code, into one dictionary of
 * permission flags keyed by authority, connection type and function code.
 */
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// デバイス機能アクセス権限情報一覧保持クラス
/// </summary>
namespace DeviceControl.DataAccess.Dao
{

    using DeviceControl.DataAccess.Dto;

    class AuthDao : BaseDao
    {
        public AuthDao(IDbConnection conn)
            : base(conn)
        { }
        /// <summary>
        /// デバイス機能アクセス権限情報一覧を取得する
        /// </summary>
        /// <returns>デバイス機能アクセス権限情報一覧</returns>
        public Dictionary<String, Boolean> getAuth()
        {
            Dictionary<String, Boolean> rst = new Dictionary<string, bool>();

            string sql = "select a.m_user_authority_id,a.connection_type,b.funciton_code,a.access_right_settings "
                         + "from m_function_access_right a "
                         + "left join m_function_code b "
                         + "on a.m_function_id=b.m_function_id";
            var dbResult = this.Conn.RunSql(sql);
            while (dbResult.Read())
            {
                // The key is authority:connection:code; for example, 2, 1 and ABC give "2:1:ABC".
                // An unmatched left join leaves the code empty, as "2:1:". Two rows that yield the
                // same key make Add throw.
                String key = dbResult["m_user_authority_id"]
                             + ":"
                             + dbResult["connection_type"]
                             + ":"
                             + dbResult["funciton_code"];
                bool value = Convert.ToBoolean(dbResult["access_right_settings"]);
                rst.Add(key, value);
            }
            dbResult.Close();

            return rst;
        }
    }
}
