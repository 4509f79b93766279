/*
 * Writes boxed values into IFlatObject instances by casting the target to the TScalar or TString
 * that matches either a CLR Type or a FlatType. A null value writes a type-specific sentinel
 * instead of clearing the value. The one-argument Set picks the Type from the value, or takes the
 * target's own FlatType when the value is null, then delegates to the typed overloads. All paths
 * report success as a bool.
 */
using CU.ShMem;
using DORLABEX.Common.DLValues;
using System;

namespace DORLABEX.Common
{
    public static partial class Extensions
    {
        /// <summary>
        /// Allows an object to be assigned to an IFlatObject using the correct FlatType
        ///   Also, null values are assigned using the null-equivalent for the FlatType
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool Set( this IFlatObject obj, object value )
        {
            // A null value has no runtime type, so the target's FlatType decides which sentinel is
            // written; with both obj and value null, nothing is written and the result is false.
            if (value == null)
            {
                if (obj != null)
                    return obj.Set( value, obj.FlatType );

                return false;
            }

            return obj.Set( value, value.GetType() );
        }

        public static bool Set( this IFlatObject obj, object value, Type type )
        {
            // Cast failures inside the try, either of obj to the TScalar shape or of value to the
            // CLR type, are traced and turned into false. A boxed int with typeof(long) fails the
            // unboxing and returns false.
            if (value != null)
            {
                try
                {
                    if (type == typeof( bool ))
                        return ((TScalar<bool>)obj).Set( (bool)value );

                    if (type == typeof( byte ))
                        return ((TScalar<byte>)obj).Set( (byte)value );
                                              
                    if (type == typeof( short ))
                        return ((TScalar<short>)obj).Set( (short)value );

                    if (type == typeof( ushort ))
                        return ((TScalar<ushort>)obj).Set( (ushort)value );

                    if (type == typeof( char ))
                        return ((TScalar<char>)obj).Set( (char)value );

                    if (type == typeof( int ))
                        return ((TScalar<int>)obj).Set( (int)value );
                    
                    if (type == typeof( uint ))
                        return ((TScalar<uint>)obj).Set( (uint)value );

                    if (type == typeof( long ))
                        return ((TScalar<long>)obj).Set( (long)value );

                    if (type == typeof( ulong ))
                        return ((TScalar<ulong>)obj).Set( (ulong)value );

                    if (type == typeof( double ))
                        return ((TScalar<double>)obj).Set( (double)value );

                    if (type == typeof( DateTime ))
                        return ((TScalar<DateTime>)obj).Set( (DateTime)value );
                    
                    if (type == typeof( string ))
                        return ((TString)obj).Set( (string)value );

                    // Type has no matching branch, for example float or decimal.
                    return false;
                }

                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError( "[Error]: " + ex.Message );
                    return false;
                }
            }

            // The null sentinels are int.MinValue, long.MinValue, NaN for double,
            // DateTime.MinValue and an empty string; the remaining types get their default of
            // zero, false or '\0'. These casts are outside the try, so a target of the wrong shape
            // throws here instead of returning false.
            if (type == typeof( bool ))
                return ((TScalar<bool>)obj).Set( default(bool) );

            if (type == typeof( byte ))
                return ((TScalar<byte>)obj).Set( default(byte) );

            if (type == typeof( short ))
                return ((TScalar<short>)obj).Set( default(short) );

            if (type == typeof( ushort ))
                return ((TScalar<ushort>)obj).Set( default(ushort) );

            if (type == typeof( char ))
                return ((TScalar<char>)obj).Set( default(char) );

            if (type == typeof( int ))
                return ((TScalar<int>)obj).Set( int.MinValue );

            if (type == typeof( uint ))
                return ((TScalar<uint>)obj).Set( default(uint) );

            if (type == typeof( long ))
                return ((TScalar<long>)obj).Set( long.MinValue );

            if (type == typeof( ulong ))
                return ((TScalar<ulong>)obj).Set( default(ulong) );

            if (type == typeof( double ))
                return ((TScalar<double>)obj).Set( double.NaN );

            if (type == typeof( DateTime ))
                return ((TScalar<DateTime>)obj).Set( DateTime.MinValue );

            if (type == typeof( string ))
                return ((TString)obj).Set( String.Empty );

            return false;
        }

        public static bool Set( this IFlatObject obj, object value, FlatType type )
        {
            // The FlatType form covers fewer types than the Type form, with no ushort, char, uint
            // or ulong branches. Both Date and DateTime write a TScalar of DateTime.
            if (value != null)
            {
                try
                {
                    if (type == FlatType.Bool)
                        return ((TScalar<bool>)obj).Set( (bool)value );

                    if (type == FlatType.Byte)
                        return ((TScalar<byte>)obj).Set( (byte)value );

                    if (type == FlatType.Short)
                        return ((TScalar<short>)obj).Set( (short)value );

                    if (type == FlatType.Int)
                        return ((TScalar<int>)obj).Set( (int)value );

                    if (type == FlatType.Long)
                        return ((TScalar<long>)obj).Set( (long)value );

                    if (type == FlatType.Double)
                        return ((TScalar<double>)obj).Set( (double)value );

                    if (type == FlatType.DateTime)
                        return ((TScalar<DateTime>)obj).Set( (DateTime)value );

                    if (type == FlatType.Date)
                        return ((TScalar<DateTime>)obj).Set( (DateTime)value );

                    if (type == FlatType.String)
                        return ((TString)obj).Set( (string)value );

                    return false;
                }

                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError( "[Error]: " + ex.Message );
                    return false;
                }
            }

            // Uses the same null sentinels as the Type overload, with Date and DateTime both set
            // to DateTime.MinValue; unknown FlatTypes return false.
            if (type == FlatType.Bool)
                return ((TScalar<bool>)obj).Set( default(bool) );

            if (type == FlatType.Byte)
                return ((TScalar<byte>)obj).Set( default(byte) );

            if (type == FlatType.Short)
                return ((TScalar<short>)obj).Set( default(short) );

            if (type == FlatType.Int)
                return ((TScalar<int>)obj).Set( int.MinValue );

            if (type == FlatType.Long)
                return ((TScalar<long>)obj).Set( long.MinValue );

            if (type == FlatType.Double)
                return ((TScalar<double>)obj).Set( Double.NaN );

            if (type == FlatType.DateTime)
                return ((TScalar<DateTime>)obj).Set( DateTime.MinValue );

            if (type == FlatType.Date)
                return ((TScalar<DateTime>)obj).Set( DateTime.MinValue );

            if (type == FlatType.String)
                return ((TString)obj).Set( String.Empty );

            return false;
        }
    }
}
