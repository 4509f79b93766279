using System;

namespace CU.ShMem
{
	/// <summary>
	/// Passes a DateTime given either as a value or as a flat DateTime scalar, like TStringParam
	/// does for strings. ToString gives the current culture's text, which DateTime.Parse reads
	/// back.
	/// </summary>
	public struct TDateTimeParam
	{
		DateTime myValue;

		public static implicit operator TDateTimeParam(DateTime value) => new TDateTimeParam(value);
		public static implicit operator TDateTimeParam(TScalar<DateTime> s) => new TDateTimeParam(s.Value);

		public TDateTimeParam(DateTime value)
		{
			myValue = value;
		}

		public DateTime Value => myValue;

		public override string ToString() => myValue.ToString();
	}
}
