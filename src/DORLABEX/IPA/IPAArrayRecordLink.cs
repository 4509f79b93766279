/*
 * A value link that sends one request for its symbols and fields when it is built, then turns the
 * reply grid into a value through a subclass. Status starts as Downloading. A reply with a
 * non-zero code sets Error with the reply message and leaves the value as it was. Code zero sets
 * Ok, computes the value and raises the change event. The non-generic subclass renders the grid as
 * an XML fragment string.
 */
using System;
using System.IO;
using System.Xml;

using CU;

using DORLABEX.IPA.Data;
using DORLABEX.IPA.Interfaces;

namespace DORLABEX.IPA
{
    public abstract class IPAArrayRecordLink<T> : ValueLinkBase
        where T : class
    {
        private IIPADataSource myDataSource;
        private IIPARequest myRequest;
        private IIPASymbol[] mySymbols;
        private IIPAField[] myFields;
        private volatile StatusCode  myStatusCode = StatusCode.Downloading;
        private StatusDescription myStatusDescription = new
            SimpleStatusDescription("Downloading");
        private volatile T myValue;
        protected abstract T ProcessIPAReply(IIPASymbol[] symbols, IIPAField[] fields, String[,] data);

        public IPAArrayRecordLink(IIPADataSource dataSource, string creationString, IIPASymbol[] symbols, IIPAField[] fields) : base(creationString)
        {
            this.mySymbols = symbols;
            this.myFields = fields;
            this.myDataSource = dataSource;

            // The request is sent during construction; its handle is kept in myRequest.
            myRequest = myDataSource.SendRequest(mySymbols, myFields, OnIPAReply);
        }

        /// <summary>
        /// A non-zero code ends here: the earlier value is kept and no change event is raised.
        /// </summary>
        private void OnIPAReply(int code, string message, String[,] data)
        {
            if (code != 0)
            {
                myStatusCode = StatusCode.Error;
                myStatusDescription = new SimpleStatusDescription(message);
                return;
            }
            // Status is set before the value is computed, and the event is raised last, so
            // handlers read the new value.
            myStatusCode = StatusCode.Ok;
            myStatusDescription = new SimpleStatusDescription("OK");

            myValue = ProcessIPAReply(mySymbols, myFields, data);
            OnValueChanged();

        }

        override public StatusCode StatusCode
        {
            get {
                return myStatusCode;
            }
        }
        override public StatusDescription StatusDescription
        {
            get {
                return myStatusDescription;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override Object Value
        {
            get {
                return myValue;
            }
        }
    }


    public class IPAArrayRecordLink : IPAArrayRecordLink<string>
    {
        public IPAArrayRecordLink(IIPADataSource dataSource, string creationString, IIPASymbol[] symbols, IIPAField[] fields) : base(dataSource, creationString, symbols, fields)
        { }

        /// <summary>
        /// Builds RecordArray with a Fields list, one Field per column, and a Values list with one
        /// entry per symbol; data is indexed as [row, column] in symbol and field order.
        /// </summary>
        protected override string ProcessIPAReply(IIPASymbol[] symbols, IIPAField[] fields, string[,] data)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode recordArray = doc.CreateNode(XmlNodeType.Element, "RecordArray", "");

            XmlNode fld = doc.CreateNode(XmlNodeType.Element, "Fields", "");
            for (int col = 0; col < fields.Length; col++)
            {
                XmlNode newNode = doc.CreateNode(XmlNodeType.Element, "Field", "");
                XmlAttribute name_attr = doc.CreateAttribute("Name");
                name_attr.Value = fields[col].Name;
                XmlAttribute type_attr = doc.CreateAttribute("Type");
                // A type not matched below stays "Number".
                type_attr.Value = "Number";
                if (fields[col] != null)
                {
                    if (fields[col].Type == typeof(string)) type_attr.Value = "String";
                    if (fields[col].Type == typeof(Int32)) type_attr.Value = "Integer";
                    else if (fields[col].Type == typeof(DateTime)) type_attr.Value = "DateTime";
                    else if (fields[col].Type == typeof(CU.Date)) type_attr.Value = "Date";
                    else if (fields[col].Type == typeof(bool)) type_attr.Value = "Bool";
                }
                newNode.Attributes.Append(name_attr);
                newNode.Attributes.Append(type_attr);

                fld.AppendChild(newNode);
            }

            recordArray.AppendChild(fld);

            XmlNode values = doc.CreateNode(XmlNodeType.Element, "Values", "");
            for (int row = 0; row < symbols.Length; row++)
            {
                // A non-calculated symbol still adds an empty SKIP element, so each entry's
                // position under Values matches its symbol's index.
                if (!symbols[row].Calculate)
                {
                    XmlNode value = doc.CreateNode(XmlNodeType.Element, "SKIP", "");
                    values.AppendChild(value);
                    continue;
                }
                System.Xml.XmlNode rowNode = doc.CreateNode(XmlNodeType.Element, "Value", "");
                for (int col = 0; col < fields.Length; col++)
                {
                    // Cells are named F0, F1 and so on by column; a null cell becomes empty text.
                    XmlNode cellNode = doc.CreateNode(XmlNodeType.Element, "F" + col.ToString(), "");
                    cellNode.InnerText = data[row, col] ?? "";
                    rowNode.AppendChild(cellNode);
                }
                values.AppendChild(rowNode);
            }
            recordArray.AppendChild(values);

            doc.AppendChild(recordArray);

            string resultString = null;
            using (StringWriter stringWriter = new StringWriter())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                // No XML declaration and fragment conformance, so the result is only the
                // RecordArray element as text.
                settings.OmitXmlDeclaration = true;
                settings.ConformanceLevel = ConformanceLevel.Fragment;
                using (XmlWriter tw = XmlWriter.Create(stringWriter, settings))
                {
                    doc.WriteTo(tw);
                    tw.Flush();
                    resultString = stringWriter.GetStringBuilder().ToString();
                }
            }
            return resultString;
        }
    }
}
