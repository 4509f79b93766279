/*
 * Holds one value of any kind a flat value can carry (scalar, string, blob or error) and replaces
 * it through a family of Set overloads. Every overload ends in LinkValue, which links the pointer
 * only when its flat type is a value kind and otherwise releases what the object held. Plain C#
 * values are freshly allocated, owned objects pass GetPtr(true), and views call AddRef before
 * linking. Reads and comparisons go through a TVarValueView built from GetView or PeekPtr.
 */
using System;

namespace CU.ShMem {
  // ==================== TVarValue ====================
  public class TVarValue : TFlatObjectT<TVarValueView> {

    /// <summary>
    /// Per-thread scratch instance for AllocPtr. The field initializer runs only on the thread that
    /// first touches the class, so on every other thread the field starts null and AllocPtr must
    /// create it.
    /// </summary>
    [ThreadStatic]
    private static TVarValue ourHelperValue = new TVarValue();

    public static implicit operator TVarValueView(TVarValue value) {
      return value.GetView();
    }

    // ===== constructors =====
    public TVarValue() {
    }
    public TVarValue(FlatPtr value) {
      Set(value);
    }
    public TVarValue(FlatHandle value) {
      Set(value);
    }
    public TVarValue(IFlatObject value) {
      Set(value);
    }

    public TVarValue(bool value) {
      Set(value);
    }
    public TVarValue(byte value) {
      Set(value);
    }
    public TVarValue(short value) {
      Set(value);
    }
    public TVarValue(int value) {
      Set(value);
    }
    public TVarValue(long value) {
      Set(value);
    }
    public TVarValue(Date value) {
      Set(value);
    }
    public TVarValue(DateTime value) {
      Set(value);
    }
    public TVarValue(double value) {
      Set(value);
    }
    public TVarValue(FlatType value) {
      Set(value);
    }
    public TVarValue(string value) {
      Set(value);
    }
    public TVarValue(TString value) {
      Set(value);
    }
    public TVarValue(TStringView value) {
      Set(value);
    }
    public TVarValue(byte[] value) {
      Set(value);
    }
    public TVarValue(TBlob value) {
      Set(value);
    }
    public TVarValue(TBlobView value) {
      Set(value);
    }
    public TVarValue(Error value) {
      Set(value);
    }
    public TVarValue(TError value) {
      Set(value);
    }
    public TVarValue(TErrorView value) {
      // TErrorView has no Set overload of its own, so it is widened to TVarValueView first and
      // then goes through Set(TVarValueView).
      Set((TVarValueView)value);
    }
    public TVarValue(TVarValueView value) {
      Set(value);
    }

    public TVarValue(object value) {
      Set(value);
    }


    /// <summary>
    /// A pointer whose flat type is not a value kind is never linked; instead the current content
    /// is released and the object ends up empty.
    /// </summary>
    public void LinkValue(FlatPtr ptr) {
      if (ptr.FlatType.IsValue) {
        Link(ptr);
        return;
      }
      Release();
    }
    public void LinkValue(FlatHandle h) {
      LinkValue(new FlatPtr(h));
    }

    public void Set(FlatPtr ptr) {
      LinkValue(ptr);
    }
    public void Set(FlatHandle h) {
      LinkValue(h);
    }
    public void Set(IFlatObject other) {
      LinkValue(other.GetPtr(true));
    }

    public void SetScalar<T>(T value) where T : unmanaged {
      LinkValue(FlatPtr.AllocScalar(value));
    }
    public void Set<T>(TScalar<T> scalar) where T : unmanaged {
      LinkValue(scalar.GetPtr(true));
    }
    public void Set<T>(TScalarView<T> scalar) where T : unmanaged {
      // A view does not own its pointer, so AddRef gives the linked pointer a reference of its
      // own; the owned-object overloads pass GetPtr(true) instead.
      LinkValue(scalar.FlatPtr.AddRef());
    }
    public void Set(bool value) {
      SetScalar(value);
    }
    public void Set(byte value) {
      SetScalar(value);
    }
    public void Set(short value) {
      SetScalar(value);
    }
    public void Set(int value) {
      SetScalar(value);
    }
    public void Set(long value) {
      SetScalar(value);
    }
    public void Set(Date value) {
      SetScalar(value);
    }
    public void Set(DateTime value) {
      SetScalar(value);
    }
    public void Set(double value) {
      SetScalar(value);
    }
    public void Set(FlatType value) {
      SetScalar(value);
    }

