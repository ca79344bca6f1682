/*
 * Controls one DECT microphone receiver main unit through the native device control wrapper. The
 * constructor registers the unit, receives the native devId and sets the keep-alive interval;
 * every later native call passes that devId plus AuthParam, which carries the stored password.
 * SyncDeviceInfo checks the unit's data-status flags and reads system and current data into the
 * UnitExtInfoDto passed to the constructor, setting public flags for each section read; this class
 * never clears them. SetParam, ReqParam and GetParam map command names to native command ids, and
 * Set and Get move structs through short-lived unmanaged buffers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using DeviceControl.Common;
using DeviceControl.DataAccess.Command;
using DeviceControl.DataAccess.Dto;
using DeviceControl.Device.Wrapper;

namespace DeviceControl.Device
{
    /// <summary>
    /// DECTマイク受信機（本体）：ネイティブライブラリ経由で機器を制御する
    /// </summary>
    class DectMicDevice : Device
    {
        /// <summary>
        /// Stays -1 until AddDevice2 fills it; Dispose sets it back to -1.
        /// </summary>
        private int devId = -1;
        /// <summary>
        /// The same object as the constructor's deviceDto, so every read updates that DTO in place,
        /// and GetCurrentData and GetLocalData return it.
        /// </summary>
        private UnitExtInfoDto unitInfo;

        // 機器データを一度読み込んだか
        private bool dataRead;

        /// <summary>
        /// Each flag is set true by SyncDeviceInfo when its section was read.
        /// </summary>
        public bool SystemDataUpdated { get; set; }
        public bool AntennaFlag { get; set; }
        public bool AuthFlag { get; set; }
        public bool ImageFlag { get; set; }
        public bool MicFlag { get; set; }
        public bool MainExtUnitFlag { get; set; }
        public bool DBUpdateFlag { get; set; }

        public DectMicDevice(DeviceDto deviceDto, int interval)
            : base(deviceDto)
        {
            // Throws InvalidCastException unless the DTO is a UnitExtInfoDto.
            unitInfo = (UnitExtInfoDto)deviceDto;
            // A failure is only logged: construction continues, and devId as the call left it is
            // still copied into device_id.
            int result = CPMDC_DeviceCtrlLib_Wrapper.AddDevice2(unitInfo.ip_address, deviceType, ref devId, AuthParam(), unitInfo.port);
            if (result != 0)
            {
                Log.Error("DectMicDevice: AddDevice2 = " + result + " : " + unitInfo.ip_address + ":" + unitInfo.port);
            }
            deviceInfo.device_id = devId;

            sPMDC_DeviceCtrlParamStruct param = AuthParam();
            // The keep-alive interval travels in paramInt1 of the union rather than as a struct
            // pointer.
            param.union1.paramInt1 = interval;
            CPMDC_DeviceCtrlLib_Wrapper.SetParam(devId, ePMDC_CommandId.ePMDC_CommandId_SND_KeepAliveInterval, param);
        }

        public ErrorNotifyDto GetErrorInfo()
        {
            ErrorNotifyDto errorInfo = new ErrorNotifyDto();
            // m_unit_id is nullable; .Value throws when it has no value.
            errorInfo.m_unit_id = unitInfo.m_unit_id.Value;
            errorInfo.unit_name = unitInfo.unit_name;
            // error_status is 1 if the unit or any mic reports an error; battery_status is 1 if
            // any connected mic has a red battery, e.g. mics {Connected+Red, Error} give 1 and 1.
            errorInfo.error_status = status == (int)ePMDC_SND_CommonUnitStatus.ePMDC_SND_CommonUnitStatusError ? 1 : 0;
            // Uses mic_info_list from the latest ReadCurrentData, so it reflects the last
            // successful current-data read.
            foreach (MicInfoDto mic in unitInfo.mic_info_list)
            {
                if (mic.mic_status == (int)ePMDC_SND_MicUnitStatus.ePMDC_SND_MicUnitStatusConnected
                    && mic.battery_status == (int)ePMDC_SND_MicUnitBatteryStatus.ePMDC_SND_MicUnitBatteryStatusRed)
                {
                    errorInfo.battery_status = 1;
                }
                if (mic.mic_status == (int)ePMDC_SND_MicUnitStatus.ePMDC_SND_MicUnitStatusError)
                {
                    errorInfo.error_status = 1;
                }
            }
            return errorInfo;
        }

        /// <summary>
        /// 機器の更新されたデータ（システムデータ・カレントデータ）を読み込む
        /// </summary>
        public void SyncDeviceInfo()
        {
            // If the status read fails, the zeroed default struct has no isUpdated flags set, so
            // no system data is read this call.
            sPMDC_SND_DataStatus dataStatus = GetDataStatus();
            // The "all" flag forces every section below to be read.
            bool all = dataStatus.systemDataAll.isUpdated;
            if (all || dataStatus.systemDataMainExtUnit.isUpdated || dataStatus.systemDataImage.isUpdated
                || dataStatus.systemDataAuth.isUpdated || dataStatus.systemDataAntenna.isUpdated || dataStatus.systemDataMic.isUpdated)
            {
                sPMDC_SND_SystemData systemData = new sPMDC_SND_SystemData();
                // A single SystemData fetch covers every section; the device status is reset only
                // when the fetch succeeds, so a failed fetch is retried on the next sync.
                if (Get(ePMDC_CommandId.ePMDC_CommandId_SND_SystemData, ref systemData) == 0)
                {
                    ResetDataStatus(ePMDC_CommandId.ePMDC_CommandId_SND_SystemData);
                    if (all || dataStatus.systemDataMainExtUnit.isUpdated)
                    {
                        ReadMainExtUnitData(systemData.mainExtUnitData);
                        MainExtUnitFlag = true;
                    }
                    if (all || dataStatus.systemDataImage.isUpdated)
                    {
                        sPMDC_SND_SystemData_MainUnitImageData image = systemData.mainUnitImageData;
                        // Only the first dataSize bytes are encoded; a size of 0 leaves the image
                        // null.
                        unitInfo.unit_image = image.dataSize > 0 ? Convert.ToBase64String(image.data, 0, (int)image.dataSize) : null;
                        ImageFlag = true;
                    }
                    if (all || dataStatus.systemDataAuth.isUpdated)
                    {
                        // Auth updates only set the flag; no auth data is copied here.
                        AuthFlag = true;
                    }
                    if (all || dataStatus.systemDataAntenna.isUpdated)
                    {
                        ReadAntennaData(systemData.antennaUnitData);
                        AntennaFlag = true;
                    }
                    if (all || dataStatus.systemDataMic.isUpdated)
                    {
                        ReadMicData(systemData.micData);
                        MicFlag = true;
                    }
                    SystemDataUpdated = true;
                    // Both flags are raised on every successful system data read, whichever
                    // sections were copied.
                    DBUpdateFlag = true;
                }
            }

            // The first call reads current data even if the device reports no update, and dataRead
            // turns true only after a successful read, so a failed first read is retried.
            if (dataStatus.currentData.isUpdated || !dataRead)
            {
                sPMDC_SND_CurrentData currentData = new sPMDC_SND_CurrentData();
                if (Get(ePMDC_CommandId.ePMDC_CommandId_SND_CurrentData, ref currentData) == 0)
                {
                    ResetDataStatus(ePMDC_CommandId.ePMDC_CommandId_SND_CurrentData);
                    ReadCurrentData(currentData);
                    dataRead = true;
                }
            }
        }

        /// <summary>
        /// Returns the native result code (0 means success, as SetInitPassword also assumes); an
        /// unknown command is logged and returns -1.
        /// </summary>
        public override int SetParam(CommandBase command)
        {
            sPMDC_DeviceCtrlParamStruct param = AuthParam();
            switch (command.command)
            {
                case "ChannelLevel":
                    param.union1.paramSndOperationType = command.operation_type;
                    return CPMDC_DeviceCtrlLib_Wrapper.SetParam(devId, ePMDC_CommandId.ePMDC_CommandId_SND_LevelInform, param);
                case "Console":
                    // The command text is copied into an unmanaged ANSI buffer that is freed right
                    // after the native call, even if the call throws.
                    param.pCommandStr = Marshal.StringToHGlobalAnsi(((ConsoleBeginCommand)command).command_str);
                    try
                    {
                        return CPMDC_DeviceCtrlLib_Wrapper.SetParam(devId, ePMDC_CommandId.ePMDC_CommandId_SND_TestCommand, param);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(param.pCommandStr);
                    }
                case "MachineVerify":
                    MachineVerifyBeginCommand verify = (MachineVerifyBeginCommand)command;
                    // object_category and object_no are nullable; .Value throws if either is
                    // missing.
                    return Set(ePMDC_CommandId.ePMDC_CommandId_SND_Confirm, new sPMDC_SND_ReqConfirm()
                    {
                        operation = command.operation_type,
                        target = (ePMDC_SND_TargerDevice)verify.object_category.Value,
                        deviceNo = verify.object_no.Value
                    });
                case "SlotMonitor":
                    SlotMonitorBeginCommand slot = (SlotMonitorBeginCommand)command;
                    return SetMonitor(ePMDC_CommandId.ePMDC_CommandId_SND_SlotMonitor, command, slot.object_category, slot.object_no);
                case "SpectrumAnalyzer":
                    SpectrumAnalyzerBeginCommand spectrum = (SpectrumAnalyzerBeginCommand)command;
                    return SetMonitor(ePMDC_CommandId.ePMDC_CommandId_SND_SpectrumAnalyzer, command, spectrum.object_category, spectrum.object_no);
                case "TransmissionQualityDetermination":
                    TransmissionQualityDeterminationBeginCommand quality = (TransmissionQualityDeterminationBeginCommand)command;
                    return SetMonitor(ePMDC_CommandId.ePMDC_CommandId_SND_TransmissionQualityDetermination, command, quality.object_category, quality.object_no);
                case "WalkTest":
                    WalkTestBeginCommand walk = (WalkTestBeginCommand)command;
                    return SetMonitor(ePMDC_CommandId.ePMDC_CommandId_SND_WalkTest, command, walk.object_category, walk.object_no);
                case "MicRegister":
                    return Set(ePMDC_CommandId.ePMDC_CommandId_SND_AddMic, new sPMDC_SND_AddMicInfo()
                    {
                        operation = command.operation_type,
                        micNo = ((MicRegisterRequestCommand)command).channel_no.Value
                    });
                case "MicRemove":
                    // The mic number is passed directly in paramInt1, not through a struct buffer.
                    param.union1.paramInt1 = ((MicRemoveRequestCommand)command).mic_no.Value;
                    return CPMDC_DeviceCtrlLib_Wrapper.SetParam(devId, ePMDC_CommandId.ePMDC_CommandId_SND_DeleteMic, param);
                case "VersionVup":
                    VersionVupCommand vup = (VersionVupCommand)command;
                    return Set(ePMDC_CommandId.ePMDC_CommandId_SND_Vup, new sPMDC_SND_VupControl()
                    {
                        operation = command.operation_type,
                        target = (ePMDC_SND_TargerDevice)vup.target,
                        deviceNo = vup.deviceNo,
                        vupTarget = (ePMDC_SND_VupTarget)vup.vupTarget
                    });
                case "VersionVupData":
                    VersionVupDataCommand vupData = (VersionVupDataCommand)command;
                    return Set(ePMDC_CommandId.ePMDC_CommandId_SND_VupData, new sPMDC_SND_VupData()
                    {
                        target = (ePMDC_SND_TargerDevice)vupData.target,
                        deviceNo = vupData.deviceNo,
                        vupTarget = (ePMDC_SND_VupTarget)vupData.vupTarget,
                        data = vupData.data,
                        dataLen = vupData.dataLen
                    });
                case "ResetDataStatus":
                    // The id of the data set to mark as read is taken from the command and cast to
                    // the native command id.
                    return ResetDataStatus((ePMDC_CommandId)((ResetDataStatusCommand)command).paramCommandId1);
            }
            Log.Error("DectMicDevice.SetParam: unknown command " + command.command);
            return -1;
        }

        /// <summary>
        /// Only LogInfo is handled; it asks the device for log data, which GetParam's "LogInfo"
        /// case later reads.
        /// </summary>
        public override int ReqParam(CommandBase command)
        {
            if ("LogInfo".Equals(command.command))
            {
                sPMDC_DeviceCtrlParamStruct param = AuthParam();
                param.union1.paramInt1 = ((LogInfoRequestCommand)command).log_type;
                return CPMDC_DeviceCtrlLib_Wrapper.ReqParam(devId, ePMDC_CommandId.ePMDC_CommandId_SND_LogData, param);
            }
            Log.Error("DectMicDevice.ReqParam: unknown command " + command.command);
            return -1;
        }

        public override object GetParam(CommandBase command)
        {
            switch (command.command)
            {
                case "DataStatus":
                    // Returns the raw native status struct, not a DTO.
                    return GetDataStatus();
                case "ChannelLevel":
                    sPMDC_SND_MicLevelInform level = new sPMDC_SND_MicLevelInform();
                    if (Get(ePMDC_CommandId.ePMDC_CommandId_SND_LevelInform, ref level) != 0)
                    {
                        return null;
                    }
                    // One entry per native mic slot, and mic_no is the slot index.
                    MicInfoDto[] levels = new MicInfoDto[level.mic.Length];
                    for (int i = 0; i < levels.Length; i++)
                    {
                        levels[i] = new MicInfoDto() { mic_no = i, rf_level = (int)level.mic[i].refLevel, audio_level = (int)level.mic[i].audioLevel };
                    }
                    return levels;
                case "Console":
                    sPMDC_SND_TestCommandResult console = new sPMDC_SND_TestCommandResult();
                    if (Get(ePMDC_CommandId.ePMDC_CommandId_SND_TestCommand, ref console) != 0)
                    {
                        return null;
                    }
                    // The result buffer holds a fixed number of equal-length lines, e.g. a
                    // 4096-byte buffer with 32 slots gives 128-byte lines; the loop stops at
                    // storedDataNum or the slot count, whichever is smaller.
                    int lineLength = console.result.Length / DeviceConst.PMDC_SND_TESTCOMMAND_MAX_STORE_NUM;
                    List<string> lines = new List<string>();
                    for (int i = 0; i < console.storedDataNum && i < DeviceConst.PMDC_SND_TESTCOMMAND_MAX_STORE_NUM; i++)
                    {
                        // Each line ends at its first zero byte, or fills its whole slot if it has
                        // none.
                        lines.Add(Text(console.result, i * lineLength, lineLength));
                    }
                    return new ConsoleDto() { response_info = String.Join("\n", lines) };
                case "SlotMonitor":
                    sPMDC_SND_SlotMonitorInfo slot = new sPMDC_SND_SlotMonitorInfo();
                    if (Get(ePMDC_CommandId.ePMDC_CommandId_SND_SlotMonitor, ref slot) != 0)
                    {
                        return null;
                    }
                    // Each slot becomes a two-element pair [slot status, mic number].
                    int[][] slotList = new int[slot.slotStatus.Length][];
                    for (int i = 0; i < slotList.Length; i++)
                    {
                        slotList[i] = new int[] { (int)slot.slotStatus[i], slot.micNo[i] };
                    }
                    return new SlotMonitorDto() { slot_monitor_list = slotList };
                case "SpectrumAnalyzer":
                    sPMDC_SND_SpectrumAnalyzerInfo spectrum = new sPMDC_SND_SpectrumAnalyzerInfo();
                    if (Get(ePMDC_CommandId.ePMDC_CommandId_SND_SpectrumAnalyzer, ref spectrum) != 0)
                    {
                        return null;
                    }
                    return new SpectrumAnalyzerDto()
                    {
                        rssi_list = Array.ConvertAll(spectrum.rssi, value => (int)value),
                        lte = spectrum.isDetectLteBase ? 1 : 0
                    };
                case "TransmissionQualityDetermination":
                    sPMDC_SND_TransmissionQualityDeterminationInfo quality = new sPMDC_SND_TransmissionQualityDeterminationInfo();
                    if (Get(ePMDC_CommandId.ePMDC_CommandId_SND_TransmissionQualityDetermination, ref quality) != 0)
                    {
                        return null;
                    }
                    return new TransmissionQualityDeterminationDto()
                    {
                        result = (int)quality.result,
                        send_bytes = quality.send_bytes,
                        recv_bytes = quality.recv_bytes
                    };
                case "WalkTest":
                    sPMDC_SND_WalkTestInfo walk = new sPMDC_SND_WalkTestInfo();
                    if (Get(ePMDC_CommandId.ePMDC_CommandId_SND_WalkTest, ref walk) != 0)
                    {
                        return null;
                    }
                    // A single measurement is sent as a one-entry list, so min_value equals that
                    // entry's rssi.
                    return new WalkTestListDto()
                    {
                        walk_test_list = new WalkTestDto[] { new WalkTestDto() { time = (int)walk.time, rssi = (int)walk.rssi, antenna_no = (int)walk.connectedAntennaNo } },
                        min_value = (int)walk.rssi
                    };
                case "LogInfo":
                    sPMDC_SND_LogData log = new sPMDC_SND_LogData();
                    if (Get(ePMDC_CommandId.ePMDC_CommandId_SND_LogData, ref log) != 0)
                    {
                        return null;
                    }
                    List<LogInfoDto> logList = new List<LogInfoDto>();
                    // Bounded by both the reported count and the array length, so a larger dataNum
                    // cannot index past the array.
                    for (int i = 0; i < log.dataNum && i < log.logData.Length; i++)
                    {
                        logList.Add(new LogInfoDto() { log_id = (int)log.logData[i].logId, log_count = (int)log.logData[i].logCount, log_parameter = log.logData[i].logParam });
                    }
                    return logList;
            }
            Log.Error("DectMicDevice.GetParam: unknown command " + command.command);
            return null;
        }

        public override BaseDto GetCurrentData(bool resetFlag = false)
        {
            // With resetFlag set, nothing is returned until current data has been read once;
            // otherwise the live DTO is returned even if it was never filled.
            if (resetFlag && !dataRead)
            {
                return null;
            }
            return unitInfo;
        }

        public override BaseDto GetLocalData()
        {
            return unitInfo;
        }

        public override int ReConnectDevice()
        {
            // Reconnects with the existing devId and the current address, port and password.
            return CPMDC_DeviceCtrlLib_Wrapper.ReConnectDevice1(unitInfo.ip_address, deviceType, devId, AuthParam(), unitInfo.port);
        }

        public override int RemoveDevice()
        {
            return CPMDC_DeviceCtrlLib_Wrapper.RemoveDevice(devId, AuthParam());
        }

        public override void Dispose()
        {
            // Only forgets the id; RemoveDevice is what tells the native library.
            devId = -1;
        }

        public void SetPassword(string passwd)
        {
            // Later native calls use this password through AuthParam.
            deviceInfo.password = passwd;
        }

        /// <summary>
        /// 機器の初期パスワードを設定する（passwdは保存用に暗号化された値）
        /// </summary>
        /// <returns>0:成功</returns>
        public int SetInitPassword(string passwd)
        {
            // The stored value is decrypted before use; deviceInfo.password is replaced only when
            // the device accepts the new password, so a failure keeps the old one.
            string password = SecurityUtil.PWDecryptByAES(passwd, "<SECRET_KEY>", "<PASSWORD_HASH>");
            sPMDC_DeviceCtrlParamStruct param = AuthParam();
            param.authPasswords = password;
            int result = CPMDC_DeviceCtrlLib_Wrapper.SetParam(devId, ePMDC_CommandId.ePMDC_CommandId_SND_InitPassword, param);
            if (result == 0)
            {
                deviceInfo.password = password;
            }
            return result;
        }

        #region private

        private sPMDC_DeviceCtrlParamStruct AuthParam()
        {
            // Each native call carries an empty user id and the current password, or an empty
            // string when none is set.
            sPMDC_DeviceCtrlParamStruct param = new sPMDC_DeviceCtrlParamStruct();
            param.authUserId = "";
            param.authPasswords = deviceInfo.password ?? "";
            return param;
        }

        private sPMDC_SND_DataStatus GetDataStatus()
        {
            sPMDC_SND_DataStatus dataStatus = new sPMDC_SND_DataStatus();
            // The return code is ignored; on failure the zero-initialized struct is returned.
            Get(ePMDC_CommandId.ePMDC_CommandId_SND_DataStatus, ref dataStatus);
            return dataStatus;
        }

        private int ResetDataStatus(ePMDC_CommandId commandId)
        {
            sPMDC_DeviceCtrlParamStruct param = AuthParam();
            // Names the data set whose updated flag the device should clear.
            param.union1.paramCommandId1 = commandId;
            return CPMDC_DeviceCtrlLib_Wrapper.SetParam(devId, ePMDC_CommandId.ePMDC_CommandId_SND_ResetDataStatus, param);
        }

        private int SetMonitor(ePMDC_CommandId commandId, CommandBase command, int? target, int? deviceNo)
        {
            // target and deviceNo must have values; .Value throws otherwise.
            return Set(commandId, new sPMDC_SND_ReqMonitor()
            {
                operation = command.operation_type,
                target = (ePMDC_SND_TargerDevice)target.Value,
                deviceNo = deviceNo.Value
            });
        }

        // union1 はコマンドごとの構造体ポインタの共用体：どの名前で入れても同じ位置
        private int Set<T>(ePMDC_CommandId commandId, T data) where T : struct
        {
            // The buffer exists only for the SetParam call and is freed even if marshalling or the
            // call throws.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
            try
            {
                // fDeleteOld is false because the buffer is new and holds no earlier structure.
                Marshal.StructureToPtr(data, ptr, false);
                sPMDC_DeviceCtrlParamStruct param = AuthParam();
                param.union1.pParamInt1 = ptr;
                return CPMDC_DeviceCtrlLib_Wrapper.SetParam(devId, commandId, param);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        private int Get<T>(ePMDC_CommandId commandId, ref T data) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                // The buffer is zero-filled before the call; the result is copied back only on a
                // zero return, so on failure data keeps what the caller passed in.
                Marshal.Copy(new byte[size], 0, ptr, size);
                sPMDC_DeviceCtrlParamStruct param = AuthParam();
                param.union1.pParamInt1 = ptr;
                int result = CPMDC_DeviceCtrlLib_Wrapper.GetParam(devId, commandId, ref param);
                if (result == 0)
                {
                    data = (T)Marshal.PtrToStructure(ptr, typeof(T));
                }
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        private void ReadMainExtUnitData(sPMDC_SND_SystemData_MainExtUnitData data)
        {
            // The fixed-size name field is read as UTF-8 up to its first zero byte.
            unitInfo.unit_name = Text(data.unitName, 0, data.unitName.Length);
            unitInfo.unit_image_enable = data.isEnabledImage;
            unitInfo.unit_version_list = Versions(data.version);
            // Always three extension units, each with three version strings.
            unitInfo.ext_unit_version_list = new string[][] { Versions(data.ext1Version), Versions(data.ext2Version), Versions(data.ext3Version) };
            unitInfo.subnet_mask = data.subnetMask;
            unitInfo.default_gateway = data.defaultGateway;
            unitInfo.unit_ch_num = (int)data.unitChNum;
            unitInfo.stby_time = (int)data.standbyTime;
            unitInfo.battery_type = (int)data.batteryType;
            unitInfo.audio_mode = (int)data.audioPriority;
            unitInfo.opration_mode = (int)data.operationMode;
            unitInfo.isOperationModeExtOn = data.isOperationModeExtOn;
            unitInfo.isOperationModeExtPair = data.isOperationModeExtPair;
            // Any nonzero value counts as enabled.
            unitInfo.isSecurityEnhanceMode = data.isSecurityEnhanceMode != 0;
        }

        private void ReadAntennaData(sPMDC_SND_SystemData_AntennaUnitData data)
        {
            // Existing antenna DTOs are updated in place, for as many entries as both arrays have;
            // extra native entries are ignored.
            for (int i = 0; i < unitInfo.ant_info_list.Length && i < data.antenna.Length; i++)
            {
                AntennaInfoDto antenna = unitInfo.ant_info_list[i];
                antenna.ant_no = i;
                antenna.ant_name = Text(data.antenna[i].antennaName, 0, data.antenna[i].antennaName.Length);
                antenna.version_list = Versions(data.antenna[i].version);
                antenna.field_data = (int)data.antenna[i].fieldSelection;
                antenna.field_selection_rights = (int)data.antenna[i].fieldSelectionRights;
            }
        }

        private void ReadMicData(sPMDC_SND_SystemData_MicData data)
        {
            // The channel list is rebuilt from scratch with the same number of channels, so mics
            // removed on the device disappear from it.
            ChannelInfoDto[] channels = new ChannelInfoDto[unitInfo.channel_info_list.Length];
            for (int ch = 0; ch < channels.Length; ch++)
            {
                channels[ch] = new ChannelInfoDto();
            }
            for (int i = 0; i < data.mic.Length; i++)
            {
                sPMDC_SND_SystemData_MicDataPart mic = data.mic[i];
                // Unregistered mics and mics on a channel outside the list are skipped, e.g. with
                // 4 channels, regChannel 4 is dropped.
                if (!mic.isRegistered || mic.regChannel < 0 || mic.regChannel >= channels.Length)
                {
                    continue;
                }
                channels[mic.regChannel].mic_info_list.Add(new MicInfoDto()
                {
                    mic_no = i,
                    dect_id = Convert.ToInt32(mic.dectId, 16),
                    mic_reg_ch = mic.regChannel,
                    mic_name = Text(mic.micName, 0, mic.micName.Length),
                    mic_color = (int)mic.micColor,
                    mic_model = (int)mic.model,
                    mic_sense = (int)mic.sense,
                    mic_hpf = (int)mic.hpf,
                    version_list = Versions(mic.version),
                    is_used = 1
                });
            }
            unitInfo.channel_info_list = channels;
        }

        private void ReadCurrentData(sPMDC_SND_CurrentData data)
        {
            // The shared status field is updated here, and GetErrorInfo reads it.
            status = (int)data.unitStatus;
            unitInfo.unit_status = status;
            unitInfo.ext_unit_status_list = data.extUnitStatus;
            unitInfo.syn_status = (int)data.syncStatus;
            for (int i = 0; i < unitInfo.ant_info_list.Length && i < data.antennaStatus.Length; i++)
            {
                AntennaInfoDto antenna = unitInfo.ant_info_list[i];
                antenna.ant_status = (int)data.antennaStatus[i].status;
                antenna.ant_phs = data.antennaStatus[i].isPhsDetected ? 1 : 0;
                antenna.feed_unit = data.antennaStatus[i].isFeedUnit ? 1 : 0;
                antenna.coaxial_conversion_unit = data.antennaStatus[i].isCoaxialConversionUnit ? 1 : 0;
            }

            // The mic list is rebuilt with one entry per native slot; mics that are Off keep only
            // their status.
            MicInfoDto[] mics = new MicInfoDto[data.micStatus.Length];
            for (int i = 0; i < mics.Length; i++)
            {
                sPMDC_SND_CurrentData_MicStatus micStatus = data.micStatus[i];
                MicInfoDto mic = new MicInfoDto();
                mic.mic_status = (int)micStatus.status;
                if (micStatus.status != ePMDC_SND_MicUnitStatus.ePMDC_SND_MicUnitStatusOff)
                {
                    // Name, color and versions come from the registrations read by the latest
                    // ReadMicData; an unregistered mic keeps default values for them.
                    MicInfoDto registered = FindRegisteredMic((int)micStatus.no);
                    if (registered != null)
                    {
                        mic.dect_id = registered.dect_id;
                        mic.mic_reg_ch = registered.mic_reg_ch;
                        mic.mic_name = registered.mic_name;
                        mic.mic_color = registered.mic_color;
                        mic.version_list = registered.version_list;
                    }
                    // mic_no comes from the native number, not from the slot index i.
                    mic.mic_no = (int)micStatus.no;
                    mic.battery_status = (int)micStatus.batteryStatus;
                    mic.rf_level = (int)micStatus.rfLevel;
                    mic.rf_err_status = (int)micStatus.refLevelError;
                    mic.audio_level = micStatus.audioLevel;
                    mic.ant_no = (int)micStatus.connectedAntennaNo;
                    mic.Volume = (int)micStatus.Volume;
                    mic.isMuted = micStatus.isMuted;
                }
                mics[i] = mic;
            }
            unitInfo.mic_info_list = mics;
        }

        private MicInfoDto FindRegisteredMic(int micNo)
        {
            // Returns the first registration with that mic number, or null if no channel holds it.
            foreach (ChannelInfoDto channel in unitInfo.channel_info_list)
            {
                foreach (MicInfoDto mic in channel.mic_info_list)
                {
                    if (mic.mic_no == micNo)
                    {
                        return mic;
                    }
                }
            }
            return null;
        }

        private static string[] Versions(sPMDC_SND_CommconVersionInfo version)
        {
            // Always exactly three version strings, in order.
            return new string[] { version.version1, version.version2, version.version3 };
        }

        private static string Text(byte[] bytes, int offset, int length)
        {
            // Reads up to the first zero byte inside the range, e.g. "AB\0C" with offset 0 and
            // length 4 gives "AB"; with no zero byte, the whole range is decoded.
            int end = Array.IndexOf(bytes, (byte)0, offset, length);
            return Encoding.UTF8.GetString(bytes, offset, (end < 0 ? offset + length : end) - offset);
        }

        #endregion
    }
}
