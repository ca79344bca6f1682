using System.Data.Common;
using System.Collections.Generic;

namespace DeviceControl.DataAccess {
    /// <summary>
    /// RunSql returns a reader for queries and RunSqlNonQuery the affected row count; parameters
    /// may be omitted for SQL without placeholders.
    /// </summary>
    public interface IDbConnection {
        /// <summary>
        /// DBのコネクションを取得
        /// </summary>
        /// <returns>DBのコネクション</returns>
        DbConnection GetConnDB();
        /// <summary>
        /// SQL文を実行
        /// </summary>
        /// <param name="sqlStr">SQL文</param>
        /// <param name="parameters">パラメータ</param>
        /// <returns>DataReaderオブジェクト</returns>
        DbDataReader RunSql(string sqlStr, Dictionary<string, object> parameters = null);
        /// <summary>
        /// SQL文を実行
        /// </summary>
        /// <param name="sqlStr">SQL文</param>
        /// <param name="parameters">パラメータ</param>
        /// <returns>影響を受けた行数</returns>
        int RunSqlNonQuery(string sqlStr, Dictionary<string, object> parameters = null);
        /// <summary>
        /// DBとのコネクションを切断
        /// </summary>
        void Close();
    }
}
