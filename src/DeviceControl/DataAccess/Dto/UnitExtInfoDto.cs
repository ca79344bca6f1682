/*
 * Extends UnitInfoDto with antenna, mic and channel DTO arrays, whose lengths come from
 * DeviceConst constants. The constructor fills every slot with a new, empty DTO, so no entry
 * starts null.
 */
using System;
using DeviceControl.Device.Wrapper;

namespace DeviceControl.DataAccess.Dto {
	[Serializable]
    class UnitExtInfoDto : UnitInfoDto {
        public UnitExtInfoDto() {
            m_ant_info_list = new AntennaInfoDto[DeviceConst.PMDC_SND_MAX_ANTENNA_NUM];
            m_mic_info_list = new MicInfoDto[DeviceConst.PMDC_SND_MAX_CURRENT_MIC_NUM];
            m_channel_info_list = new ChannelInfoDto[DeviceConst.PMDC_SND_MAX_CURRENT_MIC_NUM];

            // The mic and channel arrays share one length, so a single loop fills slot i of both.
            for (int i = 0; i < DeviceConst.PMDC_SND_MAX_CURRENT_MIC_NUM; i++) {
                m_mic_info_list[i] = new MicInfoDto();
                m_channel_info_list[i] = new ChannelInfoDto();
            }

			for ( int i = 0; i < DeviceConst.PMDC_SND_MAX_ANTENNA_NUM ; i++ ){
                m_ant_info_list[i] = new AntennaInfoDto();
            }
        }

        private AntennaInfoDto [] m_ant_info_list;
        /// <summary>
        /// These setters store a replacement array as given, without the constructor's fill, so its
        /// entries may be null.
        /// </summary>
        public AntennaInfoDto [] ant_info_list {
            get { return m_ant_info_list; }
            set { m_ant_info_list = value; }
        }

        private MicInfoDto [] m_mic_info_list;
        public MicInfoDto [] mic_info_list {
            get { return m_mic_info_list; }
            set { m_mic_info_list = value; }
        }

        private ChannelInfoDto [] m_channel_info_list;
        public ChannelInfoDto [] channel_info_list {
            get { return m_channel_info_list; }
            set { m_channel_info_list = value; }
        }
    }
}
