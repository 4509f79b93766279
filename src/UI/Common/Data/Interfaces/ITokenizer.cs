/*
 * Describes a tokenizer whose parameterless call returns the whole token list.
 */
using System.Collections.Generic;

namespace UI.Common.Data.Interfaces
{
	public interface ITokenizer
	{
		List<IExpToken> Tokenize();
	}
}
