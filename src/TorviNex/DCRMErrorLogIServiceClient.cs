[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public class DCRMErrorLogIServiceClient : System.ServiceModel.ClientBase<DCRMErrorLogIService>, DCRMErrorLogIService {
    
    public DCRMErrorLogIServiceClient() {
    }
    
    public DCRMErrorLogIServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public DCRMErrorLogIServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public DCRMErrorLogIServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public DCRMErrorLogIServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    

	public void AddErrorLog(string client_ip, string facility, string full_message, string level, string line_no, string trace, string request_url, string short_message, string file) {
		base.Channel.AddErrorLog(client_ip, facility, full_message, level, line_no, trace, request_url, short_message, file);
	}
	
	public System.Threading.Tasks.Task AddErrorLogAsync(string client_ip, string facility, string full_message, string level, string line_no, string trace, string request_url, string short_message, string file) {
		return base.Channel.AddErrorLogAsync(client_ip, facility, full_message, level, line_no, trace, request_url, short_message, file);
	}
	
}
