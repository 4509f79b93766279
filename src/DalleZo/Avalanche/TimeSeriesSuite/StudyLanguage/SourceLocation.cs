using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage
{
	/// <summary>
	/// Where a piece of study language source stands. Identifiers, expressions and errors carry
	/// one; readers that count lines and columns supply their own kind (see SourceLocationExtractor).
	/// Serializable, as syntax trees are copied into the study code domain.
	/// </summary>
	[Serializable]
	public abstract class SourceLocation
	{
	}
}
