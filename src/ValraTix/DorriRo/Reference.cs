/*
 * Defines the SOAP message contracts for one request and three responses. Each class is wrapped in
 * an element named by its WrapperName and serialized with XmlSerializer rules. Only
 * getFilteredCurvePropertiesRequest carries inputs: an access token, property names and
 * label-value filters. Each of the other three classes holds a single array field named return.
 * The classes hold no state beyond public fields, and their parameterless constructors let the
 * serializer create an instance before it fills the fields.
 */
namespace ValraTix.DorriRo {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="getInfoOnDDServerResponse", WrapperNamespace="http://service.dataservice.example/", IsWrapped=true)]
    public class getInfoOnDDServerResponse {
        
        /// <summary>
        /// The body member sits in the service namespace, but Unqualified form writes the return
        /// element itself without a namespace; Order=0 makes it the first child of the wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.dataservice.example/", Order=0)]
        [global::System.Xml.Serialization.XmlElementAttribute("return", Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.labelValue[] @return;
        
        /// <summary>
        /// Leaves return null; deserialization uses this constructor before assigning the field.
        /// </summary>
        public getInfoOnDDServerResponse() {
        }
        
        /// <summary>
        /// Stores the caller's array reference as is; a null array emits no return elements.
        /// </summary>
        public getInfoOnDDServerResponse(ValraTix.DorriRo.labelValue[] @return) {
            this.@return = @return;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="getObservationsFromAttributesResponse", WrapperNamespace="http://service.dataservice.example/", IsWrapped=true)]
    public class getObservationsFromAttributesResponse {
        
        /// <summary>
        /// The @ prefix lets the C# keyword return serve as a field name, and the XML element name
        /// is given explicitly as return.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.dataservice.example/", Order=0)]
        [global::System.Xml.Serialization.XmlElementAttribute("return", Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.observation[] @return;
        
        public getObservationsFromAttributesResponse() {
        }
        
        public getObservationsFromAttributesResponse(ValraTix.DorriRo.observation[] @return) {
            this.@return = @return;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="getFilteredCurveProperties", WrapperNamespace="http://service.dataservice.example/", IsWrapped=true)]
    public class getFilteredCurvePropertiesRequest {
        
        /// <summary>
        /// Order values 0, 1 and 2 fix the element sequence inside the wrapper: accessToken, then
        /// propertyNames, then propertyFilter.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.dataservice.example/", Order=0)]
        [global::System.Xml.Serialization.XmlElementAttribute(Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        
        /// <summary>
        /// XmlElement on an array flattens it, so each name becomes its own propertyNames element
        /// with no enclosing array element; two names give two sibling propertyNames elements.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.dataservice.example/", Order=1)]
        [global::System.Xml.Serialization.XmlElementAttribute("propertyNames", Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] propertyNames;
        
        /// <summary>
        /// Flattened the same way, so each filter pair becomes a separate propertyFilter element
        /// after all the propertyNames elements.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.dataservice.example/", Order=2)]
        [global::System.Xml.Serialization.XmlElementAttribute("propertyFilter", Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.labelValue[] propertyFilter;
        
        public getFilteredCurvePropertiesRequest() {
        }
        
        /// <summary>
        /// Assigns all three body members without checks; null or empty arrays pass through
        /// unchanged.
        /// </summary>
        public getFilteredCurvePropertiesRequest(string accessToken, string[] propertyNames, ValraTix.DorriRo.labelValue[] propertyFilter) {
            this.accessToken = accessToken;
            this.propertyNames = propertyNames;
            this.propertyFilter = propertyFilter;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="getFilteredCurvePropertiesResponse", WrapperNamespace="http://service.dataservice.example/", IsWrapped=true)]
    public class getFilteredCurvePropertiesResponse {
        
        /// <summary>
        /// The items here are labelValues, not the labelValue items used by
        /// getInfoOnDDServerResponse.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.dataservice.example/", Order=0)]
        [global::System.Xml.Serialization.XmlElementAttribute("return", Form=global::System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.labelValues[] @return;
        
        public getFilteredCurvePropertiesResponse() {
        }
        
        public getFilteredCurvePropertiesResponse(ValraTix.DorriRo.labelValues[] @return) {
            this.@return = @return;
        }
    }
}
