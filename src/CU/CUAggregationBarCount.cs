/*
 * Holds an aggregation bar count, clamped into a ushort, where 0 and 1 both count as undefined. It
 * also provides a text codec that writes undefined counts as an empty string.
 */
namespace CU
{
	public struct CUAggregationBarCount
	{
		public const int MinBarCount = 0;
		public const int MaxBarCount = 0xFFFF;

		ushort myBarCount;

		public CUAggregationBarCount(int barCount)
		{
			this.myBarCount = normalizeBarCount(barCount);
		}

		public void Clear()
		{
			this.myBarCount = 0;
		}

		public bool IsDefined { get { return this.myBarCount > 1; } }
		public bool IsUndefined { get { return this.myBarCount <= 1; } }

		/// <summary>
		/// Example: new CUAggregationBarCount(-5) stores 0, so Value is 1 and StrValue is empty. An
		/// input of 70000 is clamped to 65535.
		/// </summary>
		public int Value { get { if (!this.IsDefined) return 1; return this.myBarCount; } }
		public string StrValue { get { if (!this.IsDefined) return string.Empty; return this.myBarCount.ToString(); } }

		private static ushort normalizeBarCount(int barCount)
		{
			if (barCount < 0) return 0;
			if (barCount > MaxBarCount) return MaxBarCount;
			return (ushort)barCount;
		}


		private class TCodec : IStrCodec<CUAggregationBarCount>
		{
			public int Recognize(StrView s)
			{
				return StrCodec.UShort.Recognize(s);
			}

			public int Decode(StrView s, out CUAggregationBarCount value)
			{
				ushort val;
				var cnt = StrCodec.UShort.Decode(s, out val);
				// Decoding goes through the UShort codec, and the constructor then applies the
				// same normalisation as any other input.
				value = new CUAggregationBarCount(val);
				return cnt;
			}

			public int Encode(IStrWriter wr, CUAggregationBarCount value)
			{
				return wr.Append(value.StrValue);
			}
		}

		public static readonly IStrCodec<CUAggregationBarCount> Codec = new TCodec();
	}
}
