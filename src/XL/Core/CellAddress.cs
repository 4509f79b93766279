using System;
using System.Text;

namespace XL.Core
{
    /// <summary>
    /// One cell's position on a sheet: row and column counted from 1, as Excel counts them; Address is
    /// the A1 text ("B3").
    /// </summary>
    public class CellAddress
    {
        public CellAddress(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        /// <summary>Reads an A1 address; "$" signs are ignored, a sheet prefix ("Sheet1!") is skipped.</summary>
        public CellAddress(string address)
        {
            var text = (address ?? throw new ArgumentNullException(nameof(address))).Replace("$", "").Trim();
            var bang = text.LastIndexOf('!');
            if (bang >= 0)
                text = text.Substring(bang + 1);
            int i = 0, col = 0;
            for (; i < text.Length && char.IsLetter(text[i]); i++)
                col = col * 26 + (char.ToUpperInvariant(text[i]) - 'A' + 1);
            if (col == 0 || i == text.Length || !int.TryParse(text.Substring(i), out int row) || row < 1)
                throw new FormatException("Not a cell address: " + address);
            RowIndex = row;
            ColumnIndex = col;
        }

        public int RowIndex { get; }
        public int ColumnIndex { get; }

        public string Address => ColumnName(ColumnIndex) + RowIndex;

        /// <summary>The address <paramref name="rows"/> rows down and <paramref name="columns"/> columns right.</summary>
        public CellAddress Add(int rows, int columns) => new CellAddress(RowIndex + rows, ColumnIndex + columns);

        public static string ColumnName(int columnIndex)
        {
            var sb = new StringBuilder();
            for (int n = columnIndex; n > 0; n = (n - 1) / 26)
                sb.Insert(0, (char)('A' + (n - 1) % 26));
            return sb.ToString();
        }

        public static implicit operator CellAddress(string address) => address == null ? null : new CellAddress(address);

        public override string ToString() => Address;

        /// <summary>The address through a template with the column name at {0} and the row at {1}, as "${0}{1}".</summary>
        public string ToString(string format) => string.Format(format, ColumnName(ColumnIndex), RowIndex);
    }

    /// <summary>A rectangle of cells, "A1:C5" (a single cell "A1" is a 1 by 1 range).</summary>
    public class CellAddressRange
    {
        public CellAddressRange(CellAddress from, CellAddress to)
        {
            From = from;
            To = to;
        }

        /// <summary>Reads "A1:C5" or "A1"; an unreadable text gives a range that is not IsValid.</summary>
        public CellAddressRange(string address)
        {
            try
            {
                var parts = (address ?? "").Split(':');
                From = new CellAddress(parts[0]);
                To = parts.Length > 1 ? new CellAddress(parts[1]) : From;
            }
            catch (FormatException)
            {
                From = To = null;
            }
        }

        public CellAddress From { get; }
        public CellAddress To { get; }
        public bool IsValid => From != null && To != null;
        public int RowSpan => IsValid ? To.RowIndex - From.RowIndex + 1 : 0;
        public int ColSpan => IsValid ? To.ColumnIndex - From.ColumnIndex + 1 : 0;
        public string Address => !IsValid ? "" : RowSpan == 1 && ColSpan == 1 ? From.Address : From.Address + ":" + To.Address;

        public static implicit operator CellAddressRange(string address) => new CellAddressRange(address);

        /// <summary>The range's top-left cell.</summary>
        public static implicit operator CellAddress(CellAddressRange range) => range?.From;

        public override string ToString() => Address;
    }
}
