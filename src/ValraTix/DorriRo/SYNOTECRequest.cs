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
    [XmlType(Namespace = "datarequest.datadirect.ze.com")]
    public class timeSeriesRequest : dataRequest
    {
        private timeSeriesDataSource[] dataSeriesField;
        private quoteWeightingMatrix quoteWeightingField;

        [XmlElement("dataSeries", Form = XmlSchemaForm.Unqualified, Order = 0)]
        public timeSeriesDataSource[] dataSeries
        {
            get { return dataSeriesField; }
            set
            {
                dataSeriesField = value;
                RaisePropertyChanged("dataSeries");
            }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 1)]
        public quoteWeightingMatrix quoteWeighting
        {
            get { return quoteWeightingField; }
            set
            {
                quoteWeightingField = value;
                RaisePropertyChanged("quoteWeighting");
            }
        }

        public timeSeriesRequest()
        {
        }
    }


    [Serializable]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "datarequest.datadirect.ze.com")]
    public class advancedQueryRequest : dataRequest
    {
        private advancedQueryDataSource dataSeriesField;
        private advancedQueryObservation[] observationsField;

        [XmlElement(Form = XmlSchemaForm.Unqualified, Order = 0)]
        public advancedQueryDataSource dataSeries
        {
            get { return dataSeriesField; }
            set
            {
                dataSeriesField = value;
                RaisePropertyChanged("dataSeries");
            }
        }

        [XmlElement("observations", Form = XmlSchemaForm.Unqualified, Order = 1)]
        public advancedQueryObservation[] observations
        {
            get { return observationsField; }
            set
            {
                observationsField = value;
                RaisePropertyChanged("observations");
            }
        }

        public advancedQueryRequest()
        {
        }
    }
}
