/*
 * Base implementation of IProcedure in which every execution method throws NotSupportedException,
 * and derived classes override the ones they support. Execute returns a DbParameterCollection.
 * Both Return overloads return an int, and the second also hands back a DbParameterCollection
 * through its out argument.
 */
using SQL.Interfaces;
using System;
using System.Data.Common;

namespace SQL.Abstracts
{
    public abstract class AbstractProcedure : IProcedure
    {
        public virtual DbParameterCollection Execute(params IParameter[] parameters) => throw new NotSupportedException();

        public virtual int ExecuteNonQuery(params IParameter[] parameters) => throw new NotSupportedException();

        public virtual DbDataReader ExecuteReader(params IParameter[] parameters) => throw new NotSupportedException();

        public virtual object ExecuteScalar(params IParameter[] parameters) => throw new NotSupportedException();

        public virtual int Return(params IParameter[] parameters) => throw new NotSupportedException();

        public virtual int Return(out DbParameterCollection parameterCollection, params IParameter[] parameters) => throw new NotSupportedException();
    }
}
