/*
 * Converts between plain CLR values and shared-memory flat values. Objects and strings become
 * FlatHandle allocations, and parsing comes in a current-culture and an invariant-culture form.
 * TVarView contents become handles, IFlatObject instances or boxed objects through the same
 * FlatType ID mapping. Typed flat lists are exposed as lazy sequences over their reader. Every
 * conversion dispatches on an exact type or ID match; anything unmatched yields a null handle or
 * null rather than an exception.
 */
using CU.ShMem;
using DORLABEX.Common.DLValues;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace DORLABEX.Common
{
    public static partial class Extensions
    {
        #region Flat

        /// <summary>
        /// Dispatches on the runtime type of obj, so a boxed int goes down the int branch; a null
        /// obj passes a null type and returns FlatHandle.Null.
        /// </summary>
        public static FlatHandle GetFlatHandle( this object obj )
        {
            return obj.GetFlatHandle( obj?.GetType() );
        }

        /// <summary>
        /// Matching is by exact Type equality, so enums, float, decimal and derived types all fall
        /// through to FlatHandle.Null. Each cast unboxes, so type must be the boxed value's own
        /// type: passing typeof(long) with a boxed int throws InvalidCastException, which is not
        /// caught here.
        /// </summary>
        public static FlatHandle GetFlatHandle( this object obj, Type type )
        {
            if (obj == null)
                return FlatHandle.Null;

            if (type == typeof( bool ))
                return FlatHandle.AllocScalar( (bool)obj );

            if (type == typeof( byte ))
                return FlatHandle.AllocScalar( (byte)obj );

            if (type == typeof( short ))
                return FlatHandle.AllocScalar( (short)obj );

            if (type == typeof( ushort ))
                return FlatHandle.AllocScalar( (ushort)obj );

            if (type == typeof( char ))
                return FlatHandle.AllocScalar( (char)obj );

            if (type == typeof( int ))
                return FlatHandle.AllocScalar( (int)obj );

            if (type == typeof( uint ))
                return FlatHandle.AllocScalar( (uint)obj );

            if (type == typeof( long ))
                return FlatHandle.AllocScalar( (long)obj );

            if (type == typeof( ulong ))
                return FlatHandle.AllocScalar( (ulong)obj );

            if (type == typeof( double ))
                return FlatHandle.AllocScalar( (double)obj );

            if (type == typeof( DateTime ))
                return FlatHandle.AllocScalar( (DateTime)obj );

            if (type == typeof( string ))
                return FlatHandle.AllocString( (string)obj );

            return FlatHandle.Null;
        }

        /// <summary>
        /// Parses with the current culture. A parse failure does not return Null: the catch returns
        /// a string handle, so an int request for "abc" yields the string "abc - ERROR: " followed
        /// by the exception message, and callers must check the handle's type.
        /// </summary>
        public static FlatHandle ParseFlatHandle( this string strValue, Type type )
        {
            if (strValue == null)
                return FlatHandle.Null;

            try
            {
                // The string check comes before the whitespace test, so an all-blank string is
                // kept as a string; for every other type, blank or empty input returns Null.
                if (type == typeof( string ))
                    return FlatHandle.AllocString( strValue );

                if (string.IsNullOrWhiteSpace( strValue ))
                    return FlatHandle.Null;

                if (type == typeof( bool ))
                    return FlatHandle.AllocScalar( bool.Parse( strValue ) );

                if (type == typeof( byte ))
                    return FlatHandle.AllocScalar( byte.Parse( strValue ) );

                if (type == typeof( short ))
                    return FlatHandle.AllocScalar( short.Parse( strValue ) );

                if (type == typeof( ushort ))
                    return FlatHandle.AllocScalar( ushort.Parse( strValue ) );

                if (type == typeof( char ))
                    return FlatHandle.AllocScalar( char.Parse( strValue ) );

                if (type == typeof( int ))
                    return FlatHandle.AllocScalar( int.Parse( strValue ) );

                if (type == typeof( uint ))
                    return FlatHandle.AllocScalar( uint.Parse( strValue ) );

                if (type == typeof( long ))
                    return FlatHandle.AllocScalar( long.Parse( strValue ) );

                if (type == typeof( ulong ))
                    return FlatHandle.AllocScalar( ulong.Parse( strValue ) );

                if (type == typeof( double ))
                    return FlatHandle.AllocScalar( double.Parse( strValue ) );

                // A Date type request is also parsed into a DateTime scalar.
                if (type == typeof( DateTime ) || type == typeof( DalleZo.Utility.Date ))
                    return FlatHandle.AllocScalar( DateTime.Parse( strValue ) );

                if (type == typeof( string ))
                    return FlatHandle.AllocString( strValue );

                return FlatHandle.Null;
            }

            catch (Exception ex)
            {
                return FlatHandle.AllocString( strValue + " - ERROR: " + ex.Message );
            }
        }

        /// <summary>
        /// Parsing strategy not affected by culture.
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static FlatHandle ParseFlatHandleInvariant( this string strValue, Type type )
        {
            if (strValue == null)
                return FlatHandle.Null;

            try
            {
                if (type == typeof( string ))
                    return FlatHandle.AllocString( strValue );

                if (string.IsNullOrWhiteSpace( strValue ))
                    return FlatHandle.Null;

                if (type == typeof( bool ))
                    return FlatHandle.AllocScalar( bool.Parse( strValue ) );

                if (type == typeof( byte ))
                    return FlatHandle.AllocScalar( byte.Parse( strValue, CultureInfo.InvariantCulture ) );

                if (type == typeof( short ))
                    return FlatHandle.AllocScalar( short.Parse( strValue, CultureInfo.InvariantCulture ) );

                if (type == typeof( ushort ))
                    return FlatHandle.AllocScalar( ushort.Parse( strValue, CultureInfo.InvariantCulture ) );

                if (type == typeof( char ))
                    return FlatHandle.AllocScalar( char.Parse( strValue ) );

                if (type == typeof( int ))
                    return FlatHandle.AllocScalar( int.Parse( strValue, CultureInfo.InvariantCulture ) );

                if (type == typeof( uint ))
                    return FlatHandle.AllocScalar( uint.Parse( strValue, CultureInfo.InvariantCulture ) );

                if (type == typeof( long ))
                    return FlatHandle.AllocScalar( long.Parse( strValue, CultureInfo.InvariantCulture ) );

                if (type == typeof( ulong ))
                    return FlatHandle.AllocScalar( ulong.Parse( strValue, CultureInfo.InvariantCulture ) );

                if (type == typeof( double ))
                    return FlatHandle.AllocScalar( double.Parse( strValue, CultureInfo.InvariantCulture ) );

                if (type == typeof( DateTime ))
                    return FlatHandle.AllocScalar( DateTime.Parse( strValue, CultureInfo.InvariantCulture ) );

                return FlatHandle.Null;
            }

            catch (Exception ex)
            {
                return FlatHandle.AllocString( strValue + " - ERROR: " + ex.Message );
            }
        }
        #endregion

        #region TVarView

        /// <summary>
        /// Iterator method, so GetEnumerator is not called until enumeration starts; a null value
        /// therefore throws on the first MoveNext, not at this call.
        /// </summary>
        public static IEnumerable<object> AsObjEnumerable( this IEnumerable value )
        {
            IEnumerator enumerator = value.GetEnumerator();
            while (enumerator.MoveNext())
                yield return enumerator.Current;
        }


        /// <summary>
        /// The same ID set and order is used by ToFlatObject and GetObjValue, so a new flat type
        /// must be added to all three. An Error value becomes a plain string of its text, so the
        /// result no longer marks it as an error. Unlisted IDs return FlatHandle.Null.
        /// </summary>
        public static FlatHandle GetNewFlatHandle( this TVarView value )
        {
            switch (value.FlatType.ID)
            {
                case 1:   return FlatHandle.AllocScalar( value.GetBool() );            // Bool
                case 2:   return FlatHandle.AllocScalar( value.GetByte() );            // Byte
                case 4:   return FlatHandle.AllocScalar( value.GetInt() );             // Int
                case 5:   return FlatHandle.AllocScalar( value.GetLong() );            // Long
                case 8:   return FlatHandle.AllocScalar( value.GetDouble() );          // Double
                case 34:  return FlatHandle.AllocString( value.GetString() );          // String
                case 6:   return FlatHandle.AllocScalar( value.GetDate() );            // Date
                case 7:   return FlatHandle.AllocScalar( value.GetDateTime( false ) ); // DateTime
                case 98:  return FlatHandle.AllocString( value.GetError().Text );      // Error
                case 162: return FlatHandle.AllocStringArray( value.GetStringArray() ); // StringArray
                default:  return FlatHandle.Null;
            } 
        }

        /// <summary>
        /// Builds an IFlatObject through the factory singleton instead of a raw handle; unlisted
        /// IDs return null.
        /// </summary>
        public static IFlatObject ToFlatObject( this TVarView value )
        {
            switch (value.FlatType.ID)
            {
                case 1:   return SMValueFactory.Instance.ConstructScalar( value.GetBool() );            // Bool
                case 2:   return SMValueFactory.Instance.ConstructScalar( value.GetByte() );            // Byte
                case 4:   return SMValueFactory.Instance.ConstructScalar( value.GetInt() );             // Int
                case 5:   return SMValueFactory.Instance.ConstructScalar( value.GetLong() );            // Long
                case 8:   return SMValueFactory.Instance.ConstructScalar( value.GetDouble() );          // Double
                case 34:  return SMValueFactory.Instance.ConstructString( value.GetString() );          // String
                case 6:   return SMValueFactory.Instance.ConstructScalar( value.GetDate() );            // Date
                case 7:   return SMValueFactory.Instance.ConstructScalar( value.GetDateTime( false ) ); // DateTime
                case 98:  return SMValueFactory.Instance.ConstructString( value.GetError().Text );      // Error
                case 162: return SMValueFactory.Instance.ConstructStringArray( value.GetStringArray() ); // StringArray
                default:  return null;
            }
        }

        /// <summary>
        /// Returns the boxed CLR value: Date and DateTime come back as what GetDate and
        /// GetDateTime(false) return, Error as its text string, and unlisted IDs as null.
        /// </summary>
        public static object GetObjValue( this TVarView value )
        {
            switch (value.FlatType.ID)
            {
                case 1:   return value.GetBool();            // Bool
                case 2:   return value.GetByte();            // Byte
                case 4:   return value.GetInt();             // Int
                case 5:   return value.GetLong();            // Long
                case 8:   return value.GetDouble();          // Double
                case 34:  return value.GetString();          // String
                case 6:   return value.GetDate();            // Date
                case 7:   return value.GetDateTime( false ); // DateTime
                case 98:  return value.GetError().Text;      // Error
                case 162: return value.GetStringArray();     // StringArray
                default:  return null;
            }
        }
        #endregion

        #region Reader

        /// <summary>
        /// Lazily walks the list's reader.
        /// </summary>
        public static IEnumerable<TItemView> AsEnumerable<TItem, TItemView>(this TFlatListView<TItem, TItemView> recordSet)
            where TItem : IFlatObjectT<TItemView>
            where TItemView : unmanaged
        {
            var quoteReader = recordSet.GetReader();
            // An empty reader, or one whose GoFirst fails, yields nothing.
            if (!quoteReader.IsEmpty && quoteReader.GoFirst())
            {
                // GoFirst has already positioned the reader, so the do-while yields Current before
                // each GoNext.
                do
                {
                    yield return quoteReader.Current;
                } while (quoteReader.GoNext());
            }
        }
        #endregion
    }
}
