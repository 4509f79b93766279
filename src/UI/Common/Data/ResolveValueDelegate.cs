/*
 * Defines a callback that pairs a uint handle with an untyped value.
 */
namespace UI.Common.Data
{
    public delegate void ResolveValueDelegate(uint subsHandle, object value);
}
