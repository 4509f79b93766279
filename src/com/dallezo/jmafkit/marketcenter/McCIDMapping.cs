/*
 * Loads the qualifier table for a market-center session and turns it into two hashtables: short
 * names as mapping 0 and long names as mapping 1. CreateMapping only requests the file and returns
 * null. ProcessFileData parses the bytes it is given, builds both tables in one pass, and
 * publishes each nonempty table through myMapping and NotifyListeners. Init can change the file
 * name, which all instances share.
 */
using com.dallezo.jmaf.util;
using CommonUtility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace com.dallezo.jmafkit.marketcenter 
{
    public class McCIDMapping : McMapping 
    {
        /// <summary>
        /// Static default that Init may replace; every instance reads it when it requests the file.
        /// </summary>
        private static String ourMappingFileName = "qualifiers.tab";

        //
        // Setup any additional initialization constants.
        //
        public static void Init(Dictionary<String,String> props)
        {
            // If the lookup yields null or empty, the current name is kept, so Init never clears
            // it.
            String name = props.SafeGetString("filenames.cidmap", ourMappingFileName);
            if (!String.IsNullOrEmpty(name))
                ourMappingFileName = name;
        }

        public McCIDMapping(McSession session, int mappingType): base(session, mappingType) 
        {}

        protected internal override Hashtable CreateMapping(int mappingID) 
        {
            // Both IDs come from the same file, so a request for either one fetches it under ID 0.
            if (mappingID == 0 ||
                mappingID == 1) 
            {
                GetMappingFile(0, ourMappingFileName);
            }
            return null;
        }

        protected internal override void ProcessFileData(int mappingID, byte[] data) 
        {
            // One parse builds both tables, whichever of the two IDs arrived.
            if (mappingID == 0 ||
                mappingID == 1) 
            {
                Hashtable snames = new Hashtable();
                Hashtable lnames = new Hashtable();

                try 
                {
                    string content = System.Text.Encoding.UTF8.GetString(data);

                    // Extract the root element from the data
                    int startIndex = content.IndexOf("<qualifiers>");
                    // Anything before the root tag is dropped so that the parser starts at the
                    // root element.
                    if (startIndex >= 0)
                    {
                        content = content.Substring(startIndex);
                    }
                    int endIndex = content.IndexOf("</qualifiers>");
                    if (endIndex >= 0)
                    {
                        // 13 is the length of the closing tag, so the cut keeps that tag and drops
                        // any trailing bytes.
                        content = content.Substring(0, endIndex + 13);
                    }

                    content = content.Replace("\"normal\"", "&quot;normal&quot;");

                    XDocument doc = XDocument.Parse(content);
                    XElement rootNode = doc.Element("qualifiers");
                    if (rootNode == null)
                    {
                        // The exception is caught below, so both tables stay empty and nothing is
                        // published.
                        throw new Exception("No qualifiers node");
                    }
                    var qNodes = from q in rootNode.Elements("q") select q;
                    foreach (var q in qNodes)
                    {
                        XAttribute idNode = q.Attribute("id");
                        String id = idNode == null ? null : idNode.Value;
                        XAttribute snameNode = q.Attribute("sname");
                        String sname = snameNode == null ? null : snameNode.Value;
                        XAttribute lnameNode = q.Attribute("lname");
                        String lname = lnameNode == null ? null : lnameNode.Value;
                        String exchange = q.Attribute("exch") == null ? null : q.Attribute("exch").Value;

                        if (id != null)
                        {
                            if (sname != null)
                            {
                                // An element without exch always overwrites the plain id entry,
                                // while one with exch only fills it if it is absent. For example,
                                // <q id="5" sname="A" exch="X"/> followed by <q id="5" sname="B"/>
                                // gives "5"→B and "5:X"→A. The same two elements in reverse order
                                // give the same result.
                                if (!snames.ContainsKey(id) || exchange == null)
                                {
                                    snames[id] = sname.Trim();
                                }
                            }
                            if (lname != null)
                            {
                                if (!lnames.ContainsKey(id) || exchange == null)
                                {
                                    lnames[id] = lname.Trim();
                                }
                            }
                            if (exchange != null)
                            {
                                // For exch="X, Y", empty pieces are removed and trimmed
                                // whitespace-only pieces are skipped, which yields the keys "5:X"
                                // and "5:Y".
                                String[] exchs = exchange.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
                                for (int i = 0; i < exchs.Length; i++)
                                {
                                    if (exchs[i].Trim().Length > 0)
                                    {
                                        String idExch = id + ":" + exchs[i].Trim();
                                        if (sname != null)
                                        {
                                            snames[idExch] = sname.Trim();
                                        }
                                        if (lname != null)
                                        {
                                            lnames[idExch] = lname.Trim();
                                        }
                                    }
                                }
                            }
                        }
                    }
                } 
                catch (Exception) 
                {
                }

                // A table is published only if it holds entries. If parsing throws midway, entries
                // gathered before the exception are still published.
                if (snames.Count > 0) 
                {
                    myMapping[0] = snames;
                    NotifyListeners(0);
                }

                if (lnames.Count > 0) 
                {
                    myMapping[1] = lnames;
                    NotifyListeners(1);
                }
            }
        }
    }
}
