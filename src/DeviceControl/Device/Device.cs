/*
 * Abstract base for controlled devices: it keeps the DeviceDto it was built from, a status code
 * and a control type parsed from that DTO's device_type. It declares the parameter, data,
 * reconnect, removal and disposal operations that subclasses implement, and gives them a
 * reflection field-copy helper.
 */
using System;
using System.Reflection;

using DeviceControl.Device.Wrapper;
using DeviceControl.DataAccess.Dto;
using DeviceControl.DataAccess.Command;

namespace DeviceControl.Device
{
    abstract class Device : IDisposable
    {
        protected DeviceDto deviceInfo;

        public DeviceDto DeviceInfo
        {
            get
            {
                return deviceInfo;
            }
        }

        protected int status;
        public virtual int Status
        {
            get
            {
                return status;
            }
        }

        protected ePMDC_CtrlDeviceType deviceType = ePMDC_CtrlDeviceType.ePMDC_CtrlDeviceTypeMax;

        public Device(DeviceDto deviceDto)
        {
            this.deviceInfo = deviceDto;
            // Appends device_type to "ePMDC_DeviceType", so "DectMic" gives
            // ePMDC_DeviceTypeDectMic; a name the enum lacks makes Enum.Parse throw
            // ArgumentException.
            deviceType = (ePMDC_CtrlDeviceType)Enum.Parse(typeof(ePMDC_CtrlDeviceType),
                                                          "ePMDC_DeviceType" + deviceDto.device_type);
        }

        public abstract int SetParam(CommandBase command);
        public abstract int ReqParam(CommandBase command);
        public abstract object GetParam(CommandBase command);
        public abstract BaseDto GetCurrentData(bool resetFlag = false);
        public abstract BaseDto GetLocalData();
        public abstract int ReConnectDevice();
        public abstract int RemoveDevice();
        public abstract void Dispose();

        /// <summary>
        /// Shallow copy of each field that GetFields returns for baseClassType, so reference fields
        /// end up shared by source and destination.
        /// </summary>
        protected void CopyBetweenBaseClass(Type baseClassType, object source, object destination)
        {
            foreach (FieldInfo field in baseClassType.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
            {
                field.SetValue(destination, field.GetValue(source));
            }
        }
    }
}
