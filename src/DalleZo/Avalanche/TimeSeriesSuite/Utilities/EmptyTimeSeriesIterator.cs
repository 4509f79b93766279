using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.Utilities
{
	public class EmptyTimeSeriesIterator : MarshalByRefObject, TimeSeriesIterator
	{
		#region members

		public static readonly TimeSeriesIterator Instance = new EmptyTimeSeriesIterator();

		#endregion members
		#region methods

		#region TimeSeriesIterator INTERFACE
		/// <summary>
		/// Never moves, so a walk forward or backward over this iterator ends at once.
		/// </summary>
		public bool Increment() { return false; }

		/// <summary>
		/// This method is overriden in order to make sure the object lives forever i.e. it never expires.
		/// </summary>
		/// <returns>null so that the Remoting Objects life will last as long as the Client wants it.</returns>
		public override Object InitializeLifetimeService() { return null; }

		public bool Decrement() { return false; }
		/// <summary>
		/// Always at head, so callers that check IsAtHead read none of the placeholder values
		/// below.
		/// </summary>
		public bool IsAtHead() { return true; }

		/// <summary>Returns the time of the bar we are currently at.</summary>
		/// <returns>The time of the current bar.</returns>
		public System.DateTime Time
		{
			get { return System.DateTime.MinValue; }
		}

		/// <summary>
		/// Each reader returns the same missing-value marker the composite iterator writes for an
		/// input at head: null, Int32.MinValue, Int64.MinValue, NaN.
		/// </summary>
		public object ReadField(TimeSeriesField field) { return null; }
		public int ReadIntField(TimeSeriesField field) { return Int32.MinValue; }
		public long ReadLongField(TimeSeriesField field) { return Int64.MinValue; }
		public double ReadDoubleField(TimeSeriesField field) { return Double.NaN; }
		/// <summary>
		/// Holds no state, so the shared instance serves as its own copy.
		/// </summary>
		public TimeSeriesIterator MakeCopy() { return this; }
		#endregion TimeSeriesIterator INTERFACE

		#endregion methods
	}
}
