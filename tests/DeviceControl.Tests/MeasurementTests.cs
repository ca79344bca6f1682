/*
 * Drives the measurement and maintenance commands against units added to the shared server. Most
 * tests send a begin with a unit id and a target given as object_category and object_no, read
 * pushed messages through Pushed or Client.Next, and finish with end. Console access depends on
 * the static ComWebApp.debugMode, which this file turns on only inside try blocks whose finally
 * turns it off again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DeviceControl.BusinessLogic;
using Xunit;

namespace DeviceControl.Tests
{
    [Collection("server")]
    public class MeasurementTests
    {
        private const int Antenna = 2;   // ePMDC_SND_TargerDevice_Antenna
        private const int Mic = 3;       // ePMDC_SND_TargerDevice_Mic

        private readonly ServerFixture server;

        public MeasurementTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Waits up to 3 s for the next message of the command and returns its data part.
        /// </summary>
        private static Dictionary<string, object> Pushed(Client client, string command)
        {
            return Client.Data(client.Next(command, 3000));
        }

        [Fact]
        public void ChannelLevelPushesTheCurrentMicsLevelsAndASecondBeginReplacesTheFirst()
        {
            using (Client client = new Client(server))
            {
                int first = client.AddUnit(7401);
                int second = client.AddUnit(7402);
                // Only the second unit gets a mic, on channel 0. So the first entry's level is 0
                // while streaming the first unit and above 0 while streaming the second.
                client.Call("MicRegister", new { m_unit_id = second, channel_no = 0 });

                Assert.Equal("ack", client.Call("ChannelLevel", new { m_unit_id = first }, "begin")["value"]);
                object[] levels = Client.List(client.Next("ChannelLevel", 3000)["data"]);
                Assert.Equal(16, levels.Length);
                Assert.Equal(0, ((Dictionary<string, object>)levels[0])["rf_level"]);   // no mic on the first unit

                Assert.Equal("ack", client.Call("ChannelLevel", new { m_unit_id = second }, "begin")["value"]);
                // a push for the first unit may still come before or after the ack; then the second unit's mic shows
                Dictionary<string, object> mic = null;
                // Reads up to ten pushes until the first entry shows a level above zero. A push
                // with null data leaves mic null, and the loop continues.
                for (int i = 0; i < 10 && (mic == null || (int)mic["rf_level"] == 0); i++)
                {
                    object data = client.Next("ChannelLevel", 3000)["data"];
                    mic = data == null ? null : (Dictionary<string, object>)Client.List(data)[0];
                }
                Assert.True((int)mic["rf_level"] > 0);

                client.Send("end", "ChannelLevel");
                Thread.Sleep(300);
                Assert.True(client.Silent("ChannelLevel", 500));
            }
        }

        [Fact]
        public void ConsoleAnswersTheUnitsReplyOnlyInDebugMode()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7403);
                // With debug mode off, a Console begin is refused with eID_Internal_Auth.
                // RunConsole then turns debug mode on for one exchange, and the reply carries the
                // unit's version text.
                Assert.Equal("eID_Internal_Auth", client.Call("Console", new { m_unit_id = unit, command_str = "version" }, "begin")["error_code"]);

                Assert.Contains("version 2.90R01", (string)Client.Data(client.RunConsole(unit, "version"))["response_info"]);

                ComWebApp.debugMode = true;
                try
                {
                    // A 79-character command is refused with eID_0003 even with debug mode on, so
                    // this refusal is not the authorisation error seen above.
                    var tooLong = client.Call("Console", new { m_unit_id = unit, command_str = new string('x', 79) }, "begin");
                    Assert.Equal("eID_0003", tooLong["error_code"]);
                }
                finally
                {
                    // Reset in finally so that a failed assertion cannot leave debug mode on for
                    // later tests, such as the eID_Internal_Auth check above.
                    ComWebApp.debugMode = false;
                }
            }
        }

        [Fact]
        public void MachineVerifyPushesTheBeginCommandAfterFiveSecondsAndRefusesASecondBegin()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7404);
                Assert.Equal("ack", client.Call("MachineVerify", new { m_unit_id = unit, object_category = Antenna, object_no = 1 }, "begin")["value"]);
                // A second begin for the same unit while the first is running is refused with
                // eID_Internal. The later push still names object 1, so the first request is the
                // one carried out.
                Assert.Equal("eID_Internal", client.Call("MachineVerify", new { m_unit_id = unit, object_category = Antenna, object_no = 2 }, "begin")["error_code"]);
                // No push for 4 s, then one within the next 4 s: this places the push between 4
                // and 8 s after begin.
                Assert.True(client.Silent("MachineVerify", 4000));
                var pushed = Client.Data(client.Next("MachineVerify", 4000));
                Assert.Equal(1, pushed["object_no"]);
                client.Send("end", "MachineVerify");
            }
        }

        [Fact]
        public void SlotMonitorPushesTheSlotTableUntilEnd()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7405);
                client.Call("MicRegister", new { m_unit_id = unit, channel_no = 0 });
                Assert.Equal("ack", client.Call("SlotMonitor", new { m_unit_id = unit, object_category = Antenna, object_no = 0 }, "begin")["value"]);
                var slots = Client.List(Pushed(client, "SlotMonitor")["slot_monitor_list"]);
                Assert.Equal(12, slots.Length);
                Assert.Equal(1, Client.List(slots[0])[0]);   // used by the mic
                Assert.Equal(0, Client.List(slots[1])[0]);
                // Unlike ChannelLevel, this stream is ended with Call, and the end must itself be
                // acknowledged.
                Assert.Equal("ack", client.Call("SlotMonitor", null, "end")["value"]);
                Thread.Sleep(300);
                Assert.True(client.Silent("SlotMonitor", 500));
            }
        }

        [Fact]
        public void SpectrumAnalyzerPushesTheRssiList()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7406);
                Assert.Equal("ack", client.Call("SpectrumAnalyzer", new { m_unit_id = unit, object_category = Antenna, object_no = 1 }, "begin")["value"]);
                var spectrum = Pushed(client, "SpectrumAnalyzer");
                // The push holds 33 RSSI values and echoes the antenna number from the begin.
                Assert.Equal(33, Client.List(spectrum["rssi_list"]).Length);
                Assert.Equal(1, spectrum["object_no"]);
                Assert.Equal("ack", client.Call("SpectrumAnalyzer", null, "end")["value"]);
            }
        }

        [Fact]
        public void TransmissionQualityDeterminationPushesUntilTheMeasurementEnds()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7407);
                Assert.Equal("ack", client.Call("TransmissionQualityDetermination", new { m_unit_id = unit, object_category = Antenna, object_no = 0 }, "begin")["value"]);
                var results = new List<int>();
                // Collects results until one is non-zero or ten pushes have been read. The
                // expected sequence is two pushes with 0 followed by a final 1.
                do
                {
                    results.Add((int)Pushed(client, "TransmissionQualityDetermination")["result"]);
                } while (results.Last() == 0 && results.Count < 10);
                Assert.Equal(new[] { 0, 0, 1 }, results);
                // No end is sent here, yet no further push may arrive within 1.5 s after the final
                // result.
                Assert.True(client.Silent("TransmissionQualityDetermination", 1500));
            }
        }

        [Fact]
        public void TransmissionQualityDeterminationFailsWhenTheUnitDoesNotAnswer()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7408);
                // Switches antenna 5 off through the console before measuring it, and allows 15 s
                // for the failure push.
                client.RunConsole(unit, "antenna 5 off");
                client.Call("TransmissionQualityDetermination", new { m_unit_id = unit, object_category = Antenna, object_no = 5 }, "begin");
                var failed = Client.Data(client.Next("TransmissionQualityDetermination", 15000));
                // The expected value is the fail member of the enum, cast to int because the
                // deserializer yields whole numbers as int.
                Assert.Equal((int)DataType.TransmissionQualityDetermination.fail, failed["result"]);
                client.Send("end", "TransmissionQualityDetermination");
            }
        }

        [Fact]
        public void WalkTestPushesTheMicsSamples()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7409);
                // With the Mic category, object_no comes back as mic_no, and the first walk-test
                // sample must show an RSSI above zero.
                Assert.Equal("ack", client.Call("WalkTest", new { m_unit_id = unit, object_category = Mic, object_no = 2 }, "begin")["value"]);
                var walk = Pushed(client, "WalkTest");
                Assert.Equal(2, walk["mic_no"]);
                var sample = (Dictionary<string, object>)Client.List(walk["walk_test_list"])[0];
                Assert.True((int)sample["rssi"] > 0);
                Assert.Equal("ack", client.Call("WalkTest", null, "end")["value"]);
            }
        }

        [Fact]
        public void MeasurementBeginForAMissingUnitIdIsRefused()
        {
            using (Client client = new Client(server))
            {
                // m_unit_id is left out, so error_prop names the missing field as command.field.
                var refused = client.Call("SlotMonitor", new { object_category = Antenna, object_no = 0 }, "begin");
                Assert.Equal("eID_0000", refused["error_code"]);
                Assert.Equal("SlotMonitor.m_unit_id", refused["error_prop"]);
            }
        }

        [Fact]
        public void MicRegisterAndMicRemoveShowInTheUnitsData()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7410);
                // Each call opens a MainUnitSummaryInfo stream only to read its begin answer, ends
                // it at once, and returns the mic list of channel entry 4.
                Func<object[]> channel4 = () =>
                {
                    var summary = Client.Data(client.Call("MainUnitSummaryInfo", new { m_unit_id = unit }, "begin"));
                    client.Send("end", "MainUnitSummaryInfo");
                    return Client.List(((Dictionary<string, object>)Client.List(summary["channel_info_list"])[4])["mic_info_list"]);
                };

                Assert.Equal("ack", client.Call("MicRegister", new { m_unit_id = unit, channel_no = 4 })["value"]);
                object[] mics = null;
                // The assignment in the condition refreshes mics on each pass. Up to 30 passes at
                // 100 ms wait for the registration to show, and the last read is what
                // Assert.Single checks.
                for (int i = 0; i < 30 && (mics = channel4()).Length == 0; i++)
                {
                    Thread.Sleep(100);
                }
                var mic = (Dictionary<string, object>)Assert.Single(mics);
                Assert.NotEqual(0, mic["dect_id"]);

                Assert.Equal("ack", client.Call("MicRemove", new { m_unit_id = unit, mic_no = mic["mic_no"] })["value"]);
                for (int i = 0; i < 30 && channel4().Length > 0; i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Empty(channel4());
                // Removing the same mic a second time is answered with nack rather than ack.
                Assert.Equal("nack", client.Call("MicRemove", new { m_unit_id = unit, mic_no = mic["mic_no"] })["value"]);
            }
        }

        [Fact]
        public void LogInfoAnswersAllOrTheNewerEntries()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7411);
                client.Call("MicRegister", new { m_unit_id = unit, channel_no = 1 });
                var all = Client.List(client.Call("LogInfo", new { m_unit_id = unit, log_type = 0 })["data"]).Cast<Dictionary<string, object>>().ToList();
                Assert.Equal(new object[] { 1, 2 }, all.Select(e => e["log_id"]));   // connect, mic register

                // After this second registration, log_type 1 answers just one entry: log_id 2,
                // with 2 as its first parameter.
                client.Call("MicRegister", new { m_unit_id = unit, channel_no = 2 });
                var newer = Client.List(client.Call("LogInfo", new { m_unit_id = unit, log_type = 1 })["data"]).Cast<Dictionary<string, object>>();
                var entry = Assert.Single(newer);
                Assert.Equal(2, entry["log_id"]);
                Assert.Equal(2, Client.List(entry["log_parameter"])[0]);   // channel
            }
        }
    }
}
