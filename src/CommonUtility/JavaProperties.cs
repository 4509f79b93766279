/*
 * A string dictionary that loads and saves property text. Load and Store hand the work to
 * JavaPropertiesReader and JavaPropertiesWriter. LoadFromSorted parses by itself: it splits each
 * line into key and value, unescapes both with LoadConvert, and rebuilds full dotted keys from
 * leading tabs, which stand for parts of the previous key. GetProperty and SetProperty are lookups
 * over the dictionary that check the key first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Linq;

namespace CommonUtility
{
    [SuppressMessage("ReSharper", "ReplaceWithStringIsNullOrEmpty")]
    public class JavaProperties : Dictionary<string, string>
    {
        /// <summary>
        /// Shared output buffer for LoadConvert; it grows to the longest input seen and is reused
        /// across calls.
        /// </summary>
        [SuppressMessage("ReSharper", "ConvertToConstant.Local")]
        char[] outb = new char[2048];
        public JavaProperties()
        {
            
        }

        public JavaProperties(Dictionary<string, string> other)
        {
            // Entries are added one by one, so the new instance holds the same pairs as other, but
            // later changes to either do not affect the other.
            Clear();
            foreach (var kv in other)
                this.Add(kv.Key, kv.Value);
        }

        public void Load(Stream inStream)
        {
            Param.NotNull(inStream);
            new JavaPropertiesReader(this).Parse(inStream);
        }

        public void LoadFromSorted(Stream inStream)
        {
            Param.NotNull(inStream);
            const int LINE_BUF_SIZE = 1024;
            char[] tmpBuf = new char[LINE_BUF_SIZE];
            var sr = new StreamReader(inStream);
            var keyList = new List<string>();
            int prevLevels = 0;
            string prevKey = "";
            // Every line becomes an entry, blank ones included: an empty line stores an empty
            // value under the empty key at level 0.
            while (!sr.EndOfStream)
            {
                // read key: value pair                
                var nextLine = sr.ReadLine();
                int lineLen;   // ignore trailing \n
                int index = 0;
                int valueStart;
                char c = new char();
                bool preceedingBackslash = false;
                bool hasSepar;
                lineLen = nextLine.Length;

                valueStart = lineLen;
                hasSepar = false;

                // Scans for the end of the key, which is the first '=', ':', space or form feed
                // not escaped by a backslash. The backslash flag toggles, so a doubled backslash
                // counts as one escaped backslash and leaves the next character unescaped.
                for (; index < lineLen; index++)
                {
                    c = nextLine[index];
                    if (c == '=' || c == ':')
                    {
                        if (!preceedingBackslash)
                        {
                            valueStart = index + 1;
                            hasSepar = true;
                            break;
                        }
                    }
                    else if (c == ' ' || c == '\f')
                    {
                        if (!preceedingBackslash)
                        {
                            valueStart = index + 1;
                            break;
                        }
                    }
                    if (c == '\\')
                    {
                        preceedingBackslash = !preceedingBackslash;
                    }
                    else
                    {
                        preceedingBackslash = false;
                    }
                }

                // Skips spaces and form feeds after the key, plus one '=' or ':' if the key ended
                // at whitespace. So "a = b" and "a b" both give key a and value b.
                while (valueStart < lineLen)
                {
                    c = nextLine[valueStart];
                    if (c != ' ' && c != '\f')
                    {
                        if (!hasSepar && (c == '=' || c == ':'))
                        {
                            hasSepar = true;
                        }
                        else
                        {
                            break;
                        }
                    }
                    valueStart++;
                }

                string key = LoadConvert(nextLine.Substring(0, index));
                string value = LoadConvert(nextLine.Substring(valueStart));

                var keyLen = key.Length;
                // determine phase status
                if (!(key.Length > 0 && key[0] == '.'))
                {
                    int levels = 0;
                    //strip any leading \t
                    while (levels < keyLen && key[levels] == '\t')
                        levels++;
                    key = key.Substring(levels);
                    // At the same or a shallower depth, the key is prefixed with the chain
                    // remembered for that depth, keyList[levels - 1].
                    if (levels <= prevLevels)
                    {
                        if (levels > 0)
                        {
                            this[keyList[levels - 1] + key] = value;
                        }
                        else
                        {
                            this[key] = value;
                        }
                        prevKey = key;
                        prevLevels = levels;
                    }
                    else
                    {
                        // For a deeper line, each extra tab takes the next dot-part of the
                        // previous key and extends the chain stored in keyList. For example, after
                        // "a.b=1", the line "\t\tc=2" builds keyList ["a.", "a.b."] and stores
                        // a.b.c, and a later "\td=3" becomes a.d. If the previous key has too few
                        // parts, the depth stops at what was reached (prevLevels = idx). An
                        // indented first line leaves idx at 0, so reading keyList[idx - 1] throws.
                        var parts = prevKey.Length > 0 ? prevKey.Split('.') : new string[0];
                        var partNameChain = new StringBuilder();
                        int idx = prevLevels;
                        if (idx > 0)
                        {
                            partNameChain.Append(keyList[idx - 1]);
                        }
                        for (int i = 0; (i < parts.Length) && (idx < levels); i++, idx++)
                        {
                            partNameChain.Append(parts[i]).Append(".");
                            if (idx < keyList.Count)
                            {
                                keyList[idx] = partNameChain.ToString();
                            }
                            else
                            {
                                keyList.Add(partNameChain.ToString());
                            }
                        }
                        this[keyList[idx - 1] + key] = value;
                        prevKey = key;
                        prevLevels = idx;
                    }
                }
                else
                {
                    // Keys beginning with '.' skip the nesting logic, are stored as written, and
                    // reset the depth to 0.
                    this[key] = value;
                    prevKey = key;
                    prevLevels = 0;
                }
            }
        }

        string LoadConvert(string encoded)
        {
            var sb = new StringBuilder();
            int off = 0;
            int oi = 0;

            if (encoded.Length > outb.Length)
            {
                outb = new char[encoded.Length];
            }
            char aChar;
            while (off < encoded.Length)
            {
                aChar = encoded[off++];
                // A lone backslash at the end has nothing to escape and is kept as it is.
                if (aChar == '\\' && off < encoded.Length)
                {
                    aChar = encoded[off++];
                    if (aChar == 't')
                    {
                        outb[oi++] = '\t';
                        continue;
                    }
                    if (aChar == 'r')
                    {
                        outb[oi++] = '\r';
                        continue;
                    }
                    if (aChar == 'n')
                    {
                        outb[oi++] = '\n';
                        continue;
                    }
                    if (aChar == 'f')
                    {
                        outb[oi++] = '\f';
                        continue;
                    }
                    if (aChar == 'u')
                    {
                        int value = 0;
                        if (off + 4 > encoded.Length)
                        {
                            throw new Exception("Invalid Unicode character.");
                        }
                        for (int uix = 0; uix < 4; uix++)
                        {
                            aChar = encoded[off++];
                            if ((aChar >= '0') && (aChar <= '9'))
                            {
                                value = (value << 4) + aChar - '0';
                            }
                            else if ((aChar >= 'a') && (aChar <= 'z'))
                            {
                                value = (value << 4) + aChar - 'a' + 10;
                            }
                            else if ((aChar >= 'A') && (aChar <= 'Z'))
                            {
                                value = (value << 4) + aChar - 'A' + 10;
                            }
                            else
                            {
                                throw new Exception("Invalid Unicode character.");
                            }
                        }
                        outb[oi++] = (char)value;

                        continue;
                    }
                    outb[oi++] = aChar;
                }
                else
                {
                    outb[oi++] = aChar;
                }
            }

            return new string(outb, 0, oi);
        }

        public void Store(Stream outStream, string comments)
        {
            Param.NotNull(outStream);
            new JavaPropertiesWriter(this).Write(outStream, comments);
        }

        /// <summary>
        /// Returns defaultValue (null unless given) when the key is absent; a key present with a
        /// null value returns null.
        /// </summary>
        public string GetProperty(string key, string defaultValue = null)
        {
            Param.NotNull(key);
            return ContainsKey(key) ? this[key] : defaultValue;
        }

        /// <summary>
        /// Returns the previous value, or null if the key was new, so a stored null cannot be told
        /// apart from absence.
        /// </summary>
        public string SetProperty(string key, string newValue)
        {
            Param.NotNull(key);
            var returnValue = ContainsKey(key) ? this[key] : null;
            this[key] = newValue;
            return returnValue;
        }
    }
}
