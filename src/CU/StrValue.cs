/*
 * Turns a recognizer, a parse delegate and a write delegate into a typed value codec. The
 * inherited token logic cuts the matching text off the front of a view, the parse delegate
 * converts it, and the write delegate produces text. Bracketed lists are supported as well:
 * StrReader splits them into items, and each item is parsed like a single value.
 */
using System.Collections.Generic;

namespace CU
{
    public class StrValue<T> : StrToken, IStrValue<T>
    {
        public StrValue( IStrRecognizer r,
                         StrUtil.DTryParse<T> dTryParse,
                         StrUtil.DWrite<T> dWrite = null ) : base( r )
        {
            myDTryParse = dTryParse;
            myDWrite = dWrite;
        }

        public bool PeekValue( StrView s, out T value )
        {
            StrView str = Peek( s );
            return myDTryParse( str, out value );
        }
        
        /// <summary>
        /// s is advanced by the length of the matched text only after parsing succeeds, so a failed
        /// read leaves the caller's view where it was.
        /// </summary>
        public bool ReadValue( ref StrView s, out T value )
        {
            StrView str = Peek( s );
            if( !myDTryParse( str, out value ) ) return false;
            s = s.TrimLeft( str.Length );
            return true;
        }

        public void WriteValue( System.Text.StringBuilder sb, T value )
        {
            myDWrite( sb, value );
        }

        /// <summary>
        /// s is a copy here, so delegating to ReadList parses the list without moving the caller's
        /// view; items are still passed to cbAddItem.
        /// </summary>
        public bool PeekList( StrView s, DAddValue<T> cbAddItem )
        {
            return ReadList( ref s, cbAddItem );
        }

        public bool ReadList( ref StrView s, DAddValue<T> cbAddItem )
        {
            StrReader.DAcceptListItem cb = delegate( StrView item )
            {
                if( !PeekValue( item, out T value ) ) return false;
                cbAddItem(value);
                return true;
            };
            return StrReader.SplitList( ref s, cb );
        }
        
        public void WriteList( System.Text.StringBuilder sb, IEnumerable<T> values )
        {
            StrUtil.TListBegin.Write( sb );
            bool bFirst = true;
            foreach( T value in values )
            {
                if( bFirst )
                    bFirst = false;
                else
                    StrUtil.TListSeparator.Write( sb );
                WriteValue( sb, value );
            }
            StrUtil.TListEnd.Write( sb );
        }
        
        private StrUtil.DTryParse<T> myDTryParse;
        private StrUtil.DWrite<T> myDWrite;
    }
}
