/*
 * Starts a transmission quality determination on a unit, polls for its result every 1000 ms, and
 * can stop it. BeginProcess sends the begin command through DeviceManager.SetParam and prepares a
 * "DataStatus" query. On each call, DoNotify checks that status and, once it shows an updated run
 * in progress, fetches the result DTO. Failed polls are counted, and ten in a row yield a fail
 * result. EndProcess resends the command with type "end". beginCommand is the shared state: null
 * means idle, and every method checks or clears it.
 */
using DeviceControl.DataAccess.Command;
using DeviceControl.DataAccess.Dto;
using DeviceControl.Device;
using DeviceControl.Device.Wrapper;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    /// <summary>
    /// 伝送品質判定プロセッサ
    /// </summary>
    class TransmissionQualityDeterminationProcessor : IAsyncWithTimer_StopProcessor
    {
        /// <summary>
        /// 周期通信の通信周期
        /// </summary>
        private const long intervalConst = 1000;

        /// <summary>
        /// 要求コマンド
        /// </summary>
        private TransmissionQualityDeterminationBeginCommand beginCommand;

        /// <summary>
        /// Query passed to DeviceManager.GetParam to read the unit's data status. It is created in
        /// BeginProcess and dropped in EndProcess.
        /// </summary>
        private CommandBase dataStatusCommand;

        /// <summary>
        /// Counts consecutive polls without a usable result. It is reset on begin, on a good read
        /// and on end.
        /// </summary>
        private int err_count;

        /// <summary>
        /// 非同期制御を開始したときの通知処理を行います。
        /// </summary>
        /// <param name="message">受信したコマンド</param>
        /// <param name="connection">トランザクションのＤＢ接続</param>
        /// <param name="interval">次の通知までの時間（ミリ秒単位）</param>
        /// <returns>レスポンス要求時のみ、レスポンスが要求もとに返される</returns>
        public CommandBase BeginProcess(CommandBase message, DataAccess.IDbConnection connection, out long interval)
        {
            interval = intervalConst;
            err_count = 0;

            beginCommand = (TransmissionQualityDeterminationBeginCommand)message;
            // A nonzero result means the device rejected the start. Clearing beginCommand makes
            // DoNotify return null from then on.
            if(DeviceManager.SetParam(beginCommand.m_unit_id.Value, beginCommand) != 0)
            {
                interval = 0;
                beginCommand = null;
                return new ResponseErrorCommand();
            }

            dataStatusCommand = new CommandBase();
            dataStatusCommand.command = "DataStatus";

            ResponseSuccessCommand response = new ResponseSuccessCommand();

            return response;
        }

        /// <summary>
        /// 非同期制御を開始したときの通知処理を行います。
        /// </summary>
        /// <returns>通知処理の結果等</returns>
        public CommandBase DoNotify()
        {
            if(beginCommand == null)
            {
                return null;
            }

            // Ten failed polls in a row is about 10 s at 1000 ms. beginCommand and err_count are
            // left unchanged, so each later call returns this same fail result until EndProcess.
            if(err_count >= 10)
            {
                //フリーズしているので、あきらめる
                TransmissionQualityDeterminationDto data = new TransmissionQualityDeterminationDto();
                data.m_unit_id = beginCommand.m_unit_id.Value;
                data.object_category = beginCommand.object_category.Value;
                data.object_no = beginCommand.object_no.Value;
                data.result = (int)DataType.TransmissionQualityDetermination.fail;

                return new ResponseSuccessCommand()
                {
                    command = beginCommand.command,
                    data = data,
                };
                
            }
            
            // The cast expects GetParam to return sPMDC_SND_DataStatus for a "DataStatus" command.
            sPMDC_SND_DataStatus dSData = (sPMDC_SND_DataStatus)DeviceManager.GetParam(beginCommand.m_unit_id.Value, dataStatusCommand);

            // The poll counts as failed unless the status reads execution and its isUpdated flag
            // is set.
            if (dSData.transmissionQualityDetermination.result != (int)DataType.TransmissionQualityDetermination.execution || !dSData.transmissionQualityDetermination.isUpdated)
            {
                err_count++;
                return null;
            }

            // A second GetParam, using the begin command, fetches the result itself. A null result
            // also counts as a failed poll.
            TransmissionQualityDeterminationDto dto = (TransmissionQualityDeterminationDto)DeviceManager.GetParam(beginCommand.m_unit_id.Value, beginCommand);

            if (dto == null)
            {
                err_count++;
                return null;
            }

            // Only consecutive failures reach the limit of ten, because a good read resets the
            // count.
            err_count = 0;

            dto.m_unit_id = beginCommand.m_unit_id.Value;
            dto.object_category = beginCommand.object_category.Value;
            dto.object_no = beginCommand.object_no.Value;

            ResponseSuccessCommand response = new ResponseSuccessCommand();
            response.command = beginCommand.command;
            response.data = dto;

            // Once the result leaves execution, the run is finished. Clearing beginCommand makes
            // later calls return null.
            if (dto.result != (int)DataType.TransmissionQualityDetermination.execution)
            {
                beginCommand = null;
            }

            return response;
        }

        /// <summary>
        /// 非同期制御終了処理
        /// 
        /// 終了コマンドを受信したとき
        /// </summary>
        /// <param name="message">受信したコマンド</param>
        /// <param name="interval">次の通知までの時間（ミリ秒単位）</param>
        /// <returns>レスポンス要求時のみ、レスポンスが要求もとに返される</returns>
        public CommandBase EndProcess(CommandBase message, out long interval)
        {
            // With nothing running, there is nothing to stop, so null is returned.
            if(beginCommand == null)
            {
                interval = intervalConst;
                return null;
            }

            err_count = 0;
            interval = intervalConst;
            // The same command object is reused with type "end". If SetParam fails, the type is
            // restored to "begin" and beginCommand is kept, so polling continues and the end can
            // be retried.
            beginCommand.type = "end";

            if (DeviceManager.SetParam(beginCommand.m_unit_id.Value, beginCommand) != 0)
            {
                interval = intervalConst;
                beginCommand.type = "begin";
                return new ResponseErrorCommand();
            }

            ResponseSuccessCommand response = new ResponseSuccessCommand();
            response.command = beginCommand.command;

            beginCommand = null;
            dataStatusCommand = null;

            return response;
        }
    }
}
