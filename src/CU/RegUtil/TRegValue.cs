/*
 * Wraps a single named registry value. Static helpers read, test, write and delete values on an
 * open RegistryKey and turn exceptions into false, null or default results. TRegValue instances
 * hold a name, an untyped value and an optional flag, and their Read and Write call the static
 * helpers with Name, so a null or empty Name addresses the key's default value. TRegString,
 * TRegGuid and TRegDWord add typed Value accessors that normalise what is stored.
 */
using CU.Logger;
using Microsoft.Win32;
using System;

namespace CU.RegUtil
{
  public class TRegValue
  {
    public readonly string Name;
    public object ObjValue;

    //////////////////////////////////////////////////////////////////////

    public static bool TryReadAs<T>(RegistryKey key, string name, out T value)
    {
      try
      {
        // A missing value or a failed cast, such as reading a string as int, yields default(T) and
        // false.
        var valueObj = key.GetValue(name);
        if (valueObj == null)
        {
          value = default(T);
          return false;
        }
        value = (T)valueObj;
        return true;
      }
      catch
      {
        value = default(T);
        return false;
      }
    }

    public static T ReadAs<T>(RegistryKey key, string name)
    {
      try
      {
        var valueObj = key.GetValue(name);
        if (valueObj == null)
          return default(T);
        return (T)valueObj;
      }
      catch
      {
        return default(T);
      }
    }

    public static bool TryRead(RegistryKey key, string name, out object value)
    {
      try
      {
        value = key.GetValue(name);
        return value != null;
      }
      catch
      {
        value = null;
        return false;
      }
    }

    public static object Read(RegistryKey key, string name)
    {
      try
      {
        return key.GetValue(name);
      }
      catch
      {
        return null;
      }
    }

    public static RegistryValueKind ReadKind(RegistryKey key, string name)
    {
      try
      {
        return key.GetValueKind(name);
      }
      catch
      {
        return RegistryValueKind.None;
      }
    }

    public static bool Exists(RegistryKey key, string name)
    {
      var value = Read(key, name);
      return value != null;
    }

    public static bool Delete(RegistryKey key, string name)
    {
      try
      {
        // Deleting a value that is absent counts as success.
        if (Exists(key, name))
          key.DeleteValue(name, true);
        return true;
      }
      catch (Exception ex)
      {
        Log.Write(ex);
        return false;
      }
    }

    public static bool Write(RegistryKey key, string name, object value)
    {
      // Writing null removes the value instead, so clearing ObjValue and then writing deletes it
      // from the key.
      if (value == null)
        return Delete(key, name);

      try
      {
        key.SetValue(name, value);
        return true;
      }
      catch
      {
        return false;
      }
    }

    //////////////////////////////////////////////////////////////////////

    public TRegValue(string name = null, object value = null)
    {
      Name = name;
      ObjValue = value;
    }

    public TRegValue(TRegValue other)
    {
      Name = other.Name;
      ObjValue = other.ObjValue;
      IsOptional = other.IsOptional;
    }

    public bool IsDefault
      => string.IsNullOrEmpty(Name);

    /// <summary>
    /// The comparison ignores case, matching how registry value names behave.
    /// </summary>
    public bool IsName(string name)
      => (string.Compare(Name, name, true) == 0);

    public bool IsNameStart(string nameStart)
    {
      // An empty prefix matches every name.
      if (string.IsNullOrEmpty(nameStart))
        return true;
      return Name.ToUpper().StartsWith(nameStart.ToUpper());
    }

    public bool IsNull => ObjValue == null;
    public bool NotNull => ObjValue != null;

    public object AsObject
    {
      get { return ObjValue; }
      set { ObjValue = value; }
    }

    public bool IsDWord => (ObjValue is uint || ObjValue is int);

    public uint AsDWord
    {
      get
      {
        // A DWORD read from the registry arrives as int; the cast reinterprets negative values, so
        // -1 becomes 4294967295.
        if (ObjValue is int)
          return (uint)(int)ObjValue;
        return (uint)ObjValue;
      }

      // Kept as int because RegistryKey.SetValue writes an Int32 as REG_DWORD; 4294967295 is
      // stored as -1.
      set { ObjValue = (int)value; }
    }

    public bool IsInt => ObjValue is int;

    public int AsInt
    {
      get { return (int)ObjValue; }
      set { ObjValue = value; }
    }

    public bool IsString => ObjValue is string;

    public string AsString
    {
      get { return (string)ObjValue; }
      set { ObjValue = value; }
    }

    public void ClearValue()
    {
      ObjValue = null;
    }

    public bool Exists(RegistryKey key)
      => Exists(key, Name);

    public bool Delete(RegistryKey key)
      => Delete(key, Name);

    public bool Read(RegistryKey key)
    {
      ObjValue = Read(key, Name);
      // The value read is kept even on failure; optional values succeed when absent, and required
      // ones succeed only when present.
      if (IsOptional)
        return true;
      if (NotNull)
        return true;
      return false;
    }

    public bool Write(RegistryKey key)
      => Write(key, Name, ObjValue);

    public override string ToString()
    {
      // The unnamed default value shows as @, for example @=<null>.
      string name = string.IsNullOrEmpty(Name) ? "@" : Name;
      string value = (ObjValue != null) ? ObjValue.ToString() : "<null>";
      return name + "=" + value;
    }

    public bool IsOptional { get; set; }
  }

  public class TRegString
      : TRegValue
  {
    public TRegString(string name = null, string value = null)
      : base(name, value)
    {
    }

    public string Value
    {
      get { return AsString; }
      set { AsString = value; }
    }
  }

  public class TRegGuid
      : TRegValue
  {
    public static string Encode(string s)
    {
      try
      {
        // Empty input and unparsable text both give null, which Write turns into a delete.
        if (string.IsNullOrEmpty(s))
          return null;
        var guid = new Guid(s);
        // Format B yields a lowercase, hyphenated GUID in braces, so every accepted input spelling
        // is stored the same way.
        return guid.ToString("B");
      }
      catch (Exception ex)
      {
        Log.Write(ex);
        return null;
      }
    }

    public TRegGuid(string name = null, string value = null)
      : base(name, Encode(value))
    {
    }

    public string Value
    {
      // Encoding again on read normalises a value loaded from the registry in another spelling.
      get { return Encode(AsString); }
      set { AsString = Encode(value); }
    }
  }

  public class TRegDWord
      : TRegValue
  {
    public TRegDWord(string name = null)
      : base(name)
    {
    }

    public TRegDWord(string name, uint value)
      : base(name, (int)value)
    {
    }

    public uint Value
    {
      get { return AsDWord; }
      set { AsDWord = value; }
    }
  }
}
