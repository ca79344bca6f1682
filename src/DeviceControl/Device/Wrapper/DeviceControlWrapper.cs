/*
 * Declares int-backed enums and plain structs whose field order and MarshalAs attributes mirror a
 * native device-control interface, so they can be passed to and from unmanaged code by P/Invoke.
 * The enums let the compiler number members from 0 upward, and most end with a Max member that
 * equals the count of values before it. The structs have no StructLayout attribute, so they get
 * C#'s default sequential layout and ANSI character set; fields must stay in the same order and
 * keep the same widths as the native side. Fixed inline strings and arrays take their sizes from
 * DeviceConst, and bools are marshaled as 4-byte values.
 */
using System;
using System.Runtime.InteropServices;

namespace DeviceControl.Device.Wrapper
{
    internal enum ePMDC_PAV_StreamingBitRate : int
    {
        /// <summary>
        /// The member's value is its position, not the rate in its name:
        /// ePMDC_PAV_StreamingBitRate1024 is 6 and ePMDC_PAV_StreamingBitRate51200 is 21, so Max is
        /// 22. Inserting or reordering members shifts every later value that native code sees.
        /// </summary>
        ePMDC_PAV_StreamingBitRate64 = 0,
        ePMDC_PAV_StreamingBitRate128,
        ePMDC_PAV_StreamingBitRate256,
        ePMDC_PAV_StreamingBitRate384,
        ePMDC_PAV_StreamingBitRate512,
        ePMDC_PAV_StreamingBitRate768,
        ePMDC_PAV_StreamingBitRate1024,
        ePMDC_PAV_StreamingBitRate1536,
        ePMDC_PAV_StreamingBitRate2048,
        ePMDC_PAV_StreamingBitRate3072,
        ePMDC_PAV_StreamingBitRate4096,
        ePMDC_PAV_StreamingBitRate6144,
        ePMDC_PAV_StreamingBitRate8192,
        ePMDC_PAV_StreamingBitRate10240,
        ePMDC_PAV_StreamingBitRate12288,
        ePMDC_PAV_StreamingBitRate14336,
        ePMDC_PAV_StreamingBitRate16384,
        ePMDC_PAV_StreamingBitRate20480,
        ePMDC_PAV_StreamingBitRate24576,
        ePMDC_PAV_StreamingBitRate32768,
        ePMDC_PAV_StreamingBitRate40960,
        ePMDC_PAV_StreamingBitRate51200,
        ePMDC_PAV_StreamingBitRateMax
    }
    internal enum ePMDC_PAV_StreamingFrameRate : int
    {
        /// <summary>
        /// Values run from 0 (rate 1) to 12 (rate 60), and Max is 13. As with the bit-rate enum, a
        /// member's value is an index into this list and not the frame rate itself.
        /// </summary>
        ePMDC_PAV_StreamingFrameRate1 = 0,
        ePMDC_PAV_StreamingFrameRate3,
        ePMDC_PAV_StreamingFrameRate5,
        ePMDC_PAV_StreamingFrameRate7_5,
        ePMDC_PAV_StreamingFrameRate10,
        ePMDC_PAV_StreamingFrameRate12,
        ePMDC_PAV_StreamingFrameRate12_5,
        ePMDC_PAV_StreamingFrameRate15,
        ePMDC_PAV_StreamingFrameRate20,
        ePMDC_PAV_StreamingFrameRate25,
        ePMDC_PAV_StreamingFrameRate30,
        ePMDC_PAV_StreamingFrameRate50,
        ePMDC_PAV_StreamingFrameRate60,
        ePMDC_PAV_StreamingFrameRateMax
    }
    internal enum ePMDC_PAV_StreamingResolution : int
    {
        /// <summary>
        /// ePMDC_PAV_StreamingResolution160 is 0 and ePMDC_PAV_StreamingResolution3840 is 5, so Max
        /// is 6.
        /// </summary>
        ePMDC_PAV_StreamingResolution160 = 0,   //< 160px
        ePMDC_PAV_StreamingResolution320,       //< 320px
        ePMDC_PAV_StreamingResolution640,       //< 640px
        ePMDC_PAV_StreamingResolution1280,      //< 1280px
        ePMDC_PAV_StreamingResolution1920,      //< 1920px
        ePMDC_PAV_StreamingResolution3840,      //< 3840px
        ePMDC_PAV_StreamingResolutionMax
    }
    internal enum ePMDC_PAV_SuperGainMode : int
    {
        /// <summary>
        /// Off is 0 and On is 1 here, so a bool converted to int lines up with this enum.
        /// </summary>
        ePMDC_PAV_SuperGainModeOff = 0,
        ePMDC_PAV_SuperGainModeOn,
        ePMDC_PAV_SuperGainModeMax
    }
    internal enum ePMDC_PAV_SystemFrequency : int
    {
        ePMDC_PAV_SystemFrequency5994Hz = 0,    //< 59.94Hz(1/1.001)
        ePMDC_PAV_SystemFrequency50Hz,          //< 50Hz
        ePMDC_PAV_SystemFrequencyMax
    }
    internal enum ePMDC_PAV_TransmitMode : int
    {
        /// <summary>
        /// On is 0 and Off is 1, the reverse of SuperGainMode, MicHpf and similar enums. Converting
        /// a bool straight to int therefore gives the opposite setting.
        /// </summary>
        ePMDC_PAV_TransmitModeOn = 0,
        ePMDC_PAV_TransmitModeOff,
        ePMDC_PAV_TransmitModeMax
    }

