/*
 * WalkTestDto entries for one mic_no on one main unit, plus min_value.
 */
namespace DeviceControl.DataAccess.Dto {
	class WalkTestListDto : BaseDto
	{
		public int mic_no { get; set; }
		public WalkTestDto[] walk_test_list { get; set; }
		public int m_unit_id { get; set; }
		public int min_value { get; set; }
	}
}
