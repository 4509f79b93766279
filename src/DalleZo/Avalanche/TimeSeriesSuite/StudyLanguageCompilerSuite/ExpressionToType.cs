using System;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite
{
	public interface IdentifierResolver
	{
		/// <summary>
		/// Maps a name to the storage location used for it in compiled code.
		/// </summary>
		VariableLocation Resolve(string name);
	}

	/// <summary>
	/// IdentifierToExpressionMap is used to resolve identifiers with an alias ("id := FastMA")
	/// to expressions.
	/// </summary>
	public interface IdentifierToExpressionMap
	{
		/// <summary>
		/// Resolves the identifier string.
		/// </summary>
		/// <param name="identifier">String to resolve (usually a variable name)</param>
		Expression Resolve(string identifier);
	}

    /// <summary>
    /// IdentifierToTypeMap is used by the visitor to resolve the type of leftHandSide
    /// of a VariableDeclaration
    /// </summary>
    public interface IdentifierToTypeMap
    {
        /// <summary>
        /// Returns a System.Type so the declared variable's type can be compared with the
        /// expression assigned to it.
        /// </summary>
        Type TypeOf(string identifier);
    }
}
