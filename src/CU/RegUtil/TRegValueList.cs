/*
 * Keeps an ordered set of TRegValue entries whose names are unique regardless of case, used either
 * as a template of expected values or as a snapshot of a key. Template lists are filled by the Add
 * methods and then read from or written to a key, stopping at the first entry that fails. ReadAll
 * instead replaces the contents with every value the key holds. Overloads taking a TRegKey open
 * the key for reading or writing, dispose it, and report any exception as false or null.
 */
using CU.Logger;
using Microsoft.Win32;
using System.Collections;
using System.Collections.Generic;

namespace CU.RegUtil
{
  public class TRegValueList
      : IEnumerable<TRegValue>
  {
    List<TRegValue> myItems = new List<TRegValue>();

    public TRegValueList()
    {
    }

    public int Count => myItems.Count;

    public TRegValue this[int index] => myItems[index];

    public void Clear()
    {
      myItems.Clear();
    }

    public void ClearValues()
    {
      foreach (var i in myItems)
        i.ClearValue();
    }

    public int IndexOf(string name)
    {
      for (int i = 0; i < myItems.Count; i++)
        if (myItems[i].IsName(name))
          return i;
      return -1;
    }

    public TRegValue Find(string name)
    {
      foreach (var i in myItems)
        if (i.IsName(name))
          return i;
      return null;
    }

    public bool Contains(string name)
    {
      return (Find(name) != null);
    }

    public bool Remove(string name)
    {
      int index = IndexOf(name);
      if (index < 0)
        return false;
      myItems.RemoveAt(index);
      return true;
    }

    public TRegValue Add(string name, bool isOptional = false)
    {
      var value = new TRegValue(name, null) { IsOptional = isOptional };
      Link(value);
      return value;
    }

    public TRegString AddString(string name, bool isOptional = false)
    {
      var value = new TRegString(name) { IsOptional = isOptional };
      Link(value);
      return value;
    }

    public TRegDWord AddDWord(string name, bool isOptional = false)
    {
      var value = new TRegDWord(name) { IsOptional = isOptional };
      Link(value);
      return value;
    }

    public TRegGuid AddGuid(string name, bool isOptional = false)
    {
      var value = new TRegGuid(name) { IsOptional = isOptional };
      Link(value);
      return value;
    }

    public void AddList(params string[] names)
    {
      foreach (var name in names)
        Add(name, false);
    }

    public void Link(TRegValue value)
    {
      // An existing entry with the same name is dropped first, so a relinked name moves to the end
      // of the list.
      Remove(value.Name);
      myItems.Add(value);
    }

    public void LinkList(params TRegValue[] values)
    {
      foreach (var value in values)
        Link(value);
    }

    public bool IsOptional
    {
      // True for an empty list, since no entry is required.
      get
      {
        foreach (var i in myItems)
          if (!i.IsOptional)
            return false;
        return true;
      }
    }

    public bool ReadAll(RegistryKey key)
    {
      try
      {
        // A failure part-way through leaves only the values read so far in the list.
        Clear();
        var names = key.GetValueNames();
        foreach (var name in names)
        {
          var value = new TRegValue(name);
          // New entries are not optional, so a value whose data comes back null fails the whole
          // read.
          if (!value.Read(key))
            return false;
          myItems.Add(value);
        }
        return true;
      }
      catch
      {
        return false;
      }
    }

    public bool ReadAll(TRegKey regKey)
    {
      try
      {
        using (RegistryKey key = regKey.OpenKey(false))
          return ReadAll(key);
      }
      catch
      {
        return false;
      }
    }

    public bool Read(RegistryKey key)
    {
      try
      {
        // Each entry's ObjValue is overwritten by what the key holds; entries before a failing
        // required one keep their new values.
        foreach (var i in myItems)
          if (!i.Read(key))
            return false;
        return true;
      }
      catch
      {
        return false;
      }
    }

    public bool Read(TRegKey regKey)
    {
      try
      {
        using (RegistryKey key = regKey.OpenKey(false))
          return Read(key);
      }
      catch
      {
        return false;
      }
    }

    public bool Write(RegistryKey key)
    {
      try
      {
        foreach (var i in myItems)
          if (!i.Write(key))
            return false;
        return true;
      }
      catch
      {
        return false;
      }
    }

    public bool Write(TRegKey regKey)
    {
      try
      {
        // Opened writable, unlike the read overloads.
        using (RegistryKey key = regKey.OpenKey(true))
          return Write(key);
      }
      catch
      {
        return false;
      }
    }

    public static TRegValueList Get(RegistryKey key)
    {
      var res = new TRegValueList();
      // null signals a failed read, not an empty key; a key with no values gives an empty list.
      if (!res.ReadAll(key))
        return null;
      return res;
    }

    public static TRegValueList Get(TRegKey regKey)
    {
      try
      {
        using (RegistryKey key = regKey.OpenKey(false))
          return Get(key);
      }
      catch
      {
        return null;
      }
    }

    public void LogLines()
    {
      foreach (var i in myItems)
        Log.Write(i.ToString());
    }

    public IEnumerator<TRegValue> GetEnumerator()
    {
      return ((IEnumerable<TRegValue>)myItems).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return ((IEnumerable<TRegValue>)myItems).GetEnumerator();
    }
  }
}
