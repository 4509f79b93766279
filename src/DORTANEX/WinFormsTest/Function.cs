/*
 * Builds a name-to-value snapshot of an IFunction object for display by reflecting its instance
 * fields, properties and methods, both public and non-public. Entries are written in three passes:
 * fields, then properties, then methods, each sorted by name. A later pass overwrites an earlier
 * entry with the same name. Fields and properties store their current values, with null stored as
 * an empty string, and methods store signature text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Interfaces;

namespace DORTANEX.WinFormsTest
{
    internal class Function : Dictionary<string, object>
    {
        public Function(IFunction function)
        {
            var type = function.GetType();

            foreach (var it in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Select(it => new { it.Name, Value = GetValue(it, function) ?? string.Empty }).OrderBy(it => it.Name))
            {
                this[it.Name] = it.Value;
            }

            foreach (var it in type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Select(it => new { it.Name, Value = GetValue(it, function) ?? string.Empty }).OrderBy(it => it.Name))
            {
                this[it.Name] = it.Value;
            }

            // Overloaded methods share one key, so only one overload's signature stays in the
            // dictionary.
            foreach (var it in type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Select(it => new { it.Name, Value = GetValue(it, function) }).OrderBy(it => it.Name))
            {
                this[it.Name] = it.Value;
            }
        }

        /// <summary>
        /// Any exception from reading the field becomes a message string, which is stored in place
        /// of the value.
        /// </summary>
        private static object GetValue(System.Reflection.FieldInfo field, object obj)
        {
            try
            {
                return field.GetValue(obj);
            }
            catch (Exception e)
            {
                return $"Unable to calculate value. Reason: {e.Message}";
            }
        }

        /// <summary>
        /// Any exception from the getter, such as an indexer property read without an index,
        /// becomes a message string stored in place of the value.
        /// </summary>
        private static object GetValue(System.Reflection.PropertyInfo property, object obj)
        {
            try
            {
                return property.GetValue(obj);
            }
            catch (Exception e)
            {
                return $"Unable to calculate value. Reason: {e.Message}";
            }
        }

        private static object GetValue(System.Reflection.MethodInfo method, object obj)
        {
            try
            {
                // For example, a method returning int named Add with int parameters a and b yields
                // "Int32 Add(Int32 a, Int32 b)". Type names appear without their namespace.
                return $"{method.ReturnType.Name} {method.Name}({string.Join(", ", method.GetParameters().Select(p => $"{p.ParameterType.Name} {p.Name}"))})";
            }
            catch (Exception e)
            {
                return $"Unable to retrieve function signature. Reason: {e.Message}";
            }
        }
    }
}
