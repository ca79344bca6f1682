/*
 * Checks UserList paging and filtering, and UserAdd, UserUpdate and UserDelete, on the shared
 * server. Users reads the record_list of the first page of up to 10 rows matching a query. The
 * tests use it to confirm what each command stored or removed. Each test uses its own login ids,
 * because users stay in the shared database for later tests.
 */
using System.Linq;
using Xunit;

namespace DeviceControl.Tests
{
    [Collection("server")]
    public class UserTests
    {
        private readonly ServerFixture server;

        public UserTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Only page 0 with at most 10 rows is read, so a query matching more rows would not return
        /// them all.
        /// </summary>
        private static object[] Users(Client client, string query)
        {
            return Client.List(Client.Data(client.Call("UserList", new { page = 0, query = query, data_num = 10 }))["record_list"]);
        }

        [Fact]
        public void UserListPagesAndFilters()
        {
            using (Client client = new Client(server))
            {
                var all = Client.Data(client.Call("UserList", new { page = 0, data_num = 10 }));
                // The count is only checked as at least 1, because other tests add users to the
                // same database.
                Assert.True((int)all["record_count"] >= 1);
                var admin = (System.Collections.Generic.Dictionary<string, object>)Users(client, "Admin").Single();
                Assert.Equal("Admin", admin["login_id"]);
                // A query ending in % finds no rows.
                Assert.Empty(Users(client, "nobody%"));
            }
        }

        [Fact]
        public void UserAddStoresTheUserAndRefusesADuplicateOrWeakPassword()
        {
            using (Client client = new Client(server))
            {
                Assert.Equal("ack", client.Call("UserAdd", new { login_id = "viewer1", login_password = "Viewer#01", m_user_authority_id = "1", m_unit_id_list = new int[0] })["value"]);
                Assert.Single(Users(client, "viewer1"));

                var duplicate = client.Call("UserAdd", new { login_id = "viewer1", login_password = "Viewer#01", m_user_authority_id = "1", m_unit_id_list = new int[0] });
                Assert.Equal("eID_0004", duplicate["error_code"]);
                // viewerviewer has no upper-case letter or digit, and "Viewer #02" below has a
                // space; both give eID_0018.
                var weak = client.Call("UserAdd", new { login_id = "viewer2", login_password = "viewerviewer", m_user_authority_id = "1", m_unit_id_list = new int[0] });
                Assert.Equal("eID_0018", weak["error_code"]);
                Assert.Equal("eID_0018", client.Call("UserAdd", new { login_id = "viewer2", login_password = "Viewer #02", m_user_authority_id = "1", m_unit_id_list = new int[0] })["error_code"]);
                // A login id of a single space is refused, and error_prop names UserAdd.login_id.
                Assert.Equal("UserAdd.login_id", client.Call("UserAdd", new { login_id = " ", login_password = "Viewer#02", m_user_authority_id = "1", m_unit_id_list = new int[0] })["error_prop"]);
                // Authority "3" with an empty unit list gives eID_0023, which is why SessionTests
                // adds a unit before its operator.
                var noUnit = client.Call("UserAdd", new { login_id = "viewer3", login_password = "Viewer#03", m_user_authority_id = "3", m_unit_id_list = new int[0] });
                Assert.Equal("eID_0023", noUnit["error_code"]);
            }
        }

        [Fact]
        public void UserUpdateChangesLoginAndPassword()
        {
            using (Client client = new Client(server))
            {
                client.Call("UserAdd", new { login_id = "editor1", login_password = "Editor#01", m_user_authority_id = "1", m_unit_id_list = new int[0] });
                var user = (System.Collections.Generic.Dictionary<string, object>)Users(client, "editor1").Single();
                // m_user_id is taken from the listed row and sent back as parsed.
                var update = client.Call("UserUpdate", new { m_user_id = user["m_user_id"], login_id = "editor2", login_password = "Editor#02", m_user_authority_id = "1", m_unit_id_list = new int[0] });
                Assert.Equal("ack", update["value"]);
                Assert.Equal("eID_0018", client.Call("UserUpdate", new { m_user_id = user["m_user_id"], login_id = "editor2", login_password = "Editor #02", m_user_authority_id = "1", m_unit_id_list = new int[0] })["error_code"]);
                // The old login id no longer lists, and the new id and password log in on the same
                // client.
                Assert.Empty(Users(client, "editor1"));
                Assert.Equal("ack", client.Login("editor2", "Editor#02")["value"]);
            }
        }

        [Fact]
        public void UserDeleteRemovesTheUser()
        {
            using (Client client = new Client(server))
            {
                client.Call("UserAdd", new { login_id = "leaver1", login_password = "Leaver#01", m_user_authority_id = "1", m_unit_id_list = new int[0] });
                var user = (System.Collections.Generic.Dictionary<string, object>)Users(client, "leaver1").Single();
                Assert.Equal("ack", client.Call("UserDelete", new { m_user_id = user["m_user_id"] })["value"]);
                Assert.Empty(Users(client, "leaver1"));
                // Logging in as the deleted user gives eID_0001, the same code as a wrong
                // password.
                Assert.Equal("eID_0001", client.Login("leaver1", "Leaver#01")["error_code"]);
            }
        }
    }
}
