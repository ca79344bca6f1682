/*
 * Serializable mic state and settings. m_mic_id and is_used carry ScriptIgnore, so
 * JavaScriptSerializer leaves them out of JSON.
 */
using System;
using System.Web.Script.Serialization;

namespace DeviceControl.DataAccess.Dto {
    [Serializable]
    class MicInfoDto : BaseDto {
        public int? dect_id { get; set; }
        public int? mic_no { get; set; }
        public int? mic_status { get; set; }
        public int? battery_status { get; set; }
        public int? rf_level { get; set; }
        public int? audio_level { get; set; }
        public int? rf_err_status { get; set; }
        public int? ant_no { get; set; }
        public int? Volume { get; set; }
        public bool? isMuted { get; set; }
        public string mic_name { get; set; }
        public int? mic_color { get; set; }
        public int? mic_model { get; set; }
        /// <summary>
        /// Unlike the nullable members, mic_sense is a plain int and reads 0 when never set.
        /// </summary>
        public int mic_sense { get; set; }
        public int? mic_hpf { get; set; }
        public int? mic_reg_ch { get; set; }
        [ScriptIgnore]
        public int? m_mic_id { get; set; }
        [ScriptIgnore]
        public int is_used { get; set; }

        /// <summary>
        /// Starts as three null entries; the setter stores any replacement as given, whatever its
        /// length, or null.
        /// </summary>
        private string[] m_version_list = new string[3];
		public string[] version_list {
			get { return m_version_list; }
			set { m_version_list = value; }
		}
    }
}
