/*
 * Name lookup contract with five predicates: study, symbol, function, reserved word and field.
 */
using System;

namespace JaltaZa.Interfaces
{
    public interface INameProvider
    {
        Boolean IsStudy(string name);
        Boolean IsSymbol(string name);
        Boolean IsFunction(string name);
        Boolean IsReservedWord(string name);
        Boolean IsField(string name);
    }
}
