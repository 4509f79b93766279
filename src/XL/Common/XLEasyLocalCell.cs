/*
 * Represents one cell address as a row part and a column part, each keeping its own
 * absolute/relative flag, index and base, and converts it to and from A1 and R1C1 text. Parsing
 * reads from a CU.StrReader inside a transaction that is committed only when both parts succeed,
 * and the static Parse factories return null on failure. Moves recompute the indices and report
 * validity from both parts. A nested UnitTest class logs parse, formatting and round-trip results.
 */
using System;
using CU;                                                       // StrReader, StrReaderTransaction

namespace XL.Common
{
    // a cell is one row and one column address, but each differs independently relative or absolute
    public class XLEasyLocalCell
    {
    /// <summary>
    /// Row and column are held separately so that each can be absolute or relative on its own;
    /// every property below forwards to one of these two parts.
    /// </summary>
    private XLEasyRow                                myRowAddr;
    private XLEasyColumn                             myColAddr;

    /// <summary>
    /// Returns null rather than a half-filled cell when the text is not a complete A1 address.
    /// </summary>
    public static XLEasyLocalCell ParseA1(CU.StrReader rd)
    {
        XLEasyLocalCell ans = new XLEasyLocalCell();
        if (!ans.SetA1(rd))
            return null;
        return ans;
    }

    public static XLEasyLocalCell ParseR1C1(CU.StrReader rd)
    {
        XLEasyLocalCell ans = new XLEasyLocalCell();
        if (!ans.SetR1C1(rd))
            return null;
        return ans;
    }

    /// <summary>
    /// Accepts either notation through Set, which tries R1C1 before A1.
    /// </summary>
    public static XLEasyLocalCell Parse(CU.StrReader rd)
    {
        XLEasyLocalCell ans = new XLEasyLocalCell();
        if (!ans.Set(rd))
            return null;
        return ans;
    }

    public XLEasyLocalCell() { }

    public XLEasyLocalCell(XLEasyLocalCell other)              { Set(other); }
    public XLEasyLocalCell(XLEasyLocalCell other,
                        int rowOffset, int colOffset)   { Set(other, rowOffset, colOffset); }
    public XLEasyLocalCell(string sAddr)                { Set(sAddr); }
    public XLEasyLocalCell(int row, int col)            { Set(row, col); }

    public void                  Clear()
    {
        myRowAddr.Clear();
        myColAddr.Clear();
    }
    
    public void                  Set(XLEasyLocalCell other)                              
    {
        myRowAddr.Set(other.myRowAddr);
        myColAddr.Set(other.myColAddr);
    }
    /// <summary>
    /// Copies other, then shifts by the offsets; the validity result of MoveBy is discarded here,
    /// so callers must check IsValid themselves.
    /// </summary>
    public void                  Set(XLEasyLocalCell other,
                                        int rowOffset, int colOffset)           
    { 
        Set(other); 
        MoveBy(rowOffset, colOffset); 
    }
    public void                  Set(int row, int col)                       
    { 
        this.Row = row; 
        this.Col = col; 
    }

    /// <summary>
    /// A cell is valid only when both its row part and its column part are valid.
    /// </summary>
    public bool                  IsValid
    {
        get { return myRowAddr.IsValid && myColAddr.IsValid;  }
    }

    public XLEasyLocalCell               Clone()                                             
    { 
        return new XLEasyLocalCell(this); 
    }

    /// <summary>
    /// Always stores the new indices first and only then reports whether they form a valid address,
    /// so an invalid move still changes the cell.
    /// </summary>
    public bool                  MoveTo(int row, int col)    
    { 
        Set(row, col);
        return IsValid; 
    }

    /// <summary>
    /// Offsets are added to the current indices, e.g. Row 5 and MoveUp(2) becomes MoveBy(-2, 0),
    /// then MoveTo(3, Col).
    /// </summary>
    public bool                  MoveBy(int rowOffset, int colOffset)        
    { 
        return MoveTo(this.Row + rowOffset, this.Col + colOffset);    
    }

    public bool                  MoveLeft(int nCols)                         
    { 
        return MoveBy(0, -nCols);                                          
    }

    public bool                  MoveRight(int nCols)                        
    { 
        return MoveBy(0, nCols);                                          
    }

    public bool                  MoveUp(int nRows)                           
    { 
        return MoveBy(-nRows, 0);                                          
    }

    public bool                  MoveDown(int nRows)                         
    { 
        return MoveBy(nRows, 0);                                          
    }

