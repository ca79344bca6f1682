/*
 * Pairs exec_percent with the m_unit_id it belongs to.
 */
namespace DeviceControl.DataAccess.Dto {
	class VersionUpdateDto : BaseDto
    {
		public int exec_percent { get; set; }
        public int m_unit_id { get; set; }
        
    }
}
