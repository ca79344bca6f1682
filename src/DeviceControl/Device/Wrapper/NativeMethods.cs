/*
 * Declares the managed bindings to a native device-control library: P/Invoke entry points, two
 * explicit-layout unions that overlay typed parameter values and pointers, and the enums that
 * these calls and unions carry. A device is registered through one of the AddDevice overloads.
 * These differ in whether they take an IP address with an HTTP port, a single port, or only a
 * device type, and in whether the device id comes back by ref or is supplied by value. Later calls
 * address the device by that id, and each setting is selected by an ePMDC_CommandId value. Enum
 * values reach native code as plain integers, so their numeric values, not their names, form the
 * contract with the library.
 */
using System;
using System.Runtime.InteropServices;
namespace DeviceControl.Device.Wrapper
{

    #region utilities


    /// <summary>
    /// Every field sits at offset 0, so the struct holds one value at a time. Its size is that of
    /// its widest member: 8 bytes for the double, with IntPtr taking 4 or 8 bytes depending on
    /// process bitness. Writing any field overwrites the bytes of all the others, so a reader must
    /// use the field the writer used, or one whose bytes it deliberately reinterprets.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    struct Union1
    {
        /// <summary>
        /// Shares its 8 bytes with every other member. Assigning an int or enum field afterwards
        /// replaces only bytes 0 to 3, so reading this double then mixes new low bytes with
        /// whatever was written before.
        /// </summary>
        [FieldOffset(0)]
        public double paramDouble1;
        /// <summary>
        /// Pointer alternative at the same offset, for passing the address of a double rather than
        /// the value. The memory it points to must stay valid for as long as native code may use
        /// it.
        /// </summary>
        [FieldOffset(0)]
        public IntPtr pParamDouble1;
        /// <summary>
        /// The shown enums use the default int underlying type, so each typed enum field below
        /// occupies the same 4 bytes as this one. For example, setting paramGain1 to
        /// ePMDC_PAV_Gain12db and then reading paramInt1 yields 20.
        /// </summary>
        [FieldOffset(0)]
        public int paramInt1;
        [FieldOffset(0)]
        public IntPtr pParamInt1;
        /// <summary>
        /// The typed enum fields let a caller store a setting with its own enum type without a
        /// cast. Because they all overlap, only the most recently written one holds a meaningful
        /// value.
        /// </summary>
        [FieldOffset(0)]
        public ePMDC_CommandId paramCommandId1;
        [FieldOffset(0)]
        public ePMDC_PAV_FocusMode paramFocusMode1;
        [FieldOffset(0)]
        public ePMDC_PAV_IrisMode paramIrisMode1;
        [FieldOffset(0)]
        public ePMDC_PAV_Gain paramGain1;
        [FieldOffset(0)]
        public ePMDC_PAV_ShutterSpeed paramShutterSpeed1;
        [FieldOffset(0)]
        public ePMDC_PAV_NdFilter paramNdFilter1;
        [FieldOffset(0)]
        public ePMDC_PAV_InstallPos paramInstallPos1;
        [FieldOffset(0)]
        public ePMDC_PAV_FrameMix paramFrameMix1;
        [FieldOffset(0)]
        public ePMDC_PAV_SceneFile paramSceneFile1;
        [FieldOffset(0)]
        public ePMDC_PAV_AwbMode paramAwbMode1;
        [FieldOffset(0)]
        public ePMDC_PAV_PowerMode paramPowerMode1;
        [FieldOffset(0)]
        public ePMDC_PAV_TransmitMode paramTransmitMode1;
        [FieldOffset(0)]
        public ePMDC_PAV_StreamingResolution paramStreamingResolution1;
        [FieldOffset(0)]
        public ePMDC_PAV_StreamingFrameRate paramStreamingFrameRate1;
        [FieldOffset(0)]
        public ePMDC_PAV_StreamingBitRate paramStreamingBitRate1;
        [FieldOffset(0)]
        public ePMDC_PAV_ModelNo paramModelNo1;
        [FieldOffset(0)]
        public ePMDC_PAV_SystemFrequency paramFrequency1;
        [FieldOffset(0)]
        public ePMDC_PAV_BasicPriorityMode paramBasicPriorityMode1;
        [FieldOffset(0)]
        public ePMDC_PAV_PriorityMode paramPriorityMode1;
        [FieldOffset(0)]
        public ePMDC_PAV_SuperGainMode paramSuperGainMode1;
        [FieldOffset(0)]
        public ePMDC_PAV_P2ConnectMode paramP2ConnectMode1;
        [FieldOffset(0)]
        public ePMDC_PAV_P2CameraStatus paramP2CameraStatus1;
        [FieldOffset(0)]
        public ePMDC_PAV_P2CamOperation paramP2CamOperation1;
        [FieldOffset(0)]
        public ePMDC_PAV_P2CamZoomInfo paramP2CamZoomInfo1;
        [FieldOffset(0)]
        public ePMDC_PAV_P2CamIrisInfo paramP2CamIrisInfo1;
        [FieldOffset(0)]
        public ePMDC_PAV_P2CamFocusInfo paramP2CamFocusInfo1;
        [FieldOffset(0)]
        public ePMDC_PAV_P2CamGainMode paramP2CamGainMode1;
        [FieldOffset(0)]
        public ePMDC_PAV_P2CamAwbFormat paramP2CamAwbFormat1;
        [FieldOffset(0)]
        public ePMDC_SND_OperationType paramSndOperationType;
        [FieldOffset(0)]
        public ePMDC_SND_InitType paramSndInitType;
        /// <summary>
        /// From here on, every member is an IntPtr, so these names are all aliases for one pointer
        /// value. Writing pParamGain1 and reading pParamCommandId1 returns the same address; the
        /// names record only which kind of data the pointer is meant to address.
        /// </summary>
        [FieldOffset(0)]
        public IntPtr pParamCommandId1;
        [FieldOffset(0)]
        public IntPtr pParamFocusMode1;
        [FieldOffset(0)]
        public IntPtr pParamIrisMode1;
        [FieldOffset(0)]
        public IntPtr pParamGain1;
        [FieldOffset(0)]
        public IntPtr pParamShutterSpeed1;
        [FieldOffset(0)]
        public IntPtr pParamNdFilter1;
        [FieldOffset(0)]
        public IntPtr pParamInstallPos1;
        [FieldOffset(0)]
        public IntPtr pParamFrameMix1;
        [FieldOffset(0)]
        public IntPtr pParamSceneFile1;
        [FieldOffset(0)]
        public IntPtr pParamAwbMode1;
        [FieldOffset(0)]
        public IntPtr pParamPowerMode1;
        [FieldOffset(0)]
        public IntPtr pParamTransmitMode1;
        [FieldOffset(0)]
        public IntPtr pParamStreamingResolution1;
        [FieldOffset(0)]
        public IntPtr pParamStreamingFrameRate1;
        [FieldOffset(0)]
        public IntPtr pParamStreamingBitRate1;
        [FieldOffset(0)]
        public IntPtr pParamModelNo1;
        [FieldOffset(0)]
        public IntPtr pParamFrequency1;
        [FieldOffset(0)]
        public IntPtr pParamBasicPriorityMode1;
        [FieldOffset(0)]
        public IntPtr pParamPriorityMode1;
        [FieldOffset(0)]
        public IntPtr pParamSuperGainMode1;
        [FieldOffset(0)]
        public IntPtr pParamP2ConnectMode1;
        [FieldOffset(0)]
        public IntPtr pParamP2CameraStatus1;
        [FieldOffset(0)]
        public IntPtr pParamP2CamOperation1;
        [FieldOffset(0)]
        public IntPtr pParamP2CamZoomInfo1;
        [FieldOffset(0)]
        public IntPtr pParamP2CamIrisInfo1;
        [FieldOffset(0)]
        public IntPtr pParamP2CamFocusInfo1;
        [FieldOffset(0)]
        public IntPtr pParamP2CamGainMode1;
        [FieldOffset(0)]
        public IntPtr pParamP2CamAwbFormat1;
        /// <summary>
        /// The SND pointer fields alias the same address slot. They have no by-value counterpart in
        /// this union, so those parameters can travel through it only as addresses.
        /// </summary>
        [FieldOffset(0)]
        public IntPtr pParamSndSystemData;
        [FieldOffset(0)]
        public IntPtr pParamSndCurrentData;
        [FieldOffset(0)]
        public IntPtr pParamSndConfirm;
        [FieldOffset(0)]
        public IntPtr pParamSndMonitor;
        [FieldOffset(0)]
        public IntPtr pParamSndVupControl;
        [FieldOffset(0)]
        public IntPtr pParamSndVupData;
        [FieldOffset(0)]
        public IntPtr pParamSndLogData;
        [FieldOffset(0)]
        public IntPtr pParamSndErrorData;
        [FieldOffset(0)]
        public IntPtr pParamSndMicLevel;
        [FieldOffset(0)]
        public IntPtr pParamSndSlotMonitor;
        [FieldOffset(0)]
        public IntPtr pParamSndSpectrumAnalyzer;
        [FieldOffset(0)]
        public IntPtr pParamSndWalkTest;
        [FieldOffset(0)]
        public IntPtr pParamSndTestCommand;
        [FieldOffset(0)]
        public IntPtr pParamSndAddMicInfo;
        [FieldOffset(0)]
        public IntPtr pParamSndDataStatus;
        [FieldOffset(0)]
        public IntPtr pParamSndTransmissionQualityDetermination;

    }

