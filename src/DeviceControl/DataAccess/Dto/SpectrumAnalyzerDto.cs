/*
 * Carries spectrum readings for one physical channel of a unit: an array of signal strengths plus
 * an insertion-loss value.
 */
using System.Data.Common;

namespace DeviceControl.DataAccess.Dto
{
    class SpectrumAnalyzerDto : BaseDto
    {
        //物理チャンネル種別
        public int object_category { get; set; }

        //物理チャンネル番号
        public int object_no { get; set; }

        //本機ID
        public int m_unit_id { get; set; }

        //受信信号強度の配列
        public int[] rssi_list { get; set; }

        //挿入損失値(Log to Ant)
        public int lte { get; set; }
    }
}
