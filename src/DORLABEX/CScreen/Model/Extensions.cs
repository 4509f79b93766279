/*
 * Serializes any object to an XML string, using an XmlSerializer built for its runtime type and
 * writing into a StringBuilder. Disposing the writer before reading flushes the output.
 */
using System.Text;
using System.Xml.Serialization;

namespace DORLABEX.CScreen.Model
{
    public static class Extensions
    {
        internal static string ToXML(this object obj)
        {
            var mySer = new XmlSerializer(obj.GetType());

            var sb = new StringBuilder();
            using (var xws = System.Xml.XmlWriter.Create(sb))
            {
                mySer.Serialize(xws, obj);
            }

            return sb.ToString();
        }
    }
}
