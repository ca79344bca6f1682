/*
 * Carries one antenna's state between the device layer, JSON output and the database.
 * SaveRealTimeData writes ant_name and ant_no back to the m_antenna row identified by
 * m_antenna_id.
 */
using System;
using System.Data.Common;
using System.Web.Script.Serialization;

namespace DeviceControl.DataAccess.Dto
{
    [Serializable]
    class AntennaInfoDto : BaseDto
    {
        // アンテナ番号
        public int? ant_no { get; set; }

		// アンテナ入力レベル
        public int? ant_status { get; set; }

		// アンテナ位相
        public int? ant_phs { get; set; }

		// フィードユニット装着有無
        public int? feed_unit { get; set; }

		// 同軸変換ユニット装着有無
        public int? coaxial_conversion_unit { get; set; }

		// アンテナ名称
        public string ant_name { get; set; }

        // 電場強度（暫定値）
        public int ? field_data { get; set; }

        /// <summary>
        /// バージョン情報
        /// </summary>
        /// <remarks>下記の順で格納される</remarks>
        /// <remarks>0.CPU</remarks>
        /// <remarks>1.OS2:CH. UNT</remarks>
        /// <remarks>2.OS2:CH. CPU</remarks>
        private string[] m_version_list = new string[3];

        /// <summary>
        /// The getter hands out the same array, so writes through it change this object. The setter
        /// may replace it with an array of any length.
        /// </summary>
        public string[] version_list { get { return m_version_list; } set { m_version_list = value; } }

        //電場強度アンテナ選択権限状態制御処理
        public int? field_selection_rights { get; set; }

        //サーバー内部でしか使わないデータ

        //アンテナID
        [ScriptIgnore]
        public int? m_antenna_id { get; set; }

    }
}
