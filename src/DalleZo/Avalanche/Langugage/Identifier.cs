/*
 * Holds an identifier's name as text, which ToString returns unchanged. Also supplies an abstract
 * conversion from Identifier: its acceptance check passes any argument, and subclasses supply
 * invoke and the result type.
 */
using System;

namespace DalleZo.Avalanche.Langugage
{
    public class Identifier
    {
        private string myName;

        public Identifier(string name)
        {
            myName = name;
        }

        public override string ToString()
        {
            return myName;
        }
    }

    public abstract class IdentifierImplicitConversion : ImplicitConvertFunction
    {
        public Type argumentType
        {
            get { return typeof(Identifier); }
        }

        public bool canConvert(object o)
        {
            return true;
        }

        public abstract object invoke(object o);

        public bool shouldCallerTryToDisposeOfArgument
        {
            get { return false; }
        }

        public abstract Type returnType { get; }
    }
}
