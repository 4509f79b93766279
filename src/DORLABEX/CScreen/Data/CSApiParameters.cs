/*
 * Holds the user name, password and service address and stores them in an XML file as three
 * attributes of a single Parameters element. LoadFrom returns null unless the file parses and all
 * three attributes are present, and any exception also gives null. SaveTo writes null values as
 * empty strings and reports a failed write as false instead of throwing.
 */
using System;
using System.Xml.Linq;

namespace DORLABEX.CScreen.Data
{
    public class CSApiParameters
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string ServiceURL { get; set; }

        public CSApiParameters()
        {
            // Default address for a new instance; LoadFrom always replaces it, because it requires
            // the ServiceURL attribute.
            ServiceURL = "https://cscreen.vellanex.com/api/v20";
        }

        public static CSApiParameters LoadFrom(string path)
        {
            try
            {
                var reg = new CSApiParameters();

                // Element("Parameters") looks only at the root, so nesting the element under
                // another root makes the load fail.
                XElement regEle = XDocument.Load(path).Element("Parameters");

                if (regEle == null)
                    return null;

                XAttribute attr = regEle.Attribute("Username");
                if (attr == null)
                    return null;

                reg.Username = attr.Value;

                attr = regEle.Attribute("Password");
                if (attr == null)
                    return null;

                reg.Password = attr.Value;

                attr = regEle.Attribute("ServiceURL");
                if (attr == null)
                    return null;

                reg.ServiceURL = attr.Value;

                return reg;
            }
            catch
            {
                return null;
            }
        }

        public bool SaveTo(string path)
        {
            var doc = new XDocument();

            var regEle = new XElement("Parameters",
                                      new XAttribute("Username", Username ?? string.Empty),
                                      new XAttribute("Password", Password ?? string.Empty),
                                      new XAttribute("ServiceURL", ServiceURL ?? string.Empty));
            doc.Add(regEle);
            try
            {
                doc.Save(path);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
