/*
 * Turns library values that carry the library's undefined marker into null and returns every other
 * value unchanged, including values of types it does not check. Each supported numeric, price and
 * date type is tested with its own undefined check.
 */
namespace DORLABEX.Providers.KitProvider
{
    using System;
    using DalleZo.Avalanche;
    using DalleZo.Utility;
    using AValDateTime_Util = DalleZo.Utility.Date;
    using CValDateTime_Util = CU.Date;

    public class ValueHelpers
    {

        public static object NullIfInvalid(object val)
        {           
          
            if (val != null )
            {
                // The first matching type decides the outcome. For doubles, Int32.MinValue also
                // counts as undefined, so -2147483648.0 becomes null while 0.0 is returned
                // unchanged.
                if ( val is Int32 && Value.IsUndefined((Int32)val) )
                    val = null;

                else if ( val is Int64 && Value.IsUndefined((Int64)val) )
                    val = null;

                else if ( val is Double && (Value.IsUndefined( (Double)val) || (Double) val == Int32.MinValue)  )
                    val = null;
                
                else if ( val is Price && Value.IsUndefined((Price)val ))
                    val = null;

                else if ( val is DateTime && Value.IsUndefined((DateTime)val))
                    val = null;

                else if ( val is AValDateTime_Util && Value.IsUndefined((AValDateTime_Util)val))
                    val = null;

                else if ( val is CValDateTime_Util && ((CValDateTime_Util)val).IsUndefined)
                    val = null;

                else if ( val is DateOrDateTime && Value.IsUndefined( (DateOrDateTime)val ))
                    val = null;
            }

            return val;

        }

      
    }
}
