/*
 * Round-trips a sample record. It sets five of the six fields, saves the record to text with
 * StrWriter and loads that text into a fresh record, leaving FNullInt unset in both. Execute reads
 * values only for inspection and returns false in every case.
 */
namespace CU.Core {
	public class CoreRecordUnitTest {
		public static bool Execute() {
			DemoRecord demoRec = new DemoRecord();
			demoRec.FBool.Value = true;
			demoRec.FInt.Value = 22;
			demoRec.FDouble.Value = 22.33;
			demoRec.FDateTime.Value = new System.DateTime(2022, 2, 2);
			demoRec.FString.Value = "Text";
			demoRec.GetValues();
			StrWriter writer = new StrWriter();
			demoRec.Save(writer);
			string text = writer.ToString();
			DemoRecord demoRec2 = new DemoRecord();
			demoRec2.Load((StrReader)text);
			demoRec2.GetValues();
			return false;
		}

		class DemoRecord
			: CoreRecord {
			public DemoRecord() : base() {
				// Field initializers run before this constructor body, so all six named fields
				// already exist when AutoAddItems runs.
				AutoAddItems();
			}

			public readonly CoreNamedBool FBool = new CoreNamedBool("FBool");
			public readonly CoreNamedInt FInt = new CoreNamedInt("FInt");
			public readonly CoreNamedDouble FDouble = new CoreNamedDouble("FDouble");
			public readonly CoreNamedDateTime FDateTime = new CoreNamedDateTime("FDateTime");
			public readonly CoreNamedString FString = new CoreNamedString("FString");
			public readonly CoreNamedInt FNullInt = new CoreNamedInt("FNullInt");
		}
	}
}
