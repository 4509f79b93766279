/*
 * Carries the five Greeks that one CalculateGreeks call produces, by value.
 */
namespace DalleZo.Avalanche.BlackScholes
{
    public struct SGreeksOutput
    {
        public double delta;
        public double gamma;
        public double theta;
        public double Rho;
        public double vega;
    }
}
