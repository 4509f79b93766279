using System;

using CU.ShMem;
using DORLABEX.Core;
using DORLABEX.Base.Enums;

namespace DORLABEX.Common
{
    public static partial class Extensions
    {
        /// <summary>
        /// Maps DLType to the flat storage ID that the TVarView switches above depend on. Unknown
        /// types map to 0, the same as Null.
        /// </summary>
        public static byte ToFlatStorageID( this DLType dlType )
        {
            switch (dlType.ID)
            {
                case DLTypeID.Null:   return 0;   //  value: null
                case DLTypeID.Bool:   return 1;   //  value: sbyte (-128, +127)
                case DLTypeID.Byte:   return 2;   //  value: byte  (0, 255)
                case DLTypeID.Int:    return 4;   //  value: int   (int.MinValue, int.MaxValue)
                case DLTypeID.Long:   return 5;   //  value: long  (long.MinValue, long.MaxValue)
                case DLTypeID.Double: return 8;   //  value: [Infinity and NaN allowed]
                case DLTypeID.String: return 34;  //  value: System.String (zero-terminated UTF8-encoded string)
                
                case DLTypeID.Date:     return 6;  //  value: [DateTime date only - time part is zeroed out]
                case DLTypeID.DateTime: return 7;  //
                case DLTypeID.Error:    return 98; //  value: System.String (zero-terminated UTF8-encoded string)

                case DLTypeID.CompressedByteSeq: return 143; //byte[]...  /* is actually sent as Flat.BBA
                case DLTypeID.BoolArray:         return 17;  //bool[]    
	            case DLTypeID.ByteArray:         return 18;  //byte[]
	            case DLTypeID.IntArray:          return 20;  //int[]
	            case DLTypeID.DoubleArray:       return 21;  //double[]
	            case DLTypeID.DateTimeArray:     return 24;  //DateTime[]
	            case DLTypeID.StringArray:       return 162; //string[]
                case DLTypeID.LongArray:         return 22;  //long[]
                case DLTypeID.ULongArray:        return 23;  //ulong[]

                default: return 0;
            }
        }
        #region Agg stuff

        public static TimeSpan ToTimeSpan( this EAggregation aggregation, int count )
        {
            switch (aggregation)
            {
                case EAggregation.Second: return TimeSpan.FromSeconds( count );
                case EAggregation.Minute: return TimeSpan.FromMinutes( count );
                case EAggregation.Hour:   return TimeSpan.FromHours( count );
                case EAggregation.Day:    return TimeSpan.FromDays( count );
                // count * 7 is computed in int before conversion, so very large counts overflow
                // silently.
                case EAggregation.Week:   return TimeSpan.FromDays( count * 7 );
                case EAggregation.WeekAvg: return TimeSpan.FromDays( count * 7 );
                // Months are taken as 30 days, quarters as 90 and years as 365, so these are
                // approximate spans. For example, 2 Months gives 60 days.
                case EAggregation.Month:  return TimeSpan.FromDays( count * 30 );
                case EAggregation.MonthAvg: return TimeSpan.FromDays( count * 30 );
                case EAggregation.Quarter: return TimeSpan.FromDays( count * 90 );
                case EAggregation.Year:    return TimeSpan.FromDays( count * 365 );
                // count is read as 100-nanosecond ticks, so 10000 ticks equal 1 ms.
                case EAggregation.Value:    return TimeSpan.FromTicks( count );
                // Unknown aggregations give a zero span rather than throwing.
                default:           return new TimeSpan(0);
            }
        }
       
        #endregion

        #region Exception stuff

        /// <summary>
        /// Write an error description to output.
        /// </summary>
        /// <param name="output"></param>
        /// <param name="message">Message that is prepended to the exception description.</param>
        /// <param name="source">Type of object that encountered the exception.</param>
		public static void GetDescription( this Exception ex, System.Text.StringBuilder output, string message = null, Type source = null )
        {
			output.Append( "[Error]: " );
			if (string.IsNullOrWhiteSpace( message ))
                output.AppendLine( "An exception has been thrown." );
            else
                output.AppendLine( message );

            if (source != null)
                output.AppendLine( string.Format( "Source: {0}.", source ) );

            output.Append( "Reason: " );
            // Only the outermost exception's stack trace is kept; the inner exceptions contribute
            // just type and message.
            string StackTrace = ex.StackTrace;
            // Walks the InnerException chain outward to inward, one line per exception. ex must
            // not be null.
            do
            {
                output.AppendLine( string.Format( "{0}: {1}", ex.GetType(), ex.Message ) );
                ex = ex.InnerException;
            }
            while (ex != null);
			output.AppendLine( "StackTrace: " + StackTrace );

        }

        /// <summary>
        /// Return a string describing an exception.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="message">Message that is prepended to the exception description.</param>
        /// <param name="source">Type of object that encountered the exception.</param>
        /// <returns></returns>
        static public string GetDescription( this Exception ex, string message = null, Type source = null )
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            ex.GetDescription( s, message, source );
            return s.ToString();
        }

        static public void TraceError( this Exception ex, string message = null, Type source = null )
        {
            System.Diagnostics.Trace.TraceError( ex.GetDescription( message, source ) );
        }

        /// <summary>
        /// Identical to TraceError: it only traces and performs no assert.
        /// </summary>
        static public void AssertError( this Exception ex, string message = null, Type source = null )
        {
            System.Diagnostics.Trace.TraceError( ex.GetDescription( message, source ) );
        }

        #endregion
    }
}