    /// <summary>
    /// Leaves this cell unchanged and returns a moved copy built through the copy-with-offset
    /// constructor.
    /// </summary>
    public XLEasyLocalCell               GetMovedBy(int rowOffset, int colOffset)  
    { 
        return new XLEasyLocalCell(this, rowOffset, colOffset); 
    }

    public XLEasyLocalCell               GetMovedLeft(int nCols)                   
    { 
        return this.GetMovedBy(0, -nCols); 
    }

    public XLEasyLocalCell               GetMovedRight(int nCols)                  
    { 
        return this.GetMovedBy(0, nCols);  
    }

    public XLEasyLocalCell               GetMovedUp(int nRows)                     
    { 
        return this.GetMovedBy(-nRows, 0); 
    }

    public XLEasyLocalCell               GetMovedDown(int nRows)                   
    { 
        return this.GetMovedBy(nRows, 0);  
    }

    public int 					Row
    { 
        get { return myRowAddr.Index; }
        set { myRowAddr.Index = value; } 
    }

    public int 					Col
    { 
        get { return myColAddr.Index; }
        set { myColAddr.Index = value; }
    }

    public bool                  IsRowAbsolute
    { 
        get { return myRowAddr.IsAbsolute; }
        set { myRowAddr.IsAbsolute = value; }
    }

    public bool                  IsColAbsolute
    { 
        get { return myColAddr.IsAbsolute; }
        set { myColAddr.IsAbsolute = value; }
    }

    /// <summary>
    /// The getter reads only the row part, while the setter writes both parts, which keeps the two
    /// notations in step.
    /// </summary>
    public bool                  IsR1C1
    { 
        get { return myRowAddr.IsR1C1; }
        set { myRowAddr.IsR1C1 = myColAddr.IsR1C1 = value; }
    }

    public int					 RelativeToRow
    {
        get { return myRowAddr.RelativeTo; }
        set { myRowAddr.RelativeTo = value; }
    }

    public int					 RelativeToCol
    {
        get { return myColAddr.RelativeTo; }
        set { myColAddr.RelativeTo = value; }
    }

    /// <summary>
    /// The getter builds a new cell from the two bases, so changing it does not affect this cell;
    /// setting null resets both bases to 0.
    /// </summary>
    public XLEasyLocalCell RelativeTo
    {
        get { return new XLEasyLocalCell() { Row = RelativeToRow, Col = RelativeToCol }; }
        set { RelativeToRow = (value!=null) ? value.Row : 0; RelativeToCol = (value!=null) ? value.Col : 0; }

    }

    /// <summary>
    /// A1 text puts the column before the row, so column 3 and row 5 give the column letters
    /// followed by 5; an invalid cell gives an empty string.
    /// </summary>
    public string                ToStringA1()                            
    { 
        if (!IsValid)  
            return String.Empty;

        return myColAddr.ToStringA1() + myRowAddr.ToStringA1(); 
    }

    /// <summary>
    /// R1C1 text puts the row before the column, the reverse of A1 order.
    /// </summary>
    public string                ToStringR1C1()                          
    { 
        if (!IsValid)  
            return String.Empty;

        return myRowAddr.ToStringR1C1() +  myColAddr.ToStringR1C1();
    }

    public override string       ToString()                              
    { 
        if (!IsR1C1)
            return ToStringA1();

        return ToStringR1C1();
    }

    public string                ToInfoString()                              
    { 
        return "Row=(" + RowAddr.ToInfoString() + ");Col=(" + ColAddr.ToInfoString() + ");"; 
    }

    /// <summary>
    /// The column is read first because A1 text starts with the column letters; if either part
    /// fails, the transaction is disposed without Commit.
    /// </summary>
    public bool                  SetA1(CU.StrReader rd)
    {
        using (CU.StrReaderTransaction tA = rd.Begin())
        {
            if (!myColAddr.SetA1(rd)) return false;
            if (!myRowAddr.SetA1(rd)) return false;
            tA.Commit();
            return true;
        }
    }

    /// <summary>
    /// The bases are passed on to each part, so bracketed relative offsets such as R[-1] are read
    /// against relativeToRow and relativeToCol.
    /// </summary>
    public bool                  SetR1C1(CU.StrReader rd, int relativeToRow=0, int relativeToCol=0)
    {
        using (StrReaderTransaction tR1C1 = rd.Begin())
        {
            if (!myRowAddr.SetR1C1(rd, relativeToRow)) return false;
            if (!myColAddr.SetR1C1(rd, relativeToCol)) return false;
            tR1C1.Commit();
            return true;
        }
    }

