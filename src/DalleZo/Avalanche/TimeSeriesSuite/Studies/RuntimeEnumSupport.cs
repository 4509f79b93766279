using System;
using System.Collections;
using System.Reflection;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
    /// <summary>
    /// This is here just to support a hack that allows enums in study config files to have the form EnumName.EnumValue without fully qualifying the enum name.
    /// This allows us to parse down a configuration file without actually having to compile code.
    /// So no serialization issues and no reflection issues etc.
    /// i.e. EnumName, EnumFullyQualified.NameSpace.EnumName
    /// </summary>
    public class RuntimeEnumSupport
    {
        /// <summary>
        /// Only successful lookups are stored, because FindEnumTypeInternal throws before the
        /// assignment. A missing or ambiguous name is searched again on every call.
        /// </summary>
        private static Hashtable myPreviouslyFoundEnumTypes = new Hashtable();

        public static Type FindEnumType(string enumName)
        {
            Type type;
            if(myPreviouslyFoundEnumTypes.ContainsKey(enumName))
            {
                type = (Type)myPreviouslyFoundEnumTypes[enumName];
            }
            else
            {
                type = FindEnumTypeInternal(enumName);
                myPreviouslyFoundEnumTypes[enumName] = type;
            }
            return type;
        }

        /// <summary>
        /// Matches on the simple type name only, so the namespace is ignored. Two enums with the
        /// same name anywhere among the loaded assemblies are an error, not a choice.
        /// </summary>
        private static Type FindEnumTypeInternal(string enumName)
        {
            Type foundEnum = null;
            // Only assemblies already loaded in the current domain are searched.
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach(Assembly ass in assemblies)
            {
                try
                {
                    Type[] types = ass.GetTypes();
                    foreach(Type type in types)
                    {
                        if(type.IsEnum && type.Name == enumName)
                        {
                            if(foundEnum == null)
                            {
                                foundEnum = type;
                            }
                            else
                            {
                                throw new ArgumentException("More than one matching enum found.");
                            }
                        }
                    }
                }
                catch(ReflectionTypeLoadException)
                {
                    continue;
                }
            }
            if(foundEnum != null)
            {
                return foundEnum;
            }
            throw new ArgumentException("No matching enum found for type " + enumName);
        }
    }
}
