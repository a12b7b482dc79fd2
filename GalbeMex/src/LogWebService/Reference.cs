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


namespace GalbeMex.LogWebService {
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://logservice.example/")]
    public partial class WriteLog2RequestBody : object {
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
        public string argCode;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false, Order=7, EmitDefaultValue=false)]
        public string argMessage;

        public WriteLog2RequestBody() {
        }

        public WriteLog2RequestBody(string argMachineGuid, System.DateTime argDateTime, string argProgram, string argSource, int argType, int argLevel, string argCode, string argMessage) {
            this.argMachineGuid = argMachineGuid;
            this.argDateTime = argDateTime;
            this.argProgram = argProgram;
            this.argSource = argSource;
            this.argType = argType;
            this.argLevel = argLevel;
            this.argCode = argCode;
            this.argMessage = argMessage;
        }
    }

    /// <summary>
    /// The log web service's SOAP contract: computers register, then send log rows and job reports.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://logservice.example/")]
    public interface LogSoap {
        [System.ServiceModel.OperationContractAttribute(Action="http://logservice.example/RegisterComputer")]
        void RegisterComputer(string argCustomerTaxNumber, string argComputerGuid, string argFQDN, string argInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://logservice.example/WriteLog2")]
        void WriteLog2(GalbeMex.LogWebService.WriteLog2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://logservice.example/WriteReport2")]
        void WriteReport2(string argComputerGuid, string argReport, string argPackages);
    }

    public partial class LogSoapClient : System.ServiceModel.ClientBase<GalbeMex.LogWebService.LogSoap> {
        public LogSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public void RegisterComputer(string argCustomerTaxNumber, string argComputerGuid, string argFQDN, string argInfo) {
            base.Channel.RegisterComputer(argCustomerTaxNumber, argComputerGuid, argFQDN, argInfo);
        }

        public void WriteLog2(string argMachineGuid, System.DateTime argDateTime, string argProgram, string argSource, int argType, int argLevel, string argCode, string argMessage) {
            base.Channel.WriteLog2(new GalbeMex.LogWebService.WriteLog2Request(new GalbeMex.LogWebService.WriteLog2RequestBody(argMachineGuid, argDateTime, argProgram, argSource, argType, argLevel, argCode, argMessage)));
        }

        public void WriteReport2(string argComputerGuid, string argReport, string argPackages) {
            base.Channel.WriteReport2(argComputerGuid, argReport, argPackages);
        }
    }
}
