/*
 * Singleton for '+', whose rows come from the base Calculate.
 */
namespace DORTANEX.FuturesChainGenerator.Operators
{
    internal class Add : Operator
    {
        public const char LABEL = '+';

        public static Add Instance { get; } = new Add();

        private Add() : 
            base('+')
        {

        }
    }
}
