/*
 * Runs a firmware version update for one unit on a background task and reports progress through
 * the notify callback. DoProcess returns "ack" straight away. The update itself walks each target
 * in object_list through a fixed sequence: wait for the ready status, send "begin", stream the
 * file in chunks, send "request", send "end", then wait for the post-reset status. Every device
 * command is followed by polling a DataStatus query until the device reports completion or a
 * timeout passes. Any failed step logs, sends an error notification and stops the whole update.
 * The continuation then clears the shared fields so that a new update can start.
 */
using System;
using DeviceControl.Common;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Dto;
using DeviceControl.DataAccess.Command;
using System.Threading.Tasks;
using System.Threading;

namespace DeviceControl.BusinessLogic.ControlIF.Impl {
    class VersionUpdateProcessor : IAsyncProcessor {

        #region "IAsyncProcessor[メンバー]"

        public CommandBase DoProcess(CommandBase message, IDbConnection connection, Func<CommandBase, Task> notifyFunc) {
            ResponseBaseCommand resAck = new ResponseBaseCommand();
            // A non-null notify means an update on this instance is still running. A second
            // request is refused rather than queued.
            if(notify != null) {
                return new ResponseErrorCommand() {
                    error_code = "eID_Internal"
                };
            }
            notify = notifyFunc;

            requestCommand = (VersionUpdateRequestCommand)message;

            Task task = new Task(doVersionUp);
            // The continuation runs whether the task fails or not. A fault, such as invalid Base64
            // in file_content, only logs and sends an error notification. The fields are then
            // reset so that the busy check above passes again.
            task.ContinueWith((t) => {
                if (t.IsFaulted) {
                    Log.Error("VersionUpdateProcessor.doVersionUp", t.Exception);
                    notify(new ResponseErrorCommand() { command = requestCommand.command, type = "notify" });
                }
                notify = null;
                requestCommand = null;
                dataStatusCommand = null;
            });
            task.Start();

            resAck.value = "ack";
            return resAck;
        }

        #endregion

        #region "private宣言"

        /// <summary>
        /// Shared between DoProcess, doVersionUp and the polling helpers. It is valid only while an
        /// update runs and is reset to null by the continuation.
        /// </summary>
        private VersionUpdateRequestCommand requestCommand;

        private Func<CommandBase, Task> notify;

        /// <summary>
        /// The reusable "DataStatus" query that ProcessStatus sends through GetParam to read the
        /// device's completion flags.
        /// </summary>
        private CommandBase dataStatusCommand;

        #endregion

