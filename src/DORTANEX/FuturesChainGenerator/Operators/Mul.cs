/*
 * Singleton for '*', whose rows come from the base Calculate.
 */
namespace DORTANEX.FuturesChainGenerator.Operators
{
    internal class Mul : Operator
    {
        public const char LABEL = '*';

        public static Mul Instance { get; } = new Mul();

        private Mul() : 
            base('*')
        {

        }
    }
}