    public bool                  SetR1C1(CU.StrReader rd, XLEasyLocalCell relativeTo)
    {
        return SetR1C1(rd, relativeTo.Row, relativeTo.Col);
    }

    /// <summary>
    /// R1C1 is tried first, so text that both readers would accept is taken as R1C1; each attempt
    /// runs in its own transaction.
    /// </summary>
    public bool                  Set(CU.StrReader rd, 
                                    int relativeToRow=0, int relativeToCol=0)
    {
        if (SetR1C1(rd, relativeToRow, relativeToCol)) return true;
        if (SetA1(rd)) return true;
        return false;
    }

    public bool                  Set(CU.StrReader rd, XLEasyLocalCell relativeTo)
    {
        return Set(rd, relativeTo.Row, relativeTo.Col);
    }

    public XLEasyRow                     RowAddr    { get { return myRowAddr; } }
    public XLEasyColumn                  ColAddr    { get { return myColAddr; } }

    /// <summary>
    /// Compares only the row and column indices; absolute flags, bases and notation are ignored.
    /// </summary>
    public bool					 IsEqual(XLEasyLocalCell other)
    {
        return other.Col==this.Col && other.Row==this.Row;    
    }

    public class UnitTest
    {
        /// <summary>
        /// Runs only exactTest, inside the log block returned by XLLinkUnitTest.GetLogBlock.
        /// </summary>
        public static void               Execute()                                                
        { 
            using (IDisposable tl = XLLinkUnitTest.GetLogBlock())
                exactTest();
        }
        
        
        /// <summary>
        /// Sample inputs mix A1 forms (lower case, $ on the row, on the column or on both) with
        /// absolute R1C1 and bracketed relative R1C1 offsets, including negative ones.
        /// </summary>
        static string[]                 testParseSA = new string[] { "A1", "b5", "C$222", "def237", "$A5", "$b3", "$C44", "$def$9999",
                                                                     "R2C0", "R3C1", "R55C55", "R4321C1234",
                                                                     "R[5]C[0]", "R[-1]C[1]", "R[55]C[-55]", "R[4321]C[1234]"};

        static void                 testToString(int row, int col)
        {
            XLEasyLocalCell a1 = new XLEasyLocalCell(row, col);
            string sA1 = a1.ToString();
            XLLinkUnitTest.Log(String.Format("({0},{1}) => {2}", row, col, sA1));        
        }

        static void                 testToString()
        {
            testToString(2,31);
        }

        /// <summary>
        /// Parses against a base of row 100 and column 100, so a relative input such as R[-1]C[1]
        /// should resolve to row 99, column 101.
        /// </summary>
        static void                 testParse(string s, ref XLEasyLocalCell ca)
        {
            int PreRow = 100;
            int PreCol = 100;
            bool rc = ca.Set(s, PreRow, PreCol);
            XLLinkUnitTest.Log(String.Format("Parse {0} => {1}", s, rc));
            if (rc)
            {
                XLLinkUnitTest.Log("=> " + ca.ToInfoString());
            }
        }

        /// <summary>
        /// Formats the cell in whatever notation ToString picks from IsR1C1, parses that text back,
        /// and passes only if both indices match.
        /// </summary>
        static bool                 testRoundTrip(int row, int col)
        {
            XLEasyLocalCell ca = new XLEasyLocalCell(row, col);
            string sa = ca.ToString();
            XLEasyLocalCell cb = new XLEasyLocalCell(sa);

            return !(row != cb.Row || col != cb.Col);
        }

        /// <summary>
        /// Checks every row and column from 1 to 999, which is 998001 pairs, and stops at the first
        /// failure.
        /// </summary>
        static bool                 testRoundTrip()
        {
            for (int nRow = 1; nRow < 1000; nRow++)
                for (int nCol = 1; nCol < 1000; nCol++)
                    if (!testRoundTrip(nRow, nCol))
                    {
                        XLLinkUnitTest.Log(String.Format("RoundTrip test FAILED for ({0}, {1})", nRow, nCol));
                        return false;
                    }

            XLLinkUnitTest.Log("RoundTrip test SUCCESS");
            return true;
        }

        /// <summary>
        /// Logs the A1 text for row 30, column 1301, a column number that needs several letters.
        /// </summary>
        static void                 exactTest()
        {
            int nRow = 30;
            int nCol = 1301;
            XLEasyLocalCell ca = new XLEasyLocalCell(nRow, nCol);
            string sa = ca.ToStringA1();
            XLLinkUnitTest.Log(String.Format("{0},{1} => {2}", nRow, nCol, sa));
        }
    }
    }
}
