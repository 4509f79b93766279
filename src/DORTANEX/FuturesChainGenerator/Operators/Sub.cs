/*
 * Singleton for '-', whose rows come from the base Calculate.
 */
namespace DORTANEX.FuturesChainGenerator.Operators
{
    internal class Sub : Operator
    {
        public const char LABEL = '-';

        public static Sub Instance { get; } = new Sub();

        private Sub() : 
            base('-')
        {

        }
    }
}
