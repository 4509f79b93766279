using System;
using System.Reflection;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Functions
{
    /// <summary>Provides functionality which intends to facilitate creation of IFunction objects</summary>
    public static class FunctionFactory
    {
        /// <summary>Creates generic IFunction object</summary>
        public static IFunction CreateGenericFunction(string id, Func<System.Collections.Generic.IEnumerable<IParameter>, IParameter> func)
        {
            return new GenericFunction(id, func);
        }

        /// <summary>Creates constant IFunction object without parameters</summary>
        public static IFunction CreateConstantFunction(IParameter value)
        {
            return new Constant(value);
        }

        /// <summary>Creats IFunction objects of specified type and parameters</summary>
        public static IFunction Create<T>(object[] parameters)
            where T : IFunction
        {
            // Activator picks the constructor that matches the runtime types of the arguments and
            // throws when none matches.
            return (IFunction)Activator.CreateInstance(typeof(T), parameters);
        }

        internal static IFunction Create(ConstructorInfo constructor, object[] parameters)
        {
            // Exceptions thrown by the constructor itself come back wrapped in
            // TargetInvocationException.
            return (IFunction)constructor.Invoke(parameters);
        }
    }
}
