/*
 * Base of responses. Both constructors set type to "response", which operation_type maps to
 * OperationTypeMax, and value holds the result string.
 */
namespace DeviceControl.DataAccess.Command {
	class ResponseBaseCommand : CommandBase {
		public ResponseBaseCommand() {
            this.type = "response";
        }
        public ResponseBaseCommand(string value) {
            this.type = "response";
            this.value = value;
        }

        public string value { get; set; }
    }
}
