/*
 * Failure response with value "nack", plus error_code, error_prop and error_params, which start
 * null.
 */
using System;
using System.Collections.Generic;

namespace DeviceControl.DataAccess.Command {
	class ResponseErrorCommand : ResponseBaseCommand {
	
		public ResponseErrorCommand() {
			this.value = "nack";
		}
		
		public String error_code { get; set; }
		public String error_prop { get; set; }
		public List<String> error_params { get; set; }
	}
}
