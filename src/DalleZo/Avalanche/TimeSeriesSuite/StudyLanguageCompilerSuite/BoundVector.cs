namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite
{
	/// <summary>
	/// Type the compiler gives a vector that may be read bars back: a vector bounded with '#', a
	/// bounded vector parameter, a vector parameter of a scalar function, or "this" in a vector
	/// function with a History attribute. It only exists during type checking; in the emitted code
	/// such a value is a Studies.VectorFunction (see BoundVectorTypeTranslator) read through its
	/// indexer.
	/// </summary>
	public sealed class BoundVector
	{
		private BoundVector()
		{
		}
	}
}
