/*
 * Abstract node of the parsed expression tree. Each unit records its source text, start position,
 * order index, parent and covered tokens, and each subclass resolves the innermost unit at a
 * cursor position.
 */
using JaltaZa.Interfaces;
using System;
using System.Collections.Generic;

namespace JaltaZa.Implementation.ExpressionUnits
{
    public abstract class ExpUnit
    {
        public abstract ExpUnit GetExactFormulaAtPosition(int position);

        public virtual ExpUnit Parent { get; set; }

        public virtual string Definition { get; set; }

        public virtual int Index { get; set; }

        public virtual int Position { get; set; }

        public virtual IEnumerable<IExpToken> Tokens { get; set; }

        /// <summary>
        /// Token bounds are inclusive at the end, so a cursor right after a token still finds it:
        /// "ab" at 3 matches positions 3 to 5. When tokens touch, the first one in order wins.
        /// </summary>
        public virtual IExpToken GetTokenAtPosition(int position)
        {
            if (Definition == null || position < 0 || position > Position + Definition.Length)
                return null;

            foreach (var token in Tokens)
            {
                if (position >= token.Position && position <= token.Position + token.Definition.Length)
                    return token;
            }
            return null;
        }
    }
}
