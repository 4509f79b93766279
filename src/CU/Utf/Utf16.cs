/*
 * Declares a code point reader and writer that link over a buffer given as begin and end pointers
 * of any unmanaged element type. They exchange code points as uint values and expose the current
 * position through Current.
 */
using System.Runtime.CompilerServices;

namespace CU.Utf
{
    public interface IUtfCodePointReader
    {
        unsafe bool  Link<T>(T* begin, T* end) where T : unmanaged;

        unsafe T* Current<T>() where T : unmanaged;
       
        bool   CanRead { get; }
        uint   Read();
        uint   ReadUpper();

        string GetString();
    } // end of interface IUtfCodePointReader

    public interface IUtfCodePointWriter
    {
        unsafe bool  Link<T>(T* begin, T* end) where T : unmanaged;
        unsafe T* Current<T>() where T : unmanaged;

        bool   CanWrite(uint codePoint);
        uint   WriteCountFor(uint codePoint);
        bool   Write(uint codePoint);

    } // end of interface IUtfCodePointWriter

} // end of namespace CU.Utf
