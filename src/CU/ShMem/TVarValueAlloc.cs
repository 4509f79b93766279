/*
 * Allocates a shared value from a value of any type by picking one allocation routine for each
 * closed TValue, based on the type alone. Invoke calls that routine. The routine converts the
 * value with FlatCast.Managed and passes it to FlatPtr.AllocScalar or AllocString. TVar.SetValue
 * feeds the result to Set.
 */
using System;

namespace CU.ShMem{
  public class TVarValueAlloc<TValue>{
    #region STATIC
    private delegate FlatPtr DAllocValue (TValue value);
    /// <summary>
    /// This runs once, in the static initializer of each closed type, so the type tests in
    /// getDAlloc are not repeated on every call.
    /// </summary>
    private static DAllocValue ourDAlloc = getDAlloc();

    /// <summary>
    /// Types with no routine, such as float, give FlatPtr.Null instead of throwing, because
    /// getDAlloc matches nothing for them.
    /// </summary>
    public static FlatPtr Invoke(TValue value) => (ourDAlloc == null)? FlatPtr.Null: ourDAlloc(value);

    /// <summary>
    /// TValue has no constraint, so the value goes through FlatCast.Managed. Each routine is chosen
    /// only when TDst equals TValue.
    /// </summary>
    static TDst castTo<TDst>(TValue value) => FlatCast.Managed<TDst, TValue>(value);
    static FlatPtr allocBool    (TValue value) => FlatPtr.AllocScalar(castTo<bool>    (value));
    static FlatPtr allocByte    (TValue value) => FlatPtr.AllocScalar(castTo<byte>    (value));
    static FlatPtr allocShort   (TValue value) => FlatPtr.AllocScalar(castTo<short>   (value));
    static FlatPtr allocInt     (TValue value) => FlatPtr.AllocScalar(castTo<int>     (value));
    static FlatPtr allocLong    (TValue value) => FlatPtr.AllocScalar(castTo<long>    (value));
    static FlatPtr allocDate    (TValue value) => FlatPtr.AllocScalar(castTo<Date>    (value));
    static FlatPtr allocDateTime(TValue value) => FlatPtr.AllocScalar(castTo<DateTime>(value));
    static FlatPtr allocDouble  (TValue value) => FlatPtr.AllocScalar(castTo<double>  (value));
    static FlatPtr allocFlatType(TValue value) => FlatPtr.AllocScalar(castTo<FlatType>(value));
    static FlatPtr allocString  (TValue value) => FlatPtr.AllocString(castTo<string>  (value));
    static FlatPtr allocStringView(TValue value)=> FlatPtr.AllocString(castTo<TStringView> (value));

    /// <summary>
    /// The types must match exactly, so a nullable type such as int? does not match int.
    /// </summary>
    static bool isType<T>() => typeof(TValue)==typeof(T);
    static DAllocValue getDAlloc(){
      if(isType<bool>())     return allocBool;
      if(isType<byte>())     return allocByte;
      if(isType<short>())    return allocShort;
      if(isType<int>())      return allocInt;
      if(isType<long>())     return allocLong;
      if(isType<Date>())     return allocDate;
      if(isType<DateTime>()) return allocDateTime;
      if(isType<double>())   return allocDouble;
      if(isType<FlatType>()) return allocFlatType;
      if(isType<string>())   return allocString;
      if(isType<TStringView>()) return allocStringView;
      return null;
    }
    #endregion STATIC
  }//TVarValueAlloc
}
