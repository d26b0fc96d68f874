// Stand-in for the DCRM error-log service (DCRMErrorLogService.svc): it prints each log it receives.
namespace DCRMErrorLog
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading.Tasks;

    public class ErrorLogService : DCRMErrorLogIService
    {
        public void AddErrorLog(string client_ip, string facility, string full_message, string level, string line_no, string trace, string request_url, string short_message, string file)
        {
            Console.WriteLine("client_ip={0} facility={1} full_message={2} level={3} line_no={4} trace={5} request_url={6} short_message={7} file={8}", client_ip, facility, full_message, level, line_no, trace, request_url, short_message, file);
        }

        public Task AddErrorLogAsync(string client_ip, string facility, string full_message, string level, string line_no, string trace, string request_url, string short_message, string file)
        {
            AddErrorLog(client_ip, facility, full_message, level, line_no, trace, request_url, short_message, file);
            return Task.FromResult(0);
        }

        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "http://localhost:8080/DCRMErrorLogService.svc";
            ServiceHost host = new ServiceHost(typeof(ErrorLogService));
            host.AddServiceEndpoint(typeof(DCRMErrorLogIService), new CustomBinding(new HttpTransportBindingElement()), address);
            host.Open();
            Console.WriteLine("Listening on " + address);
            Console.ReadLine();
            host.Close();
        }
    }
}
