using System;
using System.Runtime.InteropServices;

namespace CU
{
	/// <summary>Various implementations of series borders</summary>
	public struct CUSeriesBorderDef
	{
		/// <summary>Type of a border</summary>
		public enum ETypeID : byte
			{
				/// <summary>Undefined border</summary>
				Undefined,
				/// <summary>Fixed time border</summary>
				FixedTime,
				/// <summary>Volatile time border</summary>
				VolatileTime,
				/// <summary>Bar count border</summary>
				BarCount,
			}

		/// <summary>Undefined border</summary>
		public static readonly CUSeriesBorderDef Undefined = new CUSeriesBorderDef();

		/// <summary>Min fixed time</summary>
		public static readonly CUSeriesBorderDef MinTime = new CUSeriesBorderDef(SFixed.MinValue);

		/// <summary>Max fixed time</summary>
		public static readonly CUSeriesBorderDef MaxTime = new CUSeriesBorderDef(SFixed.MaxValue);

		// implementation
		#region TVolatileCodec

		private class TVolatileCodec: IStrCodec<CUSeriesBorderDef>
		{
			/// <summary>
			/// Both the integer and the unit must be present. A missing part consumes nothing, so
			/// the whole text is rejected.
			/// </summary>
			public int Recognize(StrView s)
			{
				var n = StrCodec.Int.Skip(ref s);
				if(n == 0)
					return 0;

				var m = CUTimeUnit.ShortNameCodec.Skip(ref s);
				if(m == 0)
					return 0;

				return n + m;
			}

			public int Decode(StrView s, out CUSeriesBorderDef value)
			{
				int offset;
				var n = StrCodec.Int.ReadDecoded(ref s, out offset);
				// On failure the value is Undefined and 0 characters are consumed.
				if(n == 0)
				{
					value = new CUSeriesBorderDef();
					return 0;
				}

				CUTimeUnit unit;
				var m = CUTimeUnit.ShortNameCodec.ReadDecoded(ref s, out unit);
				if(m == 0)
				{
					value = new CUSeriesBorderDef();
					return 0;
				}

				// The text is an offset followed by a unit short name. It always gives a volatile
				// border.
				value = new CUSeriesBorderDef(unit, offset);
				return n + m;
			}

			public int Encode(IStrWriter wr, CUSeriesBorderDef value)
			{
				// Only volatile borders have this form. Other kinds write nothing and return 0.
				if(!value.IsVolatileTime)
					return 0;

				var n = wr.Append(StrCodec.Int, value.VolatileOffset);
				var m = wr.Append(CUTimeUnit.ShortNameCodec, value.VolatileUnit);
				return n + m;
			}
		}

		#endregion

		#region TCodec

		private class TCodec: IStrCodec<CUSeriesBorderDef>
		{
			public int Recognize(StrView s)
			{
				// The date-time form is tried first because a date begins with digits that the
				// integer codec would otherwise take as a bar count.
				var n = StrCodec.DateTime.Recognize(s);
				if(n == 0)
					n = StrCodec.Int.Recognize(s);
				return n;
			}

			public int Decode(StrView s, out CUSeriesBorderDef value)
			{
				var n = StrCodec.DateTime.Decode(s, out var dt);
				if (n > 0)
				{
					value = new CUSeriesBorderDef(dt);
					return n;
				}

				n = StrCodec.Int.Decode(s, out var bc);
				if(n > 0)
				{
					value = new CUSeriesBorderDef(bc);
					return n;
				}

				value = Undefined;
				return 0;
			}

			public int Encode(IStrWriter wr, CUSeriesBorderDef value)
			{
				// Volatile and undefined borders are not written by this codec and return 0.
				if(value.IsFixedTime)
					return wr.Append(StrCodec.DateTime, value.GetFixedTime());

				if(value.IsBarCount)
					return wr.Append(StrCodec.Int, value.GetBarCount());

				return 0;
			}
		}

		#endregion
		#region SFixed

