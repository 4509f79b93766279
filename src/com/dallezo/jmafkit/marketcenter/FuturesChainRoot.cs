/*
 * Parses and builds futures chain roots made of a bare root, an optional dash and an extension,
 * each normalised by trimming and upper-casing. An instance keeps the two parts in separate fields
 * and joins them on demand. The constructor, Root and Set route through Split, while BareRoot and
 * RootExt are set one at a time through Adjust. Static helpers build forward symbols such as "ES
 * 1!-X" and pull the token after the first space out of a futures name.
 */
using System;

namespace com.dallezo.jmafkit.marketcenter
{
    class FuturesChainRoot
    {
        /// <summary>
        /// Set only through Adjust or Split; empty means no root is set, as IsEmpty reports.
        /// </summary>
        private String myBareRoot;

        private String myRootExt;

        public FuturesChainRoot()
        {
            myBareRoot = myRootExt = String.Empty;
        }

        public FuturesChainRoot(String root)
        {
            splitRoot(root);
        }


        public String Root
        {
            get
            {
                return joinRoot();
            }

            set
            {
                // Split always writes both fields, so the previous parts are never kept; an empty
                // value leaves both parts empty.
                splitRoot(value);
            }
        }


        public String BareRoot
        {
            get
            {
                return myBareRoot;
            }

            set
            {
                myBareRoot = Adjust(value);
            }
        }

        public String RootExt
        {
            get
            {
                return myRootExt;
            }

            set
            {
                myRootExt = Adjust(value);
            }
        }

        public bool IsEmpty
        {
            get
            {
                return String.IsNullOrEmpty(myBareRoot);
            }
        }

        public bool IsSet
        {
            get
            {
                return !String.IsNullOrEmpty(myBareRoot);
            }
        }

        public bool IsRoot(String root)
        {
            // An empty instance matches only a null or empty argument.
            if (IsEmpty)
            {
                return String.IsNullOrEmpty(root);
            }

            // Without an extension the whole adjusted argument is compared, so "es" matches bare
            // root ES but "ES-X" does not; with one, the argument is split and both parts must
            // match.
            if (!HasRootExt)
            {
                return myBareRoot == Adjust(root);
            }

            String myBase;
            String myExt;
            Split(root, out myBase, out myExt);

            return myBareRoot == myBase && myRootExt == myExt;
        }


        public bool HasRootExt
        {
            get
            {
                return !String.IsNullOrEmpty(myRootExt);
            }
        }

        public String GetForward(int iFwd)
        {
            if (HasRootExt)
            {
                // Example: bare "ES", extension "X" and iFwd 1 give "ES 1!-X"; with no extension
                // the result is "ES 1!".
                return BareRoot + " " + iFwd.ToString() + "!-" + RootExt;
            }
            
            return BareRoot + " " + iFwd.ToString() + "!";
        }

        public bool Set(String root)
        {
            // Returns true only when the bare part is non-empty after normalising.
            return splitRoot(root);
        }

        public void Clear()
        {
            myBareRoot = myRootExt = String.Empty;
        }

        public override string ToString()
        {
            return Root;
        }

        public static String Adjust(String s)
        {
            // Null gives empty rather than throwing; " es " becomes "ES".
            return String.IsNullOrEmpty(s) ? String.Empty : s.Trim().ToUpperInvariant();
        }

        public static bool Split(String root, out String bareRoot, out String rootExt)
        {
            if (String.IsNullOrEmpty(root))
            {
                bareRoot = rootExt = String.Empty;
            }
            else
            {
                // The last dash splits the string, so in "A-B-C" the bare root is "A-B" and the
                // extension is "C"; iDash > 0 keeps a leading dash inside the bare root.
                int iDash = root.LastIndexOf('-');
                if (iDash > 0)
                {
                    bareRoot = Adjust(root.Substring(0, iDash));
                    rootExt = Adjust(root.Substring(iDash + 1));
                }
                else
                {
                    bareRoot = Adjust(root);
                    rootExt = String.Empty;
                }
            }
            return !String.IsNullOrEmpty(bareRoot);
        }

        public static String Join(String bareRoot, String rootExt)
        {
            if (String.IsNullOrEmpty(bareRoot))
            {
                return String.Empty;
            }

            return String.IsNullOrEmpty(rootExt) ? bareRoot : bareRoot + "-" + rootExt;
        }


        public static String ExtractMY(String futName)
        {
            if (String.IsNullOrEmpty(futName))
                return null;   

            // locate space 
            int iSpace = futName.IndexOf(' ');
            // A space at index 0 counts as having no usable space and also gives null.
            if (iSpace <= 0)
                return null;  // don't have any spaces

            int iFirst = iSpace + 1;
            // locate - (ext)
            int iDash = futName.IndexOf('-', iFirst);

            // Example: in "ABC XYZ-E" the space is at 3, iFirst is 4, the dash is at 7 and the
            // length is 3, giving "XYZ"; with no dash iDash is -1, the length is negative, and
            // everything after the space is taken.
            int iLen = iDash - iFirst;
            String res = iLen > 0 ? futName.Substring(iFirst, iLen) : futName.Substring(iFirst);

            // adjust
            if (res != null)
            {
                res = res.Trim();
            }

            return String.IsNullOrEmpty(res) ? null : res.Trim();
        }

        public static String GetForwardFor(String root, int iFwd)
        {
            String bareRoot;
            String rootExt;

            if (!Split(root, out bareRoot, out rootExt))
                return String.Empty;

            if (String.IsNullOrWhiteSpace(bareRoot))
                return String.Empty;

            // Uses the same format as GetForward but starts from a raw root string, so callers
            // need no instance.
            return String.IsNullOrWhiteSpace(rootExt) ? 
                bareRoot + " " + iFwd.ToString() + "!" :
                bareRoot + " " + iFwd.ToString() + "!-" + rootExt ;
        }


        private bool splitRoot(String root)
        {
            // Split writes straight into both fields through the out parameters.
            return Split(root, out myBareRoot, out myRootExt);           
        }

        private String joinRoot()
        {
            return Join(myBareRoot, myRootExt);
        } 
    }
}
