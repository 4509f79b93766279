/*
 * Name table of IExpObject entries with case-insensitive lookup. Each entry subscribes to its
 * object's Released event, so releasing an object removes it from the table. Create assigns
 * increasing IDs, while CreateOrReuse takes an extra reference on an existing object instead of
 * making a duplicate.
 */
using System;
using System.Collections.Generic;

namespace CU.Core.Exp
{
  internal class ExpEnvironment
  {
    public bool Contains(string name) => myDict.ContainsKey(name);

    public IExpObject Find(string name)
    {
      myDict.TryGetValue(name, out var found);
      return found;
    }

    /// <summary>
    /// Returns null if the name is already taken, ignoring case, so "X" fails when "x" exists.
    /// Because of the pre-increment, the first ID handed out is 1.
    /// </summary>
    public IExpObject Create(string name, object value = null)
    {
      if (Contains(name))
        return null;

      var result = new ExpObject(++myLastID, name, value);
      result.Released += OnExpObjectReleased;

      myDict.Add(name,result);
      return result;
    }

    public IExpObject CreateOrReuse(string name)
    {
      var found = Find(name);
      if (found != null)
      {
        found.AddRef();
        return found;
      }

      return Create(name);
    }

    public bool Add(IExpObject obj)
    {
      if (Contains(obj.Name))
        return false;

      // The environment takes its own reference on an object added from outside.
      obj.AddRef();
      obj.Released += OnExpObjectReleased;

      myDict.Add(obj.Name, obj);
      return true;
    }

    public bool Update(string name, object value)
    {
      var result = Find(name);
      if (result == null)
        return false;

      result.SetObjValue(value);
      return true;
    }

    private void OnExpObjectReleased(IExpObject obj)
    {
      // The handler unsubscribes before removing the entry by name.
      obj.Released -= OnExpObjectReleased;
      myDict.Remove(obj.Name);
    }

    private Dictionary<string, IExpObject> myDict = 
      new Dictionary<string, IExpObject>(StringComparer.InvariantCultureIgnoreCase);

    private int myLastID;
  }
}
