/*
 * Pairs the current unit list with the full unit list, both held as untyped object arrays.
 */
namespace DeviceControl.DataAccess.Dto {
	class AllUnitListDto : BaseDto
	{
        /// <summary>
        /// The parameterless constructor is private, so instances come only from the two-list
        /// constructor.
        /// </summary>
        private AllUnitListDto() { }
        public AllUnitListDto(object[] current_unit_list, object[] unit_list) {
            this.current_unit_list = current_unit_list;
            this.unit_list = unit_list;
        }
        
        public object[] current_unit_list { get; set; }
        public object[] unit_list { get; set; }
    }
}
