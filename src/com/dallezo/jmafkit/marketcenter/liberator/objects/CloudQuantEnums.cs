/*
 * Defines two lookup types that turn schema keys into fixed instances: a data frequency (none,
 * day, week, month) and a data type that pairs a key with a runtime Type. The loader in this
 * namespace calls DataType.FromKey on each schema field's "type" string and builds and compares
 * fields with the resulting Type. Unrecognised non-null keys fall back to a NONE instance instead
 * of throwing.
 */
using System;

namespace com.dallezo.jmafkit.marketcenter.liberator.objects
{
  public class CloudQuantEnums
  {
    /// <summary>
    /// The four static instances are the only ones fromString returns, so callers can compare
    /// results by reference.
    /// </summary>
    public class DataFrequency
    {
      public static DataFrequency NONE = new DataFrequency("none");
      public static DataFrequency DAY = new DataFrequency("day");
      public static DataFrequency WEEK = new DataFrequency("week");
      public static DataFrequency MONTH = new DataFrequency("month");


      private readonly string myKey;

      public DataFrequency(String key)
      {
        myKey = key;
      }

      public String Key
      {
        get
        {
          return myKey;
        }
      }


      /// <summary>
      /// Matching is exact and case-sensitive, so "Day" or a null key both return NONE rather than
      /// DAY.
      /// </summary>
      public static DataFrequency fromString(String key)
      {
        switch (key)
        {
          case "day":
            return DAY;
          case "week":
            return WEEK;
          case "month":
            return MONTH;
        }
        return NONE;
      }
    }

    /// <summary>
    /// Only the static instances below are handed out by FromKey.
    /// </summary>
    public class DataType
    {

      /// <summary>
      /// NONE carries a null Type, so a schema field with an unknown type key ends up with a null
      /// class type in the loader.
      /// </summary>
      private static readonly DataType NONE = new DataType("", null);

      private static readonly DataType INTEGER = new DataType("int", typeof(Int32));
      private static readonly DataType UINT32 = new DataType("uint", typeof(UInt32));
      private static readonly DataType INT64 = new DataType("int64", typeof(Int64));
      private static readonly DataType UINT64 = new DataType("uint64", typeof(UInt64));
      private static readonly DataType DOUBLE = new DataType("double", typeof(Double));
      private static readonly DataType STRING = new DataType("string", typeof(String));

      private readonly string myKey;
      private readonly Type myType;

      public DataType(string key, Type type)
      {
        myKey = key;
        myType = type;
      }

      /// <summary>
      /// Lowercases first, so "Double" gives DOUBLE, and a null key throws before the switch;
      /// "uint" and "uint64" resolve to the same entry as "int64", so their Type is Int64, and any
      /// other key gives NONE.
      /// </summary>
      public static DataType FromKey(string key)
      {
        key = key.ToLower();
        switch (key)
        {
          case "int":
            return INTEGER;
          case "uint":
            return INT64;
          case "int64":
            return INT64;
          case "uint64":
            return INT64;
          case "double":
            return DOUBLE;
          case "string":
            return STRING;
        }
        return NONE;
      }


      public string Key
      {
        get
        {
          return myKey;
        }
      }

      public Type Type
      {
        get
        {
          return myType;
        }
      }
    }
  }
}
