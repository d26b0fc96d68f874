[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="DCRMErrorLogIService")]
public interface DCRMErrorLogIService {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DCRMErrorLogIService/AddErrorLog", ReplyAction="http://tempuri.org/DCRMErrorLogIService/AddErrorLogResponse")]
    void AddErrorLog(string client_ip, string facility, string full_message, string level, string line_no, string trace, string request_url, string short_message, string file);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/DCRMErrorLogIService/AddErrorLog", ReplyAction="http://tempuri.org/DCRMErrorLogIService/AddErrorLogResponse")]
    System.Threading.Tasks.Task AddErrorLogAsync(string client_ip, string facility, string full_message, string level, string line_no, string trace, string request_url, string short_message, string file);
}
