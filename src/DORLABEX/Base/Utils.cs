namespace DORLABEX.Base
{
   using System;
   using CU;


   ////////////////////////////////////////////
   //
   ///  Classes for named and encoded TStrEnum
   //
   /// Note of Architecture
   /// * TStrEnum classes are located at BaseDefintions, but defined OUTSIDE of DropoutLib.Interfaces namespace
   ///   just to allow other projects which includes only BaseDefinitions (e.g. Excel, Sierra plugins) to have access to
   ///   full set of acceptable formats of enum names.
   /// * They are included in DropoutLib.Interfaces namespace via 'importing' them to the IntefaceUtils.cs
   ///   so that DropoutLib projects include only DropoutLib.Interfaces namespaces without worrying about
   ///   where do we actually put the class definitions.
   ///////////////////////////////////////////

   /// <summary> Performs "named" encoding and decoding of enum values </summary> 
   /// From Named_Enums.h in Excel Addin project: 
   /// \note
   /// "Named" EnumValue is parsed a sigle string in the format: |<EnumName> = <EnumValue>|, where SPACES INSIDE <EnumValue> ARE IGNORED
   ///    Examples: 
   ///    "Order Type= Buy AT The MARKET" or "Order Type=Buy AT The MARKET" -> EnumValue_Order_Type::Buy_At_The_Market
   public class TStrNamedEnum<TEnum> : IStrEnum<TEnum>
   {
      string myName;
      TStrEnumValue<TEnum> myMap = new TStrEnumValue<TEnum>();
      public TStrNamedEnum(string name) { myName = name; }
      public void Add(TEnum value, string s) { myMap.Add(value, s); }
      /// <summary>
      /// CanParse only checks that the text begins with the name, ignoring case; it does not check
      /// for the '=' that TryParse requires, so a true result does not guarantee a successful
      /// parse.
      /// </summary>
      public bool CanParse(string s) { return s != null && myName != null && s.StartsWith(myName, StringComparison.InvariantCultureIgnoreCase); }
      public bool TryParse(string s, out TEnum value) { return TryRead(new StrReader(s), out value); }
      public TEnum Parse(string s, TEnum notFound = default(TEnum)) { if (!TryParse(s, out var value)) return notFound; return value; }
      /// <summary>
      /// A null name or an unmapped value is written as "?", so the output never contains the text
      /// "null".
      /// </summary>
      public string ToString(TEnum value, string notFound = null) { return (myName ?? "?") + "=" + (myMap.ToString(value, notFound) ?? "?"); }

      /// <summary>
      /// The reader position is restored when the transaction is disposed without a commit, so
      /// CanRead only peeks.
      /// </summary>
      public bool CanRead(StrReader rd) { using (rd.Begin()) return skipNamedValueName(rd); }
      // uses extractNamedValueStr
      public bool TryRead(StrReader rd, out TEnum value)
      {
         StrView enumStr = extractNamedValueStr(rd);
         if (enumStr.IsNull)
         { value = default; return false; }
         // Once the name and '=' are matched, the call reports success whatever the value text is;
         // an unknown value yields whatever the map's Parse returns, not the caller's notFound.
         value = myMap.Parse(enumStr.ToString()); return true;
      }
      public TEnum Read(StrReader rd, TEnum notFound = default(TEnum)) { if (!TryRead(rd, out var value)) return notFound; return value; }
      public void Write(StrWriter wr, TEnum value) { wr.Write(ToString(value)); }

      public string Name { get { return myName; } }
      public TStrEnumValue<TEnum> ValueMap { get { return myMap; } }

      bool skipNamedValueName(StrReader rd)
      {
         // The name is matched ignoring case, and blanks are skipped only between the name and
         // '='.
         if (!rd.Skip(myName, true)) return false;
         rd.Blanks.Skip();
         return rd.Skip('=');
      }
      // Takes svFromNamedEnumStr value as an input, in form |<EnumName>=<EnumValue>|,
      // which contains:
      //    Not case sensitive <EnumName> string
      //    followed by an equal sign '='
      //    followed by <EnumValue>
      // Returns <EnumValue>; if failed, invalid TStrView is returned.
      StrView extractNamedValueStr(StrReader rd)
      {
         using (var tr = rd.Begin())
         {
            // Returning before Commit leaves the reader where it started, so a failed read
            // consumes nothing.
            if (!skipNamedValueName(rd)) return StrView.Null;
            tr.Commit();
            // Everything after '=' is taken as the value, so the named form must be the last thing
            // in the reader.
            return rd.ReadToEnd().Trim();
         }
      }
   }

   /// <summary> Performs "encoded" conversion of enum values to from text string </summary> 
   /// \note
   /// "Encoded" EnumValue is parsed a sigle string in the format: |[<EnumName>:<EnumValue>]|
   public class TStrEncodedEnum<TEnum> : IStrEnum<TEnum>
   {
      string myEncodedName;
      TStrEnumValue<TEnum> myMap = new TStrEnumValue<TEnum>();
      public TStrEncodedEnum(string encodedName) { myEncodedName = encodedName; }
      public void Add(TEnum value, string s) { myMap.Add(value, s); }
      /// <summary>
      /// Unlike the named form, this check needs '[', the name and ':' to be present.
      /// </summary>
      public bool CanParse(string s) { return s != null && skipEncodedName(new StrReader(s)); }
      public bool TryParse(string s, out TEnum value) { return TryRead(new StrReader(s), out value); }
      public TEnum Parse(string s, TEnum notFound = default(TEnum)) { return Read(new StrReader(s), notFound); }
      /// <summary>
      /// For example, encoded name "E" and value text "Buy" give "[E:Buy]".
      /// </summary>
      public string ToString(TEnum value, string notFound = null) { return "[" + (myEncodedName ?? "?") + ":" + (myMap.ToString(value, notFound) ?? "?") + "]"; }

      public bool CanRead(StrReader rd) { using (rd.Begin()) return skipEncodedName(rd); }
      // uses extractEncodedValueStr
      public bool TryRead(StrReader rd, out TEnum value)
      {
         StrView enumStr = extractEncodedValueStr(rd);
         if (enumStr.IsNull)
         { value = default; return false; }
         value = myMap.Parse(enumStr.ToString()); return true;
      }
      public TEnum Read(StrReader rd, TEnum notFound = default(TEnum)) { if (!TryRead(rd, out var value)) return notFound; return value; }
      public void Write(StrWriter wr, TEnum value) { wr.Write(ToString(value)); }

      public string Name { get { return myEncodedName; } }
      public TStrEnumValue<TEnum> ValueMap { get { return myMap; } }

      bool skipEncodedName(StrReader rd)
      {
         // A blank encoded name never matches, so such an instance can write text but can never
         // read it back.
         if (String.IsNullOrWhiteSpace(myEncodedName)) return false;
         if (!rd.Skip('[')) return false;
         // Passing true here makes the name match the same way as in the named form, whatever the
         // comment below says.
         if (!rd.Skip(myEncodedName, true)) return false;
         return rd.Skip(':');
      }
      // Takes svEncodedEnumStr value as an input, in form |[<EnumName>:<EnumValue>]|,
      // where EnumName is case sensitive!!
      // Returns <EnumValue>; if failed, invalid TStrView is returned.
      StrView extractEncodedValueStr(StrReader rd)
      {
         using (var tr = rd.Begin())
         {
            if (!skipEncodedName(rd)) return StrView.Null;

            // The value runs up to ']'; a missing ']' gives a null view and the read fails without
            // moving the reader.
            StrView inside = rd.ReadTo(']').Trim();
            if (inside.IsNull) return StrView.Null;

            tr.Commit();
            // Commit comes only after the closing bracket is found, so a partial match rolls back.
            return inside.Trim();
         }
      }
   }

   /// <summary> Performs both "named" and  "encoded" conversion of enum values to from text string </summary> 
   /// \details
   /// While the "encoded" option of reading has SPACES before and after the tokens are IGNORED,
   ///  SPACES INSIDE <EnumValue> ARE IGNORED as well. The "named" value reading has the CAPTION and EQ is case insensitive. 
   /// \note
   /// In the Excel interface, this case takes the priority: the "named" is written automatically, when the "encoded" option is being read
   public class TStrEnum<T>
   {
      TStrNamedEnum<T> myNamedValueMap;
      TStrEncodedEnum<T> myEncodedValueMap;


      /// <summary>
      /// The same value map is used for both forms; the names only set the prefix that selects a
      /// form.
      /// </summary>
      public TStrEnum(string name, string encodedName)
      {
         myNamedValueMap = new TStrNamedEnum<T>(name); //"Event_Type"
         myEncodedValueMap = new TStrEncodedEnum<T>(encodedName); //"E"
      }

      // Sets the Map for the Value and Exposed String (note that exposed strings can be parsed as well)
      protected void Add(T value, string sNamed, string sEncoded = null)
      {
         myNamedValueMap.Add(value, sNamed);
         // With no encoded string given, the encoded form reuses the named string for the value.
         myEncodedValueMap.Add(value, sEncoded ?? sNamed);
      }

      public TStrNamedEnum<T> Named { get { return myNamedValueMap; } }
      public TStrEncodedEnum<T> Encoded { get { return myEncodedValueMap; } }

      public TStrEnumValue<T> NamedValues => Named.ValueMap;
      public TStrEnumValue<T> EncodedValues => Encoded.ValueMap;
   }
}
