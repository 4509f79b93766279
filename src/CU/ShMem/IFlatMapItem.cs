/*
 * Map entry views. The untyped entry gives key and value as TVarViews. The typed layers add the
 * key in stored, view and extended form, then the value in the same three forms.
 */
namespace CU.ShMem
{
    public interface IFlatMapItem
    {
        TVarView KeyVarView { get; }
        TVarView ValueVarView { get; }
    }

    public interface IFlatMapItem<TKey, TKeyView, TXKey> : IFlatMapItem
    {
        TKey Key { get; }
        TKeyView KeyView { get; }
        TXKey XKey { get; }
    }

    public interface IFlatMapItem<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> : IFlatMapItem<TKey, TKeyView, TXKey>, IFlatMapItem
    {
        TValue Value { get; }
        TValueView ValueView { get; }
        TXValue XValue { get; }
    }
}
