/*
 * Declares an internal, sealed attribute that has no members beyond a parameterless constructor.
 */
using System;
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
        public EmbeddedAttribute() { }
    }
}
