/*
 * When a record with logical name new_torvinex is the plugin's Target, reads nine of its
 * attributes as text and sends them in one AddErrorLog call to an error log service over HTTP. The
 * service address is a fixed default that the unsecure configuration string can replace. A new
 * channel is built on each run from a custom binding with keep-alive turned off, and exceptions
 * raised while building or calling it are caught and discarded, so a failed log call does not fail
 * the platform operation.
 */
namespace Microsoft.Crm.Sdk.Samples
{
    using Microsoft.Xrm.Sdk;
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    public class TorviNex : IPlugin
    {
        /// <summary>
        /// Used as the service address unless the constructor receives a non-empty unsecure
        /// configuration.
        /// </summary>
        private readonly string errorLogAddress = "http://errorlog.example/DCRMErrorLogService.svc";

        public TorviNex(string unsecureConfig, string secureConfig)
        {
            // A null or empty string keeps the default, while any other value is taken as the full
            // service address without checking it.
            if (!string.IsNullOrEmpty(unsecureConfig))
            {
                errorLogAddress = unsecureConfig;
            }
        }

        public void Execute(IServiceProvider serviceProvider)
        {
            ITracingService tracingService = (ITracingService)serviceProvider.GetService(typeof(ITracingService));
            IPluginExecutionContext context = (IPluginExecutionContext)serviceProvider.GetService(typeof(IPluginExecutionContext));
            // Requests whose Target is missing or is not an Entity do nothing.
            if (context.InputParameters.Contains("Target") && (context.InputParameters["Target"] is Entity))
            {
                Entity entity = (Entity)context.InputParameters["Target"];
                // Records of any other table are left alone.
                if (entity.LogicalName != "new_torvinex")
                {
                    return;
                }
                // Both catch blocks below are empty, so faults from the organization service, bad
                // addresses and network errors all end silently.
                try
                {
                    IOrganizationServiceFactory serviceFactory = (IOrganizationServiceFactory)serviceProvider.GetService(typeof(IOrganizationServiceFactory));
                    IOrganizationService organizationService = serviceFactory.CreateOrganizationService(context.UserId);
                    // Each value starts as an empty string, so an attribute that is absent or null
                    // is sent as "" rather than null.
                    string client_ip = "";
                    string facility = "";
                    string full_message = "";
                    string level = "";
                    string line_no = "";
                    string trace = "";
                    string request_url = "";
                    string short_message = "";
                    string file = "";
                   
                    // The Contains check comes first because indexing a key the collection lacks
                    // would throw.
                    if (entity.Attributes.Contains("new_ipaddress") && entity.Attributes["new_ipaddress"] != null)
                    {
                        client_ip = Convert.ToString(entity.Attributes["new_ipaddress"]);
                    }

                    if (entity.Attributes.Contains("new_facility") && entity.Attributes["new_facility"] != null)
                    {
                        facility = Convert.ToString(entity.Attributes["new_facility"]);
                    }
                    if (entity.Attributes.Contains("new_fullmessage") && entity.Attributes["new_fullmessage"] != null)
                    {
                        full_message = Convert.ToString(entity.Attributes["new_fullmessage"]);
                    }
                    if (entity.Attributes.Contains("new_level") && entity.Attributes["new_level"] != null)
                    {
                        level = Convert.ToString(entity.Attributes["new_level"]);
                    }
                    if (entity.Attributes.Contains("new_linenumber") && entity.Attributes["new_linenumber"] != null)
                    {
                        line_no = Convert.ToString(entity.Attributes["new_linenumber"]);
                    }
                    if (entity.Attributes.Contains("new_trace") && entity.Attributes["new_trace"] != null)
                    {
                        trace = Convert.ToString(entity.Attributes["new_trace"]);
                    }
                    if (entity.Attributes.Contains("new_requesturl") && entity.Attributes["new_requesturl"] != null)
                    {
                        request_url = Convert.ToString(entity.Attributes["new_requesturl"]);
                    }
                    if (entity.Attributes.Contains("new_shortmessage") && entity.Attributes["new_shortmessage"] != null)
                    {
                        short_message = Convert.ToString(entity.Attributes["new_shortmessage"]);
                    }
                    if (entity.Attributes.Contains("new_file") && entity.Attributes["new_file"] != null)
                    {
                        file = Convert.ToString(entity.Attributes["new_file"]);
                    }

                    ChannelFactory<DCRMErrorLogIService> factory = null;
                    DCRMErrorLogIService channel = null;

                    // A configured address that is not a valid absolute URI throws here and is
                    // swallowed by the catch.
                    EndpointAddress endpoint = new EndpointAddress(errorLogAddress);

                    HttpTransportBindingElement httpTransport = new HttpTransportBindingElement();
                    // With keep-alive off, each call uses its own HTTP connection instead of a
                    // pooled one.
                    httpTransport.KeepAliveEnabled = false;

                    CustomBinding binding = new CustomBinding(new BindingElement[] { httpTransport });

                    factory = new ChannelFactory<DCRMErrorLogIService>(binding, endpoint);
                    channel = factory.CreateChannel();
                    // The call is request/reply, so Execute waits for the service to answer or
                    // fail before returning.
                    channel.AddErrorLog(client_ip, facility, full_message, level, line_no, trace, request_url, short_message, file);
                }
                catch (FaultException<OrganizationServiceFault>)
                {
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
