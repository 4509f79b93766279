/*
 * List of strategies tagged with type id 505. Value returns the list itself, and View returns its
 * text, with each item on its own line inside square brackets.
 */
using DORLABEX.CScreen.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.CScreen.Model
{
    public class CSStrategyCollection : List<ICSStrategy>, ICloneable
    {
        public const short TYPE_ID = 505;

        #region ICloneable Members

        /// <summary>
        /// Returns the same instance, so a clone shares every later change.
        /// </summary>
        object ICloneable.Clone() { return this; }

        #endregion

        public CSStrategyCollection() { }
        public CSStrategyCollection(IEnumerable<ICSStrategy> items) : base(items) { }

        public object Value { get { return this; } }
        public short ValueTypeId { get { return TYPE_ID; } }

        public object View { get { return ToString(); } }

        public override string ToString()
        {
            // CSStrategy has no ToString override, so each entry prints as its type name.
            return $"[{string.Join(Environment.NewLine, this.Select(it => it?.ToString() ?? string.Empty))}]";
        }
    }

}
