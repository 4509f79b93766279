using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ValraTix.DorriRo
{

    [Serializable]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://service.datadirect.ze.com/")]
    public class seriesMetaData : seriesOutputSetting
    {
        private seriesMetaData[] childrenField;
        private string colorField;
        private int dsIndexField;
        private string graphAxisField;
        private string graphTypeField;
        private bool numberField;
        private int subIndexField;
        private string widthField;

        [XmlElement("children", Form = XmlSchemaForm.Unqualified, IsNullable = true, Order = 0)]
        public seriesMetaData[] children
        {
            get { return childrenField; }
            set
            {
                childrenField = value;
                RaisePropertyChanged("children");
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public string color
        {
            get { return colorField; }
            set
            {
                colorField = value;
                RaisePropertyChanged("color");
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 2)]
        public int dsIndex
        {
            get { return dsIndexField; }
            set
            {
                dsIndexField = value;
                RaisePropertyChanged("dsIndex");
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 3)]
        public string graphAxis
        {
            get { return graphAxisField; }
            set
            {
                graphAxisField = value;
                RaisePropertyChanged("graphAxis");
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 4)]
        public string graphType
        {
            get { return graphTypeField; }
            set
            {
                graphTypeField = value;
                RaisePropertyChanged("graphType");
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 5)]
        public bool number
        {
            get { return numberField; }
            set
            {
                numberField = value;
                RaisePropertyChanged("number");
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 6)]
        public int subIndex
        {
            get { return subIndexField; }
            set
            {
                subIndexField = value;
                RaisePropertyChanged("subIndex");
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 7)]
        public string width
        {
            get { return widthField; }
            set
            {
                widthField = value;
                RaisePropertyChanged("width");
            }
        }

        public seriesMetaData()
        {
        }
    }
}
