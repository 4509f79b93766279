/*
 * Defines a token stream: advance moves forward, after which currentToken and currentTokenType
 * describe the token, with NONE available as a type.
 */
using System.IO;

namespace DalleZo.Avalanche.Langugage
{
  public enum TokenType
  {
    IDENTIFIER,
    NUMBER,
    CHARACTER,
    STRING,
    NONE
  }
  
  public interface Lexer
  {
    void advance();

    string currentToken{get;}

    TokenType currentTokenType{get;}

    void describeCurrentPosition(TextWriter writer);
  };
}
