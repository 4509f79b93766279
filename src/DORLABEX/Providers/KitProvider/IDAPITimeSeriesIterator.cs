/*
 * Cursor that walks an IDAPITimeSeries by bar position and reads fields from the bar it stands on.
 * myPos indexes series.Bars, with -1 as the head before the first bar, and myTime caches that
 * bar's time. DateTime.MinValue in myTime means the cursor is on no bar, and each reader then
 * returns its empty marker without touching the series.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DORLABEX.Common;

namespace DORLABEX.Providers.KitProvider {
    internal class IDAPITimeSeriesIterator : TimeSeriesIterator {

        private DateTime myTime;
        private IDAPITimeSeries mySeries;
        private int myPos;

        
        /// <summary>
        /// A position outside 0 to BarCount - 1 leaves myTime at MinValue, so reads give empty
        /// markers until the cursor moves onto a bar.
        /// </summary>
        public IDAPITimeSeriesIterator(IDAPITimeSeries series, int pos) {
            mySeries = series;
            myPos = pos;
            if (myPos >= 0 && myPos < series.BarCount) {
                myTime = series.Bars[myPos].DateTime;
            }
        }

        public DateTime Time {
            get { return myTime; }
        }

        /// <summary>
        /// Stepping back from position 0 or below lands on the head, -1, and returns false.
        /// </summary>
        public bool Decrement() {
            if (myPos > 0) {
                --myPos;
                myTime = mySeries.Bars[myPos].DateTime;
                return true;
            }
            myPos = -1;
            myTime = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// At the last bar this returns false and leaves the position unchanged; from the head it
        /// moves onto bar 0.
        /// </summary>
        public bool Increment() {
            if (myPos < mySeries.BarCount - 1) {
                ++myPos;
                myTime = mySeries.Bars[myPos].DateTime;
                return true;
            }
            return false;
        }

        public bool IsAtHead() {
            return myPos == -1;
        }

        /// <summary>
        /// The copy rereads the bar time from the series instead of copying myTime.
        /// </summary>
        public TimeSeriesIterator MakeCopy() {
            return new IDAPITimeSeriesIterator(mySeries, myPos);
        }

        public double ReadDoubleField(TimeSeriesField field) {
            if (myTime == DateTime.MinValue) {
                return double.NaN;
            }
            Bar b = mySeries.GetBarAt(myPos);
            if (b == null) {
                return double.NaN;
            }
            return b.ReadDoubleField(field);
        }

        /// <summary>
        /// Unlike the typed readers, this returns null when off a bar, but the field type's
        /// undefined value when the series gives no bar.
        /// </summary>
        public object ReadField(TimeSeriesField field) {
            if (myTime == DateTime.MinValue) {
                return null;
            }
            Bar b = mySeries.GetBarAt(myPos);
            if (b == null) {
                return Value.GetUndefinedFor(field.FieldType);
            }
            return b.ReadField(field);
        }

        public int ReadIntField(TimeSeriesField field)
        {
            if (myTime == DateTime.MinValue)
            {
                return int.MinValue;
            }
            Bar b = mySeries.GetBarAt(myPos);
            if (b == null)
            {
                return int.MinValue;
            }
            return b.ReadIntField(field);
        }

        public long ReadLongField(TimeSeriesField field)
        {
            if (myTime == DateTime.MinValue)
            {
                return long.MinValue;
            }
            Bar b = mySeries.GetBarAt(myPos);
            if (b == null)
            {
                return long.MinValue;
            }
            return b.ReadLongField(field);
        }
    }
}
