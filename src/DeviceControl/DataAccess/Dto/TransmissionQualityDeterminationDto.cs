/*
 * Carries a transmission quality test result for one physical channel of a unit, with unsigned
 * send and receive counts.
 */
using System.Data.Common;

namespace DeviceControl.DataAccess.Dto
{
    class TransmissionQualityDeterminationDto : BaseDto
    {
        //物理チャンネル種別
        public int object_category { get; set; }

        //物理チャンネル番号
        public int object_no { get; set; }

        //本機ID
        public int m_unit_id { get; set; }

        //送受信結果
        public int result { get; set; }

        //送信ビット数
        public uint send_bytes { get; set; }

        //受信ビット数
        public uint recv_bytes { get; set; }
    }
}
