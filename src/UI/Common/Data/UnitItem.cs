/*
 * Describes one unit of measure, with its conversion factor and offset each stored as an integer
 * mantissa and a power-of-ten exponent.
 */
namespace UI.Common.Data
{
    public struct UnitItem
    {
        public string code;
        public string description;
        public string unit_type;
        public int convert_i; //integer part in scincific notation
        public int convert_x; // exponental part in scincific notation
        public int offset_i;
        public int offset_x;
        public int is_ok;
        public int is_used;

        /// <summary>
        /// Example: convert_i 254 and convert_x -2 give 2.54.
        /// </summary>
        public double Convert => convert_i * System.Math.Pow(10, convert_x);
        public double Offset => offset_i * System.Math.Pow(10, offset_x);
    }
}
