/*
 * Bundles one ActiveRecord with its format, name, time-zone offset, field list and default field.
 */
namespace com.dallezo.jmaf.tuple {

	public interface RecordDataSource : System.IDisposable {
		ActiveRecord Record {get;}
		LiveFormatDef FormatDef {get;}
		ErgonomicName ErgonomicName {get;}
		TimeZoneOffset TimeZoneOffset {get;}
		ActiveField[] Fields {get;}
		ActiveField DefaultField {get;}
	} ;
} ;
