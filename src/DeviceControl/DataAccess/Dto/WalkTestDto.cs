namespace DeviceControl.DataAccess.Dto {
	class WalkTestDto : BaseDto
	{
		/// <summary>
		/// No units or ranges are enforced on these values.
		/// </summary>
		public int time{ get; set; }
		public int rssi{ get; set; }

        // 2012/02/07 No.16. 天線ダイバーシチ表示対応 start Ver.4.1
        public int? antenna_no { get; set; }
        // 2012/02/07 No.16. 天線ダイバーシチ表示対応 end Ver.4.1
    }
}
