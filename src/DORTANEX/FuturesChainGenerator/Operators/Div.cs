/*
 * Singleton for '/', whose rows come from the base Calculate.
 */
namespace DORTANEX.FuturesChainGenerator.Operators
{
    internal class Div : Operator
    {
        public const char LABEL = '/';

        public static Div Instance { get; } = new Div();

        private Div() : 
            base('/')
        {

        }
    }
}
