/*
 * Base class the command types derive from. It holds the type and command strings, both required
 * by NotBlank, and the caller's LoginDto. The login info and the derived operation type carry
 * ScriptIgnore, so JavaScriptSerializer leaves them out of JSON.
 */
using System;
using System.Web.Script.Serialization;
using DeviceControl.Common.Validate;
using DeviceControl.DataAccess.Dto;
using DeviceControl.Device.Wrapper;

namespace DeviceControl.DataAccess.Command {
	class CommandBase {
		[ValidateAttribute.NotBlank("eID_0000")]
		public string type { get; set; }
		[ValidateAttribute.NotBlank("eID_0000")]
		public string command { get; set; }
		
		[ScriptIgnore]
		public LoginDto loginInfo { get; set; }

		[ScriptIgnore]
		public ePMDC_SND_OperationType operation_type {
			get{
				// The literal-first Equals is case-sensitive and null-safe: "Begin", null,
				// "response" or any other value falls through to OperationTypeMax.
				if ("begin".Equals(type)) {
					return ePMDC_SND_OperationType.ePMDC_SND_OperationTypeStart;
				} else if ("end".Equals(type)) {
					return ePMDC_SND_OperationType.ePMDC_SND_OperationTypeStop;
				} else if ("request".Equals(type)) {
					return ePMDC_SND_OperationType.ePMDC_SND_OperationTypeExec;
				} else {
					return ePMDC_SND_OperationType.ePMDC_SND_OperationTypeMax;
				}
			}
		}
	}
}
