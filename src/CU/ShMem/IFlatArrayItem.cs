/*
 * Reader interfaces for flat arrays. The untyped reader moves by index and exposes the current
 * position as a TVarView. The typed reader also gives the current item in its stored, view and
 * extended forms.
 */
using System;

namespace CU.ShMem
{
    public interface IFlatArrayItem<TItem, TItemView, TXItem>
    {
        TItem Item { get; }
        TXItem XItem { get; }
        TItemView View { get; }
        TVarView VarView { get; }
    }

    public interface IFlatArrayReader<TItem, TItemView, TXItem> : IFlatArrayReader, IDisposable
    {
        IFlatArrayItem<TItem, TItemView, TXItem> Current { get; }
    }

    public interface IFlatArrayReader : IDisposable
    {
        int Count { get; }
        int Index { get; }
        bool MoveTo(int index);
        bool MoveNext();

        TVarView CurrentVarView { get; }
    }
}
