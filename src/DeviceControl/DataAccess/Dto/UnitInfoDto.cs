/*
 * Describes one main unit for serialization. Its overrides of DeviceDto members store into the
 * inherited fields but carry ScriptIgnore, so JavaScriptSerializer omits them. m_unit_id exposes
 * the same storage under a serialized name. main_version and sub_version re-parse the first entry
 * of unit_version_list on every read, and is_with_a builds on both. The fixed-size arrays start
 * filled with nulls or zeros.
 */
using System;
using System.Web.Script.Serialization;

namespace DeviceControl.DataAccess.Dto {
	[Serializable]
    class UnitInfoDto : DeviceDto {
		/// <summary>
		/// These overrides keep the base storage but hide the members from script serialization;
		/// ip_address is the only override left visible.
		/// </summary>
		[ScriptIgnore]
		public override string device_type
        {
            get{ return m_device_type; }
            set{ m_device_type = value; }
        }

        [ScriptIgnore]
        public override string conn_mode
        {
            get{ return m_conn_mode; }
            set{ m_conn_mode = value; }
        }

        [ScriptIgnore]
        public override string uniqueID
        {
            get{ return m_uniqueID; }
            set{ m_uniqueID = value; }
        }

        [ScriptIgnore]
        public override int? device_auto_id
        {
            get{ return m_device_auto_id; }
            set{ m_device_auto_id = value; }
        }

        [ScriptIgnore]
        public override int device_id
        {
            get{ return m_deviceID; }
            set{ m_deviceID = value; }
        }

        /// <summary>
        /// Alias of device_auto_id: both read and write m_device_auto_id, so setting either changes
        /// the other, and only this name reaches JSON.
        /// </summary>
        public int? m_unit_id {
			get { return m_device_auto_id; }
			set { m_device_auto_id = value; }
		}

        [ScriptIgnore]
        public override string password
        {
            get { return m_password; }
            set { m_password = value; }
        }

		/// <summary>
		/// This override has no ScriptIgnore, so the address stays in serialized output.
		/// </summary>
		public override string ip_address {
			get { return m_ip_address; }
			set { m_ip_address = value; }
		}

        public string unit_name { get; set; }

        // DBには登録しない
        [ScriptIgnore]
        public string subnet_mask { get; set; }
        [ScriptIgnore]
        public string default_gateway { get; set; }

        // DBには登録しない
        [ScriptIgnore]
		public int port { get; set; }

        /// <summary>
        /// Reads -1 until assigned, unlike the other int members, which default to 0.
        /// </summary>
        private int m_exit_unit_count = -1;
		public int exit_unit_count {
			get { return m_exit_unit_count; }
			set { m_exit_unit_count = value; }
		}


		/// <summary>
		/// Holds three null entries until filled; main_version and sub_version read only entry 0.
		/// </summary>
		private string[] m_unit_version_list = new string[3];
		public string[] unit_version_list {
			get { return m_unit_version_list; }
			set { m_unit_version_list = value; }
		}

        /// <summary>
        /// Cache written by both version getters. It keeps its last value when the text before the
        /// first 'R' contains no '.'.
        /// </summary>
        private int m_main_version = 0;
        public int main_version
        {
            get
            {
                // A null or empty array, or a null or empty first entry, resets both versions to
                // 0.
                if (m_unit_version_list == null || m_unit_version_list.Length == 0 || m_unit_version_list[0] == null
                      || "".Equals(m_unit_version_list[0]))
                {
                    m_main_version = 0;
                    m_sub_version = 0;
                }
                else
                {
                    // Keeps the text before the first 'R', splits it on '.', and parses the first
                    // two pieces. For "2.90R1" this gives "2.90", then main 2 and sub 90.
                    string[] val1 = m_unit_version_list[0].Split(new Char[] { 'R' });
                    if (val1 != null && val1.Length > 0)
                    {
                        val1 = val1[0].Split(new Char[] { '.' });
                        // With fewer than two pieces, as for "3", neither field is written and the
                        // previous values are returned. A third piece, as in "2.90.1", is ignored.
                        if (val1 != null && val1.Length > 1)
                        {
                            // int.Parse throws FormatException on a non-digit piece such as
                            // "2.9a", or on an empty piece such as the first one in ".5".
                            m_main_version = int.Parse(val1[0]);
                            m_sub_version = int.Parse(val1[1]);
                        }
                    }
                }
                return m_main_version;
            }
        }

