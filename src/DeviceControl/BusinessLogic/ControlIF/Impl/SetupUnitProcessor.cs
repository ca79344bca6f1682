/*
 * Configures a networked camera unit over a UDP broadcast protocol and reports success or an error
 * code. For a static address that differs from the current one, DoProcess first pings the new
 * address and refuses if anything answers. doSetupCamera then broadcasts a setup packet to port
 * 10670 up to three times and waits on port 10669 for an acknowledgement with op "03". On
 * acknowledgement it broadcasts a closing packet, and it can also broadcast a lookup and wait for
 * a reply that confirms the new settings. Every packet has a 48-byte header (version, length, op,
 * two MACs, an IPv4 address, packet number, identifier and reserved bytes), then type-length-value
 * options ending in type 0xFFFF; getReceivedInfo parses replies in this format into ReceivedInfo.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Text;
using System.Diagnostics;
using System.Net;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;
using System.Linq;
using DeviceControl.Common;
using System.Text.RegularExpressions;
using System.Management;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
	/// <summary>
	/// Processor class for setup unit
	/// </summary>
	internal class SetupUnitProcessor : IProcessor
	{
        /// <summary>
        /// Used both as the request's iptype value and as the decimal text expected in a reply's
        /// option 0 value; getSetupInfo writes the byte 3 into option 0 for it.
        /// </summary>
        public const string IP_TYPE_STATIC = "2";

        /// <summary>
        /// DHCP request type; a static request puts 3 in option 0, any other iptype puts 0 there.
        /// </summary>
        public const string IP_TYPE_DHCP = "0";

        /// <summary>
        /// Selects value byte 0x92 (146) in option 166 of the setup packet, and a reply must then
        /// report "146".
        /// </summary>
        public const string DNS_TYPE_MANUAL = "DnsManual";

        public const string SETUP_CAMERA_TYPE_IP_DUPLICATIONS = "IpDuplications";

        public const string IP_POWERON_OVER_20MINUTES = "IpPowerOnOver20Minutes";

        /// <summary>
        /// With DHCP, isUpdateSucceeded then requires the reply's option 166 to read "144".
        /// </summary>
        public const string DNS_TYPE_AUTO = "DnsAuto";

        /// <summary>
        /// Mode values for WhiteOrBlackList, which decides how isRightCameraDatatype treats
        /// modelList.
        /// </summary>
        public const int WHITELIST = 1;
        public const int BLACKLIST = 2;
        public const string MODELPREFIX = "CAM:";
		/// <summary>
		/// Comma-separated model names, compared after every "CAM:" has been removed from the
		/// reported type; when empty, Split yields one empty entry.
		/// </summary>
		private string modelList = "";
        /// <summary>
        /// Starts as whitelist, so a model is accepted only if modelList names it.
        /// </summary>
        private int WhiteOrBlackList = WHITELIST;

		/// <summary>
		/// Holds one parsed reply: header numbers become hex text, addresses become dotted decimal
		/// text, and option values are filled in only when their option appears in the packet.
		/// </summary>
		public class ReceivedInfo
		{

			public string version;
			public int length;
			/// <summary>
			/// Two op bytes read as one big-endian number and printed as at least two hex digits;
			/// bytes 00 03 give "03" and bytes 00 0E give "0E", the values the wait loops test for.
			/// </summary>
			public string op;
			/// <summary>
			/// Six header bytes as uppercase hex pairs joined by hyphens; isUpdateSucceeded
			/// compares this text directly with the request's clientMac.
			/// </summary>
			public string clientMac;
			public string serverMac;
			public string serverIpAddress;
			public string packetNo;
			public string identifier;
			public string reserved;
			public string minorVersion;
			public string model;
			public string reserved2;
			public string ipv4Address;
			/// <summary>
			/// Decimal text of the single value byte of option 0, compared with the request's
			/// iptype string.
			/// </summary>
			public string ipv4Dhcp;
			public string ipv4SubnetMask;
			public string ipv4DefaultGateway;
			/// <summary>
			/// Decimal text of the value byte of option 166: "146" for manual DNS, "144" for
			/// automatic.
			/// </summary>
			public string ipv4Dns;
			public string ipv4PrimaryDns;
			public string ipv4SecondaryDns;
			/// <summary>
			/// Option 37 value as a big-endian 16-bit number; bytes 1F 90 give 8080.
			/// </summary>
			public int ipv4HttpPort;
			public string cameraIpv4Address;
            public string unitTitleOnTheScreen;
            public string unitModelName;
            public string ipv4Duplications;
            /// <summary>
            /// Decimal text of the second value byte of option 180.
            /// </summary>
            public string startover20minute;

			public ReceivedInfo()
			{
				this.version = null;
				this.length = 0;
				this.op = null;
				this.clientMac = null;
				this.serverMac = null;
				this.serverIpAddress = null;
				this.packetNo = null;
				this.identifier = null;
				this.reserved = null;
				this.minorVersion = null;
				this.model = null;
				this.reserved2 = null;
				this.ipv4Address = null;
				this.ipv4Dhcp = null;
				this.ipv4SubnetMask = null;
				this.ipv4DefaultGateway = null;
				this.ipv4PrimaryDns = null;
				this.ipv4SecondaryDns = null;
				this.ipv4HttpPort = 0;
				this.cameraIpv4Address = null;
                this.unitTitleOnTheScreen = null;
                this.unitModelName = null;
                this.ipv4Duplications = null;
                this.startover20minute = null;
			}
		}

		#region Public Method

		#region Interface impl

		/// <summary>
		/// Each reply is a fresh command object: ResponseSuccessCommand, or ResponseErrorCommand
		/// with eID_0033 when the new static address answers a ping and eID_0034 when setup fails.
		/// The cast throws InvalidCastException for any other message type.
		/// </summary>
		public CommandBase DoProcess(CommandBase message, IDbConnection connection)
		{
			SetupUnitRequestCommand req = (SetupUnitRequestCommand)message;
			ResponseSuccessCommand res = new ResponseSuccessCommand();
			string errType = string.Empty;
            if (req.iptype == IP_TYPE_STATIC)
            {
                // The ping runs only when the static address actually changes; because of
                // short-circuit evaluation, no ping is sent when the address equals orgipaddress.
                if (req.orgipaddress != req.ipaddress && PingCheck(req.ipaddress))
                {
                    ResponseErrorCommand errorMessage = new ResponseErrorCommand();
                    errorMessage.error_code = "eID_0033";
                    return errorMessage;
                }
            }
             
			// errType is passed by reference, but doSetupCamera never assigns it.
			if (!doSetupCamera(req, ref errType))
			{
				ResponseErrorCommand errorMessage = new ResponseErrorCommand();
				errorMessage.error_code = "eID_0034";
				return errorMessage;
            }
            
			return res;
		}

		#endregion

		#endregion

		#region Private Method
		/// <summary>
		/// Broadcasts the lookup packet once from an ephemeral local port. A null packet makes
		/// msg.Length throw; that exception, like any send error, is logged and not rethrown.
		/// </summary>
		private void SendMessage()
		{
			UdpClient udpClient = null;
			IPEndPoint broadcast = new IPEndPoint(IPAddress.Broadcast, 10670);
			IPEndPoint anyPortInfo = new IPEndPoint(IPAddress.Any, 0);
			try
			{
				udpClient = new UdpClient(anyPortInfo);
				byte[] msg = getLookUpPacketInfo();
				udpClient.Send(msg, msg.Length, broadcast);
			}
			catch (Exception ex)
			{
				Log.Error("", ex);
			}
			finally
			{
				if ( udpClient != null)
				{
					udpClient.Close();
					udpClient = null;
				}
			}
		}

		/// <summary>
		/// Returns null for input shorter than the 48-byte header, for an option that runs past the
		/// end of the buffer, or on any exception, so callers only need a null check. Two-byte
		/// numbers are read big-endian as high*256+low.
		/// </summary>
		private ReceivedInfo getReceivedInfo(byte[] data)
		{
			try
			{
				if (data == null || data.Length < 48)
				{
					return null;
				}
				ReceivedInfo receivedInfo = new ReceivedInfo();
				// Bytes 00 01 give 1, printed "01".
				receivedInfo.version = (data[0] * 256 + data[1]).ToString("X2");
				// Left as a number and never checked against data.Length.
				receivedInfo.length = (data[2] * 256 + data[3]);
				receivedInfo.op = (data[4] * 256 + data[5]).ToString("X2");
				receivedInfo.clientMac = (data[6]).ToString("X2") + "-" + (data[7]).ToString("X2") + "-" + (data[8]).ToString("X2") + "-" +
											(data[9]).ToString("X2") + "-" + (data[10]).ToString("X2") + "-" + (data[11]).ToString("X2");
				Log.Debug("****SetupUnitProcessor.isReceivedClientAck****** receivedInfo.clientMac : " + receivedInfo.clientMac);
				receivedInfo.serverMac = (data[12]).ToString("X2") + "-" + (data[13]).ToString("X2") + "-" + (data[14]).ToString("X2") + "-" +
											(data[15]).ToString("X2") + "-" + (data[16]).ToString("X2") + "-" + (data[17]).ToString("X2");
				Log.Debug("****SetupUnitProcessor.isReceivedClientAck****** receivedInfo.serverMac : " + receivedInfo.serverMac);
				// In packets this program builds, bytes 18 to 21 hold the sender's own IPv4
				// address.
				receivedInfo.serverIpAddress = (data[18]).ToString() + "." + (data[19]).ToString() + "." + (data[20]).ToString() + "." + (data[21]).ToString();
				receivedInfo.packetNo = (data[22] * 256 + data[23]).ToString("X2");
				receivedInfo.identifier = (data[24]).ToString("X2") + " " + (data[25]).ToString("X2") + " " + (data[26]).ToString("X2") + " " + (data[27]).ToString("X2") + " " + (data[28]).ToString("X2") + " " +
											(data[29]).ToString("X2") + " " + (data[30]).ToString("X2") + " " + (data[31]).ToString("X2") + " " + (data[32]).ToString("X2") + " " + (data[33]).ToString("X2");
				receivedInfo.reserved = (data[34]).ToString("X2");
				receivedInfo.minorVersion = (data[35]).ToString("X2");
				receivedInfo.model = (data[36]).ToString("X2");
				receivedInfo.reserved2 = (data[37]).ToString("X2") + " " + (data[38]).ToString("X2") + " " + (data[39]).ToString("X2") + " " +
											(data[40]).ToString("X2") + " " + (data[41]).ToString("X2") + " " + (data[42]).ToString("X2") + " " + (data[43]).ToString("X2") + " " +
											(data[44]).ToString("X2") + " " + (data[45]).ToString("X2") + " " + (data[46]).ToString("X2") + " " + (data[47]).ToString("X2");
				// Address and name fields start as empty strings, not null, so a reply without
				// these options compares as "" in the wait loops; mask, gateway and DNS stay null
				// when absent.
				receivedInfo.ipv4Address = string.Empty;
				receivedInfo.ipv4HttpPort = 0;
				receivedInfo.cameraIpv4Address = string.Empty;
                receivedInfo.unitTitleOnTheScreen = string.Empty;
                receivedInfo.unitModelName = string.Empty;

				int index;
				// Every option is a 2-byte type, a 2-byte size and size value bytes; the loop
				// steps over each one by 4+size.
				for (index = 48; index < data.Length; )
				{
					// The 4-byte option header must fit, or the whole packet is rejected.
					if (index + 4 > data.Length)
					{
						return null;
					}
					int type = (data[index] * 256 + data[index + 1]);
					int size = (data[index + 2] * 256 + data[index + 3]);
					// The check uses the bytes the switch actually reads, not the declared size.
					// Unknown types read nothing, so only their header must fit; type 35 with size
					// 8 at index 82 needs at least 94 bytes.
					if (index + 4 + getOptionReadLength(type, size) > data.Length)
					{
						return null;
					}

					switch (type)
					{
						case 0:		// DHCP or Manual
							receivedInfo.ipv4Dhcp = (data[index + 4]).ToString();
							break;
						case 32:	// IPv4 Address
							receivedInfo.ipv4Address = (data[index + 4]).ToString() + "." + (data[index + 5]).ToString() + "." + (data[index + 6]).ToString() + "." + (data[index + 7]).ToString();
							Log.Debug("****SetupUnitProcessor.isReceivedClientAck****** receivedInfo.ipv4Address : " + receivedInfo.ipv4Address);
							break;
						case 33:	// IPv4 Subnet Mask
							receivedInfo.ipv4SubnetMask = (data[index + 4]).ToString() + "." + (data[index + 5]).ToString() + "." + (data[index + 6]).ToString() + "." + (data[index + 7]).ToString();
							break;
						case 34:	// IPv4 Default Gateway
							receivedInfo.ipv4DefaultGateway = (data[index + 4]).ToString() + "." + (data[index + 5]).ToString() + "." + (data[index + 6]).ToString() + "." + (data[index + 7]).ToString();
							break;
						case 35:	// IPv4 Primary and Secondary DNS Server IP
							receivedInfo.ipv4PrimaryDns = (data[index + 4]).ToString() + "." + (data[index + 5]).ToString() + "." + (data[index + 6]).ToString() + "." + (data[index + 7]).ToString();
							// The secondary DNS is read only when the declared size is larger than
							// 4, which matches the 8 bytes getOptionReadLength demands in that
							// case.
							if ( size > 4)
							{
								receivedInfo.ipv4SecondaryDns = (data[index + 8]).ToString() + "." + (data[index + 9]).ToString() + "." + (data[index + 10]).ToString() + "." + (data[index + 11]).ToString();
							}
							break;
						case 37:	// IPv4 HTTP Port
							receivedInfo.ipv4HttpPort = (data[index + 4] * 256 + data[index + 5]);
							break;
                        case 160:    // IPv4 Camera Ip Address
							receivedInfo.cameraIpv4Address = (data[index + 4]).ToString() + "." + (data[index + 5]).ToString() + "." + (data[index + 6]).ToString() + "." + (data[index + 7]).ToString();
							Log.Debug("****SetupUnitProcessor.isReceivedClientAck****** receivedInfo.cameraIpv4Address : " + receivedInfo.cameraIpv4Address);
							break;
                        case 166:    // IPv4 AddressType Dns
							receivedInfo.ipv4Dns = (data[index + 4]).ToString() ;
							break;
                        case 167:   // Unit title on the screen
                            // Exactly 16 ASCII bytes are read whatever size says, and NUL
                            // characters are removed.
                            receivedInfo.unitTitleOnTheScreen = Regex.Replace(Encoding.ASCII.GetString(data, index + 4, 16), "\\0", "");
                            break;
                        case 168:   // Unit model name
                            receivedInfo.unitModelName = Regex.Replace(Encoding.ASCII.GetString(data, index + 4, 16), "\\0", "");
                            break;
                        case 180:
                            // Reads the second of the two value bytes that getOptionReadLength
                            // allows for type 180.
                            receivedInfo.startover20minute = (data[index + 5]).ToString();
                            break;
						// Setting index to the buffer length ends the loop once the 4+size step
						// runs below.
						case 65535:	// End of the options
							index = data.Length;
							break;
						default:
							break;
					}

					// A declared size of 0 still moves forward 4 bytes, so the loop always ends.
					index += (4 + size);
				}
				return receivedInfo;
			}
			catch (Exception ex)
			{
				Log.Error("", ex);
				return null;
			}

        }

        /// <summary>
        /// Gives the number of value bytes the parser reads for each option type, so bounds checks
        /// match the reads; type 35 needs 8 bytes only when its declared size is above 4, and
        /// unknown types give 0.
        /// </summary>
        private static int getOptionReadLength(int type, int size)
        {
            switch (type)
            {
                case 0:
                case 166:
                    return 1;
                case 32:
                case 33:
                case 34:
                case 160:
                    return 4;
                case 35:
                    return size > 4 ? 8 : 4;
                case 37:
                case 180:
                    return 2;
                case 167:
                case 168:
                    return 16;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Accepts a type string only if it starts with "CAM:". With a whitelist it returns true
        /// only when the remaining name equals a modelList entry; with a blacklist it returns true
        /// unless the name equals one. For example, "CAM:HE130" with the whitelist "HE130,HE120"
        /// gives true. Substring throws for strings shorter than four characters.
        /// </summary>
        private bool isRightCameraDatatype(string currentType)
        {
			bool flg = false;
            Console.WriteLine(currentType);
			if (!MODELPREFIX.Equals(currentType.Substring(0, 4)))
			{
				return flg;
			}

			string[] modelArray = modelList.Split(',');

			if (WhiteOrBlackList == WHITELIST)
			{
				for (int i = 0; i < modelArray.Length; i++)
				{
					if (currentType.Replace(MODELPREFIX, "") == modelArray[i])
					{
						flg = true;
						break;
					}
				}
			}
			else if (WhiteOrBlackList == BLACKLIST)
			{
				flg = true;

				for (int i = 0; i < modelArray.Length; i++)
				{
					if (currentType.Replace(MODELPREFIX, "") == modelArray[i])
					{
						flg = false;
						break;
					}
				}
			}

			return flg;
        }

		/// <summary>
		/// Builds the 92-byte lookup request with op 0x000D, a zeroed destination MAC, this host's
		/// MAC and IPv4 address, and packet number 0. After the header come a 0xFFF0 marker and its
		/// count, a run of 2-byte option codes and a closing 0xFFFF. Returns null if anything
		/// throws.
		/// </summary>
		private byte[] getLookUpPacketInfo()
		{
			try
			{
				byte[] data = new byte[92];
				int index = 0;

				data[0] = 0x00;			// Version
				data[1] = 0x01;
				data[2] = 0x00;			// Length
				data[3] = 0x2a;
				data[4] = 0x00;			// OP
				data[5] = 0x0D;
				index = 6;
				for (int i = index; i < index + 6; i++)
				{
					data[i] = 0x00;		// Destible MAC
				}
				index += 6;

				// The fixed writes begin at offset 22, so a 6-byte MAC followed by a 4-byte IPv4
				// address fills offsets 12 to 21 exactly.
				byte[] MACAddress = getMacAddress();
				for (int i = 0; i < MACAddress.Length; i++)
				{
					data[index + i] = MACAddress[i];	// Source MAC
				}
				index += MACAddress.Length;

				byte[] IPAddress = getIpAddress();
				for (int i = 0; i < IPAddress.Length; i++)
				{
					data[index + i] = IPAddress[i];	// Source IP
				}
				index += IPAddress.Length;

				data[22] = 0x00;		// Packet No
				data[23] = 0x00;		// Packet no
				data[24] = 0x20;		// Identifier
				data[25] = 0x11;
				data[26] = 0x1E;
				data[27] = 0x11;
				data[28] = 0x23;
				data[29] = 0x1F;
				data[30] = 0x1E;
				data[31] = 0x19;
				data[32] = 0x13;
				data[33] = 0x00;
				data[34] = 0x00;
				data[35] = 0x00;
				data[36] = 0x01;
				index = 37;
				for (int i = 0; i < 11; i++)
				{
					data[index + 1] = 0x00;	// reserved
				}

				//option
				index = 48;
				data[48] = 0xff;			// 0xfff0	<- End
				data[49] = 0xf0;
				data[50] = 0x00;			// 0x0026	<- 38
				data[51] = 0x26;
				data[52] = 0x00;			// 0x0020	<- 0.IPv4 Address
				data[53] = 0x20;
				data[54] = 0x00;			// 0x0021	<- 1.IPv4 Subnet Mask
				data[55] = 0x21;
				data[56] = 0x00;			// 0x0022	<- 2.IPv4 Default Gateway
				data[57] = 0x22;
				data[58] = 0x00;			// 0x0023	<- 3.IPv4 Primary and Secondary DNS Server IP
				data[59] = 0x23;
				data[60] = 0x00;			// 0x0025	<- 5.IPv4 HTTP Port
				data[61] = 0x25;

				data[62] = 0x00;			// 0x0028	<- 8.IPv4 Camera IP Address
				data[63] = 0x28;
				data[64] = 0x00;			// 0x0040	<- 64.Server IP Address
				data[65] = 0x40;
				data[66] = 0x00;			// 0x0041	<- 65.Server MAC Address
				data[67] = 0x41;
				data[68] = 0x00;			// 0x0042	<- 66.Server Port Address
				data[69] = 0x42;
				data[70] = 0x00;			// 0x0044	<- 68.Image Size
				data[71] = 0x44;

				data[72] = 0x00;			// 0x00A5	<- 165.IPv4 Address Type
				data[73] = 0xA5;
				data[74] = 0x00;			// 0x00A6	<- 166.IPv4 DNS Auto
				data[75] = 0xA6;
				data[76] = 0x00;			// 0x00A7	<- 167.Unit Title on the screen
				data[77] = 0xA7;
				data[78] = 0x00;			// 0x00A8	<- 168.Unit model name
				data[79] = 0xA8;
				data[80] = 0x00;			// 0x00AD	<- 173.Camera HTTP Port
				data[81] = 0xAD;

				data[82] = 0x00;			// 0x00B3	<- 179.Multicast
				data[83] = 0xB3;

				data[84] = 0x00;			// 0x00B4	<- 180.IpPowerOnOver20Minutes
				data[85] = 0xB4;

				data[86] = 0x00;			// 0x00B7	<- 183 
				data[87] = 0xB7;

				data[88] = 0x00;			// 0x00B8	<- 184.IpDuplications
				data[89] = 0xB8;
				data[90] = 0xff;			// End
				data[91] = 0xff;

				return data;
			}
			catch (Exception ex)
			{
				Log.Error("", ex);
			}
			return null;
		}

		/// <summary>
		/// カメラセットアップ
		/// </summary>
		/// <param name="cmd">入力情報</param>
		/// <param name="errType">エラー種別</param>
		private bool doSetupCamera(SetupUnitRequestCommand cmd, ref string errType)
		{
            bool ret = false;
			UdpClient udpClient = null;
			// Mandatory 
			// - IPv4 Address, IPv4 HTTP Port
			// Optional
			// - ClientMac, IPv4 Subnet Mask, IPv4 Default Gateway, IPv4 Primary DNA Server IP, IPv4 Secondary DNA Server IP, IPv4 User Password
			//         IPv4 HTTPS Port, Main Soft Server IP, Main Soft Server Port, Sub Soft Server IP, Sub Soft Server Port, Unit Title In The Screen
			//      IPv4 User ID, Up-Cast Address, Up-Cast Port

			// 00 01 00 30 00 02 52 44 50 44 53 54 11 01 1e 11 
			// 23 1f 1e 19 13 00 00 ff ff ff ff ff ff 52 44 50 44 53 54 

			// 00 01 00 2a 00 04 52 44 50 44 53 54 11 01 1e 11 
			// 23 1f 1e 19 13 00 00 a9 fe 94 33 52 44 50 44 53 54 

			IPEndPoint broadcast = new IPEndPoint(IPAddress.Broadcast, 10670);
			// The sending socket is bound to port 10669 so that broadcasts leave from the same
			// port the replies are awaited on.
			IPEndPoint receivePort = new IPEndPoint(IPAddress.Any, 10669);
			try
			{
				// 設定情報送信
				udpClient = new UdpClient();
				Socket sendSocket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				// ReuseAddress lets the receiving sockets in isReceivedClientAck and
				// isUpdateSucceeded bind port 10669 while this socket still holds it.
				sendSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
				sendSocket.Bind(receivePort);
				udpClient.Client = sendSocket;

				// Both packets are built once and reused for every attempt.
				byte[] setupInfo = getSetupInfo(cmd);
				byte[] ackServer = getAckServer(cmd);
                // Each attempt sends the setup packet and then listens for about four seconds, so
                // three failed attempts take roughly 12 seconds or more.
                for (int i = 0; i < 3; i++)
				{
					// IPv4アドレス、サブネットマスク、デフォルトゲートウェイ、DNSサーバ、DNSサーバ設定、IPv4 HTTP ポートのアドレスを設定
					udpClient.Send(setupInfo, setupInfo.Length, broadcast);
					// IPAddress.Parse throws FormatException for malformed orgipaddress; the catch
					// below turns that into a false result.
					if (isReceivedClientAck(IPAddress.Parse(cmd.orgipaddress), udpClient))
					{
						udpClient.Send(ackServer, ackServer.Length, broadcast);
						ret = true;
						break;
					}
				}
                // Only the exact string "True" turns on the confirmation wait.
                if (cmd.checkFlg == "True")
				{
					// カメラの再起動
					ret = isUpdateSucceeded(cmd);
				}
            }
            catch (Exception ex)
			{
				Log.Error("", ex);
			}
			finally
			{
				if ( udpClient != null)
				{
					udpClient.Close();
					udpClient = null;
				}
			}
			return ret;

		}

		/// <summary>
		/// Builds the 145-byte setup packet (op 0x0002, packet number 1) addressed to
		/// cmd.clientMac. The options fill offsets 48 to 142 exactly: assignment type, option 1,
		/// address, mask, gateway and DNS pair, HTTP port, the same four values again as types 160
		/// to 163, then DNS mode and the end mark. The checksum takes the last two bytes. Returns
		/// null on any exception.
		/// </summary>
		private byte[] getSetupInfo(SetupUnitRequestCommand cmd)
		{
			try
			{ 
			byte[] data = new byte[145];
			int index = 0;

			data[0] = 0x00;			// Version
			data[1] = 0x01;
			data[2] = 0x00;			// Length
			data[3] = 0x30;
			data[4] = 0x00;			// OP
			data[5] = 0x02;
			index = 6;

			// clientMac must be six hyphen-separated hex pairs; fewer parts make the copy loop
			// throw.
			byte[] UnitMac = getMacAddress(cmd.clientMac);
			for (int i = index; i < index + 6; i++)
			{
				data[i] = UnitMac[i - index];			// Destible MAC
			}
			index += 6;

			byte[] MACAddress = getMacAddress();
			for (int i = 0; i < MACAddress.Length; i++)
			{
				data[index + i] = MACAddress[i];	// Source MAC
			}
			index += MACAddress.Length;

			byte[] IPAddress = getIpAddress();
			for (int i = 0; i < IPAddress.Length; i++)
			{
				data[index + i] = IPAddress[i];	// Source IP
			}
			index += IPAddress.Length;

			data[22] = 0x00;		// Packet No
			data[23] = 0x01;		// Packet no
			data[24] = 0x20;		// Identifier
			data[25] = 0x11;
			data[26] = 0x1E;
			data[27] = 0x11;
			data[28] = 0x23;
			data[29] = 0x1F;
			data[30] = 0x1E;
			data[31] = 0x19;
			data[32] = 0x13;
			data[33] = 0x00;
			data[34] = 0x00;
			data[35] = 0x02;
            // Compares the text after the first four characters, so "CAM:HE130" selects 0x02; a
            // name shorter than four characters throws, and the method returns null.
            if (cmd.unitModelName.Substring(4) == "HE130")
            {
                data[36] = 0x02;		// Append For HE130
            }
            else
            {
                data[36] = 0x00;		// Append For HE120/HE120S
            }
			index = 37;
			for (int i = 0; i < 11; i++)
			{
				data[index + i] = 0x00;	// reserved
			}

			//option
			index = 48;
			for (int i = 0; i < 2; i++)
			{
				data[index + i] = 0x00;		// 0x0000	<- 0.IPv4 Device Assignment Type
			}
			data[index + 2] = 0x00;         // 0x0001	<- 1.Data Length
			data[index + 3] = 0x01;
            
            // The address option is written for DHCP as well, so ipaddress must parse in both
            // modes.
            if (cmd.iptype == IP_TYPE_STATIC)
            {
                data[index + 4] = 0x03;         // 0x03	<- 3.IPv4 Device Assignment Type Static
            }
            else
            {
                data[index + 4] = 0x00;         // 0x00	<- 0.IPv4 Device Assignment Type DHCP
            }
			data[index + 5] = 0x00;			// 0x0001	<- 1.Option Type
			data[index + 6] = 0x01;
			data[index + 7] = 0x00;			// 0x0001	<- 1.Data Length
			data[index + 8] = 0x01;
			data[index + 9] = 0x00;			// Value
			data[index +10] = 0x00;			// 0x0020	<- 0.IPv4 Address
			data[index +11] = 0x20;
			data[index +12] = 0x00;			// 0x0004	<- 4.IPv4 Data Length
			data[index +13] = 0x04;
			index = index + 14;
			// Kept in local arrays because the same bytes are written again in options 160 to 162.
			byte[] ipv4 = getIpAddress(cmd.ipaddress);
			for (int i = 0; i < 4; i++)
			{
				data[index + i] = ipv4[i];			// IPv4 Address
			}
			index += 4;
			data[index + 0] = 0x00;			// 0x0021	<- 1.IPv4 Subnet Mask
			data[index + 1] = 0x21;
			data[index + 2] = 0x00;			// 0x0004	<- 4.IPv4 Data Length
			data[index + 3] = 0x04;
			index = index + 4;
			byte[] ipv4SubnetMask = getIpAddress(cmd.subnetmask);
			for (int i = 0; i < 4; i++)
			{
				data[index + i] = ipv4SubnetMask[i];		// IPv4 Subnet Mask
			}
			index += 4;
			data[index + 0] = 0x00;			// 0x0022	<- 1.IPv4 Default Gateway
			data[index + 1] = 0x22;
			data[index + 2] = 0x00;			// 0x0004	<- 4.IPv4 Data Length
			data[index + 3] = 0x04;
			index = index + 4;
			byte[] ipv4DefaultGateway = getIpAddress(cmd.defaultgatway);
			for (int i = 0; i < 4; i++)
			{
				data[index + i] = ipv4DefaultGateway[i];	// IPv4 Default Gateway
			}
			index += 4;
			data[index + 0] = 0x00;			// 0x0023	<- 3.IPv4 Primary and Secondary DNS Server IP
			data[index + 1] = 0x23;
			data[index + 2] = 0x00;			// 0x0008	<- 8.IPv4 Data Length
			data[index + 3] = 0x08;
			index += 4;
			byte[] ipv4PrimaryDns = getIpAddress(cmd.primarydns == null ? "0.0.0.0" : cmd.primarydns);
			for (int i = 0; i < 4; i++)
			{
				data[index + i] = ipv4PrimaryDns[i];
			}
			index += 4;
			byte[] ipv4SecondaryDns = getIpAddress(cmd.secondarydns == null ? "0.0.0.0" : cmd.secondarydns);
			for (int i = 0; i < 4; i++)
			{
				data[index + i] = ipv4SecondaryDns[i];
			}
			// index was not moved past the secondary DNS, so the port option starts at index+4.
			data[index + 4] = 0x00;			// 0x0025	<- 5.IPv4 HTTP Port
			data[index + 5] = 0x25;
			data[index + 6] = 0x00;			// 0x0002	<- 2.IPv4 Data Length
			data[index + 7] = 0x02;
			// The port goes out big-endian through four hex digits; 8080 gives "1F90", so bytes
			// 0x1F and 0x90. Only ports 0 to 65535 fit in four digits.
			int ipPort = int.Parse(cmd.portnumber);
			string port = ipPort.ToString("X4");
			data[index + 8] = Convert.ToByte(port.Substring(0, 2), 16);			// IPv4 HTTP Port
			data[index + 9] = Convert.ToByte(port.Substring(2, 2), 16);         // IPv4 HTTP Port
			index = index + 10;
			data[index + 0] = 0x00;			// 0x00A0	<- 160.IPv4 Camera IP Address
			data[index + 1] = 0xA0;
			data[index + 2] = 0x00;			// 0x0004	<- 4.IPv4 Data Length
			data[index + 3] = 0x04;
			index = index + 4;
			for (int i = 0; i < 4; i++)
			{
				data[index + i] = ipv4[i];			// IPv4 Address
			}
			index += 4;
			data[index + 0] = 0x00;			// 0x00A1	<- 161.IPv4 Subnet Mask
			data[index + 1] = 0xA1;
			data[index + 2] = 0x00;			// 0x0004	<- 4.IPv4 Data Length
			data[index + 3] = 0x04;
			index = index + 4;
			for (int i = 0; i < 4; i++)
			{
				data[index + i] = ipv4SubnetMask[i];		// IPv4 Subnet Mask
			}
			index += 4;
			data[index + 0] = 0x00;			// 0x00A2	<- 162.IPv4 Default Gateway
			data[index + 1] = 0xA2;
			data[index + 2] = 0x00;			// 0x0004	<- 4.IPv4 Data Length
			data[index + 3] = 0x04;
			index = index + 4;
			for (int i = 0; i < 4; i++)
			{
				data[index + i] = ipv4DefaultGateway[i];	// IPv4 Default Gateway
			}
			index += 4;
			data[index + 0] = 0x00;			// 0x00A3	<- 163.IPv4 Primary and Secondary DNS Server IP
			data[index + 1] = 0xA3;
			data[index + 2] = 0x00;			// 0x0008	<- 8.IPv4 Data Length
			data[index + 3] = 0x08;
			index += 4;
			for (int i = 0; i < 4; i++)
			{
				data[index + i] = ipv4PrimaryDns[i];
			}
			index += 4;
			for (int i = 0; i < 4; i++)
			{
				data[index + i] = ipv4SecondaryDns[i];
			}

            {
                data[index + 4] = 0x00;			// 0x00A6	<- 166.IPv4 DNS Manual 
                data[index + 5] = 0xA6;
                data[index + 6] = 0x00;			// 0x0001	<- 1.IPv4 Data Length
                data[index + 7] = 0x01;
                if (cmd.dnstype == DNS_TYPE_MANUAL)
                {
                    data[index + 8] = 0x92;		// 0x92	<- 146.DNS Manual
                }
                else
                {
                    data[index + 8] = 0x90;		// 0x90	<- 144.DNS Auto Get
                }
                // index now points just past the DNS mode byte, at offset 141.
                index = index + 9;
            }
            data[index + 0] = 0xFF;			// End
			data[index + 1] = 0xFF;

			// The sum is taken while offsets 143 and 144 are still zero. At most 145×255+1 =
			// 36976, which fits in four hex digits.
			string checkSum = getCheckSum(data).ToString("X4");
			data[index + 2] = Convert.ToByte(checkSum.Substring(0, 2), 16);
			data[index + 3] = Convert.ToByte(checkSum.Substring(2, 2), 16);

			return data;
			}
			catch (Exception ex)
			{
				Log.Error("", ex);
			}
			return null;
		}

		/// <summary>
		/// cliet情報確認
		/// </summary>
		/// <param name="orgIpAddress">操作対象ID30000の現在のIPアドレス</param>
		/// <param name="sendUdpClient"></param>
		/// <returns></returns>
		private bool isReceivedClientAck(IPAddress orgIpAddress, UdpClient sendUdpClient)
		{
			bool ret = false;
			IPEndPoint receiveEndpoint = new IPEndPoint(IPAddress.Any, 10669);
			UdpClient orgIpUdpClient = null;
			Stopwatch stopwatch = new Stopwatch();
			try
			{
				orgIpUdpClient = new UdpClient();
				if (orgIpUdpClient != null)
				{
					Socket receiveSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
					receiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
					receiveSocket.Bind(receiveEndpoint);
					orgIpUdpClient.Client = receiveSocket;
					orgIpUdpClient.Client.ReceiveTimeout = 10000;
					stopwatch.Start();
					// Elapsed.Seconds is the seconds part of the time, and the condition is
					// checked only between blocking receives, so the window is about four seconds
					// but one quiet receive can stretch it to 10.
					while (stopwatch.Elapsed.Seconds <= 3)
					{
						byte[] rcvMsg = orgIpUdpClient.Receive(ref receiveEndpoint);

						if (rcvMsg != null)
						{
							ReceivedInfo recvInfo = getReceivedInfo(rcvMsg);

							if (recvInfo != null)
							{
								Log.Debug("****SetupUnitProcessor.isReceivedClientAck****** receivedInfo.op : " + recvInfo.op);
								if (recvInfo.op == "03")
								{
									ret = true;
									break;
								}
							}
						}
						Thread.Sleep(3);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error("", ex);
			}
			finally
			{
                if (stopwatch != null)
				{
					stopwatch.Stop();
					stopwatch = null;
				}
				if (orgIpUdpClient != null)
				{
					try
					{
						// Teardown is wrapped in its own try so a failure while closing is logged
						// without hiding the result.
						if (orgIpUdpClient.Client.Connected) orgIpUdpClient.Client.Shutdown(SocketShutdown.Both);
						orgIpUdpClient.Client.Close(5);
						orgIpUdpClient.Client.Dispose();
						orgIpUdpClient.Close();
						orgIpUdpClient = null;
					}
					catch (Exception ex)
					{
						Log.Error("", ex);
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// カメラ再起動結果確認
		/// </summary>
		/// <param name="cmd"></param>
		/// <returns></returns>
		private bool isUpdateSucceeded(SetupUnitRequestCommand cmd)
		{
			bool ret = false;

			IPEndPoint sendEndPoint = new IPEndPoint(IPAddress.Any, 10669);
			UdpClient waitUpdateCompleteUdpClient = null;
            Stopwatch stopWatch = new Stopwatch();
			try
			{
				this.SendMessage();
				waitUpdateCompleteUdpClient = new UdpClient();
				if (waitUpdateCompleteUdpClient != null)
				{
					Socket receiveSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
					receiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
					receiveSocket.Bind(sendEndPoint);
					waitUpdateCompleteUdpClient.Client = receiveSocket;
					stopWatch.Start();
					// Poll waits at most 1,000,000 microseconds (one second), so the two-minute
					// limit is checked at least once a second even when nothing arrives.
					while (stopWatch.Elapsed.Minutes < 2)
					{
						if (!waitUpdateCompleteUdpClient.Client.Poll(1000000, SelectMode.SelectRead))
						{
							continue;
						}
						byte[] rcvMsg = waitUpdateCompleteUdpClient.Receive(ref sendEndPoint);

						if (rcvMsg != null)
						{
							ReceivedInfo recvInfo = getReceivedInfo(rcvMsg);

							if (recvInfo != null && recvInfo.op == "0E")																// 0x0e = Lookup Reply with update 
							{
								// The MAC comparison is exact text, so cmd.clientMac must use the
								// same uppercase, hyphenated form the parser produces; the reply's
								// assignment value must equal iptype as decimal text.
								if ((recvInfo.clientMac == cmd.clientMac) && 
									recvInfo.ipv4Dhcp == cmd.iptype)
								{
									if (cmd.iptype == IP_TYPE_STATIC)
									{
                                        // Static mode checks option 160, not option 32, against
                                        // the requested address.
                                        if (recvInfo.cameraIpv4Address != cmd.ipaddress)
										{
											ret = false;
											continue;
										}
										if (recvInfo.ipv4DefaultGateway != cmd.defaultgatway)
										{
											ret = false;
											continue;
										}
										if (recvInfo.ipv4SubnetMask != cmd.subnetmask)
										{
											ret = false;
											continue;
										}
										if (recvInfo.ipv4PrimaryDns != (cmd.primarydns == null ? "0.0.0.0" : cmd.primarydns))
										{
											ret = false;
											continue;
										}
										if (recvInfo.ipv4SecondaryDns != (cmd.secondarydns == null ? "0.0.0.0" : cmd.secondarydns))
										{
											ret = false;
											continue;
										}
										// The port is compared as decimal text, so the request's
										// portnumber must have no leading zeros or spaces.
										if (recvInfo.ipv4HttpPort.ToString() != cmd.portnumber)
										{
											ret = false;
											continue;
										}
										ret = true;
										break;
									}
									else if (cmd.iptype == IP_TYPE_DHCP)
									{
										// With DHCP only a nonzero assigned address is required;
										// mask and gateway are not checked.
										if (recvInfo.cameraIpv4Address == "0.0.0.0")
										{
											ret = false;
											continue;
										}
										if (cmd.dnstype == DNS_TYPE_MANUAL)
										{
											if (recvInfo.ipv4Dns != "146")
											{
												ret = false;
												continue;
											}
											if (recvInfo.ipv4PrimaryDns != (cmd.primarydns == null ? "0.0.0.0" : cmd.primarydns))
											{
												ret = false;
												continue;
											}
											if (recvInfo.ipv4SecondaryDns != (cmd.secondarydns == null ? "0.0.0.0" : cmd.secondarydns))
											{
												ret = false;
												continue;
											}
										}
										else if (cmd.dnstype == DNS_TYPE_AUTO)
										{
											if (recvInfo.ipv4Dns != "144")
											{
												ret = false;
												continue;
											}
										}

										ret = true;
										break;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error("", ex);
			}
			finally
			{
                if (stopWatch != null)
				{
					stopWatch.Stop();
					stopWatch = null;
				}
				if (waitUpdateCompleteUdpClient != null)
				{
					try
					{
						if (waitUpdateCompleteUdpClient.Client.Connected) waitUpdateCompleteUdpClient.Client.Disconnect(false);
						if (waitUpdateCompleteUdpClient.Client.Connected) waitUpdateCompleteUdpClient.Client.Shutdown(SocketShutdown.Both);
						waitUpdateCompleteUdpClient.Client.Close(5);
						waitUpdateCompleteUdpClient.Client.Dispose();
						waitUpdateCompleteUdpClient.Close();
						waitUpdateCompleteUdpClient = null;
					}
					catch (Exception ex)
					{
						Log.Error("", ex);
					}
				}
			}

			return ret;
		}

        /// <summary>
        /// Ipアドレスがping応答するかをチェック
        /// true: 応答あり（使用中）
        /// false: 応答なし
        /// </summary>
        /// <param name="IpAddress"></param>
        /// <returns></returns>
        public Boolean PingCheck(string IpAddress)
        {
            try
            {
                IPAddress parsedAddress;
                if (!IPAddress.TryParse(IpAddress, out parsedAddress))
                {
                    return false;
                }
                // The parsed address is written back in normalized form before it is placed into
                // the WMI object path.
                var pingStatus = new ManagementObject(string.Format("Win32_PingStatus.address='{0}'", parsedAddress.ToString()));
                UInt32 statusCode = (UInt32)pingStatus.Properties["StatusCode"].Value;
                if (statusCode == 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error("", ex);
            }
            return false;
        }

        /// <summary>
        /// Ipアドレスが20分経過かどうかをチェック
        /// true: 20分経過
        /// false: 20分未経過
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private bool isOver20Minute(SetupUnitRequestCommand cmd)
        {
            bool ret = false;

            IPEndPoint sendEndPoint = new IPEndPoint(System.Net.IPAddress.Parse(cmd.orgipaddress), 10669);
            UdpClient waitUpdateCompleteUdpClient = null;
            Stopwatch stopWatch = new Stopwatch();
            try
            {
                this.SendMessage();
                waitUpdateCompleteUdpClient = new UdpClient();
                if (waitUpdateCompleteUdpClient != null)
                {
                    Socket receiveSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    receiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                    receiveSocket.Bind(sendEndPoint);
                    waitUpdateCompleteUdpClient.Client = receiveSocket;
                    stopWatch.Start();
                    // Receive has no timeout here, so each call blocks until a datagram arrives,
                    // and the two-second condition is checked only between datagrams.
                    while (stopWatch.Elapsed.Seconds <= 1)
                    {
                        byte[] rcvMsg = waitUpdateCompleteUdpClient.Receive(ref sendEndPoint);

                        if (rcvMsg != null)
                        {
                            ReceivedInfo recvInfo = getReceivedInfo(rcvMsg);

                            if (recvInfo != null && recvInfo.startover20minute == "1")
                            {
                                ret = true;
                                break;
                            }
                        }
                        Thread.Sleep(3);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("", ex);
            }
            finally
            {
                if (stopWatch != null)
                {
                    stopWatch.Stop();
                    stopWatch = null;
                }
                if (waitUpdateCompleteUdpClient != null)
                {
                    try
                    {
                        if (waitUpdateCompleteUdpClient.Client.Connected) waitUpdateCompleteUdpClient.Client.Disconnect(false);
                        if (waitUpdateCompleteUdpClient.Client.Connected) waitUpdateCompleteUdpClient.Client.Shutdown(SocketShutdown.Both);
                        waitUpdateCompleteUdpClient.Client.Close(5);
                        waitUpdateCompleteUdpClient.Client.Dispose();
                        waitUpdateCompleteUdpClient.Close();
                        waitUpdateCompleteUdpClient = null;
                    }
                    catch (Exception ex)
                    {
                        Log.Error("", ex);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds the 52-byte closing packet (op 0x0004, packet number 2) addressed to
        /// cmd.clientMac. It has no options, only the 0xFFFF end mark at 48 and the checksum at 50.
        /// Exceptions are not caught here; doSetupCamera catches them.
        /// </summary>
        private byte[] getAckServer(SetupUnitRequestCommand cmd)
		{
			byte[] data = new byte[52];
			int index = 0;

			data[0] = 0x00;			// Version
			data[1] = 0x01;
			data[2] = 0x00;			// Length
			data[3] = 0x30;
			data[4] = 0x00;			// OP
			data[5] = 0x04;
			index = 6;

			byte[] UnitMac = getMacAddress(cmd.clientMac);
			for (int i = index; i < index + 6; i++)
			{
				data[i] = UnitMac[i - index];			// Destible MAC
			}
			index += 6;

			byte[] MACAddress = getMacAddress();
			for (int i = 0; i < MACAddress.Length; i++)
			{
				data[index + i] = MACAddress[i];	// Source MAC
			}
			index += MACAddress.Length;

			byte[] IPAddress = getIpAddress();
			for (int i = 0; i < IPAddress.Length; i++)
			{
				data[index + i] = IPAddress[i];	// Source IP
			}
			index += IPAddress.Length;

			data[22] = 0x00;		// Packet No
			data[23] = 0x02;		// Packet no
			data[24] = 0x20;		// Identifier
			data[25] = 0x11;
			data[26] = 0x1E;
			data[27] = 0x11;
			data[28] = 0x23;
			data[29] = 0x1F;
			data[30] = 0x1E;
			data[31] = 0x19;
			data[32] = 0x13;
			data[33] = 0x00;
			data[34] = 0x00;
			data[35] = 0x02;
			data[36] = 0x00;
			index = 37;
			for (int i = 0; i < 11; i++)
			{
				data[index + i] = 0x00;	// reserved
			}

			//option
			data[48] = 0xff;		// End
			data[49] = 0xff;

			// At most 52×255+1 = 13261, so four hex digits always hold the checksum.
			string checkSum = getCheckSum(data).ToString("X4");
			data[50] = Convert.ToByte(checkSum.Substring(0, 2), 16);
			data[51] = Convert.ToByte(checkSum.Substring(2, 2), 16);

			return data;

		}

		/// <summary>
		/// Sum of every byte plus one. Callers run it before writing the checksum bytes, so those
		/// count as zero; bytes 00 01 FF give 0+1+255+1 = 257, written as 01 01.
		/// </summary>
		private int getCheckSum(byte[] data)
		{
			int total = 0;
			for (int i = 0; i < data.Length; i++)
			{
				total += data[i];
			}

			return total + 1;
		}

		/// <summary>
		/// Asks WMI for the network adapters and keeps the MAC of the last IP-enabled one, because
		/// the loop does not stop at the first match. That MAC is colon-separated, so each part is
		/// parsed as hex. If no adapter is IP-enabled, the empty string splits into one empty part
		/// and Convert.ToByte throws.
		/// </summary>
		private byte[] getMacAddress()
		{
			string mac = "";
			ManagementClass managementClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
			foreach (ManagementObject managementObject in managementClass.GetInstances()) {
				Log.Debug("****SetupUnitProcessor.getMacAddress****** IPEnabled : " + managementObject["IPEnabled"]);
				if ((bool)managementObject["IPEnabled"])
				{
					mac = managementObject["MacAddress"].ToString();
					Log.Debug("****SetupUnitProcessor.getMacAddress****** mac in foreach : " + mac);
				}
			}
			Log.Debug("****SetupUnitProcessor.getMacAddress****** mac : " + mac);
			string[] strMacArray = mac.Split(':');
			byte[] macByte = new byte[strMacArray.Length];
			for (int i = 0; i < strMacArray.Length; i++)
			{
				macByte[i] = Convert.ToByte(strMacArray[i], 16);
			}

			return macByte;
		}

		/// <summary>
		/// Parses the hyphen-separated form used in requests and by getReceivedInfo into one byte
		/// per part; a part that is not hex or is above FF throws.
		/// </summary>
		private byte[] getMacAddress(string inputMac)
		{
			string[] strMacArray = inputMac.Split('-');
			byte[] macByte = new byte[strMacArray.Length];
			for (int i = 0; i < strMacArray.Length; i++)
			{
				macByte[i] = Convert.ToByte(strMacArray[i], 16);
			}

			return macByte;
		}

		/// <summary>
		/// Each dotted part is parsed as decimal; a part above 255 or not a number throws, so the
		/// packet builders return null.
		/// </summary>
		private byte[] getIpAddress(string inputIp)
		{
			string[] strIpArray = inputIp.Split('.');
			byte[] ipByte = new byte[strIpArray.Length];
			for (int i = 0; i < strIpArray.Length; i++)
			{
				ipByte[i] = Convert.ToByte(strIpArray[i], 10);
			}

			return ipByte;
		}

		/// <summary>
		/// Takes the first IPv4 entry in the DNS lookup of this host's own name. If there is none,
		/// the empty string makes Convert.ToByte throw.
		/// </summary>
		private byte[] getIpAddress()
		{
			string ip = "";
			//IPHostEntryの取得
			IPAddress[] ipArray = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
			for (int i = 0; i < ipArray.Length; i++)
			{
				//アドレスファミリがInterNetworkの時
				if (ipArray[i].AddressFamily == AddressFamily.InterNetwork)
				{
					ip = ipArray[i].ToString();
					break;
				}
			}
			string[] strIpArray = ip.Split('.');
			byte[] ipByte = new byte[strIpArray.Length];
			for (int i = 0; i < strIpArray.Length; i++)
			{
				ipByte[i] = Convert.ToByte(strIpArray[i], 10);
			}
			return ipByte;
		}

		/// <summary>
		/// obj1とobj2の比較
		/// : trueが返されると同一
		/// : falseが返されると不一致
		/// </summary>
		/// <param name="obj1"></param>
		/// <param name="obj2"></param>
		/// <returns></returns>
		private bool ObjectEqual(ReceivedInfo obj1, ReceivedInfo obj2)
		{
			if (obj1.version != obj2.version) { return false; }
			if (obj1.length != obj2.length) { return false; }
			if (obj1.op != obj2.op) { return false; }
			if (obj1.clientMac != obj2.clientMac) { return false; }
			if (obj1.serverMac != obj2.serverMac) { return false; }
			if (obj1.serverIpAddress != obj2.serverIpAddress) { return false; }
			if (obj1.packetNo != obj2.packetNo) { return false; }
			if (obj1.identifier != obj2.identifier) { return false; }
			if (obj1.reserved != obj2.reserved) { return false; }
			if (obj1.minorVersion != obj2.minorVersion) { return false; }
            if (obj1.model != obj2.model) { return false; }
			if (obj1.reserved2 != obj2.reserved2) { return false; }
			if (obj1.ipv4Address != obj2.ipv4Address) { return false; }
			if (obj1.ipv4HttpPort != obj2.ipv4HttpPort) { return false; }
			if (obj1.cameraIpv4Address != obj2.cameraIpv4Address) { return false; }
            if (obj1.unitTitleOnTheScreen != obj2.unitTitleOnTheScreen) { return false; }
            if (obj1.unitModelName != obj2.unitModelName) { return false; }
			return true;
		}
        
		#endregion

	}
}
