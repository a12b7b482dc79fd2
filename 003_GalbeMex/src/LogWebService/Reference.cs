namespace GalbeMex.LogWebService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class WriteLogRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="WriteLog", Namespace="http://logservice.example/", Order=0)]
        public GalbeMex.LogWebService.WriteLogRequestBody Body;

        public WriteLogRequest() {
        }

        public WriteLogRequest(GalbeMex.LogWebService.WriteLogRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class WriteLog2Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="WriteLog2", Namespace="http://logservice.example/", Order=0)]
        public GalbeMex.LogWebService.WriteLog2RequestBody Body;
        
        public WriteLog2Request() {
        }
        
        public WriteLog2Request(GalbeMex.LogWebService.WriteLog2RequestBody Body) {
            this.Body = Body;
        }
    }
}


namespace GalbeMex.LogWebService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://logservice.example/")]
    public partial class WriteLogRequestBody : object {
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false, Order=0, EmitDefaultValue=false)]
        public string argMachineGuid;

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.DateTime argDateTime;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false, Order=2, EmitDefaultValue=false)]
        public string argProgram;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false, Order=3, EmitDefaultValue=false)]
        public string argSource;

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int argType;

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public int argLevel;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false, Order=6, EmitDefaultValue=false)]
        public string argMessage;

        public WriteLogRequestBody() {
        }
        
        public WriteLogRequestBody(string argMachineGuid, System.DateTime argDateTime, string argProgram, string argSource, int argType, int argLevel, string argMessage) {
            this.argMachineGuid = argMachineGuid;
            this.argDateTime = argDateTime;
            this.argProgram = argProgram;
            this.argSource = argSource;
            this.argType = argType;
            this.argLevel = argLevel;
            this.argMessage = argMessage;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class WriteLogResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="WriteLogResponse", Namespace="http://logservice.example/", Order=0)]
        public GalbeMex.LogWebService.WriteLogResponseBody Body;

        public WriteLogResponse() {
        }

        public WriteLogResponse(GalbeMex.LogWebService.WriteLogResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class WriteLogResponseBody : object {
        public WriteLogResponseBody() {
        }
    }
}
