namespace DeviceControl.DataAccess.Command {
	/// <summary>
	/// Every setting is carried as a string, so port and addresses get no numeric or format
	/// validation here.
	/// </summary>
	class SetupUnitRequestCommand : CommandBase {
        // 出力値　元IPアドレス
		public string orgipaddress { get; set; }

        // 入力値　機材MAC
        public string clientMac { get; set; }

        // 入力値　機材型名称
        public string unitModelName { get; set; }
        
        // 出力値　IPタイプ
        public string iptype { get; set; }

        // 出力値　ポート番号
        public string portnumber { get; set; }

        // 出力値　IPアドレス
        public string ipaddress { get; set; }
      
        // 出力値　サブネットマスク
        public string subnetmask { get; set; }
       
        // 出力値　デフォルトゲートウェイ
        public string defaultgatway { get; set; }

        // 出力値　DNSタイプ
        public string dnstype { get; set; }

        // 出力値　プライマリDNS
        public string primarydns { get; set; }

        // 出力値　セカンダリDNS
        public string secondarydns { get; set; }

        // 出力値　構成チェックフラグ(更新の有無判定用フラグ)
        public string checkFlg { get; set; }
    }
}
