using System;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using RENRILIO.Service.BAPI;

namespace RENRILIO.Service.BAPI.Host
{
    /// <summary>
    /// Console host for BAPIService; endpoints, binding and settings come from App.config.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // The service is written for a German installation (dates as dd.MM.yyyy text), whatever the machine's culture
            CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            ServiceHost host = new ServiceHost(typeof(BAPIService));
            foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
            {
                // Mono shares one listener per address only between endpoints with the same Binding instance
                endpoint.Binding = host.Description.Endpoints[0].Binding;
                endpoint.Behaviors.Add(new RemoteEndpointSupplier());
            }
            host.Open();

            foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
                Console.WriteLine("BAPIService: " + endpoint.Contract.Name + " an " + endpoint.Address.Uri);
            // runs until the process is stopped
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// Mono's net.tcp transport hands the service no RemoteEndpointMessageProperty, which
    /// BAPIService.SetClientInformation reads when a session starts; the host puts one in.
    /// </summary>
    public class RemoteEndpointSupplier : IEndpointBehavior, IDispatchMessageInspector
    {
        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            if (!request.Properties.ContainsKey(RemoteEndpointMessageProperty.Name))
                request.Properties.Add(RemoteEndpointMessageProperty.Name, new RemoteEndpointMessageProperty("unknown", 0));
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState) { }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }
        public void Validate(ServiceEndpoint endpoint) { }
    }
}
