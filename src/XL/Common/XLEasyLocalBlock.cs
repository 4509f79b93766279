using System.Collections.Generic;
using CU;

namespace XL.Common
{
    /// <summary>
    /// A block of cells without a sheet: its top-left cell and its size (the local part of
    /// XLEasyBlock, which formats and parses it).
    /// </summary>
    public class XLEasyLocalBlock
    {
        public XLEasyLocalBlock(XLEasyLocalCell fromCell, int nRows, int nCols)
        {
            FromCell = new XLEasyLocalCell(fromCell);
            NRows = nRows;
            NCols = nCols;
        }

        public XLEasyLocalBlock(int row, int col, int nRows, int nCols)
            : this(new XLEasyLocalCell(row, col), nRows, nCols)
        {
        }

        public XLEasyLocalCell FromCell { get; }
        public int NRows { get; }
        public int NCols { get; }
        public int Col => FromCell.Col;

        /// <summary>One column past the last column of the block, as XLEasyBlock.ToCol.</summary>
        public int ToCol => Col + NCols;

        public bool IsSingleCell => NRows == 1 && NCols == 1;

        public string ToStringA1() => new XLEasyBlock(this).ToStringA1();
        public string ToStringR1C1() => new XLEasyBlock(this).ToStringR1C1();

        public override string ToString() => ToStringA1();
    }

    /// <summary>A list of local blocks, written "A1:B2,D4".</summary>
    public class XLEasyLocalRange
    {
        private readonly List<XLEasyLocalBlock> myBlocks = new List<XLEasyLocalBlock>();

        public int NBlock => myBlocks.Count;
        public XLEasyLocalBlock this[int index] => myBlocks[index];
        public bool IsEmpty => myBlocks.Count == 0;
        public bool IsSingleBlock => myBlocks.Count == 1;
        public bool IsSingleCell => IsSingleBlock && myBlocks[0].IsSingleCell;

        public void Clear() => myBlocks.Clear();

        public void Add(XLEasyLocalBlock blk) => myBlocks.Add(blk);

        /// <summary>Reads blocks separated by ','; the reader moves only when the whole list reads.</summary>
        public bool Set(StrReader rd)
        {
            Clear();
            using (var tran = rd.Begin())
            {
                do
                {
                    var blk = new XLEasyBlock();
                    if (!blk.Set(rd))
                    {
                        Clear();
                        return false;
                    }
                    Add(blk.LocalBlock);
                }
                while (rd.Skip(','));
                tran.Commit();
                return true;
            }
        }

        public string ToStringA1() => string.Join(",", myBlocks.ConvertAll(it => it.ToStringA1()));
        public string ToStringR1C1() => string.Join(",", myBlocks.ConvertAll(it => it.ToStringR1C1()));
    }
}
