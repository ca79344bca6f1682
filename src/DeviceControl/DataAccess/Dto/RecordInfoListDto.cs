/*
 * Pairs record_count with an untyped record_list; the count is set separately and not derived from
 * the list.
 */
namespace DeviceControl.DataAccess.Dto {
    class RecordInfoListDto {
		public int record_count { get; set; }
		public object [] record_list { get; set; }
	}
}
