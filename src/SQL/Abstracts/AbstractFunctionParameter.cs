/*
 * Base implementation of IFunctionParameter whose Name getter and Value getter and setter throw
 * NotSupportedException until overridden.
 */
using SQL.Interfaces;
using System;

namespace SQL.Abstracts
{
    public abstract class AbstractFunctionParameter : IFunctionParameter
    {
        public virtual string Name => throw new NotSupportedException();

        public virtual object Value { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}
