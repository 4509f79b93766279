/*
 * Lists node kinds: None, which is the default, plus Symbol, Field, Study and Error.
 */
namespace UI.Common.Data
{
    public enum NodeType
    {
        None,
        Symbol,
        Field,
        Study,
        Error
    }
}
