/*
 * Declares managed mirrors of native device-control structures for P/Invoke. None sets a
 * StructLayout, so each C# struct defaults to sequential layout and fields are packed in
 * declaration order. Fixed-size arrays are embedded inline through ByValArray, so nested parts
 * such as antenna and mic entries sit back to back in one contiguous block. When marshaling to
 * native, each ByValArray field must hold exactly SizeConst elements; a different length makes the
 * marshaler throw.
 */
using System;
using System.Runtime.InteropServices;

namespace DeviceControl.Device.Wrapper
{
    internal struct sPMDC_SND_TestCommandResult
    {
        public uint storedDataNum;
        /// <summary>
        /// Stored inline after storedDataNum, so this one struct spans 4 plus 25650 bytes when
        /// marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = 25650)]
        public byte[] result;
    }

    internal struct sPMDC_SND_TransmissionQualityDeterminationInfo
    {
        /// <summary>
        /// Enum fields marshal as their underlying integer type, so these enums must match the
        /// native field width.
        /// </summary>
        public ePMDC_SND_TargerDevice target;
        public uint targetNo;
        public uint result;
        public uint send_bytes;
        public uint recv_bytes;
    }

    internal struct sPMDC_SND_VupControl
    {
        public ePMDC_SND_OperationType operation;
        public ePMDC_SND_TargerDevice target;
        public Int32 deviceNo;
        public ePMDC_SND_VupTarget vupTarget;
    }

    internal struct sPMDC_SND_VupData
    {
        public ePMDC_SND_TargerDevice target;
        public Int32 deviceNo;
        public ePMDC_SND_VupTarget vupTarget;
        /// <summary>
        /// The buffer is one element longer than the max-length constant, and dataLen follows it,
        /// so changing the constant also shifts dataLen's offset.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = DeviceConst.PMDC_SND_VUPDATA_MAX_LENGTH + 1)]
        public byte[] data;
        public Int32 dataLen;
    }

    internal struct sPMDC_SND_WalkTestInfo
    {
        public ePMDC_SND_TargerDevice target;
        public uint targetNo;
        public uint time;
        public uint rssi;
        public uint connectedAntennaNo;
    }

    internal struct sPMDC_SND_Error_Part
    {
        public ePMDC_SND_ErrorType type;
        public ePMDC_SND_TargerDevice target;
        public uint deviceNo;
        public uint errorCode;
    }

    internal struct sPMDC_SND_LogDataPart
    {
        public uint logId;
        public uint logCount;
        /// <summary>
        /// A fixed-width raw parameter block; logId and logCount precede it at fixed offsets.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = DeviceConst.PMDC_SND_LOG_PARAM_LENGTH)]
        public byte[] logParam;
    }

    internal struct sPMDC_SND_SystemData_MainUnitImageData
    {
        public uint dataSize;
        /// <summary>
        /// Always PMDC_SND_IMAGE_DATA_LENGTH bytes inline, whatever dataSize says; dataSize is not
        /// used by the marshaler.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = DeviceConst.PMDC_SND_IMAGE_DATA_LENGTH)]
        public byte[] data;
    }

    internal struct sPMDC_SND_SystemData_MainUnitAuthData
    {
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = DeviceConst.PMDC_SND_AUTH_DATA_LENGTH)]
        public byte[] authData;
    }

    internal struct sPMDC_SND_SystemData_AntennaUnitDataPart
    {
        /// <summary>
        /// The name is kept as raw bytes rather than a string, so callers decode it themselves.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = DeviceConst.PMDC_SND_UNIT_NAME_LENGTH + 1)]
        public byte[] antennaName;
        public sPMDC_SND_CommconVersionInfo version;
        public ePMDC_SND_AntennaFieldSelection fieldSelection;
        public ePMDC_SND_AntennaFieldSelectionRights fieldSelectionRights;
    }

    internal struct sPMDC_SND_SystemData_AntennaUnitData
    {
        /// <summary>
        /// Embeds PMDC_SND_MAX_ANTENNA_NUM complete part structs consecutively, so the total size
        /// is that count times the part size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = DeviceConst.PMDC_SND_MAX_ANTENNA_NUM)]
        public sPMDC_SND_SystemData_AntennaUnitDataPart[] antenna;
    }

    internal struct sPMDC_SND_SystemData_MicDataPart
    {
        /// <summary>
        /// Marshaled as a 4-byte Win32 BOOL; any nonzero value reads as true.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool isRegistered;
        /// <summary>
        /// ByValTStr reserves the last character for a terminator, so the +1 lets a full
        /// DECTID_LENGTH-character ID fit, and longer strings are truncated; with no CharSet set,
        /// it is marshaled as ANSI.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DeviceConst.PMDC_SND_DECTID_LENGTH + 1)]
        public string dectId;
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = DeviceConst.PMDC_SND_UNIT_NAME_LENGTH + 1)]
        public byte[] micName;
        public int regChannel;
        public uint micColor;
        public ePMDC_SND_MicModel model;
        public ePMDC_SND_MicSecseLevel sense;
        public ePMDC_SND_MicHpf hpf;
        public sPMDC_SND_CommconVersionInfo version;
    }

    internal struct sPMDC_SND_SystemData_MicData
    {
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = DeviceConst.PMDC_SND_MAX_MIC_NUM)]
        public sPMDC_SND_SystemData_MicDataPart[] mic;
    }

    internal struct sPMDC_SND_CurrentData
    {
        public ePMDC_SND_CommonUnitStatus unitStatus;
        // 拡張ユニット（3台）の状態
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I4, SizeConst = 3)]
        public int[] extUnitStatus;
        public ePMDC_SND_SyncStatus syncStatus;
        /// <summary>
        /// Antenna and mic status arrays follow the three extension-unit ints and syncStatus, each
        /// embedded at its full constant length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = DeviceConst.PMDC_SND_MAX_ANTENNA_NUM)]
        public sPMDC_SND_CurrentData_AntennaStatus[] antennaStatus;
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = DeviceConst.PMDC_SND_MAX_CURRENT_MIC_NUM)]
        public sPMDC_SND_CurrentData_MicStatus[] micStatus;
    }

    internal struct sPMDC_SND_MicLevelInform
    {
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = DeviceConst.PMDC_SND_MAX_CURRENT_MIC_NUM)]
        public sPMDC_SND_MicLevelInform_Partial[] mic;
    }

    internal struct sPMDC_SND_SlotMonitorInfo
    {
        public ePMDC_SND_TargerDevice target;
        public uint targetNo;
        /// <summary>
        /// Each enum element is marshaled as a 4-byte integer, so the enum's values must fit in I4.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I4, SizeConst = DeviceConst.PMDC_SND_SLOT_MAX_NUM)]
        public ePMDC_SND_SlotStatus[] slotStatus;
        // スロットを使用中のマイク番号（-1:なし）
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I4, SizeConst = DeviceConst.PMDC_SND_SLOT_MAX_NUM)]
        public int[] micNo;
    }
}
