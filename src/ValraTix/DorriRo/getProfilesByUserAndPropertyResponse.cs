namespace ValraTix.DorriRo {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getProfilesByUserAndPropertyResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public class getProfilesByUserAndPropertyResponse {
        
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.datadirect.ze.com/", Order=0)]
        public string[] @return;
        
        public getProfilesByUserAndPropertyResponse() {
        }
        
        public getProfilesByUserAndPropertyResponse(string[] @return) {
            this.@return = @return;
        }
    }
}
