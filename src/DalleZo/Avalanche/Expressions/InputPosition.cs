/*
 * Immutable row and column pair compared by value. The == operator treats two nulls as equal and
 * null as unequal to any position, and Equals follows the same rule.
 */
namespace DalleZo.Avalanche.Expressions
{

	public sealed class InputPosition
	{
		public readonly int Column;
		public readonly int Row;

		public InputPosition(int row, int column)
		{
			Row = row;
			Column = column;
		}

		public static bool operator ==(InputPosition p1, InputPosition p2)
		{
			bool notNull1 = (object)p1 != null;
			bool notNull2 = (object)p2 != null;

			if (notNull1 && notNull2)
			{
				return p1.Row == p2.Row && p1.Column == p2.Column;
			}
			else
				return notNull1 == notNull2;
		}

		public static bool operator !=(InputPosition p1, InputPosition p2)
		{
			return !(p1 == p2);
		}

		public override bool Equals(object obj)
		{
			var pos = obj as InputPosition;

			return obj != null && pos == this;
		}

		public override int GetHashCode()
		{
			// For row 2 and column 3 the hash is 2 + 120 * 3 = 362.
			return Row.GetHashCode() + 120 * Column.GetHashCode();
		}
	}
}
