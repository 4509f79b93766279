/*
 * Holds a process-wide map from parameter type to a function that builds an instance of that type
 * from another parameter, used by Parameter conversions. Entries come from explicit registration
 * or from scanning an assembly for non-abstract parameter types and their constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    internal class ParametersFactory
    {
        private readonly IDictionary<Type, Func<IParameter, IParameter>> _factoryMethods = new Dictionary<Type, Func<IParameter, IParameter>>();
        private ParametersFactory() 
        {
        }

        public void Register(Type type, Func<IParameter, IParameter> factoryMethod)
        {
            // A later registration for the same type replaces the earlier one.
            _factoryMethods[type] = factoryMethod;
        }

        public void Register(Assembly assembly)
        {
            var parameterType = typeof(IParameter);
            var types = assembly.GetTypesOf(parameterType).Where(it => !it.IsAbstract);
            foreach (var type in types)
            {
                if (type.IsGenericType)
                {
                    // Generic types with one type argument are closed over every candidate type
                    // from the same scan that has no open generic parameters.
                    if (type.GetGenericArguments().Length == 1)
                    {
                        foreach (var argType in types.Where(it => !it.ContainsGenericParameters))
                        {
                            var gtype = type.MakeGenericType(argType);
                            if (gtype != default(Type))
                            {
                                Register(gtype, parameterType);
                            }
                        }
                    }
                }
                else
                {
                    Register(type, parameterType);
                }
            }
        }

        private bool Register(Type type, Type parameterType)
        {
            // A constructor taking exactly IParameter is preferred and receives the source value.
            // Otherwise a parameterless constructor builds a fresh instance that ignores the
            // source.
            var ctrArgPram = type.GetConstructor(new Type[] { parameterType });
            if (ctrArgPram != default(ConstructorInfo))
            {
                Register(type, (arg) => (IParameter)ctrArgPram.Invoke(new object[] { arg }));
                return true;
            }
            else 
            {
                var ctrArgs = type.GetConstructor(new Type[0]);
                if (ctrArgs != default(ConstructorInfo))
                {
                    Register(type, (arg) => (IParameter)ctrArgs.Invoke(new object[0]));
                }
            }
            // Returns true only for the IParameter constructor case, and types with neither
            // constructor stay unregistered.
            return false;
        }

        public static ParametersFactory Instance { get; } = new ParametersFactory();

        public bool IsRegistered(Type type) => _factoryMethods.ContainsKey(type);
        public Func<IParameter, IParameter> GetRegisteredMethod(Type type) => _factoryMethods[type];

        public IParameter Create(Type type, IParameter arg = null)
        {
            // An unregistered type throws KeyNotFoundException, so callers check IsRegistered
            // first.
            return _factoryMethods[type].Invoke(arg);
        }
    }
}
