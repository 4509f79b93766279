using System;

namespace DalleZo.Utility
{
	/// <summary>
	/// A field value that is either a plain date (midnight, no time part) or a full date and time.
	/// </summary>
	[Serializable]
	public struct DateOrDateTime
	{
		private readonly DateTime myDateTime;

		public DateOrDateTime(DateTime t)
		{
			myDateTime = t;
		}

		public static readonly DateOrDateTime Undefined = new DateOrDateTime(DateTime.MinValue);

		public bool IsUndefined { get { return myDateTime == DateTime.MinValue; } }

		public DateTime DateTime { get { return myDateTime; } }

		public bool HasTimeComponent { get { return myDateTime.TimeOfDay != TimeSpan.Zero; } }

		public Date Date { get { return IsUndefined ? Date.Undefined : new Date(myDateTime); } }

		public override string ToString()
		{
			if (IsUndefined)
				return "";
			return HasTimeComponent ? myDateTime.ToString() : Date.ToString();
		}
	}
}
