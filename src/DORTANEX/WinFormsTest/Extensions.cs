/*
 * Reads private state of expression engine objects by reflection, for development and testing.
 * Each lookup starts at the object's runtime type and walks up its base-class chain until a
 * non-public instance member with a fixed name is found. Reading a value is a chain: an IValue is
 * first resolved to the node it wraps, then that node's `_value` field is read, with the public
 * GetValue as the fallback.
 */
using System.Collections.Generic;
using ExpressionEngine.Interfaces;
using System.Reflection;
using System.Collections;

namespace DORTANEX.WinFormsTest
{
    //use only for development and test. All private fields should be reflected using this methods
    internal static class Extensions
    {    
        /// <summary>
        /// Returns the value of the first `_children` field found, starting at the runtime type.
        /// Returns null when no type in the chain declares that field, or when the field holds
        /// something that is not an IEnumerable of IExpressionEngine.
        /// </summary>
        public static IEnumerable<IExpressionEngine> GetReflectedChildren(this IExpressionEngine expressionEngine)
        {
            var type = expressionEngine.GetType();
            // The walk up BaseType is needed because reflection with NonPublic does not return
            // private fields declared on base classes. Stopping at object keeps the walk finite.
            while (type != null && type != typeof(object))
            {
                var fi = type.GetField("_children", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fi != null)
                {
                    return fi.GetValue(expressionEngine) as IEnumerable<IExpressionEngine>;
                }

                type = type.BaseType;
            }

            return null;
        }

        /// <summary>
        /// Resolves the node behind the value and reads that node's `_value` field. When no node is
        /// found, it falls back to the value's own GetValue.
        /// </summary>
        public static object GetReflectedValue(this IValue value)
        {
            var node = GetReflectedNode(value);
            if (node != null)
                return GetReflectedValue(node);

            return value.GetValue();
        }

        /// <summary>
        /// Unlike the other lookups, a `_node` field holding null does not end the search, and the
        /// walk goes on to the base types. If no type yields a node, the object itself is returned
        /// when it is an INode, so a plain node maps to itself.
        /// </summary>
        private static INode GetReflectedNode(object context)
        {
            var type = context.GetType();
            while (type != null && type != typeof(object))
            {
                var fi = type.GetField("_node", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fi != null)
                {
                    var node = fi.GetValue(context) as INode;
                    if(node != null)
                        return node;
                }

                type = type.BaseType;
            }

            return context is INode node1 ? node1 : null;
        }

        public static INode GetReflectedNode(this IValue value)
        {
            return GetReflectedNode((object)value);
        }

        public static INode GetReflectedNode(this INode node)
        {
            return GetReflectedNode((object)node);
        }

        public static IFunction GetReflectedFunction(this INode node)
        {
            var type = node.GetType();
            while (type != null && type != typeof(object))
            {
                var fi = type.GetField("_function", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fi != null)
                {
                    return fi.GetValue(node) as IFunction;
                }

                type = type.BaseType;
            }

            return null;
        }

        /// <summary>
        /// Returns null only when no type declares `_valueState`; otherwise the field's value is
        /// unboxed as an int.
        /// </summary>
        public static int? GetReflectedValueState(this INode node)
        {
            var type = node.GetType();
            while (type != null && type != typeof(object))
            {
                var fi = type.GetField("_valueState", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fi != null)
                {
                    return (int)fi.GetValue(node);
                }

                type = type.BaseType;
            }

            return null;
        }

        /// <summary>
        /// Falls back to the public GetValue only when no `_value` field exists. A field that
        /// exists but holds null makes this method return null.
        /// </summary>
        public static object GetReflectedValue(this INode node)
        {
            var type = node.GetType();
            while (type != null && type != typeof(object))
            {
                var fi = type.GetField("_value", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fi != null)
                {
                    return fi.GetValue(node);
                }

                type = type.BaseType;
            }

            return node.GetValue();
        }

        /// <summary>
        /// Invokes the first SetValue method found, public or not, with the parameter as its single
        /// argument. It does nothing if no type in the chain declares SetValue.
        /// </summary>
        public static void SetReflectedValue(this INode node, IParameter value)
        {
            var type = node.GetType();
            while (type != null && type != typeof(object))
            {
                var fi = type.GetMethod("SetValue", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (fi != null)
                {
                    fi.Invoke(node, new object[] {value});
                    return;
                }

                type = type.BaseType;
            }
        }
    }
}
