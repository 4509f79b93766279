using System;
using System.Collections.Generic;

namespace CU.ShMem{
  /// <summary>"Аккесcор" для FlatVar - в целом универсальный тип, аллоцированный в разделяемом ресурсе.
  /// Размещение данных в TVar начинается с вызова одного из методов Set, в частности SetString, SetBlock, SetArray...
  /// <para>После того, как FlatVar получит значение, операция set будет выполняться, только в случае, если изменяется хранимый в FlatVar тип (например string на Blob или double)</para>
  /// </summary>
  public class TVar: TFlatObjectT<TVarView>{
    #region .ctor
    public TVar(){}
    #endregion .ctor

    /// <summary>
    /// Allocates a new scalar block for every call; Set(FlatPtr) then links it and releases the
    /// previously held value.
    /// </summary>
    public unsafe void SetScalar<T>(T value)where T: unmanaged => Set((FlatPtr)TScalar<T>.Alloc(value));
    public void Set(bool      value) => SetScalar(value);
    public void Set(byte      value) => SetScalar(value);
    public void Set(short     value) => SetScalar(value);
    public void Set(int       value) => SetScalar(value);
    public void Set(long      value) => SetScalar(value);
    public void Set(Date      value) => SetScalar(value);
    public void Set(DateTime  value) => SetScalar(value);
    public void Set(double    value) => SetScalar(value);
    public void Set(FlatType  value) => SetScalar(value);

    /// <summary>Задание в FlatVar пласокго вклютения, описаного в flatPtr уже существующего в разделяемой памяти. После присваивания предудщий (если он был)
    /// будет освобожден - FlatBlock.ReleaseReference.
    /// После присвоения FlatType(tVar) вернёт flatPtr.FlatType. Все возможные Get и ФлаТПолный вернут fPtr</summary>
    public unsafe void Set(FlatPtr ptr){
      // Link comes before Release so that assigning the value already held keeps its reference
      // count unchanged instead of dropping it to zero first.
      Link(ptr);
      // Same block as the current value: the pointer is left as it is and nothing is released.
      if(ptr.BlockPtr == Ptr.BlockPtr) return; // RefCount of current value does not change
      // Releases the old value before the field is overwritten, so the old block is never
      // orphaned.
      Release();
      Ptr = ptr;
    }

    /// <summary>Задать в FlatVar в качестве значения создаётся другой флатовый объект</summary>
    public void Set(IFlatObject blk) => Set(blk.GetPtr(true));

    #region String: задание и получение значения как строки
    /// <summary>Задать в TFlatVar в качестве значения - блоб</summary>
    public void SetBlob(TRange<byte> value) => Set(FlatPtr.AllocBlob(value));
    /// <summary>Задать в TFlatVar в качестве значения - блоб</summary>
    public void SetBlob(byte[] value)  => Set(FlatPtr.AllocBlob(value));
    /// <summary>Задать в TFlatVar в качестве значения - строку, полученную из UTF8 представления</summary>
    public void SetString(TRange<byte> value) => Set(FlatPtr.AllocString(value));
    /// <summary>Задать в TFlatVar в качестве значения - строку типа TStringView есть UTF8 представление</summary>
    public void Set(TStringView value) => Set(FlatPtr.AllocString(value));
    /// <summary>Задать в TFlatVar в качестве значения - строку (конвертит из строки в UTF8)</summary>
    public void Set(string   value) => Set(FlatPtr.AllocString(value));
    /// <summary>Задать в FlatVar значение ошибки</summary>
    public void SetError(string errorText) => Set(FlatPtr.AllocError(errorText));
    /// <summary>
    /// Errors of type Error go through FlatBlock.AllocError, while SetError builds one from text
    /// through FlatPtr.
    /// </summary>
    public unsafe void Set(Error error) => Set((FlatPtr)FlatBlock.AllocError(error));
    #endregion String: задание и получение значения как строки

    #region Обычный Array (все элементы block'а представлены в едином разделяемом ресурсе)
    /// <summary>Выделить разделяемый масиив с содержимым из value и задать его в FlatVar</summary>
    public void SetArray<T>(TRange<T> value) where T: unmanaged =>			 Set(FlatPtr.AllocArray(value));
    /// <summary>Задать в FlatVar массив - создаётся аналогичный массив в разделяемой памяти и задаётся как значение в FlatVar</summary>
    public void Set<T>(TFlatArrayView<T, T, T> value)where T: unmanaged => Set(FlatPtr.AllocArray(value));
    /// <summary>Задать в FlatVar массив - создаётся аналогичный массив в разделяемой памяти и задаётся как значение в FlatVar</summary>
    public void Set<T>(T[] value)    where T: unmanaged => Set(FlatPtr.AllocArray(value));
    #endregion Обычный Array (все элементы block'а представлены в едином разделяемом ресурсе)

    #region VarArray (элементы масива - FlatBlock'и, которые тоже могут хранить масивы и т.д.)
    /// <summary>Задать в FlatVar VarArray. В value хранится список FlatHandle'ов - каждый элемент будет на разделяемом ресурсе реплицирован с созданием VarArray</summary>
    public void SetVarArray(TRange<FlatHandle> value)=> Set(FlatPtr.AllocVarArray(value));
    /// <summary>Задать в FlatVar VarArray. value будет реплицирован с созданием VarArray</summary>
    public void Set(TVarArrayView value)=> Set(FlatPtr.AllocVarArray(value));
    /// <summary>
    /// The count is passed to the allocator together with the sequence, so the sequence is not
    /// counted separately here.
    /// </summary>
    public void Set(IEnumerable<string> items, int count) => Set(FlatPtr.AllocStringArray(items, count));
    public void Set(string[] sList)               => Set(FlatPtr.AllocStringArray(sList));
    public void Set(IList<string> sList)          => Set(FlatPtr.AllocStringArray(sList));
    #endregion VarArray (элементы масива - FlatBlock'и, которые тоже могут хранить масивы и т.д.)

    /// <summary>
    /// For a type that TVarValueAlloc does not map, Invoke returns FlatPtr.Null, so this call
    /// stores a null value and releases the previous one.
    /// </summary>
    public void SetValue<T>(T value)               => Set(TVarValueAlloc<T>.Invoke(value));
  }//TVar
}
