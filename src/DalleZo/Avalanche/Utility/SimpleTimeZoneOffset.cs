/*
 * Provides a constant offset from UTC with an Ok or given status, and raises TimeZoneOffsetChanged
 * when OffsetFromUTC is set to a different value. It keeps its own reference count starting at 1,
 * and the step to 0 sets the offset to TimeSpan.MinValue.
 */
using System;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Utility
{
    [Serializable]
    public class SimpleTimeZoneOffset : SimpleStatusSource, TimeZoneOffset
    {
        public SimpleTimeZoneOffset(TimeSpan offset) : base(StatusCode.Ok, new SimpleStatusDescription(StatusCode.Ok))
        {
            myOffset = offset;
            myRefCount = 1;
        }

        /// <summary>
        /// The int is whole milliseconds; for example, -18000000 gives minus five hours.
        /// </summary>
        public SimpleTimeZoneOffset(int milliSeconds) : base(StatusCode.Ok, new SimpleStatusDescription(StatusCode.Ok))
        {
            myRefCount = 1;
            myOffset = TimeSpan.FromMilliseconds(milliSeconds);
        }

        public SimpleTimeZoneOffset(TimeSpan offset, StatusCode status) : base(status, new SimpleStatusDescription(status))
        {
            myOffset = offset;
            myRefCount = 1;
        }

        #region TimeZoneOffset Members

        /// <summary>
        /// The time t is not consulted, so every date gets the same offset, including dates on
        /// either side of a daylight-saving change.
        /// </summary>
        public TimeSpan GetOffsetFromUTC(DateTime t)
        {
            return OffsetFromUTC;
        }

        public TimeSpan OffsetFromUTC
        {
            get { return myOffset; }
            set
            {
                if (myOffset == value)
                    return;

                myOffset = value;

                if (TimeZoneOffsetChanged != null)
                    TimeZoneOffsetChanged(this);
            }
        }

        #endregion

        #region ChartDataSource Members

        public bool IsSnapshot
        {
            get { return false; }
            set { }
        }

        public void Refresh()
        {
        }

        #endregion

        #region RefCounted Members

        public event TimeZoneOffsetChanged TimeZoneOffsetChanged;

        public void IncrementRefCount()
        {
            myRefCount++;
        }

        public void DecrementRefCount()
        {
            myRefCount--;
            if (myRefCount == 0)
            {
                dispose();
            }
        }

        private void dispose()
        {
            // After release, both OffsetFromUTC and GetOffsetFromUTC report TimeSpan.MinValue;
            // this assignment raises no change event.
            myOffset = TimeSpan.MinValue;
        }

        #region RefCounted Members

        public int RefCount
        {
            get { return GetRefCount(); }
        }

        #endregion

        public int GetRefCount()
        {
            return myRefCount;
        }

        #endregion

        private TimeSpan myOffset;

        /// <summary>
        /// Not serialized, so a deserialized instance starts at 0 references.
        /// </summary>
        [NonSerialized]
        private int myRefCount;
    }
}
