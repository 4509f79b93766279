/*
 * Holds an Excel sheet reference made of an optional folder path, an optional workbook name and a
 * sheet name, and converts it to and from the "'path[book]sheet'!" prefix form. Parse takes the
 * text before '!', strips the outer quotes, splits on the brackets and undoes doubled quotes.
 * ToString reverses this, quoting and re-doubling quotes where needed. IsValid requires a book
 * whenever there is a path and a sheet whenever there is a book, and it checks the characters of
 * each part. The static comparers match on all three parts or on the book alone.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Ex = Microsoft.Office.Interop.Excel;
using System.IO;
using CU;

namespace XL.Common
{
    public class XLEasySheet
    {
        /// <summary>
        /// Returns null rather than throwing when the text is empty, has an opening quote without a
        /// closing one, has unbalanced or reversed brackets, or has no '!'. For example
        /// "'dir\[Book1.xlsx]It''s'!" gives path "dir\", book "Book1.xlsx" and sheet "It's".
        /// </summary>
        public static XLEasySheet Parse(StrReader rd)
        {
            string path = null;
            string book = null;
            string sheet = null;

            var sheetAndBookNamesView = rd.PeekTo('!', false);
            // I expect to see Defined Name only, without !. 
            // But I parse VBA output and there I have names with ! at end
            if (sheetAndBookNamesView.Back == '!')
                sheetAndBookNamesView = sheetAndBookNamesView.TrimRight(1);
            if (sheetAndBookNamesView.IsEmpty) return null;


            // Name can be quated or nonquated.
            // Quoted names are of form  '...l'   and second quote within the name is doubled like   ''  
            if (sheetAndBookNamesView.StartsWith("'", false))
            {
                if (!sheetAndBookNamesView.EndsWith("'", false)) return null;

                sheetAndBookNamesView = sheetAndBookNamesView.TrimLeft(1).TrimRight(1);
            }

            var t = sheetAndBookNamesView.ToString();

            // Here I parse file name   [file.ext]   and path "D:/dir/path/file.ext"
            int p = sheetAndBookNamesView.IndexOf('[', false);
            int q = sheetAndBookNamesView.IndexOf(']', false);
            if (p == -1 && q == -1)
            {
                sheet = t;
            }
            else
            {
                if (p == -1 || q == -1 || p > q) return null;
                // The path is kept exactly as written; only the book and the sheet have their
                // doubled quotes undone.
                if (p > 0) path = t.Substring(0, p);
                book = t.Substring(p + 1, q - p - 1).Replace("''", "'");
                sheet = t.Substring(q + 1);
            }

            // Unquote sheet name
            if (sheet.Contains("''"))
                sheet = sheet.Replace("''", "'");


            // A '!' must follow in the reader, otherwise the parse fails even though the names
            // were read.
            if (!rd.SkipTo('!', false)) return null;

            return new XLEasySheet(path, book, sheet);
        }

        public static XLEasySheet ParseNameOnly(string sheetName)
        {
            if (string.IsNullOrEmpty(sheetName)) return null;
            // Appends the '!' that Parse requires, so a bare name such as "Data" becomes a sheet
            // with no path and no book.
            return Parse(sheetName + "!");
        }


        public static XLEasySheet GetActive()
        {
            string book;
            string sheet;
            // The path stays null because only the book and sheet names are fetched.
            if (!XLLink.GetActiveWorksheetNames(out book, out sheet)) return null;
            return new XLEasySheet(null, book, sheet);
        }

        public class UnitTest
        {
            public static void Execute()
            {
            }
        }

        #region Construction

        public XLEasySheet(string path, string book, string sheet)
        {
            myPath = path;
            myBook = book;
            mySheet = sheet;
        }

        public XLEasySheet(XLEasySheet other)
            : this(other.Path, other.Book, other.Sheet)
        {
        }

        #endregion

        #region Object model

        /// <summary>
        /// The sheet name is left bare only when it holds nothing but letters and underscores, as
        /// in "Data!". "Sheet 1" becomes "'Sheet 1'!", and any book forces the quoted bracket form.
        /// Returns an empty string when the sheet is missing or IsValid fails.
        /// </summary>
        public override string ToString()
        {
            if (IsSheetEmpty) return string.Empty;
            if (!IsValid) return string.Empty;
            if (IsBookEmpty)
            {
                return (isAlphaOnly(mySheet) ? mySheet : "'" + encodeName(mySheet) + "'") + "!";
            }
            else if (IsPathEmpty)
            {
                return "'" + "[" + encodeName(myBook) + "]" + encodeName(mySheet) + "'" + "!";
            }
            else // Path + Book + Sheet
            {
                return "'" + myPath + "[" + encodeName(myBook) + "]" + encodeName(mySheet) + "'" + "!";
            }
        }
        public bool IsPathEmpty { get { return string.IsNullOrEmpty(myPath); } }

        public bool IsBookEmpty { get { return string.IsNullOrEmpty(myBook); } }

        public bool IsSheetEmpty { get { return string.IsNullOrEmpty(mySheet); } }

        public bool IsEmpty { get { return IsPathEmpty && IsBookEmpty && IsSheetEmpty; } }

        public bool IsPathValid { get { return IsPathEmpty || isValidPathName(myPath); } }

        public bool IsBookValid { get { return IsBookEmpty || isValidBookName(myBook); } }

        public bool IsSheetValid { get { return IsSheetEmpty || isValidSheetName(mySheet); } }

        /// <summary>
        /// Example: book "Book1.xlsx" with an empty sheet returns false, and a path with no book
        /// also returns false.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!IsPathEmpty)
                {
                    if (IsBookEmpty) return false;
                    if (!IsPathValid) return false;
                }
                if (!IsBookEmpty)
                {
                    if (IsSheetEmpty) return false;
                    if (!IsBookValid) return false;
                }
                if (!IsSheetEmpty && !IsSheetValid)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion

        #region Utilities

        // I peek list of illegal symbols from a published list of Excel name rules
        // I hope both Excel9-10 and Excel12 are consistent with that list
        // Maybe not, I really have nothing to base on
        private static bool isValidSheetName(string s)
        {
            // Rejects any of : \ / ? * [ ].
            if (s.IndexOfAny(":\\/?*[]".ToCharArray()) >= 0) return false;
            return true;
        }

        // I get in account the book name rules
        // I add maybe wrong assumption that book name is a sheet name.
        // So, yes, current impl is too strong.
        // But complete impl is too hard.
        private static bool isValidBookName(string s)
        {
            if (s.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0) return false;
            if (!isValidSheetName(s)) return false;
            return true;
        }

        private static bool isValidPathName(string s)
        {
            if (s.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0) return false;
            return true;
        }

        /// <summary>
        /// Decides whether ToString may leave the sheet name unquoted.
        /// </summary>
        private static bool isAlphaOnly(string s)
        {
            foreach (var q in s)
                if (!char.IsLetter(q) && q != '_')
                {
                    return false;
                }
            return true;
        }

        /// <summary>
        /// Doubles every single quote, which is the inverse of the replacement in Parse.
        /// </summary>
        private static string encodeName(string s)
        {
            if (s.IndexOf('\'') == -1) return s;
            return s.Replace("'", "''");
        }

        public string Path { get { return myPath; } }

        public string Book { get { return myBook; } }

        public string Sheet { get { return mySheet; } }

        /// <summary>
        /// Compares all three parts with ordinal, case-sensitive equality; two null sheets count as
        /// equal.
        /// </summary>
        public static bool IsEqual(XLEasySheet sheet1, XLEasySheet sheet2)
        {
            if (sheet1 == null && sheet2 == null) return true;
            if (sheet1 == null || sheet2 == null) return false;
            return sheet1.Path == sheet2.Path
                && sheet1.Book == sheet2.Book
                && sheet1.Sheet == sheet2.Sheet;
        }

        /// <summary>
        /// Compares book names only, case-sensitively. A null sheet gives false, while two sheets
        /// that both have a null book compare equal.
        /// </summary>
        public static bool IsEqualWorkbook(XLEasySheet sheet1, XLEasySheet sheet2)
        {
            if (sheet1 == null || sheet2 == null) return false;
            return string.Equals(sheet1.Book, sheet2.Book);
        }

        public static bool IsEqualWorkbook(XLEasySheet sheet, string bookName)
        {
            // Gives false when the sheet or its book is null, even if bookName is also null.
            return sheet?.Book?.Equals(bookName) == true;
        }
        #endregion

        #region Variables

        private readonly string myPath;
        private readonly string myBook;
        private readonly string mySheet;
        #endregion
    }
}
