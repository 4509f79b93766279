/*
 * Kinds of dragged item, each from a sidebar or a container: symbol, field, formula.
 */
using System;

namespace UI.Common.Data
{
    [Flags]
    public enum DragDropFormat
    {
        SymbolSideBar, SymbolContainer, FieldSideBar, FieldContainer, FormulaSideBar, FormulaContiner
    };
}
