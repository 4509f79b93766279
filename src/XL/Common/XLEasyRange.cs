/*
 * Holds a multi-area range: one optional sheet qualifier plus a local range of blocks that all
 * share that sheet. Parsing reads the sheet prefix and then the local blocks inside a reader
 * transaction that is committed only when the blocks parse. GetBlockAt rebuilds each full block
 * from a stored local block and the range's sheet, so every block reports the same book and sheet.
 * ToString always writes A1 notation.
 */
using System;

using Microsoft.Office.Interop.Excel;

using CU;
using CU.Core;
using CU.ShMem;

namespace XL.Common
{
    //
    // underlying excel range in a sheet on a book
    //
    public class XLEasyRange : ICoreXLMultiBlock
    {
        public XLEasyRange()
        {
        }
        public XLEasyRange(XLEasyBlock blk)
        {
            Set(blk);
        }


        public void Clear()
        {
            mySheet = null;
            myLocalRange.Clear();
        }
        public void ClearSheet()
        {
            mySheet = null;
        }
        public int NBlocks { get { return myLocalRange.NBlock; } }
        public XLEasyLocalBlock GetLocalBlockAt(int index)
        {
            return myLocalRange[index];
        }
        /// <summary>
        /// A new XLEasyBlock is built on each call, so changes to it do not reach this range.
        /// </summary>
        public XLEasyBlock GetBlockAt(int index)
        {
            return new XLEasyBlock(GetLocalBlockAt(index), this.mySheet);
        }
        ICoreXLBlock ICoreXLMultiBlock.GetBlockAt(int index)
        {
            return this.GetBlockAt(index);
        }

        public XLEasySheet Sheet { get { return mySheet; } }
        public XLEasyLocalRange LocalRange { get { return myLocalRange; } }

        public bool IsEmpty        {  get { return myLocalRange.IsEmpty;        } }
        public bool IsSingleBlock  {  get { return myLocalRange.IsSingleBlock;  } }
        public bool IsSingleCell   {  get { return myLocalRange.IsSingleCell;   } }

        public bool Set(StrReader rd)
        {
            Clear();
            using (var tran = rd.Begin())
            {
                mySheet = XLEasySheet.Parse(rd);
                // When the blocks fail to parse, the transaction is disposed without Commit and
                // false is returned.
                if (!myLocalRange.Set(rd))
                {
                    return false;
                }
                tran.Commit();
                return true;
            }
        }
        public void Set(XLEasyBlock blk)
        {
            // The block's sheet replaces the range's sheet, and every earlier block is dropped.
            mySheet = blk.Sheet;
            myLocalRange.Clear();
            myLocalRange.Add(blk.LocalBlock);
        }
        public void Add(XLEasyLocalBlock blk)
        {
            myLocalRange.Add(blk);
        }
        public void Add(XLEasyBlock blk)
        {
            // The first block decides the sheet; later blocks add only their local part. Adding
            // Sheet1!A1 and then Sheet2!B2 leaves both areas on Sheet1.
            if (IsEmpty)
            {
                Set(blk);
                return;
            }
            Add(blk.LocalBlock);
        }
        public static XLEasyRange Parse(StrReader rd)
        {
            var ret = new XLEasyRange();
            return ret.Set(rd) ? ret : null;
        }
        public string BookName { get { return Sheet?.Book; } }
        public string SheetName { get { return Sheet?.Sheet; } }


        private string StrSheet
        {
            get { return mySheet == null ? String.Empty : mySheet.ToString(); }
        }
        private string StrLocalA1
        {
            get { return myLocalRange.ToStringA1(); }
        }
        private string StrLocalR1C1
        {
            get { return myLocalRange.ToStringR1C1(); }
        }
        public override string ToString()
        {
            return StrSheet + StrLocalA1;
        }
        //
        // sheet
        //
        // mySheet can be local
        private XLEasySheet mySheet = null;
        //
        // local range 
        //
        private XLEasyLocalRange myLocalRange = new XLEasyLocalRange();
    }
}
