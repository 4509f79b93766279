/*
 * Adds the IParameter getters Direction, Size and Type to AbstractFunctionParameter, each throwing
 * NotSupportedException. A working parameter therefore overrides five members: Name, Value,
 * Direction, Size and Type.
 */
using SQL.Interfaces;
using System;
using System.Data;

namespace SQL.Abstracts
{
    public abstract class AbstractParameter : AbstractFunctionParameter, IParameter
    {
        public virtual ParameterDirection Direction => throw new NotSupportedException();

        public virtual int Size => throw new NotSupportedException();

        public virtual SqlDbType Type => throw new NotSupportedException();
    }
}
