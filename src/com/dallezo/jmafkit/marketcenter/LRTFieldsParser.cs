/*
 * Parses binary LRT field records from a network reader into a map from ActiveField to value,
 * using a static registry that Init builds once from a semicolon-separated definition string. Init
 * alone fills the registry, so lookups and parses made before it find no field; their payloads are
 * still read but their values are dropped. A code registered for several different plain fields is
 * moved to a duplicate list; ParseField decodes into the first entry and copies the value to the
 * rest. ParseFields reads snapshot records and fills undefined values for expected fields it did
 * not see, while InvalidateField resets every field registered for a code.
 */
using System;
using System.Collections.Generic;
using RenviRio;
using LanriLia.NetworkDataHandlers;
using com.dallezo.jmaf.tuple;
using System.Data;
using System.Linq;
using LanriLia.IOHelpers;
namespace com.dallezo.jmafkit.marketcenter
{
  public class LRTFieldsParser
  {
    private static readonly Logger logger = LoggerFactory.GetLogger(typeof(LRTFieldsParser));

    /// <summary>
    /// Maps an LRT code to its single plain field, or to the compound field grouping the subfields
    /// registered under that code. Lookups always check this map before the duplicate map.
    /// </summary>
    private static Dictionary<int, ActiveField> ourFields = new Dictionary<int, ActiveField>();
    /// <summary>
    /// Codes that Init saw for more than one distinct plain field, with the fields in registration
    /// order; index 0 is the field that parsing decodes into.
    /// </summary>
    private static Dictionary<int, List<ActiveField>> ourDuplicateLrtFields = new Dictionary<int, List<ActiveField>>();
    /// <summary>
    /// Fields whose definition flags lack the value 2; ourNonCepLrtFields keeps the subset whose
    /// flags also lack the value 1.
    /// </summary>
    private static HashSet<ActiveField> ourLrtFields = new HashSet<ActiveField>();
    private static HashSet<ActiveField> ourNonCepLrtFields = new HashSet<ActiveField>();
    /// <summary>
    /// Set at the start of Init, so a second call returns at once even if the first stopped
    /// partway; nothing shown resets it.
    /// </summary>
    private static bool ourInitialized = false;

    /// <summary>
    /// Format codes read as the byte after each record's 16-bit LRT id; each selects how many
    /// payload bytes ParseField reads and how it decodes them.
    /// </summary>
    public const byte LRT_FMT_BYTE = (byte)1;
    public const byte LRT_FMT_CSTRING = (byte)2;
    public const byte LRT_FMT_WORD = (byte)4;
    public const byte LRT_FMT_DWORD = (byte)5;
    public const byte LRT_FMT_LONG = (byte)6;
    public const byte LRT_FMT_DOUBLE = (byte)7;
    public const byte LRT_FMT_TIME = (byte)9;
    public const byte LRT_FMT_UI64 = (byte)13;
    public const byte LRT_FMT_CIDFIELDDATA = 68;
    public const byte LRT_FMT_CIDPRICEFIELDDATA = 69;

    /// <summary>
    /// Returns the registry's own set, not a copy, so changes made by callers change it too.
    /// </summary>
    public static HashSet<ActiveField> GetSupportedLrtFields()
    {
      return ourLrtFields;
    }

    public static HashSet<ActiveField> GetSupportedNonCepLrtFields()
    {
      return ourNonCepLrtFields;
    }

    /// <summary>
    /// Only codes in ourFields are listed, so codes that moved to the duplicate map are left out,
    /// while compound codes are included.
    /// </summary>
    public static List<int> GetSupportedLrts()
    {
      return ourFields.Keys.ToList();
    }

    /// <summary>
    /// Resolves the plain map first, then the first duplicate entry. For a compound field it
    /// returns the price subfield, which is null if Init registered none.
    /// </summary>
    public static ActiveField GetField(int lrtID)
    {
      ActiveField field = ourFields.ContainsKey(lrtID) ? ourFields[lrtID] : null;
      if (field == null && ourDuplicateLrtFields.ContainsKey(lrtID))
      {
        List<ActiveField> duplicateFields = ourDuplicateLrtFields.ContainsKey(lrtID) ? ourDuplicateLrtFields[lrtID] : null;
        field = duplicateFields.Count > 0 ? duplicateFields[0] : null;
      }
      if (field != null && field.IsCompoundActiveField)
      {
        return ((LRTCompoundActiveField)field).GetSubfield(LRTCompoundActiveField.FieldType.M_PRICE);
      }
      return field;
    }

