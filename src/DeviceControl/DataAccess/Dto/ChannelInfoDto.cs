/*
 * Groups the mics of one channel. SaveRealTimeData walks mic_info_list across every channel to
 * build its mic updates.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace DeviceControl.DataAccess.Dto
{
    [Serializable]
    class ChannelInfoDto
    {
        ///// 一括マイク状態　使用無し
        public int? use_mic_status { get; set; }

        /// チャンネル登録状態　使用無し
        public int channel_register_status { get; set; }

        /// <summary>
        /// マイク情報リスト
        /// </summary>
        private List<MicInfoDto> m_mic_info_list = new List<MicInfoDto>();

        /// <summary>
        /// Starts as an empty list, but the setter can replace it, including with null.
        /// </summary>
        public List<MicInfoDto> mic_info_list { get { return m_mic_info_list; } set { m_mic_info_list = value; } }

    }
}
