/*
 * List of display categories tagged with type id 502. Value returns the list itself, and View
 * returns its text, where each item's ToString sits on its own line inside square brackets.
 */
using DORLABEX.CScreen.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.CScreen.Model
{
    public class CSDisplayCategoryCollection : List<ICSDisplayCategory>, ICloneable
    {
        public const short TYPE_ID = 502;

        #region ICloneable Members

        /// <summary>
        /// Returns this same instance, so the caller shares the list rather than receiving a copy.
        /// </summary>
        object ICloneable.Clone() { return this; }

        #endregion

        public CSDisplayCategoryCollection() { }
        public CSDisplayCategoryCollection(IEnumerable<ICSDisplayCategory> items) : base(items) { }

        public object Value { get { return this; } }
        public short ValueTypeId { get { return TYPE_ID; } }

        public object View { get { return ToString(); } }

        public override string ToString()
        {
            return $"[{string.Join(Environment.NewLine, this.Select(it => it?.ToString() ?? string.Empty))}]";
        }
    }
}
