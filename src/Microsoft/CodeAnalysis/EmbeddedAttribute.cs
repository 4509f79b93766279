/*
 * Declares a sealed marker attribute with no data. It may be placed on an assembly or module at
 * most once, and it is hidden from coverage and debugger stepping.
 */
namespace Microsoft.CodeAnalysis{
  [global::System.AttributeUsage(global::System.AttributeTargets.Assembly | global::System.AttributeTargets.Module, AllowMultiple = false)]
  [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.Runtime.CompilerServices.CompilerGenerated]
  sealed class EmbeddedAttribute : global::System.Attribute{
    public EmbeddedAttribute() { }
  }
}
