/*
 * Base implementation of IFunction in which ExecuteReader, ExecuteScalar and Return all throw
 * NotSupportedException. Derived classes override the ones they implement, and each one takes
 * IFunctionParameter arguments.
 */
using SQL.Interfaces;
using System;
using System.Data.Common;

namespace SQL.Abstracts
{
    public abstract class AbstractFunction : IFunction
    {
        public virtual DbDataReader ExecuteReader(params IFunctionParameter[] parameters) => throw new NotSupportedException();

        public virtual object ExecuteScalar(params IFunctionParameter[] parameters) => throw new NotSupportedException();

        public virtual object Return(params IFunctionParameter[] parameters) => throw new NotSupportedException();
    }
}
