using System;

namespace DeviceControl.DataAccess.Dto {
	[Serializable]
    class UnitExtInfoDto : UnitInfoDto {
        public UnitExtInfoDto() {
            m_ant_info_list = new AntennaInfoDto[8];
            m_mic_info_list = new MicInfoDto[16];
            m_channel_info_list = new ChannelInfoDto[16];

            for (int i = 0; i < 16; i++) {
                m_mic_info_list[i] = new MicInfoDto();
                m_channel_info_list[i] = new ChannelInfoDto();
            }

			for ( int i = 0; i < 8 ; i++ ){
                m_ant_info_list[i] = new AntennaInfoDto();
            }
        }

        private AntennaInfoDto [] m_ant_info_list;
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
