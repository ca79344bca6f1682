using System.Collections.Generic;

namespace DeviceControl.Common.Util
{
    /// <summary>
    /// 共通保持値
    /// </summary>
    static class CommonValue
    {
        /// <summary>
        /// 機能アクセス権限（キー: 権限ID:接続種別:コマンド名）、起動時にDBから読み込む
        /// </summary>
        public static Dictionary<string, bool> AUTH_DICT = new Dictionary<string, bool>();
    }
}
