/*
 * Login request carrying a username and password, neither of them validated here.
 */
namespace DeviceControl.DataAccess.Command {
	class LoginRequestCommand : CommandBase {
		public string username { get; set; }
		public string password { get; set; }
	}
}
