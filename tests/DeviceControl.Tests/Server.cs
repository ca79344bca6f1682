/*
 * Provides the test harness. ServerFixture starts one ComWebApp on a loopback port with its own
 * temporary root, and xUnit shares that instance with every class in the "server" collection.
 * Client opens a WebSocket to it, logs in, and queues each incoming JSON message. Call sends a
 * command and waits through Next for the next message with the same command name; Send, Silent,
 * Data and List serve the push streams and the deserialized replies.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;
using DeviceControl.BusinessLogic;
using WebSocketSharp;
using Xunit;

namespace DeviceControl.Tests
{
    /// <summary>The program's server, started once on a free port with a temporary root, as Program starts it.</summary>
    public sealed class ServerFixture
    {
        public string Root { get; }
        public string Url { get; }

        public ServerFixture()
        {
            // The GUID in the directory name gives each run its own root.
            Root = Path.Combine(Path.GetTempPath(), "devicecontrol-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            Program.rootPath = Root;
            // Binding to port 0 lets the OS pick a free port. The listener is stopped at once so
            // the server can bind that port itself.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "ws://127.0.0.1:" + port;
            new ComWebApp(Url).Start();
        }
    }

    /// <summary>
    /// xUnit creates one ServerFixture for all classes marked with this collection and does not run
    /// them in parallel, so they share the server and the static debug mode without overlapping.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>A browser's connection: sends the JSON commands and reads the answers.</summary>
    public sealed class Client : IDisposable
    {
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };
        private readonly WebSocket socket;
        private readonly BlockingCollection<Dictionary<string, object>> inbox = new BlockingCollection<Dictionary<string, object>>();

        public Client(ServerFixture server, string user = "Admin", string password = "Admin12345")
        {
            socket = new WebSocket(server.Url);
            // Every message goes into the inbox whatever its command, and Next takes messages out
            // in arrival order.
            socket.OnMessage += (sender, e) => inbox.Add(Json.Deserialize<Dictionary<string, object>>(e.Data));
            socket.Connect();
            if (user != null)
            {
                Assert.Equal("ack", Login(user, password)["value"]);
            }
        }

        public Dictionary<string, object> Login(string user, string password)
        {
            return Call("Login", new { username = user, password = Encrypt(password) });
        }

        public void Send(string type, string command, object fields = null)
        {
            Dictionary<string, object> message = new Dictionary<string, object>() { { "type", type }, { "command", command } };
            if (fields != null)
            {
                // Each public property of the anonymous object becomes a top-level field beside
                // type and command. For example, new { m_unit_id = 5 } adds "m_unit_id":5 to the
                // message.
                foreach (var property in fields.GetType().GetProperties())
                {
                    message[property.Name] = property.GetValue(fields);
                }
            }
            socket.Send(Json.Serialize(message));
        }

        public Dictionary<string, object> Call(string command, object fields = null, string type = "request")
        {
            Send(type, command, fields);
            return Next(command);
        }

        /// <summary>The next message for the command (others are passed over).</summary>
        public Dictionary<string, object> Next(string command, int timeoutMs = 15000)
        {
            DateTime deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            Dictionary<string, object> message;
            // Each wait uses the time left before the deadline, clamped at 0 because TryTake
            // rejects negative timeouts other than -1, and -1 would wait forever. A message for
            // another command is taken and dropped here, so a test cannot read it later.
            while (inbox.TryTake(out message, Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds)))
            {
                if (command.Equals(message["command"]))
                {
                    return message;
                }
            }
            throw new TimeoutException("no answer to " + command);
        }

        /// <summary>No message for the command within the time.</summary>
        public bool Silent(string command, int timeoutMs)
        {
            // Returns true only when Next times out. A matching message is consumed.
            try
            {
                Next(command, timeoutMs);
                return false;
            }
            catch (TimeoutException)
            {
                return true;
            }
        }

        public static Dictionary<string, object> Data(Dictionary<string, object> message)
        {
            return (Dictionary<string, object>)message["data"];
        }

        public static object[] List(object value)
        {
            // JavaScriptSerializer turns JSON arrays into ArrayList and whole numbers into int,
            // which is why the tests compare against ints and object arrays.
            return ((ArrayList)value).ToArray();
        }

        /// <summary>A password as the browser sends it (README: AES-128-CBC, Base64).</summary>
        public static string Encrypt(string text)
        {
            // Aes.Create defaults to CBC mode with PKCS7 padding, and the 16-byte key and IV make
            // this AES-128.
            using (Aes aes = Aes.Create())
            {
                byte[] input = Encoding.UTF8.GetBytes(text);
                byte[] output = aes.CreateEncryptor(Encoding.ASCII.GetBytes("DeviceControlKey"), Encoding.ASCII.GetBytes("DeviceControl-IV"))
                                   .TransformFinalBlock(input, 0, input.Length);
                return Convert.ToBase64String(output);
            }
        }

        /// <summary>Adds a unit (the device stand-in answers for it) and returns its m_unit_id.</summary>
        public int AddUnit(int port, string password = "Abcdefg1")
        {
            // The unit name is built from the port, so each test's unit has its own name and port
            // on the shared server.
            Dictionary<string, object> answer = Call("UnitAdd", new { unit_name = "unit" + port, ip_address = "127.0.0.1", port = port, password = password, exit_unit_count = 1 });
            Assert.Equal("ack", answer["value"]);
            return (int)Data(answer)["m_unit_id"];
        }

        /// <summary>Sends a line to the unit's maintenance console (debug mode on meanwhile) and returns its reply.</summary>
        public Dictionary<string, object> RunConsole(int unit, string command)
        {
            // debugMode is a static flag on ComWebApp, so it is on only for this exchange and is
            // restored in finally even when an assertion fails.
            ComWebApp.debugMode = true;
            try
            {
                Assert.Equal("ack", Call("Console", new { m_unit_id = unit, command_str = command }, "begin")["value"]);
                Dictionary<string, object> reply = Next("Console", 3000);
                Assert.Equal("ack", Call("Console", null, "end")["value"]);
                return reply;
            }
            finally
            {
                ComWebApp.debugMode = false;
            }
        }

        public void Dispose()
        {
            ((IDisposable)socket).Dispose();
        }
    }
}
