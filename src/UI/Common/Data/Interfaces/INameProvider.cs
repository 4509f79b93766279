/*
 * Describes a lookup that answers whether a name is a study, symbol, function, reserved word or
 * field.
 */
namespace UI.Common.Data.Interfaces
{
    public interface INameProvider
    {
        bool IsStudy(string name);
        bool IsSymbol(string name);
        bool IsFunction(string name);
        bool IsReservedWord(string name);
        bool IsField(string name);
    }
}
