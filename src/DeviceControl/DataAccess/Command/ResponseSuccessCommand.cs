/*
 * Success response with value "ack" and an untyped data payload.
 */
namespace DeviceControl.DataAccess.Command {
	class ResponseSuccessCommand : ResponseBaseCommand {
		public ResponseSuccessCommand() {
			this.value = "ack";
		}

		public object data {get; set;}
	}
}
