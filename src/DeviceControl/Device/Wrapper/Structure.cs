using System;
using System.Runtime.InteropServices;

namespace DeviceControl.Device.Wrapper
{
    internal struct sPMDC_SND_TestCommandResult
    {
        public uint storedDataNum;
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = 25650)]
        public byte[] result;
    }

    internal struct sPMDC_SND_TransmissionQualityDeterminationInfo
    {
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
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = 32769)]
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
}
