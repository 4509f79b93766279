/*
 * Serializable list of parameter sets, filled from a given sequence at construction.
 */
using System;
using System.Collections.Generic;

namespace DORLABEX.CScreen.Model
{
    [Serializable]
    public class CSParametersCollection : List<CSParameters>
    {
        public CSParametersCollection(IEnumerable<CSParameters> parameters) : base(parameters)
        {}

    }
}
