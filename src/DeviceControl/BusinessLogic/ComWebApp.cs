/*
 * Runs the WebSocket server that takes JSON commands from the browser and sends back replies and
 * notifications. Start loads the auth table and the device list from the database, then starts a
 * one-second timer that polls the devices and saves their state, and only then opens the server.
 * Each connection gets its own Session. A Session finds a processor class by command name through
 * reflection, checks parameters and login, and runs the command in one of three ways: a one-off
 * processor, a cached async processor with a notify callback, or a cached begin/end processor
 * whose DoNotify results a per-command timer pushes. Every outgoing message passes through
 * SendCommand, which serializes sends under a lock and drops messages once the socket is no longer
 * open.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using DeviceControl.BusinessLogic.ControlIF;
using DeviceControl.Common;
using DeviceControl.Common.Util;
using DeviceControl.Common.Validate;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;
using DeviceControl.DataAccess.Dao;
using DeviceControl.DataAccess.Dto;
using DeviceControl.Device;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace DeviceControl.BusinessLogic
{
    /// <summary>
    /// WebSocketサーバ：ブラウザからのコマンドを各プロセッサへ振り分ける
    /// </summary>
    class ComWebApp
    {
        // デバッグモード（Consoleコマンドの使用可否）：設定ファイルのDebugMode
        internal static bool debugMode = "true".Equals(ConfigurationManager.AppSettings["DebugMode"], StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Timer period in milliseconds, used as both due time and period, so the first sync runs
        /// one second after Start and then once every second.
        /// </summary>
        private const long deviceSyncInterval = 1000;

        /// <summary>
        /// Shared by every SyncDevices tick; a tick that finds it held returns at once, so slow
        /// device or database work skips ticks rather than stacking them.
        /// </summary>
        private static readonly object syncLock = new object();

        private readonly string url;
        private WebSocketServer server;
        private Timer deviceTimer;

        public ComWebApp(string url)
        {
            this.url = url;
        }

        public void Start()
        {
            // Auth data and devices are loaded before the timer and the server start, so the first
            // sync and the first request already see them; the connection is closed even when
            // loading throws.
            IDbConnection connection = DatabaseControl.GetDbAccessor();
            try
            {
                CommonValue.AUTH_DICT = new AuthDao(connection).getAuth();
                DeviceManager.AddDevices(new DeviceDao(connection).getUnitInfoList());
            }
            finally
            {
                connection.Close();
            }

            // The timer starts before the server, so device polling runs even while no browser is
            // connected.
            deviceTimer = new Timer(SyncDevices, null, deviceSyncInterval, deviceSyncInterval);

            server = new WebSocketServer(url);
            // WebSocketSharp creates a new Session per connection on the root path, so loginInfo,
            // processors and timers are kept per client.
            server.AddWebSocketService<Session>("/");
            server.Start();
        }

        /// <summary>
        /// 機器状態の同期とDB保存（周期処理）
        /// </summary>
        private static void SyncDevices(object state)
        {
            // Non-blocking entry: if the previous tick is still working, this one is dropped.
            if (!Monitor.TryEnter(syncLock))
            {
                return;
            }

            IDbConnection connection = null;
            try
            {
                DeviceManager.DeviceInfoRequest();
                // The connection is opened only after DeviceInfoRequest succeeds; if that throws,
                // connection stays null and the finally block skips Close.
                connection = DatabaseControl.GetDbAccessor();
                DeviceManager.DbUpdateProcess(connection);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, because an exception escaping a threading timer
                // callback would end the process.
                Log.Error("ComWebApp.SyncDevices", ex);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
                Monitor.Exit(syncLock);
            }
        }

        private static JavaScriptSerializer CreateSerializer()
        {
            // A new serializer is made per call with the length limit raised to int.MaxValue, so
            // large JSON such as base64 unit images is not rejected by the default limit.
            return new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };
        }

        /// <summary>
        /// 接続ごとのセッション
        /// </summary>
        class Session : WebSocketBehavior
        {
            /// <summary>
            /// Null until a Login command succeeds on this connection; ValidateAuth receives it for
            /// every other command.
            /// </summary>
            private LoginDto loginInfo;

            // 接続・コマンドごとの非同期プロセッサと通知タイマー
            private readonly Dictionary<string, object> processors = new Dictionary<string, object>();
            /// <summary>
            /// At most one timer per command name; StartTimer replaces an existing one and OnClose
            /// disposes all of them.
            /// </summary>
            private readonly Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

            /// <summary>
            /// Sends come from the message thread, timer threads and async notify callbacks, so
            /// this lock keeps them from interleaving on the socket.
            /// </summary>
            private readonly object sendLock = new object();

            protected override void OnMessage(MessageEventArgs e)
            {
                CommandBase request = null;
                try
                {
                    // This first parse only reads command and type; Dispatch parses the same raw
                    // text again into the concrete command type.
                    request = CreateSerializer().Deserialize<CommandBase>(e.Data);
                    Answer(Dispatch(request, e.Data), request);
                }
                catch (Exception ex)
                {
                    Common.Log.Error("ComWebApp.OnMessage", ex);
                    // If the first parse failed, request is null, so the error reply goes out
                    // without a command name.
                    Answer(new ResponseErrorCommand() { error_code = "eID_Internal" }, request);
                }
            }

            protected override void OnClose(CloseEventArgs e)
            {
                // Only the push timers are stopped on close; cached processors stay in the
                // dictionary.
                lock (timers)
                {
                    foreach (Timer timer in timers.Values)
                    {
                        timer.Dispose();
                    }
                    timers.Clear();
                }
            }

            private CommandBase Dispatch(CommandBase request, string json)
            {
                // The processor is found by naming convention, e.g. command "WalkTest" gives
                // "DeviceControl.BusinessLogic.ControlIF.Impl.WalkTestProcessor"; an unknown or
                // missing command yields no type and an eID_Internal error.
                Type processorType = Type.GetType("DeviceControl.BusinessLogic.ControlIF.Impl." + request.command + "Processor");
                if (request.command == null || processorType == null)
                {
                    return new ResponseErrorCommand() { error_code = "eID_Internal" };
                }

                // "end" requests are parsed as plain CommandBase; otherwise a RequestCommand type
                // is tried first, then a BeginCommand type, then CommandBase, e.g. a "SlotMonitor"
                // begin becomes SlotMonitorBeginCommand when no SlotMonitorRequestCommand exists.
                Type commandType = "end".Equals(request.type) ? typeof(CommandBase)
                    : Type.GetType("DeviceControl.DataAccess.Command." + request.command + "RequestCommand")
                      ?? Type.GetType("DeviceControl.DataAccess.Command." + request.command + "BeginCommand")
                      ?? typeof(CommandBase);
                CommandBase cmd = (CommandBase)CreateSerializer().Deserialize(json, commandType);

                // Parameters are checked against the chosen type; Login and GetLang skip the auth
                // check because no login exists yet when they arrive.
                CommandBase error = ValidateUtil.ValidateParameter(cmd, commandType);
                if (error == null && !"Login".Equals(cmd.command) && !"GetLang".Equals(cmd.command))
                {
                    error = ValidateUtil.ValidateAuth(loginInfo, cmd, debugMode);
                }
                if (error != null)
                {
                    return error;
                }
                // Every processor sees the login of this session, or null for Login and GetLang
                // before a login.
                cmd.loginInfo = loginInfo;

                IDbConnection connection = DatabaseControl.GetDbAccessor();
                try
                {
                    // IProcessor types get a new instance per request; a successful Login result
                    // carries a LoginDto, which becomes this session's login.
                    if (typeof(IProcessor).IsAssignableFrom(processorType))
                    {
                        CommandBase result = ((IProcessor)Activator.CreateInstance(processorType)).DoProcess(cmd, connection);
                        if ("Login".Equals(cmd.command) && result is ResponseSuccessCommand)
                        {
                            loginInfo = (LoginDto)((ResponseSuccessCommand)result).data;
                        }
                        return result;
                    }

                    object processor;
                    // Other processors are created once per command name and reused, so state held
                    // across begin and end requests survives.
                    lock (processors)
                    {
                        if (!processors.TryGetValue(cmd.command, out processor))
                        {
                            processor = Activator.CreateInstance(processorType);
                            processors.Add(cmd.command, processor);
                        }
                    }

                    if (processor is IAsyncProcessor)
                    {
                        // Async processors get Notify so they can send further messages to this
                        // client after this call returns.
                        return ((IAsyncProcessor)processor).DoProcess(cmd, connection, Notify);
                    }
                    // Any other processor is cast to the begin/end type; a type that is neither
                    // throws here, and OnMessage turns that into eID_Internal.
                    return DoTimerProcess((IAsyncWithTimer_StopProcessor)processor, cmd, connection);
                }
                finally
                {
                    // The connection lives only for this request; timer pushes call DoNotify
                    // without one.
                    connection.Close();
                }
            }

            /// <summary>
            /// begin：開始して応答し、interval毎にDoNotifyの結果を送る／end：送信を止めて終了する
            /// </summary>
            private CommandBase DoTimerProcess(IAsyncWithTimer_StopProcessor processor, CommandBase cmd, IDbConnection connection)
            {
                // Locking the processor makes Push's TryEnter fail while begin or end runs, so no
                // notification is produced mid-transition.
                long interval;
                lock (processor)
                {
                    if ("begin".Equals(cmd.type))
                    {
                        // The begin reply is sent here and null is returned, so the Answer call in
                        // OnMessage sends nothing more; an interval of 0 or less starts no timer.
                        Answer(processor.BeginProcess(cmd, connection, out interval), cmd);
                        if (interval > 0)
                        {
                            StartTimer(cmd.command, processor, interval);
                        }
                        return null;
                    }
                    if ("end".Equals(cmd.type))
                    {
                        // The timer is stopped before EndProcess, so no push follows the end
                        // reply.
                        StopTimer(cmd.command);
                        return processor.EndProcess(cmd, out interval);
                    }
                }
                // Reached when type is neither "begin" nor "end".
                return new ResponseErrorCommand() { error_code = "eID_Internal" };
            }

            private void StartTimer(string command, IAsyncWithTimer_StopProcessor processor, long interval)
            {
                lock (timers)
                {
                    // A repeated begin replaces the old timer; re-entering the timers lock in
                    // StopTimer is allowed because Monitor locks are reentrant.
                    StopTimer(command);
                    timers[command] = new Timer(state => Push(processor), null, interval, interval);
                }
            }

            private void StopTimer(string command)
            {
                lock (timers)
                {
                    Timer timer;
                    if (timers.TryGetValue(command, out timer))
                    {
                        timer.Dispose();
                        timers.Remove(command);
                    }
                }
            }

            private void Push(IAsyncWithTimer_StopProcessor processor)
            {
                // A tick is skipped when begin, end or a previous push still holds the processor.
                if (!Monitor.TryEnter(processor))
                {
                    return;
                }
                try
                {
                    // A null result means there is nothing to send on this tick.
                    CommandBase notify = processor.DoNotify();
                    if (notify != null)
                    {
                        SendCommand(notify);
                    }
                }
                catch (Exception ex)
                {
                    Common.Log.Error("ComWebApp.Push", ex);
                }
                finally
                {
                    Monitor.Exit(processor);
                }
            }

            private Task Notify(CommandBase notify)
            {
                SendCommand(notify);
                // Sending is already finished here, so an already-completed task is returned.
                return Task.FromResult(0);
            }

            private void Answer(CommandBase answer, CommandBase request)
            {
                if (answer == null)
                {
                    return;
                }
                // A reply with no command name takes the request's name so the browser can match
                // it to its request.
                if (answer.command == null && request != null)
                {
                    answer.command = request.command;
                }
                SendCommand(answer);
            }

            private void SendCommand(CommandBase command)
            {
                // Serialization is done outside the lock; a message sent after the socket leaves
                // the Open state is silently dropped.
                string json = CreateSerializer().Serialize(command);
                lock (sendLock)
                {
                    if (State == WebSocketState.Open)
                    {
                        Send(json);
                    }
                }
            }
        }
    }
}
