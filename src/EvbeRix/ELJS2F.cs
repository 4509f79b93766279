/*
 * Reads an optional extra symbol suffix from "s2f.txt" in the data folder, once, and uses it to
 * classify decoded symbol names by their ending. The static constructor normalizes the file's
 * text, and IsS2FSymbol then checks four fixed suffixes plus that one if it was set.
 */
using System;
using System.IO;
using DalleZo.Avalanche;
using static CU.Core.Branding;

namespace EvbeRix
{
    internal class ELJS2F
    {
        private static readonly String ourTestExt;

        /// <summary>
        /// Runs once, before the first call to IsS2FSymbol; if the file is missing, blank or
        /// unreadable, ourTestExt stays null and only the fixed suffixes are used.
        /// </summary>
        static ELJS2F()
        {
            FileInfo s2fFile = new FileInfo(Path.Combine(Folder.Data, "s2f.txt"));
            if (s2fFile.Exists)
            {
                try
                {
                    String s2f = new StreamReader(s2fFile.FullName).ReadToEnd().Trim().ToUpperInvariant();
                    if (!string.IsNullOrWhiteSpace(s2f))
                    {
                        // A file holding " abc" becomes "-ABC", and "-xyz" becomes "-XYZ", so the
                        // suffix always starts with exactly the dash it was given or one added.
                        ourTestExt = s2f.StartsWith("-") ? s2f : "-" + s2f;
                    }
                }
                catch { /* Ignored */ }
            }
        }

        public static bool IsS2FSymbol(SymbolName s)
        {
            string ss = s.Decoded;
            // If we find a s2f.txt file and there is something defined use - otherwise - or null/empty string - use the defacto standard.
            if (ourTestExt != null && !string.IsNullOrWhiteSpace(ourTestExt))
            {
                // The comparison is against the decoded name as is, so a lower-case symbol like
                // "msft-ius" does not match.
                return ss.EndsWith("-IUS") || ss.EndsWith("-IEU") || ss.EndsWith("-IPL") || ss.EndsWith("-ING") ||
                        ss.EndsWith(ourTestExt);
            }
            else
            {
                return ss.EndsWith("-IUS") || ss.EndsWith("-IEU") || ss.EndsWith("-IPL") || ss.EndsWith("-ING");
            }
        }
    }
}
