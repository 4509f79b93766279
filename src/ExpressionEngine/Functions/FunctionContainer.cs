using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Functions
{
    /// <summary>Takes a responsibility of storing references to IFunction and IOperator objects.</summary>
    internal class FunctionContainer
    {
        /// <summary>Stores references to functions.</summary>
        private readonly Dictionary<string, IFunction> _functions = new Dictionary<string, IFunction>(EqualityComparer.Instance);

        /// <summary>Stores references to overriden functions.</summary>
        static private readonly Dictionary<string, IFunction> _overrides = new Dictionary<string, IFunction>(EqualityComparer.Instance);

        /// <summary>Family of classes which provide IEqualityComparer implementation</summary>
        private class EqualityComparer : IEqualityComparer<string>
        {
            public static EqualityComparer Instance
            {
                get
                {
                    return _instance;
                }
            }

            /// <summary>Singleton instance</summary>
            private static readonly EqualityComparer _instance = new EqualityComparer();

            /// <summary>Private constructor (singleton pattern)</summary>
            private EqualityComparer()
            {
            }

            /// <summary>Compares two strings</summary>
            public bool Equals(string x, string y)
            {
                return string.Equals(x, y, StringComparison.InvariantCultureIgnoreCase);
            }

            /// <summary>Retrieves hash code for string value</summary>
            public int GetHashCode(string obj)
            {
                // Null hashes to zero so the comparer never throws while hashing.
                if (obj == null) return 0;

                // Upper-casing keeps hash codes equal for strings that Equals treats as equal
                // ignoring case.
                return obj.ToUpper().GetHashCode();
            }
        }

        /// <summary>Registers one function in this engine.</summary>
        public void Register(IFunction function)
        {
            // The check goes through the case-insensitive comparer, so "Sum" and "SUM" collide and
            // the second registration throws.
            if (_functions.ContainsKey(function.Name))
            {
                throw new RegistrationEEException($"Unable to register new function (id: \"{function.Name}\"). Reason: Function with the same id has already been registered.");
            }

            try
            {
                _functions.Add(function.Name, function);
            }
            catch (Exception exc)
            {
                // Any other failure from Add, such as a null name, is wrapped so callers only see
                // RegistrationEEException.
                throw new RegistrationEEException($"Unable to register new function (id: \"{function?.Name}\").", exc);
            }
        }

        /// <summary>Registers (overrides) one function for all instances of expression engines.</summary>
        public void RegisterOverride(IFunction function)
        {
            // Overrides are static, so they are shared by every container and engine; a later
            // override with the same name replaces the earlier one.
            _overrides[function.Name] = function;
        }

        /// <summary>Register IFunction from an assembly</summary>
        public void Register(Assembly assembly)
        {
            var functionType = typeof(IFunction);
            // Only concrete, closed IFunction types are considered, since abstract or open generic
            // types cannot be constructed.
            var types = assembly.GetTypesOf(functionType).Where(type => !type.IsAbstract && !type.ContainsGenericParameters);
            // Types without a parameterless constructor are skipped without an error.
            ConstructorInfo[] constructors = types.
                Select(type => type.GetConstructor(new Type[] { })).
                Where(it => it != null).
                ToArray();
            foreach (ConstructorInfo it in constructors)
            {
                // A name clash with an already registered function throws and stops the rest of
                // the assembly's types from being registered.
                this.Register(FunctionFactory.Create(it, null));
            }
        }

        /// <summary>Register IFunction from an assembly</summary>
        /// <remarks>Each type is going to be instantiated with it's core engine</remarks>
        public void Register(Assembly assembly, IExpressionEngine engine)
        {
            var functionType = typeof(IFunction);
            var engineType = new Type[] { engine.GetType() };
            var engineInterfaceType = new Type[] { typeof(IExpressionEngine) };
            // A constructor taking the engine's concrete type is preferred over one taking
            // IExpressionEngine.
            var types = assembly.GetTypesOf(functionType).Where(type => !type.IsAbstract && !type.ContainsGenericParameters);
            ConstructorInfo[] constructors = types.
                Select(type => type.GetConstructor(engineType) ?? type.GetConstructor(engineInterfaceType)).
                Where(it => it != null).
                ToArray();
            object[] parameters = { engine };
            foreach (var it in constructors)
            {
                this.Register(FunctionFactory.Create(it, parameters));
            }
        }

        /// <summary>Determines whether function with specified name was already registered</summary>
        public bool IsRegistered(string functionName)
        {
            // Only instance registrations are checked; a name present only as an override reports
            // false.
            return _functions.ContainsKey(functionName);
        }

        /// <summary>Returns all registered functions</summary>
        public IEnumerable<IFunction> GetAllFunctions()
        {
            var functions = _functions.Values;
            var overrides = _overrides.Values;

            // Copy all existing functions which does not have an override
            var copiedFunctions = from func in functions from over in overrides.Where(it => it.Name == func.Name).DefaultIfEmpty() select new { func, over } into s where s.over == null select s.func;

            // Combine lists and return
            return overrides.Union(copiedFunctions);
        }

        /// <summary>Retrieves function by its id</summary>
        public IFunction GetFunction(string name)
        {
            IFunction result;
            // Overrides win over instance registrations, and a missing name returns null instead
            // of throwing.
            if (_overrides.TryGetValue(name, out result))
            {
                return result;
            }

            if (_functions.TryGetValue(name, out result))
            {
                return result;
            }

            return null;
        }
    }
}
