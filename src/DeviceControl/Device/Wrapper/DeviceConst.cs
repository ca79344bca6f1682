/*
 * Holds fixed sizes, limits and counts for device control, with a group of PMDC_SND values, plus
 * HTTP port bounds and parameter offsets and alignment.
 */
namespace DeviceControl.Device.Wrapper
{
    /// <summary>
    /// Only const fields: C# copies their values into the code that uses them, so after a change
    /// every dependent assembly must be rebuilt to see the new value.
    /// </summary>
    class DeviceConst
    {
        public const int PMDC_IP_MAX_LENGTH = 20;
        public const int PMDC_AUTH_MAX_LENGTH = 40;
        public const int PMDC_URL_MAX_LENGTH = 255;
        public const int PMDC_URL_STR_LENGTH = 255;
        public const int PMDC_READ_HTTP_BUFFER_SIZE = 4096;
        /// <summary>
        /// Inclusive port bounds spanning the full 16-bit range, 0 to 65535.
        /// </summary>
        public const int PMDC_MIN_HTTP_PORT_NUM = 0;
        public const int PMDC_MAX_HTTP_PORT_NUM = 65535;

        public const int PMDC_PAV_SEND_TARGET_MAX_LENGTH = 20;
        public const int PMDC_PAV_RECEIVE_BUF_SIZE = 262144;

        // PMDC-SND
        public const int PMDC_SND_VERSION_LENGTH = 8;
        public const int PMDC_SND_UNIT_NAME_LENGTH = 32;
        public const int PMDC_SND_IMAGE_DATA_LENGTH = 172800;
        public const int PMDC_SND_AUTH_DATA_LENGTH = 16;
        public const int PMDC_SND_DECTID_LENGTH = 8;
        public const int PMDC_SND_LOG_PARAM_LENGTH = 11;
        public const int PMDC_SND_MAX_ANTENNA_NUM = 8;
        public const int PMDC_SND_MAX_MIC_NUM = 100;
        public const int PMDC_SND_MAX_CURRENT_MIC_NUM = 16;
        public const int PMDC_SND_MAX_LOG_COUNT = 14000;
        public const int PMDC_SND_SLOT_MAX_NUM = 12;
        public const int PMDC_SND_TESTCOMMAND_MAX_LENGTH = 81;
        public const int PMDC_SND_TESTCOMMAND_MAX_STORE_NUM = 50;
        public const int PMDC_SND_VUPDATA_MAX_LENGTH = 32768;
        public const int PMDC_SND_ERROR_INFO_MAX_NUM = 500;
        public const int PMDC_SND_SPECTRUMANALYZER_REF_NUM = 33;

        public const int PMDC_DEVICE_PARAM_OFFSET1 = 0;
        public const int PMDC_DEVICE_PARAM_OFFSET2 = 0;
        public const int PMDC_DEVICE_PARAM_ALIGNMENT = 4;
    }
}
