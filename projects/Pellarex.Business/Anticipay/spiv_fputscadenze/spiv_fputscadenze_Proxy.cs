namespace Pellarex.Anticipay.spiv_fputscadenze {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://spiv_fputscadenze.ws.localhost/")]
    public class spiv_fputscadenze_RunBody : object {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string m_UserName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string m_Password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string GUID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string PIVACLI;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string JSONFILE;
        
        public spiv_fputscadenze_RunBody() {
        }
        
        public spiv_fputscadenze_RunBody(string m_UserName, string m_Password, string GUID, string PIVACLI, string JSONFILE) {
            this.m_UserName = m_UserName;
            this.m_Password = m_Password;
            this.GUID = GUID;
            this.PIVACLI = PIVACLI;
            this.JSONFILE = JSONFILE;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class spiv_fputscadenze_Run {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="spiv_fputscadenze_Run", Namespace="http://spiv_fputscadenze.ws.localhost/", Order=0)]
        public Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenze_RunBody Body;
        
        public spiv_fputscadenze_Run() {
        }
        
        public spiv_fputscadenze_Run(Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenze_RunBody Body) {
            this.Body = Body;
        }
    }
}
