/*
 * Passes device-control calls straight to NativeMethods: adding, reconnecting and removing
 * devices, setting, requesting and reading parameters, and reading device and GUI capability data.
 * No state is kept and every method returns the native int result unchanged, with no translation
 * of errors into exceptions.
 */
namespace DeviceControl.Device.Wrapper
{
    static class CPMDC_DeviceCtrlLib_Wrapper
    {
        // =========================================
        // デバイス情報
        // =========================================
        public static int AddDevice1(ref int camId)
        {
            // The ref camId lets the callee write a value back into the caller's variable.
            return NativeMethods.AddDevice1(ref camId);
        }

        /// <summary>
        /// AddDevice2 and AddDevice3 take the same IP address and HTTP port; 2 passes devId by ref
        /// so it can be written back, 3 passes an id chosen by the caller. AddDevice4/5 and 6/7
        /// follow the same ref/by-value split.
        /// </summary>
        public static int AddDevice2(string pIpAddress, ePMDC_CtrlDeviceType deviceType, ref int devId, sPMDC_DeviceCtrlParamStruct param, int httpPort)
        {
            return NativeMethods.AddDevice2(pIpAddress, deviceType, ref devId, param, httpPort);
        }

        public static int AddDevice3(string pIpAddress, ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param, int httpPort)
        {
            return NativeMethods.AddDevice3(pIpAddress, deviceType, devId, param, httpPort);
        }

        /// <summary>
        /// Addressed by port instead of IP address and HTTP port.
        /// </summary>
        public static int AddDevice4(int port, ePMDC_CtrlDeviceType deviceType, ref int devId, sPMDC_DeviceCtrlParamStruct param)
        {
            return NativeMethods.AddDevice4(port, deviceType, ref devId, param);
        }

        public static int AddDevice5(int port, ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param)
        {
            return NativeMethods.AddDevice5(port, deviceType, devId, param);
        }

        /// <summary>
        /// No address argument, only the device type.
        /// </summary>
        public static int AddDevice6(ePMDC_CtrlDeviceType deviceType, ref int devId, sPMDC_DeviceCtrlParamStruct param)
        {
            return NativeMethods.AddDevice6(deviceType, ref devId, param);
        }
        
        public static int AddDevice7(ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param)
        {
            return NativeMethods.AddDevice7(deviceType, devId, param);
        }

        /// <summary>
        /// Reconnect variants mirror the by-value add forms: 1 like AddDevice3 (IP and HTTP port),
        /// 2 like AddDevice5 (port), 3 like AddDevice7 (no address).
        /// </summary>
        public static int ReConnectDevice1(string pIpAddress, ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param, int httpPort)
        {
            return NativeMethods.ReConnectDevice1(pIpAddress, deviceType, devId, param, httpPort);
        }

        public static int ReConnectDevice2(int port, ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param)
        {
            return NativeMethods.ReConnectDevice2(port, deviceType, devId, param);
        }

        public static int ReConnectDevice3(ePMDC_CtrlDeviceType deviceType, int devId, sPMDC_DeviceCtrlParamStruct param)
        {
            return NativeMethods.ReConnectDevice3(deviceType, devId, param);
        }

        public static int RemoveDevice(int devId, sPMDC_DeviceCtrlParamStruct param)
        {
            return NativeMethods.RemoveDevice(devId, param);
        }

        // ===========================================
        // デバイス情報 Get/Set/Req
        // ===========================================
        public static int SetParam(int devId, ePMDC_CommandId commandId, sPMDC_DeviceCtrlParamStruct param)
        {
            return NativeMethods.SetParam(devId, commandId, param);
        }

        /// <summary>
        /// SetParam and ReqParam pass param without ref, so the callee cannot replace the caller's
        /// variable; GetParam takes it by ref so results can come back through it.
        /// </summary>
        public static int ReqParam(int devId, ePMDC_CommandId commandId, sPMDC_DeviceCtrlParamStruct param)
        {
            return NativeMethods.ReqParam(devId, commandId, param);
        }

        public static int GetParam(int devId, ePMDC_CommandId commandId, ref sPMDC_DeviceCtrlParamStruct pParam)
        {
            return NativeMethods.GetParam(devId, commandId, ref pParam);
        }

        //==========================================
        // capability関連
        //==========================================
        public static int GetDeviceCapabilityList(int devId, ref sPMDC_DeviceCtrlParamStruct pParam)
        {
            // The list comes back through the ref pParam.
            return NativeMethods.GetDeviceCapabilityList(devId, ref pParam);
        }

        public static int GetGuiCapabilityList(int devId, ref sPMDC_DeviceCtrlParamStruct pParam)
        {
            return NativeMethods.GetGuiCapabilityList(devId, ref pParam);
        }

        /// <summary>
        /// Per-command capability: both the parameter type and the parameter struct come back
        /// through ref arguments; GetGuiCapability has the same shape for GUI capabilities.
        /// </summary>
        public static int GetDeviceCapability(int devId, ePMDC_CommandId commandId, ref ePMDC_ParamType pParamType, ref sPMDC_DeviceCtrlParamStruct pParam)
        {
            return NativeMethods.GetDeviceCapability(devId, commandId, ref pParamType, ref pParam);
        }

        public static int GetGuiCapability(int devId, ePMDC_CommandId commandId, ref ePMDC_ParamType pParamType, ref sPMDC_DeviceCtrlParamStruct pParam)
        {
            return NativeMethods.GetGuiCapability(devId, commandId, ref pParamType, ref pParam);
        }
    }
}
