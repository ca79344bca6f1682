/*
 * Drives the running server through a Client to check session handling: login answers and
 * refusals, which commands work before login, errors for unknown commands and missing fields, the
 * database file check, and role limits. Every test class in the "server" collection is given the
 * same ServerFixture, and xUnit runs a collection's tests one at a time. Added users and units
 * stay on the server for later tests.
 */
using System.IO;
using DeviceControl.DataAccess;
using Xunit;

namespace DeviceControl.Tests
{
    [Collection("server")]
    public class SessionTests
    {
        private readonly ServerFixture server;

        public SessionTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void LoginAnswersRoleAndJumpPageAndRefusesAWrongPassword()
        {
            // Passing null gives a client that has not logged in: UserList is refused with
            // eID_Internal_Auth in the next test. Login can then be sent here and its whole answer
            // checked.
            using (Client client = new Client(server, null))
            {
                var login = client.Login("Admin", "Admin12345");
                Assert.Equal("ack", login["value"]);
                Assert.Equal(Definition.ROLE.SYSTEM_MANAGE, Client.Data(login)["role"]);
                Assert.Equal(0, Client.Data(login)["init_user_password"]);
                // The jump page may be either of two values, so both are accepted.
                Assert.Contains(Client.Data(login)["jump_page"], new object[] { Definition.LOGIN.JUMP_TO_COMMUNICATION_PAGE, Definition.LOGIN.JUMP_TO_WIRED_COMM_SETTING_PAGE });

                // Only the last character differs from the right password, and the answer is nack
                // with eID_0001, the same code UserTests expects after a user is deleted.
                var wrong = client.Login("Admin", "Admin12346");
                Assert.Equal("nack", wrong["value"]);
                Assert.Equal("eID_0001", wrong["error_code"]);
            }
        }

        [Fact]
        public void CommandsBeforeLoginAreRefusedButGetLangAnswers()
        {
            using (Client client = new Client(server, null))
            {
                Assert.Equal("eID_Internal_Auth", client.Call("UserList", new { page = 0, data_num = 10 })["error_code"]);
                var lang = client.Call("GetLang");
                Assert.Equal("ack", lang["value"]);
                Assert.Contains(lang["data"], new object[] { "en", "ja" });
            }
        }

        [Fact]
        public void UnknownCommandAndBadInputAnswerErrors()
        {
            using (Client client = new Client(server))
            {
                Assert.Equal("eID_Internal", client.Call("NoSuchCommand")["error_code"]);
                // data_num is left out, and error_prop names the missing field as command.field.
                var missing = client.Call("UserList", new { page = 0 });
                Assert.Equal("eID_0002", missing["error_code"]);
                Assert.Equal("UserList.data_num", missing["error_prop"]);
            }
        }

        [Fact]
        public void DBFileCheckOpensTheProgramsDatabaseAndRefusesAMissingFile()
        {
            using (Client client = new Client(server))
            {
                // The server's own database file under the fixture root; appending ".missing"
                // gives a path that does not exist, for the nack case.
                string own = Path.Combine(server.Root, DbSQLiteConnection.DB_FILE_NAME);
                Assert.Equal("ack", client.Call("DBFileCheck", new { file_path = own })["value"]);
                Assert.Equal("nack", client.Call("DBFileCheck", new { file_path = own + ".missing" })["value"]);
            }
        }

        [Fact]
        public void ACommandTheRoleMayNotUseIsRefused()
        {
            using (Client admin = new Client(server))
            {
                // UserAdd with authority "3" needs at least one unit (UserTests gets eID_0023 with
                // none), so a unit is added first on port 7001.
                int unit = admin.AddUnit(7001);
                Assert.Equal("ack", admin.Call("UserAdd", new { login_id = "operator1", login_password = "Operat0r1", m_user_authority_id = "3", m_unit_id_list = new[] { unit } })["value"]);
            }
            using (Client user = new Client(server, "operator1", "Operat0r1"))
            {
                Assert.Equal("eID_Internal_Auth", user.Call("UserList", new { page = 0, data_num = 10 })["error_code"]);
                // MainUnitInfoList is started with "begin" and closed with "end", so this role may
                // use it while UserList stays refused.
                var list = user.Call("MainUnitInfoList", new { category = 0, page = 0, data_num = 100 }, "begin");
                Assert.Equal("ack", list["value"]);
                user.Send("end", "MainUnitInfoList");
            }
        }
    }
}