		/// <summary>
		/// All three layouts are 8 bytes, with the border type at byte 7, so TypeID can read any of
		/// them through the SFixed view.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct SFixed
		{
			[FieldOffset(0)] public int LoSeconds;
			[FieldOffset(sizeof(int))] public short HiSeconds;
			[FieldOffset(sizeof(int) + sizeof(short))] public byte SkipByte;
			[FieldOffset(sizeof(int) + sizeof(short) + 1)] public ETypeID BorderType;

			/// <summary>
			/// These are whole seconds since DateTime.MinValue. The maximum, about 3.16e11, needs
			/// under 48 bits, so it fits in the int plus the short.
			/// </summary>
			private static readonly long MinTotalSeconds, MaxTotalSeconds;

			private static void VerifyTotalSeconds(long value)
			{
				if(!(MinTotalSeconds <= value && value <= MaxTotalSeconds))
					throw new ArgumentOutOfRangeException();
			}

			public static readonly SFixed
				MinValue,
				MaxValue;

			static SFixed()
			{
				// Integer division drops sub-second ticks. A time of 12:00:00.9 is stored as
				// 12:00:00.
				MinTotalSeconds = DateTime.MinValue.Ticks / TimeSpan.TicksPerSecond;
				MaxTotalSeconds = DateTime.MaxValue.Ticks / TimeSpan.TicksPerSecond;
				MinValue = new SFixed(MinTotalSeconds);
				MaxValue = new SFixed(MaxTotalSeconds);
			}

			public SFixed(DateTime value)
				: this(value.Ticks / TimeSpan.TicksPerSecond)
			{
			}

			private SFixed(long totalSeconds)
			{
				// Values outside the DateTime range throw here instead of wrapping in the 48-bit
				// split.
				VerifyTotalSeconds(totalSeconds);

				var (hi, lo) = IntUtil.Split(totalSeconds);
				LoSeconds = lo;
				HiSeconds = (short)hi;
				// Zeroing the spare byte keeps the packed long identical for equal times.
				SkipByte = 0;
				BorderType = ETypeID.FixedTime;
			}

			public long TotalSecond
				=> IntUtil.Join(HiSeconds, LoSeconds);

			public DateTime GetTime()
				=> new DateTime(TotalSecond * TimeSpan.TicksPerSecond);

			public bool IsMinTime
				=> TotalSecond == MinTotalSeconds;

            public bool IsMaxTime
				=> TotalSecond == MaxTotalSeconds;
        }

		#endregion
		#region SVolatile

		[StructLayout(LayoutKind.Explicit)]
		private struct SVolatile
		{
			[FieldOffset(0)] public int Offset;
			[FieldOffset(sizeof(int))] public short SkipShort;
			[FieldOffset(sizeof(int) + sizeof(short))] public CUTimeUnit Unit;
			[FieldOffset(sizeof(int) + sizeof(short) + 1)] public ETypeID BorderType;

			/// <summary>
			/// The offset must fit the 32-bit field.
			/// </summary>
			private const long MinOffset = int.MinValue, MaxOffset = int.MaxValue;

			private static bool VerifyOffset(long value)
				=> MinOffset <= value && value <= MaxOffset;

			private static int SafeOffset(long value)
			{
				// An out-of-range offset quietly becomes 0, meaning the unit's current period,
				// rather than throwing.
				if(!VerifyOffset(value))
					return 0;
				return (int)value;
			}

			public SVolatile(CUTimeUnit unit, long offset)
			{
				Offset = SafeOffset(offset);
				Unit = unit;
				SkipShort = 0;
				BorderType = ETypeID.VolatileTime;
			}

			public TimeSpan GetTimeSpan()
				=> Unit.GetTimeSpan(Offset);

			public DateTime GetTime()
			{
				// Evaluated against the current UTC clock at each call, so the result changes over
				// time.
				DateTime begin = Unit.UtcNowBegin;
				return Unit.Add(begin, Offset);
			}
		}

		#endregion
		#region SBarCount

		[StructLayout(LayoutKind.Explicit)]
		private struct SBarCount
		{
			[FieldOffset(0)] public int BarCount;
			[FieldOffset(sizeof(int))] public short SkipShort;
			[FieldOffset(sizeof(int) + sizeof(short))] public byte SkipByte;
			[FieldOffset(sizeof(int) + sizeof(short) + 1)] public ETypeID BorderType;

			/// <summary>
			/// The count is stored unchecked. Zero and negative values are kept as given.
			/// </summary>
			public SBarCount(int barCount)
			{
				BarCount = barCount;
				SkipShort = 0;
				SkipByte = 0;
				BorderType = ETypeID.BarCount;
			}
		}

		#endregion

		/// <summary>Initializes from other</summary>
		public CUSeriesBorderDef(CUSeriesBorderDef other)
			=> myData = other.myData;

		/// <summary>Creates a border with a fixed date-time</summary>
		public CUSeriesBorderDef(DateTime dtFixed)
			=> myData = calcFixed(dtFixed);

		/// <summary>Creates a border with a fixed bar count</summary>
		public CUSeriesBorderDef(int barCount)
			=> myData = calcBarCount(barCount);

		/// <summary>Creates a border with a volatile date-time</summary>
		public CUSeriesBorderDef(CUTimeUnit timeUnit, long offset)
			=> myData = calcVolatile(timeUnit, offset);

		/// <summary>Creates a border with a date-time relative to another one</summary>
		public CUSeriesBorderDef(CUSeriesBorderDef other, TimeSpan offset)
			=> myData = calcRelative(other, offset);

		/// <summary>Creates a border with a date-time relative to another one</summary>
		public CUSeriesBorderDef(CUSeriesBorderDef other, CUTimeUnit timeUnit, long offset)
		{
			// The offset is first converted to a span using the unit's length.
			var span = timeUnit.GetTimeSpan(offset);
			myData = calcRelative(other, span);
		}

		/// <summary>
		/// Used for MinTime and MaxTime, which are built from seconds and not from a DateTime.
		/// </summary>
		private CUSeriesBorderDef(SFixed data)
			=> myData = AsLong(data);

