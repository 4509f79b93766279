/*
 * Carries the lexer along with an interpreter error, so a caller can print where in the input the
 * failure happened.
 */
using System;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.Langugage
{
	public class InterpreterException : Exception
	{
        private Lexer myLexer;
	    
	    public InterpreterException(string description, Lexer lexer) : base(description)
		{
            myLexer = lexer;
		}

        public void describeCurrentPosition(System.IO.TextWriter writer)
        {
            myLexer.describeCurrentPosition(writer);
        }
    }
}