    internal enum ePMDC_ParamType : int
    {
        /// <summary>
        /// Both values are written out explicitly, so Enum is 0, Range is 1 and Max is 2.
        /// </summary>
        ePMDC_ParamTypeEnum = 0,
        ePMDC_ParamTypeRange = 1,
        ePMDC_ParamTypeMax
    }

    internal enum ePMDC_SND_AS_VupTarget : int
    {
        /// <summary>
        /// App1 through Fpga take 0 to 4, and Max is 5. This numbering is separate from
        /// ePMDC_SND_VupTarget, where 0 is Unit_App.
        /// </summary>
        ePMDC_SND_VupTarget_AS_App1 = 0,
        ePMDC_SND_VupTarget_AS_App2,
        ePMDC_SND_VupTarget_AS_App3,
        ePMDC_SND_VupTarget_AS_Dsp,
        ePMDC_SND_VupTarget_AS_Fpga,
        ePMDC_SND_VupTarget_AS_Max
    }
    internal enum ePMDC_SND_AntennaFieldSelection : int
    {
        /// <summary>
        /// Low, Mid and High are 0, 1 and 2.
        /// </summary>
        ePMDC_SND_AntennaFieldSelectionLow = 0,
        ePMDC_SND_AntennaFieldSelectionMid,
        ePMDC_SND_AntennaFieldSelectionHigh,
        ePMDC_SND_AntennaFieldSelectionMax
    }
    internal enum ePMDC_SND_AntennaFieldSelectionRights : int
    {
        /// <summary>
        /// Pc is 0 and UnitDipSw is 1.
        /// </summary>
        ePMDC_SND_AntennaFieldSelectionRightsPc = 0,
        ePMDC_SND_AntennaFieldSelectionRightsUnitDipSw,
        ePMDC_SND_AntennaFieldSelectionRightsMax
    }

