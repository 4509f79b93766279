/*
 * Node type that adds nothing to the base and keeps an empty Parameters array.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ShortNodeEmpty : ShortNode
    {
    }
}
