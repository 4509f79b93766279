/*
 * Groups an ordered array of child time-series fields and a default child under one parent field,
 * and hands the children out as a copied array, by membership test or by positional iteration. The
 * weather bar code in this document uses ForEach to spread one cumulative-average value over the
 * first two children.
 */
using com.dallezo.jmaf.tuple;
using System;

namespace com.dallezo.jmaf.charts {


    public class FlexibleTimeSeriesField : TimeSeriesField {

        public interface Consumer {
            void Accept(int index, TimeSeriesField childFld);
        }

        private readonly TimeSeriesField[] myChildren;
        private readonly TimeSeriesField myDefaultChild;

        public FlexibleTimeSeriesField(string name, Type fieldType, bool isSourceField,
                ActiveField activeField, string internalName, string realInternalName, TimeSeriesField[] children, TimeSeriesField dfltFld)
            : base(name, fieldType, -1, isSourceField, true, activeField, internalName, realInternalName) {
            myChildren = children;
            myDefaultChild = dfltFld;
        }

        public virtual TimeSeriesField DefaultChild {
            get => myDefaultChild;
        }
        /// <summary>
        /// Returns a new array on each call, so callers can reorder or replace its slots without
        /// touching the stored children.
        /// </summary>
        public virtual TimeSeriesField[] Children {
            get {
                TimeSeriesField[] res = new TimeSeriesField[myChildren.Length];
                Array.Copy(myChildren, 0, res, 0, myChildren.Length);
                return res;
            }
        }
        public virtual bool ContainsChild(TimeSeriesField childField) {
            return Array.IndexOf(myChildren, childField) >= 0;
        }

        public virtual void ForEach(Action<int, TimeSeriesField> action) {
            int i = 0;
            foreach (TimeSeriesField childFld in myChildren) {
                action(i++, childFld);
            }
        }

    }

}
