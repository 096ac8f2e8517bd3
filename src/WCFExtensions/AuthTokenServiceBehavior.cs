/*
 * A WCF service behavior whose only work is in ApplyDispatchBehavior, which WCF runs once the host
 * is built. The host must have this behavior in its description before it opens, or the inspectors
 * are never attached.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Mellelix.BFImplementation.WCFExtensions
{
    // Puts an AuthTokenServiceMessageInspector on every endpoint of the service.
    public class AuthTokenServiceBehavior : IServiceBehavior
    {
        /// <summary>
        /// Adds no binding parameters; the interface requires the method.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                foreach (var endpointDispatcher in channelDispatcher.Endpoints)
                {
                    // Each endpoint gets its own inspector instance, so none is shared between
                    // endpoints.
                    endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new AuthTokenServiceMessageInspector());
                }
            }
        }

        /// <summary>
        /// Performs no checks, so any service description is accepted.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }
}
