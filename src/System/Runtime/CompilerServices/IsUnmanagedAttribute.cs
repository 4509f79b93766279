/*
 * Declares the internal marker attribute that the C# unmanaged constraint uses, as on T in TScalar
 * calls.
 */
namespace System.Runtime.CompilerServices{
  [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.Runtime.CompilerServices.CompilerGenerated]
  internal sealed class IsUnmanagedAttribute : global::System.Attribute {
    public IsUnmanagedAttribute() { }
  }

}
