/*
 * List of fields tagged with type id 503. Value returns the list itself, and View returns its
 * text, with each field's XML on its own line inside square brackets and null entries as empty
 * lines.
 */
using DORLABEX.CScreen.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.CScreen.Model
{
    public class CSFieldCollection : List<ICSField>, ICloneable
    {
        public const short TYPE_ID = 503;

        #region ICloneable Members

        /// <summary>
        /// Returns the same instance, not a copy.
        /// </summary>
        object ICloneable.Clone() { return this; }

        #endregion

        public CSFieldCollection() { }
        public CSFieldCollection(IEnumerable<ICSField> items) : base(items) { }

        public object Value { get { return this; } }
        public short ValueTypeId { get { return TYPE_ID; } }

        public object View { get { return ToString(); } }

        public override string ToString()
        {
            return $"[{string.Join(Environment.NewLine, this.Select(it => it?.ToString() ?? string.Empty))}]";
        }
    }
}
