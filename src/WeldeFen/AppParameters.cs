/*
 * Holds a set of named parameters that are read from and written to one text file as XML. The file
 * path is remembered between calls, so Load and Save can run without arguments once a path has
 * been set. A failed load leaves the current values in place, and both Load and Save report
 * failure as false instead of throwing.
 */
using System.IO;
using DalleZo.Utility.Serialization;

namespace WeldeFen
{
    public class AppParameters
    {
        private string myPath;
        private NamedValues myValues = new NamedValues("FPParameters");
        
        public AppParameters() { }

        public bool Load(string path = null)
        {
            // A non-null argument replaces the remembered path even if the load then fails.
            if (path != null) myPath = path;
            if (myPath == null) return false;

            // A missing file returns false and keeps the current values.
            if (!File.Exists(myPath)) return false;

            StreamReader r = new StreamReader(myPath);
            string str = r.ReadToEnd();
            r.Close();
            r.Dispose();

            // Only a successful parse replaces myValues; a parse error returns false and keeps the
            // previous values.
            try
            {
                NamedValues val = NamedValues.CreateFrom(str);
                // The raw file text is also stored as AsXml, the text Save writes out.
                val.AsXml = str;

                myValues = val;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Save(string path = null)
        {
            if (path != null) myPath = path;
            if (myPath == null) return false;
            // Any error while opening or writing the file is turned into a false result.
            try
            {
                StreamWriter s = new StreamWriter(myPath);
                s.Write(myValues.AsXml);
                s.Close();
                s.Dispose();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public string Path
        {
            set { myPath = value; }
            get { return myPath; }
        }

        public NamedValues Parameters
        {
            get { return myValues; }
        }
    }
}
