/*
 * Checks VersionUpdate, which sends a Base64 file to a unit's main device or antennas and reports
 * progress in notify messages. Each test adds its own unit, starts the update with Call or Send,
 * and reads the notifications with Next. Progress gathers exec_percent values until 100 or a
 * failure. The cases are the main unit, two antennas updated in reverse order, a second update on
 * the same connection, a step the unit refuses, and content that is not Base64.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DeviceControl.Tests
{
    [Collection("server")]
    public class VersionUpdateTests
    {
        private readonly ServerFixture server;

        public VersionUpdateTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Random bytes are seeded with the length, so a given size always yields the same content,
        /// returned as Base64 for file_content.
        /// </summary>
        private static string File(int length)
        {
            byte[] content = new byte[length];
            new Random(length).NextBytes(content);
            return Convert.ToBase64String(content);
        }

        /// <summary>The exec_percent of each progress notification until the last (100) or a nack.</summary>
        private static List<object> Progress(Client client)
        {
            var percents = new List<object>();
            while (true)
            {
                // Each notification is awaited for up to 60000 ms.
                var notify = client.Next("VersionUpdate", 60000);
                Assert.Equal("notify", notify["type"]);
                // A notify whose value is not ack ends the list with that value, so an assertion
                // on the sequence shows the failure instead of waiting for 100.
                if (!"ack".Equals(notify["value"]))
                {
                    percents.Add(notify["value"]);
                    return percents;
                }
                percents.Add(Client.Data(notify)["exec_percent"]);
                // 100.Equals matches only a boxed int 100.
                if (100.Equals(percents.Last()))
                {
                    return percents;
                }
            }
        }

        [Fact]
        public void UpdateOfTheMainUnitSendsTheFileInChunksAndEndsAt100()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7501);
                var ack = client.Call("VersionUpdate", new { m_unit_id = unit, object_category = Definition.VERSION_UPDATE.TARGET_MAIN, version_category = 0, object_list = new[] { 0 }, file_content = File(80000) });
                Assert.Equal("ack", ack["value"]);
                // An 80000-byte file gives three steps: 100/3 truncated is 33, then 66, then 100.
                Assert.Equal(new object[] { 33, 66, 100 }, Progress(client));
            }
        }

        [Fact]
        public void UpdateOfTwoAntennasRunsInReverseOrderWithSmallChunks()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7502);
                client.Call("VersionUpdate", new { m_unit_id = unit, object_category = Definition.VERSION_UPDATE.TARGET_ANTENNA, version_category = 3, object_list = new[] { 1, 2 }, file_content = File(3000) });
                // Two antennas with a 3000-byte file give six steps, three each. k*100/6 truncated
                // gives 16, 33, 50, 66, 83 and 100.
                Assert.Equal(new object[] { 16, 33, 50, 66, 83, 100 }, Progress(client));

                var starts = Client.List(client.Call("LogInfo", new { m_unit_id = unit, log_type = 0 })["data"])
                                   .Cast<Dictionary<string, object>>().Where(e => 4.Equals(e["log_id"]));   // update start
                // The second log_parameter of each start entry is the antenna, and antenna 2 is
                // logged before 1.
                Assert.Equal(new object[] { 2, 1 }, starts.Select(e => Client.List(e["log_parameter"])[1]));
            }
        }

        [Fact]
        public void ASecondUpdateOnTheConnectionWhileOneRunsIsRefused()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7503);
                var request = new { m_unit_id = unit, object_category = Definition.VERSION_UPDATE.TARGET_MAIN, version_category = 0, object_list = new[] { 0 }, file_content = File(80000) };
                Assert.Equal("ack", client.Call("VersionUpdate", request)["value"]);
                // The second request goes out while the first still runs. The loop skips the first
                // update's notifications that arrive before this request's answer.
                client.Send("request", "VersionUpdate", request);
                Dictionary<string, object> answer;
                while ("notify".Equals((answer = client.Next("VersionUpdate"))["type"]))
                {
                }
                Assert.Equal("eID_Internal", answer["error_code"]);
                // The first update still runs to 100 after the refusal, and notifications already
                // taken by the loop are not in this list.
                Assert.Equal(100, Progress(client).Last());
            }
        }

        [Fact]
        public void AStepTheUnitRefusesNotifiesNack()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7504);
                var request = new { m_unit_id = unit, object_category = Definition.VERSION_UPDATE.TARGET_MAIN, version_category = 0, object_list = new[] { 5 }, file_content = File(1000) };
                client.Send("request", "VersionUpdate", request);
                // the answer and the failure notification race: take both, in either order
                var answers = new[] { client.Next("VersionUpdate"), client.Next("VersionUpdate") }.ToDictionary(m => m["type"], m => m["value"]);
                Assert.Equal("ack", answers["response"]);
                Assert.Equal("nack", answers["notify"]);   // the unit has no main device 5
            }
        }

        [Fact]
        public void AFileThatIsNotBase64NotifiesNack()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7505);
                // The space and "!" are not Base64 characters. The request itself is acked, and
                // the update then notifies nack.
                client.Send("request", "VersionUpdate", new { m_unit_id = unit, object_category = Definition.VERSION_UPDATE.TARGET_MAIN, version_category = 0, object_list = new[] { 0 }, file_content = "not Base64!" });
                var answers = new[] { client.Next("VersionUpdate"), client.Next("VersionUpdate") }.ToDictionary(m => m["type"], m => m["value"]);
                Assert.Equal("ack", answers["response"]);
                Assert.Equal("nack", answers["notify"]);
            }
        }
    }
}
