using System.Collections.Generic;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents a predefined formula unit that can be a supported formula or customized formula created by 
    /// one of the supported formulas e.g. AVERAGE, SIN, LN
    /// </summary>
    public abstract class ExpUnit
    {
        public virtual ExpUnit Parent { get; set; }

        public virtual string Definition { get; set; }

        public virtual int Index { get; set; }

        public virtual int Position { get; set; }

        public virtual IEnumerable<IExpToken> Tokens { get; set; }

        public virtual IExpToken GetTokenAtPosition(int position)
        {
            // A position one past the end is still accepted, so the caret right after the text is
            // found.
            if (Definition == null || position < 0 || position > Position + Definition.Length)
            {
                return null;
            }

            foreach (IExpToken token in Tokens)
            {
                // Both bounds are inclusive, so at a boundary shared by two tokens the first token
                // in enumeration order wins.
                if (position >= token.Position && position <= token.Position + token.Definition.Length)
                {
                    return token;
                }
            }

            return null;
        }

        public abstract ExpUnit GetExactFormulaAtPosition(int position);
    }
}
