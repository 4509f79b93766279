/*
 * Describes a character cursor for parsing that moves forward and backward with get, peek and skip
 * calls, reports its bounds, and saves or restores its place through GetPos and SetPos.
 */
namespace UI.Common.Data.Interfaces
{
	public interface IParserBuffer
	{
		char EosChar { get; }

		bool IsOK();
		bool IsBOS();
		bool IsEOS();

		char GetChar();
		char PeekChar();
		bool SkipChar();

		char GetBackChar();
		char PeekBackChar();
		bool SkipBackChar();

		int GetPos();
		void SetPos(int pos);
	}
}