    /// <summary>
    /// Flattens the plain entry and every duplicate for the code into leaf fields; an unknown code
    /// gives an empty list.
    /// </summary>
    public static List<ActiveField> GetAllFields(int lrtID)
    {
      List<ActiveField> fields = new List<ActiveField>(GetAllSubFieldsForField(ourFields.ContainsKey(lrtID) ? ourFields[lrtID] : null));
      List<ActiveField> duplicateFields = ourDuplicateLrtFields.ContainsKey(lrtID) ? ourDuplicateLrtFields[lrtID] : null;
      if (duplicateFields != null)
      {
        foreach (ActiveField duplicateField in duplicateFields)
        {
          fields.AddRange(GetAllSubFieldsForField(duplicateField));
        }
      }

      return fields;
    }

    /// <summary>
    /// A compound field yields its registered subfields in enum value order, skipping types it
    /// lacks; a plain field yields itself, and null yields an empty list.
    /// </summary>
    private static List<ActiveField> GetAllSubFieldsForField(ActiveField field)
    {
      List<ActiveField> ret = new List<ActiveField>();
      if (field != null)
      {
        if (field.IsCompoundActiveField)
        {
          LRTCompoundActiveField compoundActiveField = (LRTCompoundActiveField)field;
          foreach (LRTCompoundActiveField.FieldType fieldType in Enum.GetValues(typeof(LRTCompoundActiveField.FieldType)))
          {
            ActiveField subField = compoundActiveField.GetSubfield(fieldType);
            if (subField != null)
            {
              ret.Add(subField);
            }
          }
        }
        else
        {
          ret.Add(field);
        }
      }
      return ret;
    }

    /// <summary>
    /// Parses one record in the update layout for compound fields and records no processed fields.
    /// </summary>
    public static void ParseField(NetworkBinaryReader rd, Dictionary<ActiveField, object> values)
    {
      ParseField(rd, values, null, false);
    }

    /// <summary>
    /// A null field means the code or subfield is unknown; the caller has already read the value
    /// from the stream, so later reads stay aligned while the value is dropped.
    /// </summary>
    private static void PutFieldValue(Dictionary<ActiveField, object> values, ActiveField field, object value)
    {
      if (field != null)
      {
        values[field] = value;
      }
    }