    internal enum ePMDC_SND_AntennaNo : int
    {
        /// <summary>
        /// The antenna number is the value plus one: ePMDC_SND_AntennaNo1 is 0 and
        /// ePMDC_SND_AntennaNo8 is 7. AntennaNoNon follows as 8, and Max is 9.
        /// </summary>
        ePMDC_SND_AntennaNo1 = 0,
        ePMDC_SND_AntennaNo2,
        ePMDC_SND_AntennaNo3,
        ePMDC_SND_AntennaNo4,
        ePMDC_SND_AntennaNo5,
        ePMDC_SND_AntennaNo6,
        ePMDC_SND_AntennaNo7,
        ePMDC_SND_AntennaNo8,
        ePMDC_SND_AntennaNoNon,
        ePMDC_SND_AntennaNoMax
    }
    internal enum ePMDC_SND_AudioPriorityMode : int
    {
        /// <summary>
        /// QuarityMode is 0 and LowLatency is 1.
        /// </summary>
        ePMDC_SND_AudioPriorityModeQuarity = 0,
        ePMDC_SND_AudioPriorityModeLowLatency,
        ePMDC_SND_AudioPriorityModeMax
    }
    internal enum ePMDC_SND_CommonLogDataType : int
    {
        ePMDC_SND_CommonLogDataTypeAll = 0,
        ePMDC_SND_CommonLogDataTypeNewer,
        ePMDC_SND_CommonLogDataTypeMax
    }
    internal enum ePMDC_SND_CommonSystemDataType : int
    {
        /// <summary>
        /// The first four members count up from 0, so All is 0 and AuthData is 3. MicData and
        /// AntennaData are set to 0x10 (16) and 0x20 (32). Max therefore follows AntennaData as
        /// 0x21 (33), and unlike most enums here it is not the number of members.
        /// </summary>
        ePMDC_SND_CommonSystemDataTypeAll = 0,
        ePMDC_SND_CommonSystemDataTypeUnitData,
        ePMDC_SND_CommonSystemDataTypeImageData,
        ePMDC_SND_CommonSystemDataTypeAuthData,
        ePMDC_SND_CommonSystemDataTypeMicData = 0x10,
        ePMDC_SND_CommonSystemDataTypeAntennaData = 0x20,
        ePMDC_SND_CommonSystemDataTypeMax
    }
    internal enum ePMDC_SND_CommonUnitStatus : int
    {
        /// <summary>
        /// Off through AuthFailed are 0 to 5, and Max is 6.
        /// </summary>
        ePMDC_SND_CommonUnitStatusOff = 0,
        ePMDC_SND_CommonUnitStatusConnected,
        ePMDC_SND_CommonUnitStatusError,
        ePMDC_SND_CommonUnitStatusRemote,
        ePMDC_SND_CommonUnitStatusNeedPassworInit,
        ePMDC_SND_CommonUnitStatusAuthFailed,
        ePMDC_SND_CommonUnitStatusMax
    }
    internal enum ePMDC_SND_ErrorType : int
    {
        ePMDC_SND_ErrorTypeOccured = 0,
        ePMDC_SND_ErrorTypeFixed,
        ePMDC_SND_ErrorTypeMax
    }
    internal enum ePMDC_SND_InitType : int
    {
        ePMDC_SND_InitTypeParam = 0,
        ePMDC_SND_InitTypeFactory,
        ePMDC_SND_InitTypeMax
    }
    internal enum ePMDC_SND_MainUnitChNum : int
    {
        /// <summary>
        /// The 4ch member is 0 and the 2ch member is 1, so the value is not the channel count.
        /// </summary>
        ePMDC_SND_MainUnitChNum4ch = 0,
        ePMDC_SND_MainUnitChNum2ch,
        ePMDC_SND_MainUnitChNumMax
    }
    internal enum ePMDC_SND_MicHpf : int
    {
        ePMDC_SND_MicHpfOff = 0,
        ePMDC_SND_MicHpfOn,
        ePMDC_SND_MicHpfMax
    }
    internal enum ePMDC_SND_MicLowBoost : int
    {
        ePMDC_SND_MicLowBoostOff = 0,
        ePMDC_SND_MicLowBoostOn,
        ePMDC_SND_MicLowBoostMax
    }
    internal enum ePMDC_SND_MicModel : int
    {
        ePMDC_SND_MicModelWxSt200 = 0,
        ePMDC_SND_MicModelWxSt400,
        ePMDC_SND_MicModelPhase1Mic,
        ePMDC_SND_MicModelMax
    }
    internal enum ePMDC_SND_MicPad : int
    {
        ePMDC_SND_MicPadOff = 0,
        ePMDC_SND_MicPadOn,
        ePMDC_SND_MicPadMax
    }
    internal enum ePMDC_SND_MicSecseLevel : int
    {
        ePMDC_SND_MicSecseLevelLow = 0,
        ePMDC_SND_MicSecseLevelHigh,
        ePMDC_SND_MicSecseLevelMax
    }
    internal enum ePMDC_SND_MicUnitBatteryStatus : int
    {
        /// <summary>
        /// Red is 0, Orange is 1 and Green is 2.
        /// </summary>
        ePMDC_SND_MicUnitBatteryStatusRed = 0,
        ePMDC_SND_MicUnitBatteryStatusOrange,
        ePMDC_SND_MicUnitBatteryStatusGreen,
        ePMDC_SND_MicUnitBatteryStatusMax
    }
    internal enum ePMDC_SND_MicUnitRfLevelErrorInfo : int
    {
        ePMDC_SND_MicUnitRfLevelErrorInfoNothing = 0,
        ePMDC_SND_MicUnitRfLevelErrorInfoExist,
        ePMDC_SND_MicUnitRfLevelErrorInfoMax
    }
    internal enum ePMDC_SND_MicUnitStatus : int
    {
        /// <summary>
        /// Off is 0, Connected is 1 and Error is 2.
        /// </summary>
        ePMDC_SND_MicUnitStatusOff = 0,
        ePMDC_SND_MicUnitStatusConnected,
        ePMDC_SND_MicUnitStatusError,
        ePMDC_SND_MicUnitStatusMax
    }
    internal enum ePMDC_SND_OperationMode : int
    {
        ePMDC_SND_OperationModeNormal = 0,
        ePMDC_SND_OperationModeRemote,
        ePMDC_SND_OperationModeMax
    }
    internal enum ePMDC_SND_OperationType : int
    {
        /// <summary>
        /// Start is 0, Stop is 1 and Exec is 2. This enum is shared by sPMDC_SND_AddMicInfo,
        /// sPMDC_SND_ReqConfirm and sPMDC_SND_ReqMonitor.
        /// </summary>
        ePMDC_SND_OperationTypeStart = 0,
        ePMDC_SND_OperationTypeStop,
        ePMDC_SND_OperationTypeExec,
        ePMDC_SND_OperationTypeMax
    }
    internal enum ePMDC_SND_RespondedRefId : int
    {
        /// <summary>
        /// The reference id number is the value plus one: RefId1 is 0 and RefId4 is 3.
        /// </summary>
        ePMDC_SND_RespondedRefId1 = 0,
        ePMDC_SND_RespondedRefId2,
        ePMDC_SND_RespondedRefId3,
        ePMDC_SND_RespondedRefId4,
        ePMDC_SND_RespondedRefIdMax
    }
    internal enum ePMDC_SND_SlotStatus : int
    {
        ePMDC_SND_SlotStatusEmpty = 0,
        ePMDC_SND_SlotStatusUsed,
        ePMDC_SND_SlotStatusPHS,
        ePMDC_SND_SlotStatusReserve,
        ePMDC_SND_SlotStatusMax
    }
    internal enum ePMDC_SND_StandbyTime : int
    {
        /// <summary>
        /// The 30min member is 0 and the 240min member is 4, so the value is an index and not
        /// minutes.
        /// </summary>
        ePMDC_SND_StandbyTime30min = 0,
        ePMDC_SND_StandbyTime60min,
        ePMDC_SND_StandbyTime120min,
        ePMDC_SND_StandbyTime180min,
        ePMDC_SND_StandbyTime240min,
        ePMDC_SND_StandbyTimeMax
    }
    internal enum ePMDC_SND_StandbyTimeBatteryType : int
    {
        ePMDC_SND_StandbyTimeBatteryTypeNickel = 0,
        ePMDC_SND_StandbyTimeBatteryTypeAlkali,
        ePMDC_SND_StandbyTimeBatteryTypeMax
    }
    internal enum ePMDC_SND_SyncStatus : int
    {
        /// <summary>
        /// Standalone is 0 and SubOperatingError is 3.
        /// </summary>
        ePMDC_SND_SyncStatusStandalone = 0,
        ePMDC_SND_SyncStatusMainOperating,
        ePMDC_SND_SyncStatusSubOperating,
        ePMDC_SND_SyncStatusSubOperatingError,
        ePMDC_SND_SyncStatusMax
    }
    internal enum ePMDC_SND_TargerDevice : int
    {
        /// <summary>
        /// MainUnit through AntennaStation are 0 to 4, and Max is 5. It selects the device kind in
        /// the request and spectrum-analyzer structs.
        /// </summary>
        ePMDC_SND_TargerDevice_MainUnit = 0,
        ePMDC_SND_TargerDevice_ExtUnit,
        ePMDC_SND_TargerDevice_Antenna,
        ePMDC_SND_TargerDevice_Mic,
        ePMDC_SND_TargerDevice_AntennaStation,
        ePMDC_SND_TargerDevice_Max
    }
    internal enum ePMDC_SND_VupTarget : int
    {
        /// <summary>
        /// Unit targets take 0 to 2, Antenna targets 3 to 5, and Mic_App is 6.
        /// </summary>
        ePMDC_SND_VupTarget_Unit_App = 0,
        ePMDC_SND_VupTarget_Unit_Dsp,
        ePMDC_SND_VupTarget_Unit_Fpga,
        ePMDC_SND_VupTarget_Antenna_App1,
        ePMDC_SND_VupTarget_Antenna_App2,
        ePMDC_SND_VupTarget_Antenna_Fpga,
        ePMDC_SND_VupTarget_Mic_App,
        ePMDC_SND_VupTarget_Max
    }
    internal enum ePMDC_SND_WirelessSyncStatus : int
    {
        /// <summary>
        /// SubSystem is 1 and MainSystem is 2, which is the reverse of the Main/Sub order in
        /// ePMDC_SND_SyncStatus.
        /// </summary>
        ePMDC_SND_WirelessSyncStatusStandalone = 0,
        ePMDC_SND_WirelessSyncStatusSubSystem,
        ePMDC_SND_WirelessSyncStatusMainSystem,
        ePMDC_SND_WirelessSyncStatusMax
    }