    public void Set(string s) {
      LinkValue(FlatPtr.AllocString(s));
    }
    public void Set(TString s) {
      LinkValue(s.GetPtr(true));
    }
    public void Set(TStringView s) {
      LinkValue(s.FlatPtr.AddRef());
    }

    public void Set(byte[] blob) {
      LinkValue(FlatPtr.AllocBlob(blob));
    }
    public void Set(TBlob blob) {
      LinkValue(blob.GetPtr(true));
    }
    public void Set(TBlobView blob) {
      LinkValue(blob.FlatPtr.AddRef());
    }

    public void Set(Error err) {
      LinkValue(FlatPtr.AllocError(err));
    }
    public void Set(TError err) {
      LinkValue(err.GetPtr(true));
    }

    public void SetError(string errText = null) {
      LinkValue(FlatPtr.AllocError(errText));
    }

    public void Set(TVarValueView value) {
      LinkValue(value.FlatPtr.AddRef());
    }

    /// <summary>
    /// Uses exact type patterns, so a boxed float, uint or char matches no branch and clears the
    /// object, the same as null does.
    /// </summary>
    public void Set(object objValue) {
      if(objValue == null) {
        Release();
        return;
      }
      if(objValue is bool boolValue) {
        Set(boolValue);
      } else
      if(objValue is byte byteValue) {
        Set(byteValue);
      } else
      if(objValue is short shortValue) {
        Set(shortValue);
      } else
      if(objValue is int intValue) {
        Set(intValue);
      } else
      if(objValue is long lngValue) {
        Set(lngValue);
      } else
      if(objValue is Date dateValue) {
        Set(dateValue);
      } else
      if(objValue is DateTime dateTimevalue) {
        Set(dateTimevalue);
      } else
      if(objValue is FlatType flatTypeValue) {
        Set(flatTypeValue);
      } else
      if( objValue is double dblValue) {
        Set(dblValue);
      } else
      if(objValue is string strValue) {
        Set(strValue);
      } else
      if(objValue is byte[] blobValue) {
        Set(blobValue);
      } else
      if(objValue is Error errValue) {
        Set(errValue);
      } else
      if(objValue is TVarValueView varValue) {
        Set(varValue);
      } else
      if(objValue is IFlatObject flatObject) {
        Set(flatObject.GetPtr(true));
      } else {
        Release();
      }
    }

    public bool IsValue(object objValue) {
      var view = new TVarValueView(PeekPtr());
      return view.IsObjValue(objValue);
    }
    public bool IsErrorText(string errorText) {
      var view = new TVarValueView(PeekPtr());
      return view.IsErrorText(errorText);
    }

    /// <summary>
    /// Returns true only when a write happened. Example: with int 5 stored, passing 5 returns
    /// false, but passing 5L fails IsValue on the kind check, replaces the value with a long and
    /// returns true.
    /// </summary>
    public bool SetIfDifferentValue(object objValue) {
      if(IsValue(objValue)) {
        return false;
      }
      Set(objValue);
      return true;
    }

    /// <summary>
    /// Runs Set(object) on this thread's helper and returns what Unlink yields, so the helper can
    /// be reused on the next call.
    /// </summary>
    public static FlatPtr AllocPtr(object objValue) {
      if (ourHelperValue == null) {
        ourHelperValue = new TVarValue();
      }
      ourHelperValue.Set(objValue);
      return ourHelperValue.Unlink();
    }

  }// class TVarValue

}