        private int m_sub_version = 0;
        /// <summary>
        /// Repeats main_version's parse and writes both fields, so a read of either getter
        /// refreshes both from entry 0.
        /// </summary>
        public int sub_version
        {
            get
            {
                if (m_unit_version_list == null || m_unit_version_list.Length == 0 || m_unit_version_list[0] == null
                      || "".Equals(m_unit_version_list[0]))
                {
                    m_main_version = 0;
                    m_sub_version = 0;
                }
                else
                {
                    string[] val1 = m_unit_version_list[0].Split(new Char[] { 'R' });
                    if (val1 != null && val1.Length > 0)
                    {
                        val1 = val1[0].Split(new Char[] { '.' });
                        if (val1 != null && val1.Length > 1)
                        {
                            m_main_version = int.Parse(val1[0]);
                            m_sub_version = int.Parse(val1[1]);
                        }
                    }
                }
                return m_sub_version;
            }
        }

        /// <summary>
        /// True from 2.90 on: main above 2, or main 2 with sub 90 or more. For example, 2.90 and
        /// 3.0 give true, while 2.89 and 1.99 give false.
        /// </summary>
        public bool is_with_a
        {
            get
            {
                // Each read runs the version parse twice, once through each getter.
                return main_version > 2 || (main_version > 1 && sub_version >= 90);
            }
        }

        /// <summary>
        /// Three rows of three null strings, preallocated so that indexing [i][j] with i and j
        /// below 3 works before any assignment.
        /// </summary>
        private string[][] m_ext_unit_version_list = new string[3][] { new string[3], new string[3], new string[3] };
        public string[][] ext_unit_version_list
        {
            get { return m_ext_unit_version_list; }
            set { m_ext_unit_version_list = value; }
        }

        public int? stby_time { get; set; }

        public int? unit_status { get; set; }
        public int? unit_image_enable { get; set; }
        public string unit_image { get; set; }

        /// <summary>
        /// Holds three zeros until filled or replaced.
        /// </summary>
        private int[] m_ext_unit_status_list = new int[3];
        public int[] ext_unit_status_list
        {
            get { return m_ext_unit_status_list; }
            set { m_ext_unit_status_list = value; }
        }

        public int? syn_status { get; set; }
        public int? battery_type { get; set; }
        public int? audio_mode { get; set; }
        public int? opration_mode { get; set; }                     // 動作モード/Mode of business
        public int? isOperationModeExtOn { get; set; }              // 外部機器接続拡張設定 ON/Extension of external connection   
        public int? isOperationModeExtPair { get; set; }            // 外部機器接続拡張設定 ペア/Extension of external connection 
        /// <summary>
        /// This is a plain bool, so it reads false until set, whereas the update request carries
        /// this name as int?.
        /// </summary>
        public bool isSecurityEnhanceMode { get; set; }             // セキュリティ設定/Security Settings
        public int? unit_ch_num { get; set; }                       // 最大チャンネル数/The maximum number of channels
        /// <summary>
        /// The data_version_* values carry ScriptIgnore and stay out of JavaScriptSerializer
        /// output.
        /// </summary>
        [ScriptIgnore]
        public ulong? data_version_unit { get; set; }
        [ScriptIgnore]
        public ulong? data_version_unit_image { get; set; }
        [ScriptIgnore]
        public ulong? data_version_antenna { get; set; }
        [ScriptIgnore]
        public ulong? data_version_mic { get; set; }
        [ScriptIgnore]
        public ulong? data_version_current { get; set; }
		public int init_unit_password { get; set; }
        public uint deviceVersion { get; set; }
        public string selfIPv4Address { get; set; }
        public uint modelInfo { get; set; }
    }
}
