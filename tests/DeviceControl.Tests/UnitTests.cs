using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DeviceControl.Tests
{
    [Collection("server")]
    public class UnitTests
    {
        private readonly ServerFixture server;

        public UnitTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Returns null when no row on the first page has the id, as after UnitDelete.
        /// unitId.Equals matches only a boxed int, so the parsed id must come back as int.
        /// </summary>
        private static Dictionary<string, object> Unit(Client client, int unitId)
        {
            var list = Client.Data(client.Call("UnitList", new { page = 0, data_num = 100 }));
            return Client.List(list["record_list"]).Cast<Dictionary<string, object>>().SingleOrDefault(u => unitId.Equals(u["m_unit_id"]));
        }

        private static Dictionary<string, object> Summary(Client client, int unitId)
        {
            // The end is sent right after the first answer, so the begin/end pair is closed before
            // the data is returned.
            var summary = client.Call("MainUnitSummaryInfo", new { m_unit_id = unitId }, "begin");
            client.Send("end", "MainUnitSummaryInfo");
            return Client.Data(summary);
        }

        [Fact]
        public void UnitAddAnswersTheUnitsCurrentDataAndRefusesTheSameAddress()
        {
            using (Client client = new Client(server))
            {
                var added = client.Call("UnitAdd", new { unit_name = "main", ip_address = "127.0.0.1", port = 7201, password = "Abcdefg1", exit_unit_count = 1 });
                Assert.Equal("ack", added["value"]);
                // A unit added with a password answers unit_status 1 with its version list, while
                // the unit added without one in SetInitPassword's test answers 4.
                Assert.Equal(1, Client.Data(added)["unit_status"]);
                Assert.Equal("2.90R01", Client.List(Client.Data(added)["unit_version_list"])[0]);

                var again = client.Call("UnitAdd", new { unit_name = "main2", ip_address = "127.0.0.1", port = 7201, password = "Abcdefg1", exit_unit_count = 1 });
                Assert.Equal("eID_0032", again["error_code"]);
                // Port 7202 serves both refused adds, since neither is stored. Neither an all
                // lower-case password nor one with a space is accepted (eID_0018).
                Assert.Equal("eID_0018", client.Call("UnitAdd", new { unit_name = "weak", ip_address = "127.0.0.1", port = 7202, password = "abcdefgh", exit_unit_count = 1 })["error_code"]);
                Assert.Equal("eID_0018", client.Call("UnitAdd", new { unit_name = "spaced", ip_address = "127.0.0.1", port = 7202, password = "Abc defg1", exit_unit_count = 1 })["error_code"]);
            }
        }

        [Fact]
        public void UnitListShowsTheDecryptedPassword()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7203, "Secret#12");
                var row = Unit(client, unit);
                // UnitList gives back the password exactly as AddUnit sent it, and the port as an
                // int.
                Assert.Equal("Secret#12", row["password"]);
                Assert.Equal(7203, row["port"]);
            }
        }

        [Fact]
        public void UnitUpdateChangesTheAddressAndReconnects()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7204);
                var update = client.Call("UnitUpdate", new { m_unit_id = unit, ip_address = "127.0.0.2", port = 7205, password = "Changed#1", exit_unit_count = 2 });
                Assert.Equal("ack", update["value"]);
                var row = Unit(client, unit);
                Assert.Equal("127.0.0.2", row["ip_address"]);
                Assert.Equal("Changed#1", row["password"]);
                // The summary shows the new address as well, so the update reaches the unit's
                // connection and not only the stored row.
                Assert.Equal("127.0.0.2", Summary(client, unit)["ip_address"]);

                // Port 70000 is above 65535, and the answer is eID_0008.
                Assert.Equal("eID_0008", client.Call("UnitUpdate", new { m_unit_id = unit, ip_address = "127.0.0.2", port = 70000, password = "", exit_unit_count = 0 })["error_code"]);
                Assert.Equal("eID_0018", client.Call("UnitUpdate", new { m_unit_id = unit, ip_address = "127.0.0.2", port = 7205, password = "Changed #1", exit_unit_count = 2 })["error_code"]);
            }
        }

        [Fact]
        public void SetInitPasswordGivesANewUnitItsPassword()
        {
            using (Client client = new Client(server))
            {
                var added = client.Call("UnitAdd", new { unit_name = "fresh", ip_address = "127.0.0.1", port = 7206, password = "", exit_unit_count = 0 });
                int unit = (int)Client.Data(added)["m_unit_id"];
                Assert.Equal(4, Client.Data(added)["unit_status"]);   // needs password init

                // SetInitPassword takes the password already encrypted with Client.Encrypt, while
                // UnitList shows it decrypted.
                Assert.Equal("ack", client.Call("SetInitPassword", new { m_unit_id = unit, password = Client.Encrypt("Initial#1") })["value"]);
                Assert.Equal("Initial#1", Unit(client, unit)["password"]);
                // The status changes after the answer, so it is polled up to 50 times at 100 ms,
                // about 5 s, before the final check.
                for (int i = 0; i < 50 && !1.Equals(Summary(client, unit)["unit_status"]); i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                Assert.Equal(1, Summary(client, unit)["unit_status"]);
            }
        }

        [Fact]
        public void UnitDeleteRemovesTheUnitAndItsDevice()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7207);
                Assert.Equal("ack", client.Call("UnitDelete", new { m_unit_id = unit })["value"]);
                Assert.Null(Unit(client, unit));
                // After begin, UnitListStatus sends its status as a separate message. Its data is
                // keyed by unit id as a string, so the deleted id must be absent from the keys.
                client.Call("UnitListStatus", null, "begin");
                Assert.DoesNotContain(unit.ToString(), Client.Data(client.Next("UnitListStatus")).Keys);
                client.Send("end", "UnitListStatus");
            }
        }
    }
}