    internal struct sPMDC_DeviceCtrlParamStruct
    {
        /// <summary>
        /// IntPtr fields are marshaled as raw addresses and the memory they point to is not copied.
        /// The managed side has to keep any buffer it places here allocated for as long as native
        /// code uses it.
        /// </summary>
        public IntPtr pHr;

        /// <summary>
        /// ByValTStr embeds a fixed block of PMDC_AUTH_MAX_LENGTH ANSI characters inside the
        /// struct. A longer string is cut to fit, and one character slot goes to the terminating
        /// null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DeviceConst.PMDC_AUTH_MAX_LENGTH)]
        public string authUserId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DeviceConst.PMDC_AUTH_MAX_LENGTH)]
        public string authPasswords;

        public int authSessionInfo;
        /// <summary>
        /// The three string pointers and receiveStrSize are passed as plain values. Nothing in this
        /// struct ties receiveStrSize to the buffer's real size, so whoever fills them in must keep
        /// the two consistent.
        /// </summary>
        public IntPtr pCommandStr;
        public IntPtr pParamStr;
        public IntPtr pReceiveStr;
        public uint receiveStrSize;
        public Union1 union1;
        public Union2 union2;
    }

    internal struct sPMDC_SND_AddMicInfo
    {
        /// <summary>
        /// Operation and mic number travel as two 4-byte ints in this order.
        /// </summary>
        public ePMDC_SND_OperationType operation;
        public int micNo;
    }

    internal struct sPMDC_SND_CommconVersionInfo
    {
        /// <summary>
        /// Each version is sized PMDC_SND_VERSION_LENGTH + 1 so that a full-length version still
        /// has room for its null terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DeviceConst.PMDC_SND_VERSION_LENGTH + 1)]
        public string version1;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DeviceConst.PMDC_SND_VERSION_LENGTH + 1)]
        public string version2;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DeviceConst.PMDC_SND_VERSION_LENGTH + 1)]
        public string version3;
    }

    internal struct sPMDC_SND_CurrentData_AntennaStatus
    {
        /// <summary>
        /// UnmanagedType.Bool marshals each bool as a 4-byte integer, where any nonzero value reads
        /// as true. That keeps these fields the same width as the int status before them.
        /// </summary>
        public ePMDC_SND_CommonUnitStatus status;

        [MarshalAs(UnmanagedType.Bool)]
        public bool isPhsDetected;

        [MarshalAs(UnmanagedType.Bool)]
        public bool isFeedUnit;

        [MarshalAs(UnmanagedType.Bool)]
        public bool isCoaxialConversionUnit;
    }

    internal struct sPMDC_SND_CurrentData_DataUpdateStatus
    {
        [MarshalAs(UnmanagedType.Bool)]
        public bool mainExtUnit;

        [MarshalAs(UnmanagedType.Bool)]
        public bool image;

        [MarshalAs(UnmanagedType.Bool)]
        public bool auth;

        [MarshalAs(UnmanagedType.Bool)]
        public bool antenna;

        [MarshalAs(UnmanagedType.Bool)]
        public bool mic;

        [MarshalAs(UnmanagedType.Bool)]
        public bool log;

        [MarshalAs(UnmanagedType.Bool)]
        public bool isRegisteringMic;
    }
    internal struct sPMDC_SND_CurrentData_MicStatus
    {
        /// <summary>
        /// Field order sets the native offsets. The enum fields are 4 bytes each and audioLevel is
        /// a 2-byte ushort, so moving fields around changes padding as well as order.
        /// </summary>
        public uint no;
        public ePMDC_SND_MicUnitStatus status;
        public ePMDC_SND_MicUnitBatteryStatus batteryStatus;
        public uint rfLevel;
        public ePMDC_SND_MicUnitRfLevelErrorInfo refLevelError;
        public ushort audioLevel;
        public ePMDC_SND_AntennaNo connectedAntennaNo;
        public uint Volume;

        [MarshalAs(UnmanagedType.Bool)]
        public bool isMuted;
    }

    internal struct sPMDC_SND_DataStatus
    {
        /// <summary>
        /// Eighteen parts are embedded inline. Each part is a 4-byte Bool plus a 4-byte int, which
        /// makes 8 bytes, so the whole struct is 144 bytes.
        /// </summary>
        public sPMDC_SND_DataStatusPart systemDataAll;
        public sPMDC_SND_DataStatusPart systemDataMainExtUnit;
        public sPMDC_SND_DataStatusPart systemDataImage;
        public sPMDC_SND_DataStatusPart systemDataAuth;
        public sPMDC_SND_DataStatusPart systemDataAntenna;
        public sPMDC_SND_DataStatusPart systemDataMic;
        public sPMDC_SND_DataStatusPart currentData;
        public sPMDC_SND_DataStatusPart levelInform;
        public sPMDC_SND_DataStatusPart log;
        public sPMDC_SND_DataStatusPart slotMonitor;
        public sPMDC_SND_DataStatusPart spectrumAnalyzer;
        public sPMDC_SND_DataStatusPart walkTest;
        public sPMDC_SND_DataStatusPart testCommand;
        public sPMDC_SND_DataStatusPart error;
        public sPMDC_SND_DataStatusPart reset;
        public sPMDC_SND_DataStatusPart vup;
        public sPMDC_SND_DataStatusPart vupData;
        public sPMDC_SND_DataStatusPart transmissionQualityDetermination;
    }
    internal struct sPMDC_SND_DataStatusPart
    {
        [MarshalAs(UnmanagedType.Bool)]
        public bool isUpdated;

        public int result;
    }
    internal struct sPMDC_SND_Error
    {
        /// <summary>
        /// After marshaling from native memory, result always has PMDC_SND_ERROR_INFO_MAX_NUM
        /// elements whatever dataNum holds. Any count has to come from dataNum rather than from the
        /// array length.
        /// </summary>
        public uint dataNum;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = DeviceConst.PMDC_SND_ERROR_INFO_MAX_NUM, ArraySubType = UnmanagedType.Struct)]
        public sPMDC_SND_Error_Part[] result;
    }
    internal struct sPMDC_SND_LogData
    {
        /// <summary>
        /// type takes ePMDC_SND_CommonLogDataType, either All or Newer. logData is a fixed inline
        /// block of PMDC_SND_MAX_LOG_COUNT entries, and dataNum sits in front of it.
        /// </summary>
        public ePMDC_SND_CommonLogDataType type;
        public uint dataNum;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = DeviceConst.PMDC_SND_MAX_LOG_COUNT, ArraySubType = UnmanagedType.Struct)]
        public sPMDC_SND_LogDataPart[] logData;
    }

    internal struct sPMDC_SND_MicLevelInform_Partial
    {
        /// <summary>
        /// Both levels are unsigned 4-byte values, whereas audioLevel in
        /// sPMDC_SND_CurrentData_MicStatus is a ushort.
        /// </summary>
        public uint refLevel;
        public uint audioLevel;
    }

    internal struct sPMDC_SND_ReqConfirm
    {
        /// <summary>
        /// This struct has the same layout as sPMDC_SND_ReqMonitor: operation, target kind and a
        /// signed device number.
        /// </summary>
        public ePMDC_SND_OperationType operation;
        public ePMDC_SND_TargerDevice target;
        public int deviceNo;
    }
    internal struct sPMDC_SND_ReqMonitor
    {
        public ePMDC_SND_OperationType operation;
        public ePMDC_SND_TargerDevice target;
        public int deviceNo;
    }
    
    internal struct sPMDC_SND_SpectrumAnalyzerInfo
    {
        /// <summary>
        /// rssi is an inline block of PMDC_SND_SPECTRUMANALYZER_REF_NUM unsigned 4-byte values that
        /// sits between targetNo and the 4-byte Bool flag.
        /// </summary>
        public ePMDC_SND_TargerDevice target;
        public uint targetNo;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = DeviceConst.PMDC_SND_SPECTRUMANALYZER_REF_NUM, ArraySubType = UnmanagedType.U4)]
        public uint[] rssi;

        [MarshalAs(UnmanagedType.Bool)]
        public bool isDetectLteBase;
    }
    internal struct sPMDC_SND_SystemData
    {
        /// <summary>
        /// All five sub-structs are embedded inline whatever the type field holds, so the struct's
        /// size does not change with type. type uses ePMDC_SND_CommonSystemDataType, where MicData
        /// is 0x10 and AntennaData is 0x20.
        /// </summary>
        public ePMDC_SND_CommonSystemDataType type;
        public sPMDC_SND_SystemData_MainExtUnitData mainExtUnitData;
        public sPMDC_SND_SystemData_MainUnitImageData mainUnitImageData;
        public sPMDC_SND_SystemData_MainUnitAuthData mainUnitAuthData;
        public sPMDC_SND_SystemData_AntennaUnitData antennaUnitData;
        public sPMDC_SND_SystemData_MicData micData;
    }
    
    internal struct sPMDC_SND_SystemData_All
    {
        /// <summary>
        /// This has the same members as sPMDC_SND_SystemData without the leading type field, so its
        /// layout starts 4 bytes earlier.
        /// </summary>
        public sPMDC_SND_SystemData_MainExtUnitData mainExtUnitData;
        public sPMDC_SND_SystemData_MainUnitImageData mainUnitImageData;
        public sPMDC_SND_SystemData_MainUnitAuthData mainUnitAuthData;
        public sPMDC_SND_SystemData_AntennaUnitData antennaUnitData;
        public sPMDC_SND_SystemData_MicData micData;
    }

    internal struct sPMDC_SND_SystemData_MainExtUnitData
    {
        /// <summary>
        /// These fields are fixed byte arrays rather than ByValTStr strings, so their bytes are
        /// copied unchanged and the caller has to decode the text. The + 1 leaves room for a
        /// terminator after a full-length value.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = DeviceConst.PMDC_SND_VERSION_LENGTH + 1, ArraySubType = UnmanagedType.I1)]
        public byte[] dataVersion;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = DeviceConst.PMDC_SND_UNIT_NAME_LENGTH + 1, ArraySubType = UnmanagedType.I1)]
        public byte[] unitName;

        /// <summary>
        /// This flag and the isOperationMode and isSecurityEnhanceMode fields below are plain ints
        /// rather than marshaled bools. Any nonzero value has to be treated as set.
        /// </summary>
        public int isEnabledImage;
        public sPMDC_SND_CommconVersionInfo version;

        /// <summary>
        /// The address fields use ByValTStr with PMDC_IP_MAX_LENGTH, so each is a fixed inline ANSI
        /// block that includes its terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DeviceConst.PMDC_IP_MAX_LENGTH)]
        public string ipAddress;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DeviceConst.PMDC_IP_MAX_LENGTH)]
        public string subnetMask;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DeviceConst.PMDC_IP_MAX_LENGTH)]
        public string defaultGateway;

        public uint portNo;
        /// <summary>
        /// These settings are carried as their enum values, which are indexes. For example,
        /// ePMDC_SND_StandbyTime120min is 2, and ePMDC_SND_MainUnitChNum2ch is 1.
        /// </summary>
        public ePMDC_SND_MainUnitChNum unitChNum;
        public ePMDC_SND_WirelessSyncStatus sync;
        public ePMDC_SND_StandbyTime standbyTime;
        public ePMDC_SND_StandbyTimeBatteryType batteryType;
        public ePMDC_SND_AudioPriorityMode audioPriority;
        public ePMDC_SND_OperationMode operationMode;
        /// <summary>
        /// Each extension version block holds three inline version strings of
        /// PMDC_SND_VERSION_LENGTH + 1 characters.
        /// </summary>
        public sPMDC_SND_CommconVersionInfo ext1Version;
        public sPMDC_SND_CommconVersionInfo ext2Version;
        public sPMDC_SND_CommconVersionInfo ext3Version;
        public int isOperationModeExtOn;
        public int isOperationModeExtPair;
        public int isSecurityEnhanceMode;

    }

}