		/// <summary>Returns the type of the current border</summary>
		public ETypeID TypeID
			=> AsFixed(myData).BorderType;

		/// <summary>Checks if the current value has been defined</summary>
		public bool IsDefined
			=> IsFixedTime || IsVolatileTime || IsBarCount;

        /// <summary>Checks if the current border is defined with fixed date-time</summary>
        public bool IsFixedTime
			=> TypeID == ETypeID.FixedTime;

		/// <summary>Returns fixed time value or throw</summary>
		public DateTime GetFixedTime()
			=> AsFixed(myData).GetTime();

		/// <summary>Checks if the current border is defined with volatile date-time</summary>
		public bool IsVolatileTime
			=> TypeID == ETypeID.VolatileTime;

		/// <summary>Returns volatile unit or throw</summary>
		public CUTimeUnit VolatileUnit
			=> AsVolatile(myData).Unit;

		/// <summary>Returns volatile offset or throw</summary>
		public int VolatileOffset
			=> AsVolatile(myData).Offset;

		/// <summary>Return the volatile time value or throw</summary>
		/// <returns>Time based on a relative time of the time unit</returns>
		public DateTime GetVolatileTime()
			=> AsVolatile(myData).GetTime();

		/// <summary>Return the volatile time span or throw</summary>
		/// <returns>Time span based on a relative time of the time unit</returns>
		public TimeSpan GetVolatileTimeSpan()
			=> AsVolatile(myData).GetTimeSpan();

		/// <summary>Checks if the border has any kind of time</summary>
		public bool IsTime
			=> IsFixedTime || IsVolatileTime;

		/// <summary>Returns any type of border date</summary>
		/// <returns>For fixed border returns <see cref="GetFixedTime"/>,
		/// for volatile border returns <see cref="GetVolatileTime"/>,
		/// otherwise returns <see cref="DateTime.MinValue"/>.
		/// Doesn't throw</returns>
		public DateTime GetTime()
			=> IsFixedTime
			? GetFixedTime()
			: IsVolatileTime
			? GetVolatileTime()
			: DateTime.MinValue;

        /// <summary>Checks if the time equals the minimum value 'CU.CUSeriesBorderDef.MinTime'</summary>
        public bool IsMinTime
			=> IsFixedTime && AsFixed(myData).IsMinTime;

        /// <summary>Checks if the times equals the maximum value 'CU.CUSeriesBorderDef.MaxTime'</summary>
        public bool IsMaxTime
			=> IsFixedTime && AsFixed(myData).IsMaxTime;

		/// <summary>Checks if the current border is defined with bar count</summary>
		public bool IsBarCount
			=> TypeID == ETypeID.BarCount;

		/// <summary>Returns bar count or throws</summary>
		public int GetBarCount()
			=> AsBarCount(myData).BarCount;

		/// <summary>Converts volatile borders to non-volatile; other borders remain unchanged</summary>
		public CUSeriesBorderDef GetNonVolatile()
			=> IsVolatileTime
			? new CUSeriesBorderDef(GetVolatileTime())
			: this;

		/// <summary>
		/// Every packed value is a single long, so copying and the default value are cheap. A
		/// default of 0 reads as Undefined.
		/// </summary>
		private static long calcFixed(DateTime value)
			=> AsLong(new SFixed(value));

		private static long calcBarCount(int barCount)
			=> AsLong(new SBarCount(barCount));

		private static long calcVolatile(CUTimeUnit unit, long offset)
			=> AsLong(new SVolatile(unit, offset));

		private static long calcRelative(CUSeriesBorderDef other, TimeSpan offsetFromOther)
		{
			if(other.IsFixedTime)
			{
				// A fixed base stays fixed. The result is truncated to whole seconds and throws if
				// it leaves the DateTime range.
				return calcFixed(other.GetFixedTime().Add(offsetFromOther));
			}
			else if(other.IsVolatileTime)
			{
				// A volatile base stays volatile in its own unit. The combined span is converted
				// back to a count of that unit.
				var unit = other.VolatileUnit;
				var totalSpan = offsetFromOther + other.GetVolatileTimeSpan();
				long offset = unit.GetCount(totalSpan, false);
				return calcVolatile(unit, offset);
			}
			// A bar count or undefined base gives 0, which is an Undefined border.
			return 0;
		}

		private static long alignDown(long value, long alignTo)
		{
			var rem = value % alignTo;
			return value - rem;
		}

		/// <summary>
		/// The reinterpretation reads 8 bytes, so T must be one of the 8-byte layouts above.
		/// </summary>
		private static unsafe long AsLong<T>(T data)
			where T: unmanaged
			=> *(long*)&data;

		private static unsafe SFixed AsFixed(long data)
			=> *(SFixed*)&data;

		private static unsafe SVolatile AsVolatile(long data)
			=> *(SVolatile*)&data;

		private static unsafe SBarCount AsBarCount(long data)
			=> *(SBarCount*)&data;

		private long myData;
	}
}
