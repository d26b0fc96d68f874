/*
 * These tests run the TorviNex plug-in against an in-process WCF error-log service on a free
 * loopback port, then check what that service received. RecordingService keeps the nine arguments
 * of each AddErrorLog call in order. It is hosted as a single existing instance, so the test reads
 * the same Calls list the service wrote to. The constructor picks a port, Listen opens the host on
 * it, and Execute builds a context with an optional Target and runs TorviNex against that address.
 * The last test calls the service through DCRMErrorLogIServiceClient directly instead of through
 * the plug-in.
 */
namespace Microsoft.Crm.Sdk.Samples.Tests
{
    using Microsoft.Xrm.Sdk;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Net;
    using System.Net.Sockets;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// WCF accepts an existing service object only in Single mode, and that mode routes every call
    /// to this one instance.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class RecordingService : DCRMErrorLogIService
    {
        /// <summary>
        /// Each entry holds client_ip, facility, full_message, level, line_no, trace, request_url,
        /// short_message and file, in that order.
        /// </summary>
        public List<string[]> Calls = new List<string[]>();

        public void AddErrorLog(string client_ip, string facility, string full_message, string level, string line_no, string trace, string request_url, string short_message, string file)
        {
            Calls.Add(new string[] { client_ip, facility, full_message, level, line_no, trace, request_url, short_message, file });
        }

        public Task AddErrorLogAsync(string client_ip, string facility, string full_message, string level, string line_no, string trace, string request_url, string short_message, string file)
        {
            AddErrorLog(client_ip, facility, full_message, level, line_no, trace, request_url, short_message, file);
            return Task.FromResult(0);
        }
    }

    /// <summary>
    /// Trace discards every message, and the factory returns null.
    /// </summary>
    public class HostServices : ITracingService, IOrganizationServiceFactory
    {
        public void Trace(string format, params object[] args)
        {
        }

        public IOrganizationService CreateOrganizationService(Guid? userId)
        {
            return null;
        }
    }

    public class TorviNexTests
    {
        /// <summary>
        /// xUnit creates a new TorviNexTests object for each test, so every test starts with an
        /// empty Calls list and its own port.
        /// </summary>
        private readonly RecordingService service = new RecordingService();
        private readonly string address;

        public TorviNexTests()
        {
            // Port 0 asks the operating system for a free port. The listener is stopped at once so
            // the WCF host can bind to that port in Listen.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            address = "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/DCRMErrorLogService.svc";
            listener.Stop();
        }

        private ServiceHost Listen()
        {
            // Hosting this object rather than a type is what lets the tests inspect service.Calls
            // afterwards.
            ServiceHost host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(DCRMErrorLogIService), new CustomBinding(new HttpTransportBindingElement()), address);
            host.Open();
            return host;
        }

        private void Execute(Entity target)
        {
            RemoteExecutionContext context = new RemoteExecutionContext();
            // Only UserId and, when given, Target are set. MessageName and PrimaryEntityName keep
            // their default values.
            context.UserId = Guid.NewGuid();
            // A null target leaves "Target" out of InputParameters entirely.
            if (target != null)
            {
                context.InputParameters["Target"] = target;
            }
            HostServices host = new HostServices();
            ServiceContainer services = new ServiceContainer();
            services.AddService(typeof(IPluginExecutionContext), context);
            services.AddService(typeof(ITracingService), host);
            services.AddService(typeof(IOrganizationServiceFactory), host);
            new TorviNex(address, null).Execute(services);
        }

        [Fact]
        public void SavedRecordSendsEachFieldInItsOwnParameter()
        {
            Entity record = new Entity("new_torvinex");
            record["new_ipaddress"] = "client";
            record["new_facility"] = "web";
            record["new_fullmessage"] = "full";
            record["new_level"] = 3;
            record["new_linenumber"] = "42";
            record["new_trace"] = null;
            record["new_shortmessage"] = "short";
            record["new_file"] = "a.cs";
            // The host is disposed only after Execute returns, so any call made during Execute has
            // already reached the service.
            using (Listen())
            {
                Execute(record);
            }
            // The expected values show how fields arrive. The int 3 in new_level arrives as "3",
            // the null new_trace arrives as "", and request_url is "" because no field supplies
            // it.
            Assert.Equal(new string[] { "client", "web", "full", "3", "42", "", "", "short", "a.cs" }, Assert.Single(service.Calls));
        }

        [Fact]
        public void OtherEntityOrNoTargetSendsNothing()
        {
            Entity account = new Entity("account");
            account["new_facility"] = "web";
            using (Listen())
            {
                Execute(account);
                // Neither an entity named account nor a missing Target may produce any call.
                Execute(null);
            }
            Assert.Empty(service.Calls);
        }

        [Fact]
        public void UnreachableServiceDoesNotThrow()
        {
            // No host is opened here, so nothing listens at the address. The test passes as long
            // as Execute returns without an exception.
            Execute(new Entity("new_torvinex"));
        }

        [Fact]
        public void GeneratedClientReachesService()
        {
            using (Listen())
            {
                DCRMErrorLogIServiceClient client = new DCRMErrorLogIServiceClient(new CustomBinding(new HttpTransportBindingElement()), new EndpointAddress(address));
                client.AddErrorLog("1", "2", "3", "4", "5", "6", "7", "8", "9");
                client.Close();
            }
            // Sending "1" to "9" and getting them back in the same positions shows that the client
            // and the service agree on parameter order.
            Assert.Equal(new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9" }, Assert.Single(service.Calls));
        }
    }
}
