/*
 * Command carrying one integer, paramCommandId1, with no validation.
 */
namespace DeviceControl.DataAccess.Command {
	class ResetDataStatusCommand : CommandBase {
       	public int paramCommandId1 { get; set; }
	}
}
