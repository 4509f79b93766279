/*
 * Declares a character cursor a parser can move forward and back, peek, skip, and save or restore
 * by position.
 */
namespace DradaVo.Core.StringUtil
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
