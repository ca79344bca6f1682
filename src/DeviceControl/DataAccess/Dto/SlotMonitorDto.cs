/*
 * Object category and number on one main unit, with a jagged int[][] slot_monitor_list.
 */
namespace DeviceControl.DataAccess.Dto {
    class SlotMonitorDto : BaseDto {
        public int object_category { get; set; }
        public int object_no { get; set; }
        public int m_unit_id { get; set; }
        public int[][] slot_monitor_list { get; set; }
    }
}