        /// <summary>
        /// The two progress commands are created once and sent again for each notification, with
        /// the progress data changed each time.
        /// </summary>
        private void doVersionUp() {
            VersionUpdateDto progress = new VersionUpdateDto();
            progress.m_unit_id = requestCommand.m_unit_id;
            ResponseSuccessCommand notifySuccess_Progress = new ResponseSuccessCommand();
            notifySuccess_Progress.command = requestCommand.command;
            notifySuccess_Progress.type = "notify";

            ResponseErrorCommand notifyError_Progress = new ResponseErrorCommand();
            notifyError_Progress.command = requestCommand.command;
            notifyError_Progress.type = "notify";

            dataStatusCommand = new CommandBase();
            dataStatusCommand.command = "DataStatus";

            int target = requestCommand.object_category;

            bool isReverse = false;
            // Antenna targets are handled in reverse object_list order and always use 1024-byte
            // chunks.
            if(target == Definition.VERSION_UPDATE.TARGET_ANTENNA) {
                isReverse = true;
            }

            VersionVupCommand versionVup = new VersionVupCommand();
            versionVup.command = "VersionVup";
            versionVup.target = target;
            versionVup.vupTarget = requestCommand.version_category;

            VersionVupDataCommand versionVupData = new VersionVupDataCommand();
            versionVupData.command = "VersionVupData";
            versionVupData.target = target;
            versionVupData.vupTarget = requestCommand.version_category;

            //1024:Wifi
            //32768:Ethernet
            int dataLen;
            // The chunk size is 1024 for antennas and for FEP Wi-Fi module updates, and
            // UPDATE_DATA_MAX_LEN otherwise.
            if(isReverse || (target == Definition.VERSION_UPDATE.TARGET_FEP && (requestCommand.version_category == Definition.VERSION_UPDATE.VUP_MODULE_WIFI || requestCommand.version_category == Definition.VERSION_UPDATE.VUP_MODULE_WIFI_AP))) {
                dataLen = 1024;
            }
            else {
                dataLen = Definition.VERSION_UPDATE.UPDATE_DATA_MAX_LEN;
            }
            versionVupData.dataLen = dataLen;

            byte[] file_content = Convert.FromBase64String(requestCommand.file_content);
            // Chunk count rounded up. For example, a 2500-byte file with 1024-byte chunks gives
            // ceil(2.44) = 3 chunks of 1024, 1024 and 452 bytes. An empty file gives 0 chunks, so
            // no data is sent.
            int maxCount = (int)Math.Ceiling((double)file_content.Length / dataLen);
            int endPos = requestCommand.object_list.Length;

            for (int i = 0; i < endPos; i++) {
                versionVup.type = "begin";
                int index;
                if(isReverse) {
                    // For example, with three entries, i = 0, 1, 2 reads object_list[2], [1], [0].
                    int reverseIndex = endPos - i - 1;
                    index = requestCommand.object_list[reverseIndex];
                }
                else {
                    index = requestCommand.object_list[i];
                }
                
                // The values in object_list are device numbers. DeviceStatus also uses them as
                // indexes into the status lists.
                versionVup.deviceNo = index;

                //10:AAGで機器状態
                if (!DeviceStatus(requestCommand.m_unit_id, versionVup.target, versionVup.deviceNo, Definition.VERSION_UPDATE.BEFORE_STARTUP, 10 * 60, 100)) {
                    Log.Error("VsersionUpdate: 0x01機器状態不正 : " + versionVup.target + " : " + versionVup.deviceNo);
                    notify(notifyError_Progress);
                    return;
                }

                int result = Device.DeviceManager.SetParam(requestCommand.m_unit_id, versionVup);
                Log.Debug("VsersionUpdate: 開始送信 ");
                if (result != 0) {
                    Log.Error("VsersionUpdate: Vup開始戻り値 = " + result);
                    notify(notifyError_Progress);
                    return;
                }

                //30秒
                if (!ProcessStatus(300, 100, 0)) {
                    Log.Error("VsersionUpdate: Vup開始 timeout");
                    notify(notifyError_Progress);
                    return;
                }

                versionVupData.deviceNo = index;
                for (int j = 0; j < maxCount; j++) {
                    // The buffer is always UPDATE_DATA_MAX_LEN + 1 bytes, whatever dataLen is.
                    // Bytes after the copied chunk stay zero, and dataLen tells the device how
                    // much of the buffer to use.
                    versionVupData.data = new byte[Definition.VERSION_UPDATE.UPDATE_DATA_MAX_LEN + 1];
                    // Every chunk copies dataLen bytes except the last one (maxCount - j == 1),
                    // which copies the remainder. With 2500 bytes, j = 2 copies 2500 - 2048 = 452
                    // bytes.
                    Array.Copy(file_content, j * dataLen, versionVupData.data, 0, (maxCount - j == 1) ? file_content.Length - dataLen * j : dataLen);

                    result = Device.DeviceManager.SetParam(requestCommand.m_unit_id, versionVupData);
                    Log.Debug("VsersionUpdate: データ送信： " + j);
                   
                    if (result != 0) {
                        Log.Error("VsersionUpdate: VupData送信戻り値 = " + result);
                        notify(notifyError_Progress);
                        return;
                    }

                    //30秒
                    if (!ProcessStatus(300, 100, 1)) {
                        Log.Error("VsersionUpdate: vupData送信 timeout");
                        notify(notifyError_Progress);
                        return;
                    }

                    // Progress is sent after every chunk except the very last chunk of the last
                    // device. That 100% is sent only at the end, after all post-update status
                    // checks have passed.
                    if (i != endPos - 1 || j != maxCount - 1) {

                        // Progress is the share of chunks sent across all devices, using integer
                        // division. For example, with 2 devices and 3 chunks, i = 1 and j = 0 give
                        // (3 + 1) * 100 / 6 = 66.
                        progress.exec_percent = ((i * maxCount) + (j + 1)) * 100 / (maxCount * endPos);
                        notifySuccess_Progress.data = progress;
                        notify(notifySuccess_Progress);
                    }
                }

                // The same VersionVup command object is reused, with type changed from "begin" to
                // "request" and then to "end". Each change is followed by a completion wait.
                versionVup.type = "request";
                result = Device.DeviceManager.SetParam(requestCommand.m_unit_id, versionVup);
                Log.Debug("VsersionUpdate: 実行送信： ");
                if (result != 0) {
                    Log.Error("VsersionUpdate: Vup実行戻り値 = " + result);
                    notify(notifyError_Progress);
                    return;
                }

                //30秒
                if (!ProcessStatus(300, 100, 0)) {
                    Log.Error("VsersionUpdate: Vup実行 timeout");
                    notify(notifyError_Progress);
                    return;
                }

                versionVup.type = "end";
                result = Device.DeviceManager.SetParam(requestCommand.m_unit_id, versionVup);
                Log.Debug("VsersionUpdate: 終了送信： ");
                if (result != 0) {
                    Log.Error("VsersionUpdate: Vup終了戻り値 = " + result);
                    notify(notifyError_Progress);
                    return;
                }

                //30秒
                if (!ProcessStatus(300, 100, 0)) {
                    Log.Error("VsersionUpdate: Vup終了 timeout");
                    notify(notifyError_Progress);
                    return;
                }

                // After the end step, a device target must drop to NO_DEVICE within about 60
                // seconds. A main unit must reach WAIT_COMMUNICATION within 1350 polls of 100 ms,
                // about 135 seconds. Other targets skip this wait.
                if(versionVup.target == Definition.VERSION_UPDATE.TARGET_DEVICE) {
                    //10:終了後のリセットで機器状態 全部
                    if (!DeviceStatus(requestCommand.m_unit_id, versionVup.target, versionVup.deviceNo, Definition.VERSION_UPDATE.NO_DEVICE, 10*60, 100)) {
                        Log.Error("VsersionUpdate: 0X0F機器状態不正 : " + versionVup.target + " : " + versionVup.deviceNo);
                        notify(notifyError_Progress);
                        return;
                    }
                }
                else if (versionVup.target == Definition.VERSION_UPDATE.TARGET_MAIN) {
                    //終了後のリセットで機器状態 全部
                    if (!DeviceStatus(requestCommand.m_unit_id, versionVup.target, versionVup.deviceNo, Definition.VERSION_UPDATE.WAIT_COMMUNICATION, 1350, 100)) {
                        Log.Error("VsersionUpdate: 0X00機器状態不正 : " + versionVup.target + " : " + versionVup.deviceNo);
                        notify(notifyError_Progress);
                        return;
                    }
                }


                // 最後に起動前の状態になっているかチェック
                if (i + 1 == endPos) {
                    //最後の実行で機器状態　全部
                    if ((versionVup.target == Definition.VERSION_UPDATE.TARGET_DEVICE && !DeviceStatus(requestCommand.m_unit_id, versionVup.target, versionVup.deviceNo, Definition.VERSION_UPDATE.BEFORE_STARTUP, 55 * 60, 100))
                     || (versionVup.target == Definition.VERSION_UPDATE.TARGET_MAIN && !DeviceStatus(requestCommand.m_unit_id, versionVup.target, versionVup.deviceNo, Definition.VERSION_UPDATE.BEFORE_STARTUP, 55*60, 100))) {
                        Log.Error("VsersionUpdate: 0X01機器状態不正 : " + versionVup.target + " : " + versionVup.deviceNo);
                        notify(notifyError_Progress);
                        return;
                    }
                }

                //最終時に起動時設定チェック
                if (i + 1 == endPos) {
                    // After the last antenna or FEP target, the main unit (device number 0) must
                    // reach INITIALIZE and then READY_TO_WORK, with up to about 300 seconds for
                    // each.
                    if (isReverse || versionVup.target == Definition.VERSION_UPDATE.TARGET_FEP) {
                        //起動時設定の完了を待つ
                        if (!DeviceStatus(requestCommand.m_unit_id, Definition.VERSION_UPDATE.TARGET_MAIN, 0, Definition.VERSION_UPDATE.INITIALIZE, 50 * 60, 100)) {
                            Log.Error("VsersionUpdate: 0X00機器状態不正 : " + versionVup.target + " : " + versionVup.deviceNo);
                            notify(notifyError_Progress);
                            return;
                        }

                        if (!DeviceStatus(requestCommand.m_unit_id, Definition.VERSION_UPDATE.TARGET_MAIN, 0, Definition.VERSION_UPDATE.READY_TO_WORK, 50 * 60, 100)) {
                            Log.Error("VsersionUpdate: 0X01機器状態不正 : " + versionVup.target + " : " + versionVup.deviceNo);
                            notify(notifyError_Progress);
                            return;
                        }
                    }
                }
            }

            progress.exec_percent = 100;
            notifySuccess_Progress.data = progress;
            notify(notifySuccess_Progress);
        }

