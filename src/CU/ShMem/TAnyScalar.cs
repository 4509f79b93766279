using System;

namespace CU.ShMem{
  /// <summary>Базовый аккссессор для упакованных в FlatVar единичных значений</summary>
  public class TAnyScalar: TFlatObject{
    #region .ctor
    public TAnyScalar(){}
    #endregion .ctor

    /// <summary>
    /// Compares the pointer before and after so that OnChanged fires only when TScalar.Set moved
    /// the value to another block, not when it rewrote the same block in place.
    /// </summary>
    public bool Set<T>(T value) where T : unmanaged{
      FlatPtr oldValue = Ptr;
      bool res = TScalar<T>.Set(ref Ptr, value); // Если во флатФильде было значение - перезапишется, при необходимости релизнется старое значение.
      if(oldValue != Ptr){
        OnChanged();
      }
      return res;
    }

    /// <summary>Получить значение как значение. Может вернуть ложь, если в TFlatVar хранится тип, не совпадающий приводимый к типу value</summary>
    public bool TryGet<T>(out T value) where T : unmanaged{
      return TScalar<T>.TryGet(Ptr, out value);
    }

    /// <summary>Получить значение. Если хранишь только "простые типы" предпочтительнее использовать TryGet, т.к. при несоответствии типов прух и флаф</summary>
    public T Get<T>() where T : unmanaged{
      return TScalar<T>.Get(Ptr);
    }

    /// <summary>
    /// Dispatches on the stored type id; returns null when the stored value is not one of the
    /// listed scalar types.
    /// </summary>
    public string GetString(){
      switch(FlatType.StorageID){
        case (byte)FlatStorageID.Bool : return Get<bool>() .ToString();
        case (byte)FlatStorageID.Byte : return Get<byte>() .ToString();
        case (byte)FlatStorageID.Short: return Get<short>().ToString();
        case (byte)FlatStorageID.Int  : return Get<int>() .ToString();
        case (byte)FlatStorageID.Long : return Get<long>().ToString();
        case (byte)FlatStorageID.Date : return Get<Date>().ToString();
        case (byte)FlatStorageID.DateTime: return Get<DateTime>().ToString();
        case (byte)FlatStorageID.FlatType: return Get<FlatType>().ToString();
        case (byte)FlatStorageID.Double: return Get<double>().ToString();
      }
      return null;
    }

    /// <summary>
    /// Unlike the instance overload, a null pointer gives the text "null", and an unlisted storage
    /// type gives null.
    /// </summary>
    public static string GetString(FlatPtr ptr){
      if(ptr.IsNull) return "null";
      switch(ptr.StorageID){
        case (byte)FlatStorageID.Bool : return TScalar<bool>.GetString(ptr);
        case (byte)FlatStorageID.Byte : return TScalar<byte>.GetString(ptr);
        case (byte)FlatStorageID.Short: return TScalar<short>.GetString(ptr);
        case (byte)FlatStorageID.Int  : return TScalar<int>.GetString(ptr);
        case (byte)FlatStorageID.Long : return TScalar<long>.GetString(ptr);
        case (byte)FlatStorageID.Date : return TScalar<Date>.GetString(ptr);
        case (byte)FlatStorageID.DateTime: return TScalar<DateTime>.GetString(ptr);
        case (byte)FlatStorageID.FlatType: return TScalar<FlatType>.GetString(ptr);
        case (byte)FlatStorageID.Double: return TScalar<double>.GetString(ptr);
      }
      return null;
    }

  }//TAnyScalar
}
