using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Mellelix.BFImplementation;
using Mellelix.BFProxy;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.CommonUtilities.WCFExtensions;
using Mellelix.DataObjects.Transient;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    // Hosts every service in-process on a free port with a temporary data folder, and logs in as Admin.
    public class ServerFixture : IDisposable
    {
        public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "mellelix-" + Guid.NewGuid().ToString("N"));
        public string BaseAddress { get; }
        public DOUserSession Session { get; }
        private readonly System.Collections.Generic.List<ServiceHost> _hosts;

        public ServerFixture()
        {
            foreach (var folder in new[] { "DataFolder", "BackupFolder" })
                BRBase.SettingOverrides[folder] = Path.Combine(DataFolder, folder);
            BaseAddress = "http://localhost:" + FreePort() + "/Mellelix/";
            _hosts = BFHost.Open(BaseAddress);
            Session = Channel<IBFSecurity>(Guid.Empty).Login(new DOEnvironment(), ApplicationType.Client, 1, "Admin", "");
        }

        public static string RepositoryFolder
        {
            get
            {
                var folder = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(folder, "stubs")))
                    folder = Path.GetDirectoryName(folder.TrimEnd('/'));
                return folder;
            }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public T Channel<T>()
        {
            return Channel<T>(Session.SessionKey);
        }

        // A channel that sends the given key in the auth header, or no header when key is null.
        public T Channel<T>(Guid? key)
        {
            var factory = new ChannelFactory<T>(BFHost.CreateBinding(), new EndpointAddress(BaseAddress + typeof(T).Name.Substring(1)));
            BFHost.UseKnownTypes(factory.Endpoint);
            if (key.HasValue)
                factory.Endpoint.Behaviors.Add(new AuthHeaderBehavior(key.Value));
            return factory.CreateChannel();
        }

        public void Dispose()
        {
            foreach (var host in _hosts)
                host.Abort();
        }

        private class AuthHeaderBehavior : IEndpointBehavior, IClientMessageInspector
        {
            private readonly Guid _key;

            public AuthHeaderBehavior(Guid key)
            {
                _key = key;
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                request.Headers.Add(new AuthTokenMessageHeader(_key));
                return null;
            }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
                clientRuntime.MessageInspectors.Add(this);
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
