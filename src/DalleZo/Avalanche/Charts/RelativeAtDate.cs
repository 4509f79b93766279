/*
 * Describes a chart date as an offset back from a reference time, given by a unit letter and a
 * count. The reference time comes from TranslateDateTimeToReferenceTime. It is captured at
 * construction and replaced by ResetReferenceTime. The DateTime property works from that stored
 * reference, while GetDateTime translates a fresh now each call. HasReferenceTimeRolled tells a
 * caller when the stored reference no longer matches now, before it resets it. ToString and Parse
 * convert to and from text such as "-5D" or "0".
 */
using System;


namespace DalleZo.Avalanche.Charts
{
	[Serializable]
	public class RelativeAtDate : AtDate {
		public readonly char Unit;
		public readonly int Offset;

		private DateTime myReferenceTime;

		public RelativeAtDate(char anUnit, int anOffset) {
			Unit = anUnit;
			Offset = anOffset;
			ResetReferenceTime(DateTime.Now);
		}

		public bool IsRelative {
			get {
				return true;
			}
		}

		public bool IsAbsolute {
			get {
				return false;
			}
		}

		public DateTime DateTime {
			get{
				return CalculateDateTimeFromReferenceTime(myReferenceTime);
			}
		}

		/// <summary>
		/// Only 'D', 'W' and 'M' are recognised, and any other unit returns DateTime.MaxValue.
		/// Example: 'W' with Offset 2 subtracts 14 days, and 'M' with Offset 3 goes back three
		/// calendar months.
		/// </summary>
		private DateTime CalculateDateTimeFromReferenceTime(DateTime referenceTime) {
			DateTime dt = DateTime.MaxValue;

			if(Unit == 'D'){
				dt = referenceTime.Subtract(TimeSpan.FromDays(Offset));
			}else if(Unit == 'W'){
				dt = referenceTime.Subtract(TimeSpan.FromDays(7*Offset));
			}else if(Unit == 'M'){
				dt = referenceTime.AddMonths(-1*Offset);
			}

			return dt;
		}

		public bool HasReferenceTimeRolled(DateTime now) {
			DateTime refDT = TranslateDateTimeToReferenceTime(now);
			return !refDT.Equals(myReferenceTime);
		}

		public void ResetReferenceTime(DateTime now) {
			myReferenceTime = TranslateDateTimeToReferenceTime(now);
		}

		public DateTime GetDateTime(DateTime now) {
			DateTime refDT = TranslateDateTimeToReferenceTime(now);
			return CalculateDateTimeFromReferenceTime(refDT);
		}

		protected virtual DateTime TranslateDateTimeToReferenceTime(DateTime now) {
			return FuturesSymbolReplacer.TranslateDateTimeToReferenceTime(now);
		}

		public override bool Equals(object obj) {
			if (obj is RelativeAtDate) {
				RelativeAtDate rd = (RelativeAtDate)obj;
				// Zero offsets compare equal whatever their unit, and ToString prints "0" for all
				// of them, so the string-based hash stays consistent with Equals.
				if (Offset == 0 && rd.Offset == 0) return true;
				return Unit == rd.Unit && Offset == rd.Offset;
			}
			return false;
		}

		public override int GetHashCode() {
			return ToString().GetHashCode(); // kind of lame, but will work since ToString() uniquely IDs the instance
		}

		public override string ToString() {
			if(Offset == 0) {
				return "0";
			} else {
				return "-" + Offset.ToString() + Unit.ToString();
			}
		}

		/// <summary>
		/// The last character is taken as the unit and the rest must parse as an int, else
		/// int.Parse throws; "-3M" and "3M" give the same result.
		/// </summary>
		public static RelativeAtDate Parse(string datePart) {
			if (datePart == "0")
				return new RelativeAtDate('D', 0); // handles old-style situations where a hashcode was missing from the 0M text

			if (datePart.StartsWith("-")) {
				datePart = datePart.Substring(1);
			}

			char unit = datePart.ToCharArray()[datePart.Length-1];
			int offset = int.Parse(datePart.Substring(0, datePart.Length-1));
			return new RelativeAtDate(unit, offset);
		}
	}
}
