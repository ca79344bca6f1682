/*
 * Holds shared constants: the role id, the connection type, post-login page targets and IP
 * prefixes, version-up target and module codes taken from the native wrapper enums, device state
 * codes, and transmission quality result codes.
 */
using DeviceControl.Device.Wrapper;

namespace DeviceControl
{
    /// <summary>
    /// 定義値
    /// </summary>
    static class Definition
    {
        /// <summary>
        /// ユーザー権限
        /// </summary>
        public static class ROLE
        {
            public const int SYSTEM_MANAGE = 1;
        }

        /// <summary>
        /// 接続種別（m_function_access_right.connection_type）
        /// </summary>
        public enum DEVICE_USE
        {
            MODEM = 1,
        }

        /// <summary>
        /// ログイン後の遷移先と自IPの選択
        /// </summary>
        public static class LOGIN
        {
            public const int JUMP_TO_COMMUNICATION_PAGE = 1;
            public const int JUMP_TO_WIRED_COMM_SETTING_PAGE = 2;
            /// <summary>
            /// "192.168.0." also begins with "192.168.", so any address that matches segment 1
            /// matches segment 2 as well.
            /// </summary>
            public const string NETWORK_SEGMENT_1 = "192.168.0.";
            public const string NETWORK_SEGMENT_2 = "192.168.";
            public const string NETWORK_SEGMENT_3 = "172.";
            public const string NETWORK_SEGMENT_4 = "10.";
        }

        /// <summary>
        /// バージョンアップ
        /// </summary>
        public static class VERSION_UPDATE
        {
            /// <summary>
            /// Targets are cast from the native library enums, so their numbers always equal what
            /// the library expects.
            /// </summary>
            public const int TARGET_MAIN = (int)ePMDC_SND_TargerDevice.ePMDC_SND_TargerDevice_MainUnit;
            public const int TARGET_DEVICE = (int)ePMDC_SND_TargerDevice.ePMDC_SND_TargerDevice_ExtUnit;
            public const int TARGET_ANTENNA = (int)ePMDC_SND_TargerDevice.ePMDC_SND_TargerDevice_Antenna;
            public const int TARGET_FEP = (int)ePMDC_SND_TargerDevice.ePMDC_SND_TargerDevice_AntennaStation;

            public const int VUP_MODULE_WIFI = (int)ePMDC_SND_AS_VupTarget.ePMDC_SND_VupTarget_AS_App2;
            public const int VUP_MODULE_WIFI_AP = (int)ePMDC_SND_AS_VupTarget.ePMDC_SND_VupTarget_AS_App3;

            /// <summary>
            /// The size limit for version-up data is the native library constant, not a value
            /// chosen here.
            /// </summary>
            public const int UPDATE_DATA_MAX_LEN = DeviceConst.PMDC_SND_VUPDATA_MAX_LENGTH;

            // 機器状態
            public const int BEFORE_STARTUP = 0x01;
            /// <summary>
            /// Several names share a value (0x00 for WAIT_COMMUNICATION and INITIALIZE, 0x01 for
            /// BEFORE_STARTUP and READY_TO_WORK), so a state code alone cannot tell them apart.
            /// </summary>
            public const int NO_DEVICE = 0x0F;
            public const int WAIT_COMMUNICATION = 0x00;
            public const int INITIALIZE = 0x00;
            public const int READY_TO_WORK = 0x01;
        }
    }

    /// <summary>
    /// データ種別
    /// </summary>
    static class DataType
    {
        /// <summary>
        /// 伝送品質判定の結果
        /// </summary>
        public enum TransmissionQualityDetermination
        {
            execution = 0,
            /// <summary>
            /// Failure is -1, so a zero result means the determination ran.
            /// </summary>
            fail = -1,
        }
    }
}