    /// <summary>
    /// Record layout: a 16-bit LRT id, a format byte, then a payload shaped by the format. A format
    /// not listed below reads no payload. Any exception is logged and swallowed, leaving values
    /// already stored and the reader wherever the failure occurred.
    /// </summary>
    public static void ParseField(NetworkBinaryReader sin, Dictionary<ActiveField, object> values, HashSet<ActiveField> processedFields, bool isSnapshot)
    {
      try
      {
        short lrtID = sin.ReadInt16();

        IList<ActiveField> duplicateFields = null;

        ActiveField field = ourFields.ContainsKey(lrtID) ? ourFields[lrtID] : null;
        if (field == null)
        {
          duplicateFields = ourDuplicateLrtFields.ContainsKey(lrtID) ? ourDuplicateLrtFields[lrtID] : null;
          if (duplicateFields != null)
          {
            // Only the first duplicate receives the decoded value; the block after the switch
            // copies it to the others.
            field = duplicateFields[0];
          }
        }
        byte format = sin.ReadByte();
        switch (format)
        {
          case LRT_FMT_BYTE:
            PutFieldValue(values, field, sin.ReadByte());
            break;
          case LRT_FMT_CSTRING:
            // A string-encoded value for a DateTime field is turned into a time by ConvertTime
            // instead of being stored as text.
            if (field != null && (field.Type == typeof(DateTime)))
            {
              PutFieldValue(values, field, IOHelpers.ConvertTime(IOHelpers.readByteEncodedPascalString(sin)));
            }
            else
            {
              PutFieldValue(values, field, IOHelpers.readByteEncodedPascalString(sin));
            }
            break;
          case LRT_FMT_WORD:
            PutFieldValue(values, field, sin.ReadUInt16());
            break;
          case LRT_FMT_DWORD:
          // These three formats each read a signed 32-bit value. For a DateTime field, TIME goes
          // through ConvertTime and DWORD or LONG through ConvertDate; for example, format 5 on a
          // DateTime field yields ConvertDate of the int.
          case LRT_FMT_LONG:
          case LRT_FMT_TIME:
            if (field != null && (field.Type == typeof(DateTime)))
            {
              if (format == LRT_FMT_TIME)
              {
                PutFieldValue(values, field, IOHelpers.ConvertTime(sin.ReadInt32()));
              }
              else
              {
                PutFieldValue(values, field, IOHelpers.ConvertDate(sin.ReadInt32()));
              }
            }
            else
            {
              PutFieldValue(values, field, sin.ReadInt32());
            }
            break;
          // The unsigned 64-bit format is read as a signed Int64.
          case LRT_FMT_UI64:
            if (field != null && (field.Type == typeof(DateTime)))
            {
              PutFieldValue(values, field, IOHelpers.ConvertDate(sin.ReadInt64()));
            }
            else
            {
              PutFieldValue(values, field, sin.ReadInt64());
            }
            break;
          case LRT_FMT_DOUBLE:
            if (field != null && field.Type == typeof(DateTime))
            {
              // For a DateTime field the double is truncated toward zero to a long before
              // ConvertDate.
              PutFieldValue(values, field, IOHelpers.ConvertDate((long)sin.ReadDouble()));
            }
            else
            {
              PutFieldValue(values, field, sin.ReadDouble());
            }
            break;
          case LRT_FMT_CIDFIELDDATA:
          case LRT_FMT_CIDPRICEFIELDDATA:
            // A null field casts to null, and each subfield value is then read and dropped. A
            // plain field registered under a compound format makes the cast throw before any
            // payload is read, and the catch below logs it.
            LRTCompoundActiveField compoundActiveField = (LRTCompoundActiveField)field;
            // Snapshot layout is fixed: int32 sequence, double price, int32 time, uint16 line id,
            // six single bytes, and only for CIDFIELDDATA a double size and a byte-length string
            // exchange.
            if (isSnapshot)
            {
              PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_SEQUENCE) : null, sin.ReadInt32());
              PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_PRICE) : null, sin.ReadDouble());
              PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_TIME) : null, IOHelpers.ConvertTime(sin.ReadInt32()));
              PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_LINE_ID) : null, sin.ReadUInt16());
              PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_SERIES) : null, sin.ReadByte());
              PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_FLAGS) : null, sin.ReadByte());
              PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_1) : null, sin.ReadByte());
              PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_2) : null, sin.ReadByte());
              PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_3) : null, sin.ReadByte());
              PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_4) : null, sin.ReadByte());
              if (format == LRT_FMT_CIDFIELDDATA)
              {
                PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_SIZE) : null, sin.ReadDouble());
                PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_EXCHANGE) : null, IOHelpers.readByteEncodedPascalString(sin));
              }
            }
            else
            {
              // Update layout: a count byte, then that many tag bytes, each followed by the
              // payload of one subfield. Tags 0 to 11 are handled, and any other tag reads no
              // payload.
              byte numberOfFields = sin.ReadByte();
              for (int i = 0; i < numberOfFields; ++i)
              {
                byte ctype = sin.ReadByte();
                switch (ctype)
                {
                  case 0:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_SEQUENCE) : null, sin.ReadInt32());
                    break;
                  case 1:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_PRICE) : null, sin.ReadDouble());
                    break;
                  case 2:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_TIME) : null, IOHelpers.ConvertTime(sin.ReadInt32()));
                    break;
                  case 3:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_LINE_ID) : null, sin.ReadUInt16());
                    break;
                  case 4:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_SERIES) : null, sin.ReadByte());
                    break;
                  case 5:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_FLAGS) : null, sin.ReadByte());
                    break;
                  case 6:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_1) : null, sin.ReadByte());
                    break;
                  case 7:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_2) : null, sin.ReadByte());
                    break;
                  case 8:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_3) : null, sin.ReadByte());
                    break;
                  case 9:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_4) : null, sin.ReadByte());
                    break;
                  case 10:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_SIZE) : null, sin.ReadDouble());
                    break;
                  case 11:
                    PutFieldValue(values, compoundActiveField != null ? compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_EXCHANGE) : null, IOHelpers.readByteEncodedPascalString(sin));
                    break;
                }
              }
            }
            break;
        }
        // A non-duplicate code marks its field, or the compound's subfields, as processed. For a
        // duplicate code the decoded value is copied to every other entry and all entries are
        // marked processed.
        if (duplicateFields == null)
        {
          AddFieldToProcessedFields(field, processedFields);
        }
        else
        {
          if (field != null)
          {
            foreach (ActiveField duplicateField in duplicateFields)
            {
              if (duplicateField != field)
              {
                CopyFieldValue(values, field, duplicateField);
                if (duplicateField.IsCompoundActiveField && field.IsCompoundActiveField)
                {
                  foreach (LRTCompoundActiveField.FieldType fieldType in Enum.GetValues(typeof(LRTCompoundActiveField.FieldType)))
                  {
                    CopyFieldValue(values, ((LRTCompoundActiveField)field).GetSubfield(fieldType), ((LRTCompoundActiveField)duplicateField).GetSubfield(fieldType));
                  }
                }
              }
              AddFieldToProcessedFields(duplicateField, processedFields);
            }
          }
        }
      }
      catch (Exception ex)
      {
        logger.error("Error parsing LRT field", ex);
      }
    }

    /// <summary>
    /// Copies only when the source has a value in this map; otherwise the target keeps whatever it
    /// held.
    /// </summary>
    private static void CopyFieldValue(Dictionary<ActiveField, object> values, ActiveField fromField, ActiveField toField)
    {
      if (values.ContainsKey(fromField))
      {
        values[toField] = values[fromField];
      }
    }

    /// <summary>
    /// A compound field adds its subfields rather than itself, because parsing stores values under
    /// subfields. A null set or field adds nothing.
    /// </summary>
    private static void AddFieldToProcessedFields(ActiveField field, HashSet<ActiveField> processedFields)
    {
      if (processedFields != null && field != null)
      {
        if (field.IsCompoundActiveField)
        {
					processedFields.UnionWith(((LRTCompoundActiveField)field).GetSubFields());
        }
        else
        {
          processedFields.Add(field);
        }
      }
    }

    public static void ParseFields(NetworkBinaryReader sin, int numberOfFields, Dictionary<ActiveField, object> values)
    {
      ParseFields(sin, numberOfFields, values, null);
    }

    /// <summary>
    /// Every record is parsed in snapshot layout. For example, if expectedFields is {A, B, C} and
    /// the stream held only A and B, C is set to its undefined value, overwriting any earlier
    /// value.
    /// </summary>
    public static void ParseFields(NetworkBinaryReader sin, int numberOfFields, Dictionary<ActiveField, object> values, HashSet<ActiveField> expectedFields)
    {
      HashSet<ActiveField> processedFields = new HashSet<ActiveField>();
      for (int i = 0; i < numberOfFields; ++i)
      {
        ParseField(sin, values, processedFields, true);
      }
      //if expectedFields is not null - some fields could be missing in snapshot - need to fill it with undefined values
      if (expectedFields != null)
      {
        foreach (ActiveField field in expectedFields)
        {
          if (!processedFields.Contains(field))
          {
            values[field] = StandardActiveFields.GetUndefinedValueFor(field);
          }
        }
      }
    }

    /// <summary>
    /// Reads only the 16-bit id. Id 0 returns without changing values; otherwise the plain entry
    /// and every duplicate for the code are reset. Exceptions are logged and swallowed.
    /// </summary>
    public static void InvalidateField(NetworkBinaryReader sin, Dictionary<ActiveField, object> values)
    {
      try
      {
        short lrtID = sin.ReadInt16();

        if (lrtID == 0)
        {
          return;
        }

        InvalidateFieldAndSubFields(ourFields.ContainsKey(lrtID) ? ourFields[lrtID] : null, values);
        IList<ActiveField> duplicateFields = ourDuplicateLrtFields.ContainsKey(lrtID) ? ourDuplicateLrtFields[lrtID] : null;
        if (duplicateFields != null)
        {
          foreach (ActiveField duplicateField in duplicateFields)
          {
            InvalidateFieldAndSubFields(duplicateField, values);
          }
        }
      }
      catch (Exception ex)
      {
        logger.error("Error invalidating LRT field", ex);
      }
    }

    /// <summary>
    /// Compound subfields go through FillInvalidValueFor, which skips a null undefined value, while
    /// a plain field is written even when its undefined value is null.
    /// </summary>
    private static void InvalidateFieldAndSubFields(ActiveField field, Dictionary<ActiveField, object> values)
    {
      if (field != null)
      {
        if (field.IsCompoundActiveField)
        {
          LRTCompoundActiveField compoundActiveField = (LRTCompoundActiveField)field;
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_SEQUENCE), values);
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_PRICE), values);
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_TIME), values);
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_LINE_ID), values);
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_SERIES), values);
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_FLAGS), values);
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_1), values);
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_2), values);
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_3), values);
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_QUALIFIER_4), values);
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_SIZE), values);
          FillInvalidValueFor(compoundActiveField.GetSubfield(LRTCompoundActiveField.FieldType.M_EXCHANGE), values);
        }
        else
        {
          values[field] = StandardActiveFields.GetUndefinedValueFor(field);
        }
      }
    }

    private static void FillInvalidValueFor(ActiveField childField, Dictionary<ActiveField, object> values)
    {
      if (childField != null)
      {
        object val = StandardActiveFields.GetUndefinedValueFor(childField);
        if (val != null)
        {
          values[childField] = val;
        }
      }
    }

    /// <summary>
    /// Returns defval for null, blank or non-numeric text; for example "12" gives 12 and "x" gives
    /// defval.
    /// </summary>
    private static int ParseIntWithDefaultValue(string s, int defval = int.MinValue)
    {
      int num = defval;
      if (string.IsNullOrWhiteSpace(s))
      {
        return defval;
      }
      if (int.TryParse(s, out num))
      {
        return num;
      }
      return defval;
    }

    /// <summary>
    /// Matches case-insensitively and returns a name Type.GetType can resolve; unmatched input,
    /// such as "System.String", is returned unchanged.
    /// </summary>
    public static string ConvertJavaTypeToNetType(string type)
    {
      switch (type.ToLowerInvariant())
      {
        case "java.lang.string": return "System.String";
        case "java.lang.double": return "System.Double";
        case "integer.class": return "System.Int32";
        case "java.lang.integer": return "System.Int32";
        case "com.dallezo.jmaf.util.datetime": return "System.DateTime";
        case "_": return "_";
        default: return type;
      }

    }

    /// <summary>
    /// Each ';'-separated entry is ','-split into name, long name, scripter ID ('*' becomes ','),
    /// ID, type, LRT code and flags. An entry with fewer than seven parts throws before the try
    /// block, ending Init with the registry partly filled and ourInitialized already true.
    /// </summary>
    public static void Init(String fieldDefString)
    {
      if (ourInitialized)
      {
        return;
      }
      ourInitialized = true;

      logger.debug("LRTFieldsParser: Extract fields. ");
      HashSet<ActiveField> fields = new HashSet<ActiveField>();
      foreach (String l in fieldDefString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
      {
        string line = l.Trim();
        if (string.IsNullOrWhiteSpace(line))
        {
          continue;
        }
        string[] ln = line.Split(new char[] { ',' });
        string name = ln[0];
        string longName = ln[1];
        string scripterID = ln[2];
        scripterID = scripterID.Replace('*', ',');
        int ID = ParseIntWithDefaultValue(ln[3], int.MinValue);
        // A blank type column defaults to System.String before conversion.
        string dataType = ConvertJavaTypeToNetType(String.IsNullOrWhiteSpace(ln[4]) ? "System.String" : ln[4]);
        int LRTCode = ParseIntWithDefaultValue(ln[5], int.MinValue);
        int flags = ParseIntWithDefaultValue(ln[6], 0);

        try
        {
          // The flags choose a compound subfield type; M_UNKNOWN means the entry is a plain field.
          LRTCompoundActiveField.FieldType subFieldType = LRTCompoundActiveField.GetLRTSubFieldType(flags);

          // An already known field is reused as is, so its ID, type and LRT code are not taken
          // from this line; only new fields get the line's values. An unresolvable type name
          // leaves the new field's Type null.
          ActiveField field = StandardActiveFields.GetActiveFieldForName(name);
          if (field == null)
          {
            field = new StandardActiveField(ID, name, longName, scripterID, Type.GetType(dataType));
            ((StandardActiveField)field).LRTCode = LRTCode;
          }
          if (subFieldType != LRTCompoundActiveField.FieldType.M_UNKNOWN)
          {
            // If a plain field already holds this code, the cast throws and the catch logs the
            // entry as not added.
            LRTCompoundActiveField compoundActiveField = ourFields.ContainsKey(LRTCode) ? (LRTCompoundActiveField)ourFields[LRTCode] : null;
            if (compoundActiveField == null)
            {
              compoundActiveField = new LRTCompoundActiveField(LRTCode, field.Name);
              ourFields[LRTCode] = compoundActiveField;
            }
            compoundActiveField.Add(subFieldType, field);
          }
          else
          {
            // Example for code 7: field A stores ourFields[7] = A; a different field B moves 7 to
            // the duplicate map as [A, B]; a third field C appends, giving [A, B, C]. Repeating A
            // while it is the single entry changes nothing.
            if (ourFields.ContainsKey(LRTCode))
            {
              ActiveField oldField = ourFields[LRTCode];
              if (oldField != field)
              {
                ourFields.Remove(LRTCode);
                List<ActiveField> duplicateFields = new List<ActiveField>();
                ourDuplicateLrtFields[LRTCode] = duplicateFields;
                duplicateFields.Add(oldField);
                duplicateFields.Add(field);
              }
            }
            else
            {
              if (ourDuplicateLrtFields.ContainsKey(LRTCode))
              {
                ourDuplicateLrtFields[LRTCode].Add(field);
              }
              else
              {
                ourFields[LRTCode] = field;
              }
            }
          }
          // Flag value 2 leaves the field out of both supported sets and the published array;
          // value 1 leaves it out of the non-CEP set only. For example, flags 0 adds it to both
          // sets, 1 to ourLrtFields only, and 3 to neither. The same flags also chose the subfield
          // type above.
          if ((flags & 2) != 2)
          {
            fields.Add(field);
            ourLrtFields.Add(field);
            if ((flags & 1) != 1)
            {
              ourNonCepLrtFields.Add(field);
            }
          }
        }
        catch (Exception)
        {
          logger.info("LRTFieldsParser: Field could not be added -> " + name);
        }
      }
      if (logger.DebugEnabled)
      {
        string fieldString = string.Join(", ", fields.Select(x => x.Name).ToArray());
        logger.debug(fieldString);
      }

      // Publishes the included fields to StandardActiveFields after the loop; a failed entry only
      // omits that field.
      StandardActiveFields.LRTFields = fields.ToArray();
    }
    /// <summary>
    /// Builds a new map on each call from ourFields only, so duplicate codes are absent. Subfields
    /// are labelled with their code and type, for example "LRT #12 (M_PRICE)", and a field reached
    /// under several codes keeps the label from the last code enumerated.
    /// </summary>
    public static Dictionary<ActiveField, string> FieldToLRTMap
    {
      get
      {
        Dictionary<ActiveField, string> lrtMap = new Dictionary<ActiveField, string>();
        foreach (int lrtKey in ourFields.Keys)
        {
          ActiveField field = ourFields.ContainsKey(lrtKey) ? ourFields[lrtKey] : null;
          if (field is LRTCompoundActiveField)
          {
            LRTCompoundActiveField compoundActiveField = (LRTCompoundActiveField)field;
            foreach (LRTCompoundActiveField.FieldType fieldType in Enum.GetValues(typeof(LRTCompoundActiveField.FieldType)))
            {
              ActiveField subField = compoundActiveField.GetSubfield(fieldType);
              if (subField != null)
              {
                lrtMap[subField] = "LRT #" + lrtKey + " (" + fieldType.ToString() + ")";
              }
            }
          }
          else
          {
            lrtMap[field] = "LRT #" + lrtKey;
          }
        }
        return lrtMap;
      }
    }
  }
}
