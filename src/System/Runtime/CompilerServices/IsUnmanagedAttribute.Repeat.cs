/*
 * Defines an internal sealed attribute that carries no data, only a parameterless constructor.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed class IsUnmanagedAttribute : Attribute
    {
        public IsUnmanagedAttribute() { }
    }
}
