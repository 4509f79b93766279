using System.Collections.Generic;

namespace JaltaZa.Interfaces
{
    /// <summary>
    /// Tokenizer that is able to split one expression into many tokens
    /// </summary>
    public interface ITokenizer
    {
        /// <summary>
        /// Splits the expression into list of tokens. Token stream should be set at this moment.
        /// </summary>
        List<IExpToken> Tokenize();
    }
}
