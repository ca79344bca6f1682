/*
 * Starts a local WebSocket endpoint on loopback and keeps the process alive until the console
 * reads exit. Command-line arguments pick a data folder under a given root and an optional port;
 * rootPath and dataDir are public statics other code can read.
 */
using DeviceControl.BusinessLogic;
using DeviceControl.Common;
using System;
using System.IO;

namespace DeviceControl
{
    public class Program
    {
        public static string rootPath;
        public static string dataDir;
        private static void Main(string[] args)
        {
            AppDomain.CurrentDomain.UnhandledException +=new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            int port = 8183;

            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            string name = currentProcess.ProcessName;
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(name);
            // The result includes this process, so more than one entry means another instance with
            // the same name is running, and this one quits silently.
            if (processes.Length > 1)
            {
                return;
            }

            if (args.Length > 1)
            {
                Log.Debug("args.Length=" + args.Length);
                rootPath = args[0];
                dataDir = args[1];
                // Quotes are stripped before combining, so "C:\App" and Data give C:\App\Data.
                rootPath = Path.Combine(rootPath.Replace("\"",""), dataDir);
                Log.Debug("rootPath=" + rootPath);
                if (!Directory.Exists(rootPath))
                {
                    Directory.CreateDirectory(rootPath);
                }
                if (args.Length > 2)
                {
                    port = int.Parse(args[2]);
                    Log.Debug("port=" +port);

                }

            }
            else
            {
                // With fewer than two arguments, dataDir stays null and no folder is created.
                rootPath = System.Environment.CurrentDirectory;
            }

            ComWebApp app = new ComWebApp("ws://127.0.0.1:"+ port);
            app.Start();

            do
            {
            } while (!("exit".Equals(Console.ReadLine())));
        }
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

    }
}
