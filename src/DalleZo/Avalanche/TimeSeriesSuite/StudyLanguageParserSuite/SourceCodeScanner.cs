using System.IO;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite
{
    /// <summary>
    /// Used by SourceCodeScanner to create SourceLocations from the TextReader instance.
    /// (The SourceCodeScanner TextReader may be a CountingReader on which a SourceLocationDetector
    /// may require a reference, but these are usually created after the SourceCodeScanner instance.)
    /// </summary>
    public delegate SourceLocation SourceLocationExtractor(TextReader sourceCode);
}
