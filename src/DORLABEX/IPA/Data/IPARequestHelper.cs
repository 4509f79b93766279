/*
 * Bundles a symbol, an array of field names and a request ID into one record whose string form is
 * the symbol's.
 */
using System;

namespace DORLABEX.IPA.Data
{
    internal class IPARequestHelper
    {
        public DORLABEX.IPA.Interfaces.IIPASymbol Symbol;
        public String[] Fields;
        public String ReqID;

        /// <summary>
        /// Stores the array reference as given, so later changes by the caller show through Fields.
        /// </summary>
        public IPARequestHelper(DORLABEX.IPA.Interfaces.IIPASymbol symbol, String[] fields, String reqID)
        {
            this.Symbol = symbol;
            this.Fields = fields;
            this.ReqID = reqID;
        }

        /// <summary>
        /// Throws NullReferenceException when Symbol is null.
        /// </summary>
        public override string ToString()
        {
            return this.Symbol.ToString();
        }
   }
}