    /// <summary>
    /// A narrower second slot with the same overlay rules: a double, an int, or a pointer to
    /// either, all at offset 0. Writing paramInt2 therefore replaces the first 4 bytes of
    /// paramDouble2.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    struct Union2
    {
        [FieldOffset(0)]
        public double paramDouble2;
        [FieldOffset(0)]
        public IntPtr pParamDouble2;
        [FieldOffset(0)]
        public int paramInt2;
        [FieldOffset(0)]
        public IntPtr pParamInt2;
    }

    /// <summary>
    /// Each entry binds to the export of the same name in the native DLL using the stdcall
    /// convention. The DLL is loaded on the first call, so a missing library or export surfaces
    /// then, as DllNotFoundException or EntryPointNotFoundException, rather than at startup. Every
    /// function returns an int whose meaning is set by the native library. String arguments use the
    /// default ANSI marshalling because no CharSet is given.
    /// </summary>
    static class NativeMethods
    {
        #region "PanasonicMebdDeviceCtrlLib.dll" 公開関数群
        /// <summary>
        /// Takes only a ref int, so native code can both read the incoming value and write a new
        /// one into the caller's variable. No device type or parameter struct is passed.
        /// </summary>
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int AddDevice1(ref int camId);
        /// <summary>
        /// AddDevice2 and AddDevice3 differ only in how the id travels. With ref, native code can
        /// return an id into the caller's variable; the by-value int in AddDevice3 can only pass a
        /// caller-chosen id in. The parameter struct is passed by value, so changes that native
        /// code makes to it are not seen by the caller.
        /// </summary>
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int AddDevice2(string pIpAddress, ePMDC_CtrlDeviceType deviceType, ref int devId, sPMDC_DeviceCtrlParamStruct param, int httpPort);
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int AddDevice3(string pIpAddress, ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param, int httpPort);
        /// <summary>
        /// The port-based pair follows the same ref versus by-value id split, replacing the IP
        /// address and HTTP port with a single port number.
        /// </summary>
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int AddDevice4(int port, ePMDC_CtrlDeviceType deviceType, ref int devId, sPMDC_DeviceCtrlParamStruct param);
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int AddDevice5(int port, ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param);
        /// <summary>
        /// This pair takes neither address nor port, only the device type, the id and the parameter
        /// struct, again split into ref and by-value id forms.
        /// </summary>
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int AddDevice6(ePMDC_CtrlDeviceType deviceType, ref int devId, sPMDC_DeviceCtrlParamStruct param);
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int AddDevice7(ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param);
        /// <summary>
        /// The three reconnect functions mirror the by-value AddDevice3, AddDevice5 and AddDevice7
        /// signatures. They expect an id the caller already holds and give none back.
        /// </summary>
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int ReConnectDevice1(string pIpAddress, ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param, int httpPort);
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int ReConnectDevice2(int port, ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param);
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int ReConnectDevice3(ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param);
        /// <summary>
        /// Takes the id plus a by-value struct, so nothing is reported back apart from the int
        /// result.
        /// </summary>
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RemoveDevice(int devId, sPMDC_DeviceCtrlParamStruct param);
        /// <summary>
        /// SetParam and ReqParam pass the struct by value and so cannot return data through it.
        /// </summary>
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int SetParam(int devId, ePMDC_CommandId commandId, sPMDC_DeviceCtrlParamStruct param);
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int ReqParam(int devId, ePMDC_CommandId commandId, sPMDC_DeviceCtrlParamStruct param);
        /// <summary>
        /// Takes the struct by ref so native code can fill it. The caller reads the result from the
        /// same variable after the call, and C# requires that variable to be definitely assigned
        /// beforehand.
        /// </summary>
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetParam(int devId, ePMDC_CommandId commandId, ref sPMDC_DeviceCtrlParamStruct pParam);
        /// <summary>
        /// Both list queries fill a caller-supplied struct by ref and take no command id, unlike
        /// the per-command capability queries below.
        /// </summary>
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetDeviceCapabilityList(int devId, ref sPMDC_DeviceCtrlParamStruct pParam);
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetGuiCapabilityList(int devId, ref sPMDC_DeviceCtrlParamStruct pParam);
        /// <summary>
        /// Per-command queries return a parameter type and a parameter struct, both through ref
        /// arguments, so both variables must be initialised before the call.
        /// </summary>
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetDeviceCapability(int devId, ePMDC_CommandId commandId, ref ePMDC_ParamType pParamType, ref sPMDC_DeviceCtrlParamStruct pParam);
        [DllImport("PanasonicMebdDeviceCtrlLib.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetGuiCapability(int devId, ePMDC_CommandId commandId, ref ePMDC_ParamType pParamType, ref sPMDC_DeviceCtrlParamStruct pParam);

        #endregion "PanasonicMebdDeviceCtrlLib.dll" 公開関数群
    }


    // _pmdc.h に準拠

    #endregion utilities

    #region 列挙型

    enum ePMDC_CtrlDeviceType
    {
        /// <summary>
        /// The first three members take the implicit values 0, 1 and 2.
        /// </summary>
        ePMDC_CtrlDeviceTypeP2,
        ePMDC_CtrlDeviceTypeAw,
        ePMDC_CtrlDeviceTypeAk,
        /// <summary>
        /// Jumps to 131072, the same number as ePMDC_CommandId_SND_SystemData, the lowest command
        /// id.
        /// </summary>
        ePMDC_DeviceTypeDectMic = 131072,
        /// <summary>
        /// Sits one past the highest member. Every enum in this file ends with such a Max (or max)
        /// member whose value is the previous member plus one.
        /// </summary>
        ePMDC_CtrlDeviceTypeMax = 131073,
    };

    /// <summary>
    /// Zero-based, so StreamId1 is 0 and StreamIdMax equals 4, the number of streams.
    /// </summary>
    enum ePMDC_PAV_StreamId
    {
        ePMDC_PAV_StreamId1 = 0,
        ePMDC_PAV_StreamId2 = 1,
        ePMDC_PAV_StreamId3 = 2,
        ePMDC_PAV_StreamId4 = 3,
        ePMDC_PAV_StreamIdMax = 4,
    };

    /// <summary>
    /// Manual is 0 and Auto is 1, the same numbering as ePMDC_PAV_IrisMode.
    /// </summary>
    enum ePMDC_PAV_FocusMode
    {
        ePMDC_PAV_FocusModeManual = 0,
        ePMDC_PAV_FocusModeAuto = 1,
        ePMDC_PAV_FocusModeMax = 2,
    };

    enum ePMDC_PAV_IrisMode
    {
        ePMDC_PAV_IrisModeManual = 0,
        ePMDC_PAV_IrisModeAuto = 1,
        ePMDC_PAV_IrisModeMax = 2,
    };

    /// <summary>
    /// For 0 through 42 dB, each value is the dB figure in the name plus 8, e.g. Gain12db = 12 + 8
    /// = 20. There are no members for 43 and 44 dB. Gain45db (53) and Gain48db (56) keep the same
    /// offset of 8.
    /// </summary>
    enum ePMDC_PAV_Gain
    {
        ePMDC_PAV_Gain0db = 8,
        ePMDC_PAV_Gain1db = 9,
        ePMDC_PAV_Gain2db = 10,
        ePMDC_PAV_Gain3db = 11,
        ePMDC_PAV_Gain4db = 12,
        ePMDC_PAV_Gain5db = 13,
        ePMDC_PAV_Gain6db = 14,
        ePMDC_PAV_Gain7db = 15,
        ePMDC_PAV_Gain8db = 16,
        ePMDC_PAV_Gain9db = 17,
        ePMDC_PAV_Gain10db = 18,
        ePMDC_PAV_Gain11db = 19,
        ePMDC_PAV_Gain12db = 20,
        ePMDC_PAV_Gain13db = 21,
        ePMDC_PAV_Gain14db = 22,
        ePMDC_PAV_Gain15db = 23,
        ePMDC_PAV_Gain16db = 24,
        ePMDC_PAV_Gain17db = 25,
        ePMDC_PAV_Gain18db = 26,
        ePMDC_PAV_Gain19db = 27,
        ePMDC_PAV_Gain20db = 28,
        ePMDC_PAV_Gain21db = 29,
        ePMDC_PAV_Gain22db = 30,
        ePMDC_PAV_Gain23db = 31,
        ePMDC_PAV_Gain24db = 32,
        ePMDC_PAV_Gain25db = 33,
        ePMDC_PAV_Gain26db = 34,
        ePMDC_PAV_Gain27db = 35,
        ePMDC_PAV_Gain28db = 36,
        ePMDC_PAV_Gain29db = 37,
        ePMDC_PAV_Gain30db = 38,
        ePMDC_PAV_Gain31db = 39,
        ePMDC_PAV_Gain32db = 40,
        ePMDC_PAV_Gain33db = 41,
        ePMDC_PAV_Gain34db = 42,
        ePMDC_PAV_Gain35db = 43,
        ePMDC_PAV_Gain36db = 44,
        ePMDC_PAV_Gain37db = 45,
        ePMDC_PAV_Gain38db = 46,
        ePMDC_PAV_Gain39db = 47,
        ePMDC_PAV_Gain40db = 48,
        ePMDC_PAV_Gain41db = 49,
        ePMDC_PAV_Gain42db = 50,
        ePMDC_PAV_Gain45db = 53,
        ePMDC_PAV_Gain48db = 56,
        /// <summary>
        /// Auto stands apart at 128, the same value as ePMDC_PAV_FrameMixAuto.
        /// </summary>
        ePMDC_PAV_GainAuto = 128,
        ePMDC_PAV_GainMax = 129,
    };

    /// <summary>
    /// Values are consecutive ordinals, and the number in a name does not appear in its value:
    /// ShutterSpeed100 is 15. Converting to or from an actual speed must therefore go through the
    /// enum, not through arithmetic.
    /// </summary>
    enum ePMDC_PAV_ShutterSpeed
    {
        ePMDC_PAV_ShutterSpeedOff = 0,
        ePMDC_PAV_ShutterSpeed2 = 1,
        ePMDC_PAV_ShutterSpeed3 = 2,
        ePMDC_PAV_ShutterSpeed4 = 3,
        ePMDC_PAV_ShutterSpeed6 = 4,
        ePMDC_PAV_ShutterSpeed8 = 5,
        ePMDC_PAV_ShutterSpeed12 = 6,
        ePMDC_PAV_ShutterSpeed15 = 7,
        ePMDC_PAV_ShutterSpeed24 = 8,
        ePMDC_PAV_ShutterSpeed25 = 9,
        ePMDC_PAV_ShutterSpeed30 = 10,
        ePMDC_PAV_ShutterSpeed48 = 11,
        ePMDC_PAV_ShutterSpeed50 = 12,
        ePMDC_PAV_ShutterSpeed60 = 13,
        ePMDC_PAV_ShutterSpeed96 = 14,
        ePMDC_PAV_ShutterSpeed100 = 15,
        ePMDC_PAV_ShutterSpeed120 = 16,
        ePMDC_PAV_ShutterSpeed125 = 17,
        ePMDC_PAV_ShutterSpeed180 = 18,
        ePMDC_PAV_ShutterSpeed250 = 19,
        ePMDC_PAV_ShutterSpeed350 = 20,
        ePMDC_PAV_ShutterSpeed500 = 21,
        ePMDC_PAV_ShutterSpeed750 = 22,
        ePMDC_PAV_ShutterSpeed1000 = 23,
        ePMDC_PAV_ShutterSpeed1500 = 24,
        ePMDC_PAV_ShutterSpeed2000 = 25,
        ePMDC_PAV_ShutterSpeed3000 = 26,
        ePMDC_PAV_ShutterSpeed4000 = 27,
        ePMDC_PAV_ShutterSpeed8000 = 28,
        ePMDC_PAV_ShutterSpeed10000 = 29,
        /// <summary>
        /// The three non-numeric settings follow the fixed speeds as 30, 31 and 32.
        /// </summary>
        ePMDC_PAV_ShutterSpeedSyncroScan = 30,
        ePMDC_PAV_ShutterSpeedElc = 31,
        ePMDC_PAV_ShutterSpeedAuto = 32,
        ePMDC_PAV_ShutterSpeedMax = 33,
    };

    /// <summary>
    /// Through is 0 and Auto is 5. The members numbered 4, 8, 16 and 64 in their names take the
    /// ordinals 1 to 4.
    /// </summary>
    enum ePMDC_PAV_NdFilter
    {
        ePMDC_PAV_NdFilterThrough = 0,
        ePMDC_PAV_NdFilter4 = 1,
        ePMDC_PAV_NdFilter8 = 2,
        ePMDC_PAV_NdFilter16 = 3,
        ePMDC_PAV_NdFilter64 = 4,
        ePMDC_PAV_NdFilterAuto = 5,
        ePMDC_PAV_NdFilterMax = 6,
    };

    enum ePMDC_PAV_InstallPos
    {
        ePMDC_PAV_InstallPosDesktop = 0,
        ePMDC_PAV_InstallPosHang = 1,
        ePMDC_PAV_InstallPosMax = 2,
    };

    /// <summary>
    /// Unlike ePMDC_PAV_Gain, each value here equals the dB figure in the name, e.g. FrameMix18db =
    /// 18. Off is 0 and Auto is 128.
    /// </summary>
    enum ePMDC_PAV_FrameMix
    {
        ePMDC_PAV_FrameMixOff = 0,
        ePMDC_PAV_FrameMix6db = 6,
        ePMDC_PAV_FrameMix12db = 12,
        ePMDC_PAV_FrameMix18db = 18,
        ePMDC_PAV_FrameMix24db = 24,
        ePMDC_PAV_FrameMixAuto = 128,
        ePMDC_PAV_FrameMixMax = 129,
    };

    /// <summary>
    /// The four numbered scenes take 0 to 3, the three manual files take 4 to 6 and full auto is 7.
    /// The end marker is spelled SceneFilemax.
    /// </summary>
    enum ePMDC_PAV_SceneFile
    {
        ePMDC_PAV_SceneFileScene1 = 0,
        ePMDC_PAV_SceneFileScene2 = 1,
        ePMDC_PAV_SceneFileScene3 = 2,
        ePMDC_PAV_SceneFileScene4 = 3,
        ePMDC_PAV_SceneFileManual1 = 4,
        ePMDC_PAV_SceneFileManual2 = 5,
        ePMDC_PAV_SceneFileManual3 = 6,
        ePMDC_PAV_SceneFileFullAuto = 7,
        ePMDC_PAV_SceneFilemax = 8,
    };

    /// <summary>
    /// Ordinals 0 to 6 in declaration order; numbers in the names are not values, e.g. AwbMode3200k
    /// is 3.
    /// </summary>
    enum ePMDC_PAV_AwbMode
    {
        ePMDC_PAV_AwbModeAtw = 0,
        ePMDC_PAV_AwbModeAch = 1,
        ePMDC_PAV_AwbModeBch = 2,
        ePMDC_PAV_AwbMode3200k = 3,
        ePMDC_PAV_AwbMode5600k = 4,
        ePMDC_PAV_AwbModeVar = 5,
        ePMDC_PAV_AwbModePreset = 6,
        ePMDC_PAV_AwbModeMax = 7,
    };

    /// <summary>
    /// Three states, 0 to 2, with StandbyToPoweron as a separate member of its own.
    /// </summary>
    enum ePMDC_PAV_PowerMode
    {
        ePMDC_PAV_PowerModeStandby = 0,
        ePMDC_PAV_PowerModePowerOn = 1,
        ePMDC_PAV_PowerModeStandbyToPoweron = 2,
        ePMDC_PAV_PowerModeMax = 3,
    };

    /// <summary>
    /// This enum and ePMDC_PAV_P2ModelNo are separate numberings that both start at 0, so the same
    /// integer names different models depending on which enum it is read as. Union1 has a field
    /// only for this enum.
    /// </summary>
    enum ePMDC_PAV_ModelNo
    {
        ePMDC_PAV_ModelNoHe130 = 0,
        ePMDC_PAV_ModelNoUe70 = 1,
        ePMDC_PAV_ModelNoHe40 = 2,
        ePMDC_PAV_ModelNoHe70 = 3,
        ePMDC_PAV_ModelNoHe65 = 4,
        ePMDC_PAV_ModelNoUc3000 = 5,
        ePMDC_PAV_ModelNoHc5000 = 6,
        ePMDC_PAV_ModelNoUcu500 = 7,
        ePMDC_PAV_ModelNoUb300 = 8,
        ePMDC_PAV_ModelNoHr140 = 9,
        ePMDC_PAV_ModelNoUck20 = 10,
        ePMDC_PAV_ModelNoMdc20 = 11,
        ePMDC_PAV_ModelNoUmr20 = 12,
        ePMDC_PAV_ModelNoMdr25 = 13,
        ePMDC_PAV_ModelNoMax = 14,
    };

    enum ePMDC_PAV_P2ModelNo
    {
        ePMDC_PAV_P2ModelNoPX270 = 0,
        ePMDC_PAV_P2ModelNoPX5000 = 1,
        ePMDC_PAV_P2ModelNoPX380 = 2,
        ePMDC_PAV_P2ModelNoPX800 = 3,
        ePMDC_PAV_P2ModelNoPG50 = 4,
        ePMDC_PAV_P2ModelNoMax = 5,
    };

    /// <summary>
    /// Values are consecutive, and each _4k variant is a separate member rather than a flag bit,
    /// e.g. Ip is 0 and Ip_4k is 3.
    /// </summary>
    enum ePMDC_PAV_BasicPriorityMode
    {
        ePMDC_PAV_BasicPriorityModeIp = 0,
        ePMDC_PAV_BasicPriorityModeSdCard = 1,
        ePMDC_PAV_BasicPriorityModeUsb = 2,
        ePMDC_PAV_BasicPriorityModeIp_4k = 3,
        ePMDC_PAV_BasicPriorityModeSdCard_4k = 4,
        ePMDC_PAV_BasicPriorityModeUsb_4k = 5,
        ePMDC_PAV_BasicPriorityModeHdmi_4k = 6,
        ePMDC_PAV_BasicPriorityModeRecPb = 7,
        ePMDC_PAV_BasicPriorityModeRecPb_4k = 8,
        ePMDC_PAV_BasicPriorityModeNdihx = 9,
        ePMDC_PAV_BasicPriorityModeMax = 10,
    };

    /// <summary>
    /// Ordinals 0 to 4; the end marker is spelled PriorityModemax.
    /// </summary>
    enum ePMDC_PAV_PriorityMode
    {
        ePMDC_PAV_PriorityModeCbr = 0,
        ePMDC_PAV_PriorityModeFramerate = 1,
        ePMDC_PAV_PriorityModeBestEffort = 2,
        ePMDC_PAV_PriorityModeAvbr = 3,
        ePMDC_PAV_PriorityModeVbr = 4,
        ePMDC_PAV_PriorityModemax = 5,
    };

    enum ePMDC_PAV_P2ConnectMode
    {
        ePMDC_PAV_P2ConnectModeOff = 0,
        ePMDC_PAV_P2ConnectModeOn = 1,
        ePMDC_PAV_P2ConnectModeMax = 2,
    };

    /// <summary>
    /// Reserved is a real member at 3, below Max, so a range check against Max accepts it.
    /// </summary>
    enum ePMDC_PAV_P2CameraStatus
    {
        ePMDC_PAV_P2CameraStatusStop = 0,
        ePMDC_PAV_P2CameraStatusRecording = 1,
        ePMDC_PAV_P2CameraStatusPlaying = 2,
        ePMDC_PAV_P2CameraStatusReserved = 3,
        ePMDC_PAV_P2CameraStatusMax = 4,
    };

    /// <summary>
    /// A single operation at 0, so Max is 1.
    /// </summary>
    enum ePMDC_PAV_P2CamOperation
    {
        ePMDC_PAV_P2CamOperationRecStartStop = 0,
        ePMDC_PAV_P2CamOperationMax = 1,
    };

    /// <summary>
    /// The zoom, iris and focus info enums share 0 for Normal, 1 for CannotGetInfo and 3 for
    /// NoLens. Only the value 2 differs in meaning: Reserved, Close and Infinite respectively.
    /// </summary>
    enum ePMDC_PAV_P2CamZoomInfo
    {
        ePMDC_PAV_P2CamZoomInfoNormal = 0,
        ePMDC_PAV_P2CamZoomInfoCannotGetInfo = 1,
        ePMDC_PAV_P2CamZoomInfoReserved = 2,
        ePMDC_PAV_P2CamZoomInfoNoLens = 3,
        ePMDC_PAV_P2CamZoomInfoMax = 4,
    };

    enum ePMDC_PAV_P2CamIrisInfo
    {
        ePMDC_PAV_P2CamIrisInfoNormal = 0,
        ePMDC_PAV_P2CamIrisInfoCannotGetInfo = 1,
        ePMDC_PAV_P2CamIrisInfoClose = 2,
        ePMDC_PAV_P2CamIrisInfoNoLens = 3,
        ePMDC_PAV_P2CamIrisInfoMax = 4,
    };

    enum ePMDC_PAV_P2CamFocusInfo
    {
        ePMDC_PAV_P2CamFocusInfoNormal = 0,
        ePMDC_PAV_P2CamFocusInfoCannotGetInfo = 1,
        ePMDC_PAV_P2CamFocusInfoInfinite = 2,
        ePMDC_PAV_P2CamFocusInfoNoLens = 3,
        ePMDC_PAV_P2CamFocusInfoMax = 4,
    };

    /// <summary>
    /// DB is 0 and ISO is 1.
    /// </summary>
    enum ePMDC_PAV_P2CamGainMode
    {
        ePMDC_PAV_P2CamGainModeDB = 0,
        ePMDC_PAV_P2CamGainModeISO = 1,
        ePMDC_PAV_P2CamGainModeMax = 2,
    };

    /// <summary>
    /// Normal, Under, Over and ATW take 0 to 3.
    /// </summary>
    enum ePMDC_PAV_P2CamAwbFormat
    {
        ePMDC_PAV_P2CamAwbFormatNormal = 0,
        ePMDC_PAV_P2CamAwbFormatUnder = 1,
        ePMDC_PAV_P2CamAwbFormatOver = 2,
        ePMDC_PAV_P2CamAwbFormatATW = 3,
        ePMDC_PAV_P2CamAwbFormatMax = 4,
    };

    /// <summary>
    /// Every listed command id is consecutive, from 131072 up to 131094, and no member lies below
    /// 131072.
    /// </summary>
    enum ePMDC_CommandId
    {
        ePMDC_CommandId_SND_SystemData = 131072,
        ePMDC_CommandId_SND_CurrentData = 131073,
        ePMDC_CommandId_SND_LevelInform = 131074,
        ePMDC_CommandId_SND_LogData = 131075,
        ePMDC_CommandId_SND_MicStatus = 131076,
        ePMDC_CommandId_SND_AddMic = 131077,
        ePMDC_CommandId_SND_DeleteMic = 131078,
        ePMDC_CommandId_SND_Confirm = 131079,
        ePMDC_CommandId_SND_SlotMonitor = 131080,
        ePMDC_CommandId_SND_SpectrumAnalyzer = 131081,
        ePMDC_CommandId_SND_WalkTest = 131082,
        ePMDC_CommandId_SND_TestCommand = 131083,
        ePMDC_CommandId_SND_Reset = 131084,
        ePMDC_CommandId_SND_Vup = 131085,
        ePMDC_CommandId_SND_VupData = 131086,
        ePMDC_CommandId_SND_ErrorInfo = 131087,
        ePMDC_CommandId_SND_DataStatus = 131088,
        ePMDC_CommandId_SND_KeepAliveInterval = 131089,
        ePMDC_CommandId_SND_AuthInfo = 131090,
        ePMDC_CommandId_SND_PortInfo = 131091,
        ePMDC_CommandId_SND_ResetDataStatus = 131092,
        ePMDC_CommandId_SND_TransmissionQualityDetermination = 131093,
        ePMDC_CommandId_SND_InitPassword = 131094,
        /// <summary>
        /// One past ePMDC_CommandId_SND_InitPassword.
        /// </summary>
        ePMDC_CommandIdMax = 131095,
    };

    #endregion 列挙型
}
