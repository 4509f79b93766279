/*
 * A base for subscription-fed calculators. Subclasses set Topic and an ID from the shared counter
 * and then subscribe. Assigning Value stores it and raises the calculated-value event.
 */
using System;
using System.Windows.Threading;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
	public abstract class TopicCalculator : BaseFunctionCalculator, IDisposable
	{
		/// <summary>
		/// One counter is shared by every subclass and starts at 1000, so IDs run 1000, 1001 and
		/// onward.
		/// </summary>
		protected static UInt32 nextID = 1000;
		protected static UInt32 GetNextID() { return nextID++; }

		#region Properties

		/**
		 * The R topic
		 */
		public virtual String Topic
		{
			get; set;
		}


		/**
		 * Per function call id generated
		 */
		public virtual UInt32 ID
		{
			get; set;
		}


		IExpValue myValue;
		/**
		 * Subscription value
		 */
		public virtual IExpValue Value
		{
			get
			{
				return myValue;
			}
			set
			{
				// The event fires on every assignment, even when the value is unchanged.
				myValue = value;
				FireValueCalculated(this, value);
			}
		}

    #endregion

    #region IDisposable Members

    public void Dispose()
		{
		}

		#endregion
	}
}
