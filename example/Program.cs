// Stand-in for Dynamics 365, the plug-in's host: saves one new_torvinex record and runs the plug-in on it.
namespace Microsoft.Crm.Sdk.Samples
{
    using Microsoft.Xrm.Sdk;
    using System;
    using System.ComponentModel.Design;

    /// <summary>
    /// Example serves as both the tracing service and the organization-service factory that are
    /// registered in Main.
    /// </summary>
    public class Example : ITracingService, IOrganizationServiceFactory
    {
        public void Trace(string format, params object[] args)
        {
            // The format string is passed to Console.WriteLine as a composite format, so any
            // braces in it are read as placeholders for args.
            Console.WriteLine(format, args);
        }

        public IOrganizationService CreateOrganizationService(Guid? userId)
        {
            // The factory always returns null, so no organization service can be obtained from
            // this host.
            return null;
        }

        public static void Main(string[] args)
        {
            Entity entity = new Entity("new_torvinex");
            // The loop starts at 1 because args[0] is the service address given to TorviNex below.
            // Each later argument is split at its first '=' only, so "new_trace=a=b" sets
            // new_trace to "a=b". An argument with no '=' gives a one-element array, and reading
            // pair[1] then throws IndexOutOfRangeException.
            for (int i = 1; i < args.Length; i++)
            {
                string[] pair = args[i].Split(new char[] { '=' }, 2);
                entity[pair[0]] = pair[1];
            }
            RemoteExecutionContext context = new RemoteExecutionContext();
            context.MessageName = "Create";
            context.PrimaryEntityName = "new_torvinex";
            context.UserId = Guid.NewGuid();
            context.InputParameters["Target"] = entity;
            Example host = new Example();
            ServiceContainer services = new ServiceContainer();
            // Each service is registered under its interface type, so GetService for that type
            // returns the matching object.
            services.AddService(typeof(IPluginExecutionContext), context);
            services.AddService(typeof(ITracingService), host);
            services.AddService(typeof(IOrganizationServiceFactory), host);
            new TorviNex(args[0], null).Execute(services);
        }
    }
}
