/*
 * Pairs d1 and d2 so that Calculate_d1_and_d2 can return both at once.
 */
namespace DalleZo.Avalanche.BlackScholes
{
    public struct SParamsD1D2
    {
        public double d1;
        public double d2;
    }
}
