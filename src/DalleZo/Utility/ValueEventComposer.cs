/*
 * Merges the change events of several IValueWithEvent members into one. Each added member's
 * ValueChangedEvent is routed to OnValueChangedEvent, which sets the composer's changed flag and
 * re-raises the event with that member as source. BlockEvent and UnblockEvent nest by count: while
 * blocked, member changes are only remembered, and lifting the last block raises a single event
 * with the composer itself as source. Subclasses add members, and Dispose detaches every handler.
 */
using System;
using DalleZo.Utility;

namespace DalleZo.Utility
{
	public class ValueEventComposer: IValueWithEvent, IDisposable
	{
        public ValueEventComposer()
        {
        }

        protected ValueEventComposer(ValueEventComposer other)
        {
            // The copy subscribes to the same member objects rather than to clones, so both
            // composers hear their changes.
            foreach (object o in other.myList)
            {
                IValueWithEvent ve = o as IValueWithEvent;
                AddValue(ve);
            }
        }

        public virtual IValueWithEvent Clone()
        {
            return new ValueEventComposer(this);
        }
   
		protected void AddValue(IValueWithEvent val)
        {
			// Duplicate members are skipped, so each member is subscribed once and triggers the
			// composer once per change.
			bool contains = myList.Contains(val);
			if (!contains)
			{
				myList.Add(val);
				val.ValueChangedEvent += OnValueChangedEvent;
			}
		}

		protected void AddValues(params IValueWithEvent[] values)
        {
			foreach(IValueWithEvent val in values)
			   AddValue(val);
		}

		protected void RemoveValues(params IValueWithEvent[] values)
        {
			foreach(IValueWithEvent val in values)
			{
				// Values that are not members are ignored, so no handler is removed that this
				// composer did not add.
				bool contains = myList.Contains(val);
				if (contains)
				{
					myList.Remove(val);
					val.ValueChangedEvent -= OnValueChangedEvent;
				}
			}
		}

		protected void RemoveAllValues()
        {
			foreach(object o in myList)
			{
				IValueWithEvent ve = o as IValueWithEvent;
				ve.ValueChangedEvent -= OnValueChangedEvent;
			}
            myList.Clear();
        }

        #region IDispose

		public void Dispose()
		{
			RemoveAllValues();
		}

		#endregion
		
		public event ValueChangedEventHandler ValueChangedEvent;

        public bool IsValueChanged
        {
            get { return myChangedFlag; }
        }

        public void ClearValueChangedFlag()
        {
            myChangedFlag = false;
            // Clearing the flag also clears it on every member.
            foreach(object o in myList)
			{
				IValueWithEvent ve = o as IValueWithEvent;
				ve.ClearValueChangedFlag();
			}
		}

		protected void OnValueChangedEvent(IValueWithEvent source)
        {
            if (IsEventBlocked)
            {
                // Notes a change made while blocked. The changed flag itself is set only when the
                // deferred event fires.
                myBlockChangedFlag = true;
                return;
            }

			myChangedFlag = true;
			if (ValueChangedEvent != null)
				ValueChangedEvent(source);
		}

        public void BlockEvent()
        {
            // Only the outermost BlockEvent resets the pending flag, so nested blocks keep a
            // change seen under an outer one.
            if (!IsEventBlocked)
            {
                myBlockChangedFlag = false;
            }
            myBlockEventCount++;
        }

        public void UnblockEvent()
        {
            // Example: two BlockEvent calls, three member changes, then two UnblockEvent calls.
            // The first unblock leaves the count at 1 and does nothing; the second reaches 0 and
            // raises one event.
            myBlockEventCount--;
            if (!IsEventBlocked)
            {
                if (myBlockChangedFlag)
                {
                    OnValueChangedEvent(this);

                }
            }
        }

        public bool IsEventBlocked
        {
            get { return myBlockEventCount > 0; }
        }
		#region data members
		private bool myChangedFlag;
        private int myBlockEventCount;
        private bool myBlockChangedFlag;

        private System.Collections.ArrayList myList = new System.Collections.ArrayList();
		#endregion
	}
}
