/*
 * Forwards symbol-name parsing to one static segmenter installed through SetSegmenter;
 * ProcessSymbolName splits a name into root, bare root, call/put, strike, month and year parts
 * returned through out parameters.
 */
using CommonUtility;
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	/// <summary>
	/// Contains static methods for processing of symbol names
	/// </summary>
	public class CommonSymbolNameSegmenter
	{
		static private ISymbolNameSegmenter ourInnerSegmenter;
		static public bool ProcessSymbolName(string symbolName,
			out string root, out string bareRoot, out string callOrPut,
			out string strikeIntStr,
			out string monthString, out string yearString,
			out int monthInt, out int yearInt)
		{
			assert.Check( symbolName != null );
			// With no segmenter installed, every out parameter must still be assigned, so all
			// strings become null, both numbers zero, and false is returned.
			if( ourInnerSegmenter == null )
			{
				root = null;
				bareRoot = null;
				callOrPut = null;
				strikeIntStr = null;
				monthString = null;
				yearString = null;
				monthInt = 0;
				yearInt = 0;
				return false;
			}
			return ourInnerSegmenter.ProcessSymbolName( symbolName,
				out root, out bareRoot, out callOrPut,
				out strikeIntStr,
				out monthString,out yearString,
				out monthInt, out yearInt );
		}

		[ParametersChecked]
		static public void SetSegmenter( ISymbolNameSegmenter seg )
		{
			ourInnerSegmenter = seg;
		}
	}
}
