/*
 * Describes one record field through its names, ordinal, value and format types, conversion
 * switches and presentation flags. ActiveFieldFlag names the two limit flags tracked per field.
 */
namespace com.dallezo.jmaf.tuple {

	public interface ActiveField {
		string Name {get;}
		string AbbreviatedName {get;}
		string DisplayName {get;}
		string Description {get;}

		string ExternalName {set;get;}
		int Ordinal {get;}
		System.Type Type {get;}
		System.Type FormatType {get;}

		bool CurrencyConvertable {get;set;}
		bool UnitConvertable {get;set;}
		bool IsCompoundActiveField { get; }
		int LRTCode { get; }
		bool IsPresentable { get; }
	} ;

	public enum ActiveFieldFlag {
		MAXIMUM_REACHED,
		MINIMUM_REACHED
	} ;
} ;