        /// <summary>
        /// Polls DataStatus up to count times, sleeping time ms before each poll. Flag 0 watches
        /// the vup fields and flag 1 watches the vupData fields. The wait succeeds only when result
        /// is 0 and isUpdated is set. A count of 0 returns false without polling.
        /// </summary>
        private bool ProcessStatus(int count, int time, int flag) {

            int flagCount;
            for (flagCount = 0; flagCount < count; flagCount++) {
                Thread.Sleep(time);

                Device.Wrapper.sPMDC_SND_DataStatus dataStatus = (Device.Wrapper.sPMDC_SND_DataStatus)Device.DeviceManager.GetParam(requestCommand.m_unit_id, dataStatusCommand);
                if (flag == 0) {
                    Log.Debug("VsersionUpdate: dataStatus.vup.result = " + dataStatus.vup.result + "; dataStatus.vup.isUpdated = " + dataStatus.vup.isUpdated);
                }
                else {
                    Log.Debug("VsersionUpdate: dataStatus.vupData.result = " + dataStatus.vupData.result + "; dataStatus.vupData.isUpdated = " + dataStatus.vupData.isUpdated);
                }

                // On success the matching command's data status is reset before returning, so the
                // next wait for the same command does not see this completion again.
                if (flag == 0 && dataStatus.vup.result == 0 && dataStatus.vup.isUpdated) {
                    ResetDataStatusCommand reset = new ResetDataStatusCommand();
                    reset.command = "ResetDataStatus";
                    reset.paramCommandId1 = (int)Device.Wrapper.ePMDC_CommandId.ePMDC_CommandId_SND_Vup;
                    DeviceControl.Device.DeviceManager.SetParam(requestCommand.m_unit_id, reset);
                    break;
                }
                else if (flag == 1 && dataStatus.vupData.result == 0 && dataStatus.vupData.isUpdated) {
                    ResetDataStatusCommand reset = new ResetDataStatusCommand();
                    reset.command = "ResetDataStatus";
                    reset.paramCommandId1 = (int)Device.Wrapper.ePMDC_CommandId.ePMDC_CommandId_SND_VupData;
                    DeviceControl.Device.DeviceManager.SetParam(requestCommand.m_unit_id, reset);
                    break;
                }
            }

            // flagCount equals count only when the loop ran to the end without a break, which
            // means no completion was seen.
            if (flagCount >= count) {
                if (flag == 0) {
                    Log.Debug("VsersionUpdate: vup timeout");
                }
                else {
                    Log.Debug("VsersionUpdate: vupData timeout");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the unit's current data up to count times until the selected status equals the
        /// wanted value. It sleeps time ms only after a miss, so a match on the first read returns
        /// true at once. The status comes from ext_unit_status_list for device targets, from
        /// ant_info_list for antennas, and from unit_status for main and FEP targets. Any other
        /// target value never matches and returns false after count reads.
        /// </summary>
        private bool DeviceStatus(int unitId, int target, int deviceNo, int status, int count, int time) {
            int i;
            for (i = 0; i < count; i++) {
                UnitExtInfoDto baseInfo = (UnitExtInfoDto)DeviceControl.Device.DeviceManager.GetCurrentData(unitId, false);

                if(target == Definition.VERSION_UPDATE.TARGET_DEVICE) {
                    Log.Debug("VsersionUpdate: DeviceStatus : deviceNo :" + deviceNo + " : ExtUnitStatus : " + baseInfo.ext_unit_status_list[deviceNo]);
                }
                else if(target == Definition.VERSION_UPDATE.TARGET_ANTENNA) {
                    Log.Debug("VsersionUpdate: DeviceStatus : deviceNo :" + deviceNo + " : Antenna : " + baseInfo.ant_info_list[deviceNo].ant_status);
                }
                else if (target == Definition.VERSION_UPDATE.TARGET_MAIN) {
                    Log.Debug("VsersionUpdate: DeviceStatus : MainUnit : " + baseInfo.unit_status);
                }

                if (target == Definition.VERSION_UPDATE.TARGET_DEVICE && baseInfo.ext_unit_status_list[deviceNo] == status) {
                    break;
                }

                if (target == Definition.VERSION_UPDATE.TARGET_ANTENNA && baseInfo.ant_info_list[deviceNo].ant_status == status) {
                    break;
                }

                if (target == Definition.VERSION_UPDATE.TARGET_MAIN && baseInfo.unit_status == status) {
                    break;
                }

                if (target == Definition.VERSION_UPDATE.TARGET_FEP && baseInfo.unit_status == status) {
                    break;
                }

                Thread.Sleep(time);
            }

            if (i >= count) {
                return false;
            }
            return true;
        }
    }
}
