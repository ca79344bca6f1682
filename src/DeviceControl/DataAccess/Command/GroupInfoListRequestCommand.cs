/*
 * List request with no fields beyond the type and command it inherits from CommandBase.
 */
namespace DeviceControl.DataAccess.Command {
	class GroupInfoListRequestCommand : CommandBase {
	}
}
