/*
 * Checks the commands that push live data. A begin message gets an immediate answer, and the
 * server then keeps sending messages under the same command until the client sends end; the tests
 * read those pushes through Client.Next with a timeout. The last test instead polls the SQLite
 * database until the registration appears in the m_mic table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DeviceControl.DataAccess;
using Xunit;

namespace DeviceControl.Tests
{
    [Collection("server")]
    public class LiveStatusTests
    {
        private readonly ServerFixture server;

        public LiveStatusTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void MainUnitInfoListAnswersThePageAndPushesItUntilEnd()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7301);
                // The begin answer already carries the first page, so it can be checked before any
                // push. The new unit is picked out by id because units added by other tests share
                // the list.
                var begin = client.Call("MainUnitInfoList", new { category = 0, page = 0, data_num = 100 }, "begin");
                Assert.Equal("ack", begin["value"]);
                var units = Client.List(Client.Data(begin)["record_list"]).Cast<Dictionary<string, object>>();
                Assert.Equal(1, units.Single(u => unit.Equals(u["m_unit_id"]))["unit_status"]);

                var pushed = client.Next("MainUnitInfoList", 3000);
                // A push arrives within 3 s, and its record_count must match the one in the begin
                // answer.
                Assert.Equal(Client.Data(begin)["record_count"], Client.Data(pushed)["record_count"]);

                client.Send("end", "MainUnitInfoList");
                Thread.Sleep(300);
                // Silent is true only if Next times out, so any MainUnitInfoList message reaching
                // the inbox after end fails the test.
                Assert.True(client.Silent("MainUnitInfoList", 1500));
            }
        }

        [Fact]
        public void MainUnitSummaryInfoPushesTheUnitsData()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7302);
                var begin = client.Call("MainUnitSummaryInfo", new { m_unit_id = unit }, "begin");
                Assert.Equal(unit, Client.Data(begin)["m_unit_id"]);
                Assert.Equal(8, Client.List(Client.Data(begin)["ant_info_list"]).Length);
                Assert.Equal(unit, Client.Data(client.Next("MainUnitSummaryInfo", 3000))["m_unit_id"]);
                client.Send("end", "MainUnitSummaryInfo");
            }
        }

        [Fact]
        public void UnitListStatusPushesEachUnitsStatus()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7303);
                Assert.Equal("ack", client.Call("UnitListStatus", null, "begin")["value"]);
                Assert.Equal(1, Client.Data(client.Next("UnitListStatus", 3000))[unit.ToString()]);
                client.Send("end", "UnitListStatus");
            }
        }

        [Fact]
        public void ErrorNotifyReportsAUnitInError()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7304);
                // Turns error on for this unit through its console before ErrorNotify begins.
                client.RunConsole(unit, "error on");

                client.Call("ErrorNotify", null, "begin");
                Dictionary<string, object> error = null;
                // Searches up to five pushes, each awaited for 3 s, and stops at the first one
                // that lists this unit.
                for (int i = 0; i < 5 && error == null; i++)
                {
                    error = Client.List(client.Next("ErrorNotify", 3000)["data"]).Cast<Dictionary<string, object>>()
                                  .FirstOrDefault(e => unit.Equals(e["m_unit_id"]));
                }
                // End is sent before the assertions so that a failing assertion cannot skip it.
                client.Send("end", "ErrorNotify");
                Assert.NotNull(error);
                Assert.Equal(1, error["error_status"]);
                Assert.Equal(0, error["battery_status"]);
            }
        }

        [Fact]
        public void BackgroundSyncSavesARegisteredMicToTheDatabase()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7305);
                Assert.Equal("ack", client.Call("MicRegister", new { m_unit_id = unit, channel_no = 3 })["value"]);
                object dectId = null;
                // Polls up to 50 times at 100 ms, about 5 s, for the row with a non-zero dect_id
                // on channel 3. Each pass opens and closes its own connection and binds the unit
                // id to the :unit parameter.
                for (int i = 0; i < 50 && dectId == null; i++)
                {
                    Thread.Sleep(100);
                    IDbConnection connection = new DbSQLiteConnection();
                    var reader = connection.RunSql("select dect_id from m_mic where m_unit_id = :unit and mic_reg_ch = 3 and dect_id <> 0",
                                                   new Dictionary<string, object> { { "unit", unit } });
                    dectId = reader.Read() ? reader["dect_id"] : null;
                    reader.Close();
                    connection.Close();
                }
                Assert.NotNull(dectId);
            }
        }
    }
}
