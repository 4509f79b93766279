namespace Microsoft.CodeAnalysis {
    // Create the attribute to mark the assembly, so it will know when to embed the code.
    // It doesn't matter what is in the attribute. The type name and assembly are used.
    internal sealed class EmbeddedAttribute : System.Attribute { }
}

namespace System.Runtime.CompilerServices {
    // This attribute is needed to future proof your code when using new language
    // features with later language versions. Especially if your code will be used
    // by assemblies that target older frameworks.
    // For more information see https://github.com/dotnet/roslyn/blob/master/docs/features/tuples.md#dependency-on-new-framework-types-embedding
    internal sealed class IsUnmanagedAttribute : Attribute { }
}
