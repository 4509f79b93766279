namespace ValraTix.DorriRo {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getProfilesByPropertyResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public class getProfilesByPropertyResponse {
        
        [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://service.datadirect.ze.com/", Order=0)]
        public profileInfoBean[] @return;
        
        public getProfilesByPropertyResponse() {
        }
        
        public getProfilesByPropertyResponse(profileInfoBean[] @return) {
            this.@return = @return;
        }
    }
}
