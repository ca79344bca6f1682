/*
 * Exercises the group commands over one logged-in Client against the shared server. Each test adds
 * units and creates a group with GroupAdd, then reads it back through the two helpers, which turn
 * a group name or group id into the listed record or unit ids.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DeviceControl.Tests
{
    [Collection("server")]
    public class GroupTests
    {
        private readonly ServerFixture server;

        public GroupTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Searches GroupList for the name and returns the single matching record, or null when
        /// none matches. SingleOrDefault throws if more than one record matches, so each test uses
        /// a group name that no other test uses.
        /// </summary>
        private static Dictionary<string, object> Group(Client client, string name)
        {
            var list = Client.Data(client.Call("GroupList", new { page = 0, query = name, data_num = 10 }));
            return Client.List(list["record_list"]).Cast<Dictionary<string, object>>().SingleOrDefault();
        }

        private static IEnumerable<object> UnitsOfGroup(Client client, object groupId)
        {
            // Category 1 with the group id as object_no asks for that group's units. The ids come
            // back as ints from the deserializer, so they compare equal to the ints returned by
            // AddUnit.
            var units = Client.Data(client.Call("AllUnitList", new { object_category = 1, object_no = groupId }));
            return Client.List(units["current_unit_list"]).Cast<Dictionary<string, object>>().Select(u => u["m_unit_id"]);
        }

        [Fact]
        public void GroupAddListsTheGroupWithItsUnitsAndRefusesADuplicate()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7101);
                Assert.Equal("ack", client.Call("GroupAdd", new { group_name = "hall-a", m_unit_id_list = new[] { unit } })["value"]);
                var group = Group(client, "hall-a");
                Assert.Equal(new object[] { unit }, UnitsOfGroup(client, group["m_group_id"]));
                Assert.Contains(Client.List(client.Call("GroupInfoList")["data"]).Cast<Dictionary<string, object>>(), g => "hall-a".Equals(g["group_name"]));

                // A second GroupAdd with the same name is refused with eID_0004. The next call
                // uses a new name, so its eID_0023 can only come from the empty unit list.
                Assert.Equal("eID_0004", client.Call("GroupAdd", new { group_name = "hall-a", m_unit_id_list = new[] { unit } })["error_code"]);
                Assert.Equal("eID_0023", client.Call("GroupAdd", new { group_name = "hall-b", m_unit_id_list = new int[0] })["error_code"]);
            }
        }

        [Fact]
        public void GroupUpdateRenamesAndReplacesTheUnits()
        {
            using (Client client = new Client(server))
            {
                int first = client.AddUnit(7102);
                int second = client.AddUnit(7103);
                client.Call("GroupAdd", new { group_name = "stage-1", m_unit_id_list = new[] { first } });
                var group = Group(client, "stage-1");
                Assert.Equal("ack", client.Call("GroupUpdate", new { m_group_id = group["m_group_id"], group_name = "stage-2", m_unit_id_list = new[] { second } })["value"]);
                // The old name no longer matches and the new name lists only the second unit, so
                // the update replaced both the name and the unit list of the same group id.
                Assert.Null(Group(client, "stage-1"));
                Assert.Equal(new object[] { second }, UnitsOfGroup(client, Group(client, "stage-2")["m_group_id"]));
            }
        }

        [Fact]
        public void GroupDeleteRemovesTheGroup()
        {
            using (Client client = new Client(server))
            {
                int unit = client.AddUnit(7104);
                client.Call("GroupAdd", new { group_name = "foyer", m_unit_id_list = new[] { unit } });
                Assert.Equal("ack", client.Call("GroupDelete", new { m_group_id = Group(client, "foyer")["m_group_id"] })["value"]);
                Assert.Null(Group(client, "foyer"));
            }
        }
    }
}
