/*
 * Declares a named column contract: a row count, per-index null checks, and untyped or typed value
 * reads.
 */
using System;

using CU;

namespace DORLABEX.Core.InProc
{
   internal interface IDataColumn : IDLNamed
   {
      DLType  Type { get; }
      bool     IsTyped { get; }

      int      Count { get; }
      bool     IsNullAt(int index);
      Object   GetObjValueAt(int index);
      bool     TryGetValueAt<T>(int index, out T value);

   }
}
