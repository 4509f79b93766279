/*
 * A fixed point in time for charts: GetDateTime ignores the supplied now and returns the stored
 * value, and Equals and GetHashCode go by that stored DateTime alone, so it can equal only another
 * AbsoluteAtDate.
 */
using System;


namespace DalleZo.Avalanche.Charts
{
	[Serializable]
	public class AbsoluteAtDate : AtDate {
		private readonly DateTime myDateTime;

		public AbsoluteAtDate(DateTime dateTime) {
			myDateTime = dateTime;
		}

		public bool IsRelative {
			get {
				return false;
			}
		}

		public bool IsAbsolute {
			get {
				return true;
			}
		}

		public DateTime DateTime {
			get {
				return myDateTime;
			}
		}

		public DateTime GetDateTime(DateTime now) {
			return myDateTime;
		}

		public override bool Equals(object obj) {
			if (obj is AbsoluteAtDate)
				return myDateTime.Equals(((AbsoluteAtDate)obj).myDateTime);

			return false;
		}

		public override int GetHashCode() {
			return myDateTime.GetHashCode();
		}
	}
}
