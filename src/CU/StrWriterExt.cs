/*
 * Routes values to encoders that write them to a string writer. StrWriterT keeps one writer and
 * one encoder, so repeated writes of a T need no encoder argument. The IStrWriter extension
 * methods pick a codec from StrCodec for ulong, long and byte. Each Write and Append returns
 * whatever the encoder's Encode returns.
 */
using System;

namespace CU
{
    public struct StrWriterT<T>
    {
        public StrWriterT( StrWriter parent, IStrEncoder<T> encoder )
        {
            myParent = parent;
            myEncoder = encoder;
        }
        public int Write( T value )
        {
            return myEncoder.Encode( myParent, value );
        }
        /// <summary>
        /// The value is handed on to Encode by value, so the encoder cannot change the caller's
        /// variable through this ref.
        /// </summary>
        public int Write( ref T value )
        {
            return myEncoder.Encode( myParent, value );
        }

        private StrWriter myParent;
        private IStrEncoder<T> myEncoder;
    }

    public static class IStrWriterExt
    {
        public static int Append<T>( this IStrWriter wr, IStrEncoder<T> encoder, T value )
        {
            return encoder.Encode( wr, value );
        }
        
        public static int Append( this IStrWriter wr, ulong value )
        {
            return StrCodec.ULong.Encode( wr, value );
        }

        public static int Append( this IStrWriter wr, long value )
        {
            return StrCodec.Long.Encode( wr, value );
        }

        public static int Append( this IStrWriter wr, byte value )
        {
            return StrCodec.Byte.Encode( wr, value );
        }
    }
    
    
}
