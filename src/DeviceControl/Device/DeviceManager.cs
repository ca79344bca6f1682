/*
 * Keeps one static registry of device objects keyed by device_auto_id, shared by every caller and
 * locked on the dictionary itself for all adds and removals and most enumeration. Devices are
 * created by reflection from their device_type and torn down by RemoveDevice and then Dispose
 * before their entry is dropped. Listing, error and status queries filter and page over the
 * registry, while the per-id methods forward parameter, data, group/user, flag and password calls
 * to one device. DbUpdateProcess writes each changed device's real-time data to the database in a
 * transaction of its own.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Data.Common;

using DeviceControl.Common;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Dao;
using DeviceControl.DataAccess.Command;
using DeviceControl.DataAccess.Dto;
using DeviceControl.Device.Wrapper;


namespace DeviceControl.Device
{
    class DeviceManager
    {
        /// <summary>
        /// Registry shared process-wide and also the lock object. The per-id methods below index it
        /// without taking this lock, and an unknown id throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<int?, Device> deviceDict = new Dictionary<int?, Device>();

        /// <summary>
        /// Private constructor: the class is used only through its static members.
        /// </summary>
        private DeviceManager() { }

        public static int DeviceCount()
        {
            return deviceDict.Count;
        }

        /// <summary>
        /// A null list is ignored. An id already registered keeps its existing device object, and
        /// the new DTO is not applied to it.
        /// </summary>
        public static void AddDevices(List<DeviceDto> deviceList)
        {
            if (deviceList == null)
            {
                return;
            }

            lock (deviceDict)
            {
                foreach (DeviceDto deviceDto in deviceList)
                {
                    Device device;
                    deviceDict.TryGetValue(deviceDto.device_auto_id, out device);
                    if (null == device)
                    {
                        // Builds the class name from device_type, e.g. "DectMic" gives
                        // DeviceControl.Device.DectMicDevice; without an assembly name
                        // Type.GetType searches only the calling assembly and the core library,
                        // returning null on no match.
                        Type type = Type.GetType("DeviceControl.Device." + deviceDto.device_type + "Device");
                        if (null == type)
                        {
                            // An unknown type is logged and skipped; the rest of the list is still
                            // processed.
                            Log.Error("unknown device type:" + deviceDto.device_type, null);
                            continue;
                        }

                        // The type needs a constructor taking (DeviceDto, int). The int is 3000
                        // when the list holds more than 10 DTOs, already registered ones included,
                        // else 1000: 11 DTOs give 3000, 10 give 1000.
                        device = (Device)Activator.CreateInstance(type, deviceDto, deviceList.Count > 10 ? 3000 : 1000);
                        deviceDict.Add(deviceDto.device_auto_id, device);
                    }
                }
            }
        }

        /// <summary>
        /// Ids not in the registry are ignored. RemoveDevice runs before Dispose, and only then is
        /// the entry dropped; an exception from either call leaves that entry and the rest of the
        /// list in place.
        /// </summary>
        public static void RemoveDevices(List<DeviceDto> deviceList)
        {
            if (deviceList == null)
            {
                return;
            }

            lock (deviceDict)
            {
                foreach (DeviceDto device in deviceList)
                {
                    Device removeDevice;
                    deviceDict.TryGetValue(device.device_auto_id, out removeDevice);
                    if (removeDevice != null)
                    {
                        removeDevice.RemoveDevice();
                        removeDevice.Dispose();
                        deviceDict.Remove(device.device_auto_id);
                    }
                }
            }
        }

        public static void RemoveAllDevices()
        {
            lock (deviceDict)
            {
                // Entries are not removed inside this loop, since changing the dictionary would
                // break the enumeration; the registry is cleared once after all devices are
                // released.
                foreach (int deviceId in deviceDict.Keys)
                {
                    Device removeDevice;
                    deviceDict.TryGetValue(deviceId, out removeDevice);
                    if (removeDevice != null)
                    {
                        removeDevice.RemoveDevice();
                        removeDevice.Dispose();
                    }
                }
                deviceDict.Clear();
            }
        }

        /// <summary>
        /// pageNum is zero-based and keeps matches whose running index is in [pageNum*count,
        /// (pageNum+1)*count); a negative pageNum returns every match. With pageNum 2, count 10 and
        /// 35 matches, matches 20 to 29 are returned and record_count is 35.
        /// </summary>
        public static RecordInfoListDto GetDeviceList(int pageNum, int count, string deviceType, int? status, int? groupId, int? userId)
        {
            RecordInfoListDto result = new RecordInfoListDto();
            List<DeviceDto> pagingDtoList = new List<DeviceDto>();
            int minNumber = pageNum * count;
            int maxNumber = (pageNum + 1) * count;
            int recordPageCount = 0;

            // 条件に合うデバイスを数え、対象ページ分を取得する
            lock (deviceDict)
            foreach (Device device in deviceDict.Values)
            {
                // A null filter argument disables that filter and all non-null filters must match;
                // the type check is an exact, case-sensitive string comparison.
                if (deviceType != null && !deviceType.Equals(device.DeviceInfo.device_type))
                {
                    continue;
                }

                if (status != null && status != device.Status)
                {
                    continue;
                }

                // Matches when the id appears in the device's group_id_list; user_id_list is
                // checked the same way below.
                if (groupId != null && !device.DeviceInfo.group_id_list.Contains((int)groupId))
                {
                    continue;
                }

                if (userId != null && !device.DeviceInfo.user_id_list.Contains((int)userId))
                {
                    continue;
                }

                // ページング対象外なら取得しない
                if (pageNum >= 0 && (recordPageCount < minNumber || recordPageCount >= maxNumber))
                {
                    // Matches outside the page still advance the counter, so record_count ends as
                    // the full match count, not the page size.
                    recordPageCount++;
                    continue;
                }

                // Only devices on the page are asked for current data, with resetFlag left false;
                // the result must be a DeviceDto or the cast throws InvalidCastException.
                pagingDtoList.Add((DeviceDto)device.GetCurrentData());
                recordPageCount++;
            }

            // 配列にコピー
            int i = 0;
            // record_list is an object array sized to the page, filled in the order the devices
            // were visited.
            result.record_list = new Object[pagingDtoList.Count];
            foreach (DeviceDto d in pagingDtoList)
            {
                result.record_list[i++] = d;
            }
            result.record_count = recordPageCount;

            return result;
        }

        /// <summary>
        /// Returns error info only from DectMicDevice instances with nonzero Status, and only when
        /// battery_status or error_status equals 1; an empty list means none qualified.
        /// </summary>
        public static List<ErrorNotifyDto> GetErrorInfoList()
        {
            List<ErrorNotifyDto> errorInfoList = new List<ErrorNotifyDto>();
            lock (deviceDict)
            foreach (Device device in deviceDict.Values)
            {
                if (device.Status != 0 && device is DectMicDevice)
                {
                    ErrorNotifyDto errorInfo = ((DectMicDevice)device).GetErrorInfo();
                    if (errorInfo.battery_status == 1 ||
                        errorInfo.error_status == 1)
                    {
                        errorInfoList.Add(errorInfo);
                    }
                }
            }
            return errorInfoList;
        }

        public static void DeviceInfoRequest()
        {
            // TryEnter does not wait: if another thread holds the registry lock, this whole round
            // of syncing is skipped. Exit runs only on the path where the lock was taken.
            if (!Monitor.TryEnter(deviceDict))
            {
                return;
            }

            try
            {
                foreach (Device device in deviceDict.Values)
                {
                    if (!(device is DectMicDevice))
                    {
                        continue;
                    }

                    // Each device's failure is logged on its own, so the remaining devices are
                    // still synced.
                    try
                    {
                        ((DectMicDevice)device).SyncDeviceInfo();
                    }
                    catch (Exception ex)
                    {
                        Log.Error("DeviceManager.DeviceInfoRequest", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("DeviceManager.DeviceInfoRequest", ex);
            }
            finally
            {
                Monitor.Exit(deviceDict);
            }
        }

        /// <summary>
        /// Maps each DectMicDevice's id, as a decimal string, to its Status; other device types are
        /// left out.
        /// </summary>
        public static Dictionary<string, int> GetDeviceListStatus()
        {
            Dictionary<string, int> returnData = new Dictionary<string, int>();

            lock ( deviceDict )
            {
                foreach ( KeyValuePair<int?, Device> devicePair in deviceDict )
                {
                    if (devicePair.Value is DectMicDevice)
                    {
                        returnData.Add(devicePair.Key.Value.ToString(), ((DectMicDevice)devicePair.Value).Status);
                    }
                }
            }
            return returnData;
        }

        public static int AddUsbDevice()
        {
            List<DeviceDto> deviceList = new List<DeviceDto>();
            UnitExtInfoDto unitDevice = new UnitExtInfoDto();
            unitDevice.device_type = "DectMic";
            unitDevice.conn_mode = "usb_main";
            unitDevice.device_auto_id = 1;      //仮設定　存在しないIDを入れる
            return 1;
        }

        public static object GetCurrentData(int deviceId, bool resetFlag=false)
        {
            return deviceDict[deviceId].GetCurrentData(resetFlag);
        }

        public static object GetParam(int deviceId, CommandBase command)
        {
            return deviceDict[deviceId].GetParam(command);
        }

        public static int SetParam(int deviceId, CommandBase command)
        {
            return deviceDict[deviceId].SetParam(command);
        }


        public static int ReqParam(int deviceId, CommandBase command)
        {
            return deviceDict[deviceId].ReqParam(command);
        }

        /// <summary>
        /// Locks only the device's group_id_list, not the registry. An id already in the list is
        /// not added again. An unknown unit id throws KeyNotFoundException part-way, leaving
        /// earlier units already updated.
        /// </summary>
        public static void AddGroupId(int[] unitIdList, int groupId)
        {
            foreach (int unitId in unitIdList)
            {
                lock (deviceDict[unitId].DeviceInfo.group_id_list)
                {
                    if (!deviceDict[unitId].DeviceInfo.group_id_list.Contains(groupId))
                    {
                        deviceDict[unitId].DeviceInfo.group_id_list.Add(groupId);
                    }
                }

            }
        }

        /// <summary>
        /// Takes the registry lock and then each device's list lock; List.Remove drops only the
        /// first occurrence, which suffices while AddGroupId keeps ids unique.
        /// </summary>
        public static void DeleteGroupId(int groupId)
        {
            lock (deviceDict)
            foreach (Device device in deviceDict.Values)
            {
                lock (device.DeviceInfo.group_id_list)
                {
                    device.DeviceInfo.group_id_list.Remove(groupId);
                }
            }
        }

        /// <summary>
        /// Same rules as AddGroupId, applied to user_id_list.
        /// </summary>
        public static void AddUserId(int[] unitIdList, int userId)
        {
            foreach (int unitId in unitIdList)
            {
                lock (deviceDict[unitId].DeviceInfo.user_id_list)
                {
                    if (!deviceDict[unitId].DeviceInfo.user_id_list.Contains(userId))
                    {
                        deviceDict[unitId].DeviceInfo.user_id_list.Add(userId);
                    }
                }
            }
        }

        /// <summary>
        /// Same lock order and first-occurrence removal as DeleteGroupId, for user ids.
        /// </summary>
        public static void DeleteUserId(int userId)
        {
            lock (deviceDict)
            foreach (Device device in deviceDict.Values)
            {
                lock (device.DeviceInfo.user_id_list)
                {
                    device.DeviceInfo.user_id_list.Remove(userId);
                }
            }
        }

        /// <summary>
        /// Returns false for other device types; the &amp;&amp; short-circuits before the cast.
        /// </summary>
        public static bool GetSystemDataUpdateFlag(int deviceId)
        {
            return deviceDict[deviceId] is DectMicDevice &&
                   ((DectMicDevice)deviceDict[deviceId]).SystemDataUpdated;
        }

        public static void ResetSystemDataUpdateFlag(int deviceId)
        {
            if (deviceDict[deviceId] is DectMicDevice)
            {
                ((DectMicDevice)deviceDict[deviceId]).SystemDataUpdated = false;
            }
        }

        /// <summary>
        /// flagType is cast to ePMDC_SND_CommonSystemDataType; a value outside the five handled
        /// members, or a non-DectMic device, gives false.
        /// </summary>
        public static bool GetSystemDataFlag(int deviceId, int flagType)
        {
            if (!(deviceDict[deviceId] is DectMicDevice))
            {
                return false;
            }

            switch ((ePMDC_SND_CommonSystemDataType)flagType)
            {
                case ePMDC_SND_CommonSystemDataType.ePMDC_SND_CommonSystemDataTypeAntennaData:
                    return ((DectMicDevice)deviceDict[deviceId]).AntennaFlag;
                case ePMDC_SND_CommonSystemDataType.ePMDC_SND_CommonSystemDataTypeAuthData:
                    return ((DectMicDevice)deviceDict[deviceId]).AuthFlag;
                case ePMDC_SND_CommonSystemDataType.ePMDC_SND_CommonSystemDataTypeImageData:
                    return ((DectMicDevice)deviceDict[deviceId]).ImageFlag;
                case ePMDC_SND_CommonSystemDataType.ePMDC_SND_CommonSystemDataTypeMicData:
                    return ((DectMicDevice)deviceDict[deviceId]).MicFlag;
                case ePMDC_SND_CommonSystemDataType.ePMDC_SND_CommonSystemDataTypeUnitData:
                    return ((DectMicDevice)deviceDict[deviceId]).MainExtUnitFlag;
            }
            return false;
        }

        /// <summary>
        /// Clears the flag that GetSystemDataFlag reads for the same flagType; unhandled values and
        /// other device types change nothing.
        /// </summary>
        public static void ResetSystemDataFlag(int deviceId, int flagType)
        {
            if (!(deviceDict[deviceId] is DectMicDevice))
            {
                return;
            }

            DectMicDevice device = (DectMicDevice)deviceDict[deviceId];
            switch ((ePMDC_SND_CommonSystemDataType)flagType)
            {
                case ePMDC_SND_CommonSystemDataType.ePMDC_SND_CommonSystemDataTypeAntennaData:
                    device.AntennaFlag = false;
                    break;
                case ePMDC_SND_CommonSystemDataType.ePMDC_SND_CommonSystemDataTypeAuthData:
                    device.AuthFlag = false;
                    break;
                case ePMDC_SND_CommonSystemDataType.ePMDC_SND_CommonSystemDataTypeImageData:
                    device.ImageFlag = false;
                    break;
                case ePMDC_SND_CommonSystemDataType.ePMDC_SND_CommonSystemDataTypeMicData:
                    device.MicFlag = false;
                    break;
                case ePMDC_SND_CommonSystemDataType.ePMDC_SND_CommonSystemDataTypeUnitData:
                    device.MainExtUnitFlag = false;
                    break;
            }
        }

        /// <summary>
        /// The loop casts every registered device to DectMicDevice, so the registry is expected to
        /// hold only that type here; any other type throws InvalidCastException.
        /// </summary>
        public static void DbUpdateProcess(IDbConnection dbAccess)
        {
            lock (deviceDict)
            {
                UnitDao dao = new UnitDao(dbAccess);
                foreach (DectMicDevice device in deviceDict.Values)
                {
                    if (device.DBUpdateFlag)
                    {
                        DbTransaction trans = null;
                        try
                        {
                            // Each flagged device is saved in its own transaction. DBUpdateFlag is
                            // cleared only after Commit, so a failed save is rolled back, logged
                            // and retried on the next call while other devices are still saved.
                            trans = dbAccess.GetConnDB().BeginTransaction();
                            dao.SaveRealTimeData((UnitExtInfoDto)device.GetCurrentData());
                            trans.Commit();
                            device.DBUpdateFlag = false;
                        } catch (Exception ex)
                        {
                            if (trans != null)
                            {
                                trans.Rollback();
                            }
                            Log.Error("DeviceManager.DbUpdateProcess", ex);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Other device types are ignored without any signal to the caller.
        /// </summary>
        public static void SetDevicePassword(int deviceId, string passwd)
        {
            if (deviceDict[deviceId] is DectMicDevice)
            {
                ((DectMicDevice)deviceDict[deviceId]).SetPassword(passwd);
            }
        }

        /// <summary>
        /// Returns the device's own result, or -1 when the device is not a DectMicDevice.
        /// </summary>
        public static int SetDeviceInitPassword(int deviceId, string passwd)
        {
            if (deviceDict[deviceId] is DectMicDevice)
            {
                return ((DectMicDevice)deviceDict[deviceId]).SetInitPassword(passwd);
            }

            return -1;
        }
    }
}
