/*
 * Binds a typed value codec to a reader so values can be taken from the reader's current content.
 * Each read method works on a copy of Content and calls Commit with the advanced view only when
 * the read succeeds. Peek methods never commit, so the reader does not move.
 */
using System.Collections.Generic;

namespace CU
{
    internal struct StrValueReader<T> : IStrValueReader<T>, IStrTokenReader
    {
        public StrValueReader( IStrValue<T> value, IStrReader reader )
        {
            myValue = value;
            myReader = reader;
        }

        public bool IsNext => myValue.IsNext( myReader.Content );
        public bool Skip()
        {
            StrView str = myReader.Content;
            if( !myValue.Skip( ref str ) ) return false;
            myReader.Commit( str );
            return true;
        }

        public StrView Peek => myValue.Peek( myReader.Content );
        public StrView Read()
        {
            StrView str = myReader.Content;
            StrView result = myValue.Read( ref str );
            // A null result means nothing was recognized. Any non-null result, even an empty one,
            // is committed.
            if( result.NotNull ) myReader.Commit( str );
            return result;
        }

        public bool PeekValue( out T value )
        {
            return myValue.PeekValue( myReader.Content, out value );
        }
        
        public bool ReadValue( out T value )
        {
            StrView str = myReader.Content;
            if( !myValue.ReadValue( ref str, out value ) )
                return false;

            myReader.Commit( str );
            return true;
        }

        public bool PeekList( DAddValue<T> cbAddItem )
        {
            return myValue.PeekList( myReader.Content, cbAddItem );
        }

        public bool ReadList( DAddValue<T> cbAddItem )
        {
            StrView str = myReader.Content;
            if( !myValue.ReadList( ref str, cbAddItem ) )
                return false;

            myReader.Commit( str );
            return true;
        }

        public bool PeekList( List<T> result )
        {
            DAddValue<T> cbAddItem = delegate( T item ) { result.Add( item ); };
            return PeekList( cbAddItem );
        }
        
        /// <summary>
        /// Items parsed before a failure remain in result, because each is added as soon as it is
        /// read.
        /// </summary>
        public bool ReadList( List<T> result )
        {
            DAddValue<T> cbAddItem = delegate( T item ) { result.Add( item ); };
            return ReadList( cbAddItem );
        }

        public IList<T> PeekList()
        {
            List<T> result = new List<T>();
            if( !PeekList( result ) )
                return null;
            return result;
        }

        /// <summary>
        /// Returns null on failure rather than a partial list, and the reader is then not advanced.
        /// </summary>
        public IList<T> ReadList()
        {
            List<T> result = new List<T>();
            if( !ReadList( result ) )
                return null;
            return result;
        }

        private IStrValue<T> myValue;
        private IStrReader myReader;
    }
}
