/*
 * Describes a unit conversion for a commodity, whose factor is convert_i × 10^convert_x; for
 * example, 5 and -3 give 0.005.
 */
using System;
using System.Collections.Generic;

namespace UI.Common.Data
{
    public struct CrossUnitItem
    {
        public string commodity;
        public string from_type;
        public string to_type;
        public int convert_i;
        public int convert_x;
        public List<string> roots;
        public double Convert { get { return convert_i * Math.Pow(10, convert_x); } }
    }
}
