using System.Xml;

namespace CU.ShMem
{
    /// <summary>
    /// Field names as ADO consumers see them: characters a column name cannot hold are escaped the
    /// way ADO.NET escapes them (_xHHHH_), and decoded back on lookup.
    /// </summary>
    public static class AdoUtil
    {
        public static string EncodeName(string name)
        {
            return XmlConvert.EncodeLocalName(name);
        }

        public static string DecodeName(string name)
        {
            return XmlConvert.DecodeName(name);
        }
    }
}
