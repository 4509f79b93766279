/*
 * Stores two separate lists of output field names as arrays, filled from the constructor's two
 * sequences.
 */
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.IDAPI.Data
{
     internal class OutputFieldsBoth : OutputFields
    {
        public string[] securityMaster;
        public string[] priceMaster;
        public OutputFieldsBoth(IEnumerable<string> smFields, IEnumerable<string> pmFields)
        {
            // ToArray takes a snapshot, so later changes to the passed sequences don't show here;
            // null arguments throw.
            securityMaster= smFields.ToArray();
            priceMaster = pmFields.ToArray();
        }
    }
}
