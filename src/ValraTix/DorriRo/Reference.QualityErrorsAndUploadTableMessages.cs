namespace ValraTix.DorriRo {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("getCompletenessErrors", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class getCompletenessErrorsRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string @namespace;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string dbObjectName;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTime fromDate;
        
        [System.Xml.Serialization.XmlElementAttribute("fromDate", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [System.ComponentModel.Browsable(false)]
        public string fromDateString {
            get {
                return System.Xml.XmlConvert.ToString(this.fromDate, "yyyy-MM-dd");
            }
            set {
                this.fromDate = System.Xml.XmlConvert.ToDateTime(value, "yyyy-MM-dd");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTime toDate;
        
        [System.Xml.Serialization.XmlElementAttribute("toDate", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        [System.ComponentModel.Browsable(false)]
        public string toDateString {
            get {
                return System.Xml.XmlConvert.ToString(this.toDate, "yyyy-MM-dd");
            }
            set {
                this.toDate = System.Xml.XmlConvert.ToDateTime(value, "yyyy-MM-dd");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("getCompletenessErrorsResponse", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class getCompletenessErrorsResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dvCompleteness[] @return;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9180.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/DataDirect.Service")]
    public partial class dvCompleteness {
        
        private string objectOwnerField;
        
        private string objectTypeIdField;
        
        private System.Nullable<System.DateTime> oDSTimestampField;
        
        private string objectNameField;
        
        private string objectSubNameField;
        
        private string objectSubCodeField;
        
        private string dVColumnNameField;
        
        private object dVKeyField;
        
        private string errorTypeField;
        
        private string errorMessageField;
        
        private string errorColumnNameField;
        
        private object errorKeyField;
        
        private string errorValueField;
        
        private string attributeTypeField;
        
        private string errorComparisonField;
        
        private string referenceValueField;

        private bool dataLoadEnabledField;
        
        private System.DateTime createTimestampField;

        private bool processedFlagField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string objectOwner {
            get {
                return this.objectOwnerField;
            }
            set {
                this.objectOwnerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string objectTypeId {
            get {
                return this.objectTypeIdField;
            }
            set {
                this.objectTypeIdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Nullable<System.DateTime> ODSTimestamp {
            get {
                return this.oDSTimestampField;
            }
            set {
                this.oDSTimestampField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ODSTimestamp", Order=2)]
        [System.ComponentModel.Browsable(false)]
        public string ODSTimestampString {
            get {
                if (!this.ODSTimestamp.HasValue) {
                    return null;
                }
                else {
                    return System.Xml.XmlConvert.ToString(this.ODSTimestamp.Value, "yyyy-MM-dd");
                }
            }
            set {
                if ((value == null)) {
                    this.ODSTimestamp = null;
                }
                else {
                    this.ODSTimestamp = System.Xml.XmlConvert.ToDateTime(value, "yyyy-MM-dd");
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string objectName {
            get {
                return this.objectNameField;
            }
            set {
                this.objectNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string objectSubName {
            get {
                return this.objectSubNameField;
            }
            set {
                this.objectSubNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string objectSubCode {
            get {
                return this.objectSubCodeField;
            }
            set {
                this.objectSubCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string DVColumnName {
            get {
                return this.dVColumnNameField;
            }
            set {
                this.dVColumnNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public object DVKey {
            get {
                return this.dVKeyField;
            }
            set {
                this.dVKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string errorType {
            get {
                return this.errorTypeField;
            }
            set {
                this.errorTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string errorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string errorColumnName {
            get {
                return this.errorColumnNameField;
            }
            set {
                this.errorColumnNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public object errorKey {
            get {
                return this.errorKeyField;
            }
            set {
                this.errorKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string errorValue {
            get {
                return this.errorValueField;
            }
            set {
                this.errorValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string attributeType {
            get {
                return this.attributeTypeField;
            }
            set {
                this.attributeTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string errorComparison {
            get {
                return this.errorComparisonField;
            }
            set {
                this.errorComparisonField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string referenceValue {
            get {
                return this.referenceValueField;
            }
            set {
                this.referenceValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool dataLoadEnabled {
            get {
                return this.dataLoadEnabledField;
            }
            set {
                this.dataLoadEnabledField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTime createTimestamp {
            get {
                return this.createTimestampField;
            }
            set {
                this.createTimestampField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("createTimestamp", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=16)]
        [System.ComponentModel.Browsable(false)]
        public string createTimestampString {
            get {
                return System.Xml.XmlConvert.ToString(this.createTimestamp, "yyyy-MM-dd");
            }
            set {
                this.createTimestamp = System.Xml.XmlConvert.ToDateTime(value, "yyyy-MM-dd");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool processedFlag {
            get {
                return this.processedFlagField;
            }
            set {
                this.processedFlagField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("getCompletenessErrorsForTable", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class getCompletenessErrorsForTableRequest {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTime fromDate;
        
        [System.Xml.Serialization.XmlElementAttribute("fromDate", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [System.ComponentModel.Browsable(false)]
        public string fromDateString {
            get {
                return System.Xml.XmlConvert.ToString(this.fromDate, "yyyy-MM-dd");
            }
            set {
                this.fromDate = System.Xml.XmlConvert.ToDateTime(value, "yyyy-MM-dd");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTime toDate;
        
        [System.Xml.Serialization.XmlElementAttribute("toDate", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        [System.ComponentModel.Browsable(false)]
        public string toDateString {
            get {
                return System.Xml.XmlConvert.ToString(this.toDate, "yyyy-MM-dd");
            }
            set {
                this.toDate = System.Xml.XmlConvert.ToDateTime(value, "yyyy-MM-dd");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string tableName;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public string tableOwner;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("getCompletenessErrorsForTableResponse", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class getCompletenessErrorsForTableResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dvCompleteness[] @return;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("getTimelinessErrors", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class getTimelinessErrorsRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string @namespace;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string dbObjectName;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("getTimelinessErrorsResponse", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class getTimelinessErrorsResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dvTimeliness[] @return;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9180.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/DataDirect.Service")]
    public partial class dvTimeliness {
        
        private string objectOwnerField;

        private System.Nullable<System.DateTime> oDSTimestampField;
        
        private string objectTypeIdField;
        
        private string objectNameField;
        
        private string objectSubNameField;
        
        private string objectSubCodeField;
        
        private System.DateTime objectDateField;
        
        private string errorTypeField;
        
        private string errorMessageField;
        
        private string attributeTypeField;
        
        private string errorComparisonField;
        
        private object errorValueField;
        
        private object referenceValueField;
        
        private System.DateTime createTimestampField;

        private bool processedFlagField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string objectOwner {
            get {
                return this.objectOwnerField;
            }
            set {
                this.objectOwnerField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Nullable<System.DateTime> ODSTimestamp {
            get {
                return this.oDSTimestampField;
            }
            set {
                this.oDSTimestampField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ODSTimestamp", Order=1)]
        [System.ComponentModel.Browsable(false)]
        public string ODSTimestampString {
            get {
                if (!this.ODSTimestamp.HasValue) {
                    return null;
                }
                else {
                    return System.Xml.XmlConvert.ToString(this.ODSTimestamp.Value, "yyyy-MM-dd");
                }
            }
            set {
                if ((value == null)) {
                    this.ODSTimestamp = null;
                }
                else {
                    this.ODSTimestamp = System.Xml.XmlConvert.ToDateTime(value, "yyyy-MM-dd");
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string objectTypeId {
            get {
                return this.objectTypeIdField;
            }
            set {
                this.objectTypeIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string objectName {
            get {
                return this.objectNameField;
            }
            set {
                this.objectNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string objectSubName {
            get {
                return this.objectSubNameField;
            }
            set {
                this.objectSubNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string objectSubCode {
            get {
                return this.objectSubCodeField;
            }
            set {
                this.objectSubCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTime objectDate {
            get {
                return this.objectDateField;
            }
            set {
                this.objectDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("objectDate", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        [System.ComponentModel.Browsable(false)]
        public string objectDateString {
            get {
                return System.Xml.XmlConvert.ToString(this.objectDate, "yyyy-MM-dd");
            }
            set {
                this.objectDate = System.Xml.XmlConvert.ToDateTime(value, "yyyy-MM-dd");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string errorType {
            get {
                return this.errorTypeField;
            }
            set {
                this.errorTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string errorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string attributeType {
            get {
                return this.attributeTypeField;
            }
            set {
                this.attributeTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string errorComparison {
            get {
                return this.errorComparisonField;
            }
            set {
                this.errorComparisonField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public object errorValue {
            get {
                return this.errorValueField;
            }
            set {
                this.errorValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public object referenceValue {
            get {
                return this.referenceValueField;
            }
            set {
                this.referenceValueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTime createTimestamp {
            get {
                return this.createTimestampField;
            }
            set {
                this.createTimestampField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("createTimestamp", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=13)]
        [System.ComponentModel.Browsable(false)]
        public string createTimestampString {
            get {
                return System.Xml.XmlConvert.ToString(this.createTimestamp, "yyyy-MM-dd");
            }
            set {
                this.createTimestamp = System.Xml.XmlConvert.ToDateTime(value, "yyyy-MM-dd");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool processedFlag {
            get {
                return this.processedFlagField;
            }
            set {
                this.processedFlagField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("getTimelinessErrorsForTable", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class getTimelinessErrorsForTableRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string tableName;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string tableOwner;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("getTimelinessErrorsForTableResponse", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class getTimelinessErrorsForTableResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dvTimeliness[] @return;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("createUploadTableResource", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class createUploadTableResourceRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string accessToken;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string tableName;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("createUploadTableResourceResponse", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class createUploadTableResourceResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("assignUploadTableResource", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class assignUploadTableResourceRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string accessToken;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string tableName;
        
        [System.Xml.Serialization.XmlElementAttribute("userNames", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string[] userNames;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("assignUploadTableResourceResponse", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class assignUploadTableResourceResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("retrieveUploadTableNameList", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class retrieveUploadTableNameListRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("retrieveUploadTableNameListResponse", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class retrieveUploadTableNameListResponse {
        
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9241.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("revokeUploadTableResource", Namespace="http://datadirect.example/", IsNullable=false)]
    public partial class revokeUploadTableResourceRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string accessToken;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string tableName;
        
        [System.Xml.Serialization.XmlElementAttribute("userNames", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public string[] userNames;
    }
}
