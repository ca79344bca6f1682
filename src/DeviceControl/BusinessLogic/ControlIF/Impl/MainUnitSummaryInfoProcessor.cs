/*
 * Answers a periodic request for a unit's summary data taken from DeviceManager.GetCurrentData.
 * BeginProcess stores the begin command and returns the current data at once, with a 1000 ms
 * interval. While that command is held, DoNotify repeats the same lookup on each call. EndProcess
 * clears the command, so later DoNotify calls return null.
 */
using DeviceControl.DataAccess.Command;
using DeviceControl.Device;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    /// <summary>
    /// 本体簡易情報取得プロセッサ
    /// </summary>
    class MainUnitSummaryInfoProcessor : IAsyncWithTimer_StopProcessor
    {
        /// <summary>
        /// 周期通信の通信周期
        /// </summary>
        private const long intervalConst = 1000;

        /// <summary>
        /// 開始コマンド
        /// </summary>
        private MainUnitSummaryInfoBeginCommand beginCommand;

        public CommandBase BeginProcess(CommandBase message, DataAccess.IDbConnection connection, out long interval)
        {
            interval = intervalConst;

            // The cast throws if the message is any other command type. The stored command is what
            // DoNotify reads on every call.
            beginCommand = (MainUnitSummaryInfoBeginCommand)message;

            //----------------------------
            //防災端末直接通信タスクから
            //本体簡易情報を取得し、レスポンスを返す

            ResponseSuccessCommand response = new ResponseSuccessCommand();
            response.data = DeviceManager.GetCurrentData(beginCommand.m_unit_id.Value, false);

            return response;
        }

        /// <summary>
        /// 周期通信を開始したときの通知処理を行います。
        /// </summary>
        /// <returns>通知処理の結果等</returns>
        public CommandBase DoNotify()
        {
            // The command is null before BeginProcess and after EndProcess, so null is returned
            // instead of data.
            if(beginCommand == null)
            {
                return null;
            }

            ResponseSuccessCommand response = new ResponseSuccessCommand();
            response.data = DeviceManager.GetCurrentData(beginCommand.m_unit_id.Value, false);
            // Unlike the BeginProcess response, each notification carries the begin command's
            // name.
            response.command = beginCommand.command;
            return response;
        }

        /// <summary>
        /// 周期通信終了処理
        /// 
        /// 終了コマンドを受信したとき
        /// </summary>
        /// <param name="message">受信したコマンド</param>
        /// <param name="interval">次の通知までの時間（ミリ秒単位）</param>
        /// <returns>レスポンス要求時のみ、レスポンスが要求もとに返される</returns>
        public CommandBase EndProcess(CommandBase message, out long interval)
        {
            // Clearing the command is what stops DoNotify from returning data.
            beginCommand = null;

            interval = intervalConst;

            return null;
        }
    }
}
