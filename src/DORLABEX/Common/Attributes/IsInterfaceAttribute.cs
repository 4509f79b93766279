using System;

namespace DORLABEX.Common.Attributes
{
    /// <summary>
    /// Marks a generic type parameter that must be given an interface type (the connector
    /// interface a connection manager is looked up by). Written [IsInterface] or
    /// [IsInterfaceAttribute].
    /// </summary>
    [AttributeUsage(AttributeTargets.GenericParameter)]
    public sealed class IsInterfaceAttribute : Attribute
    {
    }
}
