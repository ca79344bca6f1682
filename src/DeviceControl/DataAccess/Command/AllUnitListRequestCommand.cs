/*
 * Request carrying an object category and number, with no validation attributes.
 */
namespace DeviceControl.DataAccess.Command {
	class AllUnitListRequestCommand : CommandBase {
		public int object_category { get; set; }
		public int object_no { get; set; }
	}
}
