/*
 * Holds two helpers for ZE data: a fixed, process-wide table mapping field captions to standard
 * record fields, and a reader that splits a text file into blocks separated by a marker line. The
 * table is filled once by the static constructor before first use and is shared by every caller of
 * ZEFieldReplacements.
 */
using DalleZo.Avalanche.RecordSuite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RenviRio;
using CommonUtility;

namespace ValraTix
{
    /// <summary>
    /// Caption lookup is by exact, case-sensitive key, since the dictionary uses the default string
    /// comparer. Several captions share a target, e.g. "Settle", "Settle Value" and "Settle Price"
    /// all map to NEW_SETTLE.
    /// </summary>
    public class FieldPropertiesCreator
    {
        private static Dictionary<string, RecordField> ourFieldReplacements;

        /// <summary>
        /// Exposes the shared dictionary itself through IDictionary, so entries added or removed
        /// through it are seen by every other user.
        /// </summary>
        public static IDictionary<string, RecordField> ZEFieldReplacements
        {
            get
            { return ourFieldReplacements; }
        }

        static FieldPropertiesCreator()
        {
            ourFieldReplacements = new Dictionary<string, RecordField>();
            ourFieldReplacements["Previous Settle"] = StandardRecordFields.PREV_SETTLE;
            ourFieldReplacements["Settle Value"] = StandardRecordFields.NEW_SETTLE;
            ourFieldReplacements["Settle"] = StandardRecordFields.NEW_SETTLE;
            ourFieldReplacements["Open Interest"] = StandardRecordFields.OPEN_INT;
            ourFieldReplacements["Most Recent Settle"] = StandardRecordFields.RECENT;
            ourFieldReplacements["High Price"] = StandardRecordFields.HIGH;
            ourFieldReplacements["Last Price"] = StandardRecordFields.LAST;
            ourFieldReplacements["Open Price"] = StandardRecordFields.OPEN;
            ourFieldReplacements["Low Price"] = StandardRecordFields.LOW;
            ourFieldReplacements["Settle Price"] = StandardRecordFields.NEW_SETTLE;
            ourFieldReplacements["Total Volume"] = StandardRecordFields.VOLUME;
            ourFieldReplacements["Offer Price"] = StandardRecordFields.ASK;
            ourFieldReplacements["Average Price"] = StandardRecordFields.MIDPOINT;
            ourFieldReplacements["Bid Price"] = StandardRecordFields.BID;
            ourFieldReplacements["Offer"] = StandardRecordFields.ASK;
            ourFieldReplacements["Mid Market"] = StandardRecordFields.MIDPOINT;
            ourFieldReplacements["Price"] = StandardRecordFields.LAST;
        }
    }

    /// <summary>
    /// Splits a file into the text blocks found between marker lines.
    /// </summary>
    public class ZEAliasesManager
    {
        /// <summary>
        /// A line equal to this marker, after trimming and ignoring case, separates blocks.
        /// </summary>
        private static string MQZEDELIMITER = "<<<*** ZE DATA ***>>>";

        public ZEAliasesManager()
        {

        }

        /// <summary>
        /// Returns false only when the file does not exist, otherwise true once the whole file has
        /// been read. Lines before the first marker are skipped, each later marker closes the
        /// current block, blank lines are dropped, and each kept line gets a trailing "\n". E.g.
        /// lines "x", marker, "&lt;a&gt;", "", "&lt;b/&gt;", marker, "&lt;c/&gt;" give the blocks
        /// "&lt;a&gt;\n&lt;b/&gt;\n" and "&lt;c/&gt;\n".
        /// </summary>
        public bool LoadFromFile(string fileName)
        {
            if (!new System.IO.FileInfo(fileName).Exists)
                return false;

            Encoding encoding = Encoding.GetEncoding("utf-8");
            System.IO.StreamReader sr = new System.IO.StreamReader(fileName, encoding);

            bool found = false;
            List<string> xmlLines = new List<string>();

            StringBuilder sb = new StringBuilder();

            while (!sr.EndOfStream)
            {
                string readedLine = sr.ReadLine().Trim();

                // The first marker only starts capture; two markers in a row add an empty block.
                if (String.Compare(readedLine, MQZEDELIMITER, true) == 0)
                {
                    if (found)
                    {
                        xmlLines.Add(sb.ToString());
                        sb.Clear();
                    }
                    else
                    {
                        found = true;
                    }
                }
                else if (found && readedLine.Length > 0)
                {
                    sb.Append(readedLine).Append("\n");
                }
            }
            sr.Close();
            sr.Dispose();
       
            // Text after the last marker forms a final block without needing a closing marker.
            if (sb.Length > 0)
            {
                xmlLines.Add(sb.ToString());
            }

            return true;
        }
    }
}
