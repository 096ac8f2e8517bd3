/*
 * The static fields initialise in declaration order the first time any test touches the class:
 * DataFolder is chosen first, Open points the data and backup folders under it and starts the
 * host, and only then does Login create the Admin session that the other calls reuse. Each service
 * property and each Channel call builds a new channel factory whose address is the base address
 * plus the interface name without its leading "I". A private endpoint behavior registers itself as
 * a message inspector so the key is written into every outgoing request.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using Mellelix.BFImplementation;
using Mellelix.BFProxy;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.CommonUtilities.WCFExtensions;
using Mellelix.DataObjects.Transient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mellelix.BackEnd.Tests
{
    // Hosts every service in-process once (free port, temporary data folder), logs in as Admin and
    // hands out channels that send the auth header. The tests share one database.
    public abstract class ServerTest
    {
        /// <summary>
        /// A new folder name for each run, so data left by an earlier run is never reused.
        /// </summary>
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "mellelix-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Must stay after DataFolder and before Session: Open reads DataFolder, Login needs
        /// BaseAddress, and static initialisers run in declaration order.
        /// </summary>
        private static readonly string BaseAddress = Open();
        public static readonly DOUserSession Session = Login("Admin", "");

        /// <summary>
        /// Each access builds a new channel on the Admin session; nothing is cached.
        /// </summary>
        protected static IBFSecurity Security => Channel<IBFSecurity>();
        protected static IBFLookup Lookup => Channel<IBFLookup>();
        protected static IBFStaff Staff => Channel<IBFStaff>();
        protected static IBFFinancial Fin => Channel<IBFFinancial>();
        protected static IBFAdmin Admin => Channel<IBFAdmin>();
        protected static IBFProducts Products => Channel<IBFProducts>();
        protected static IBFCustomers Customers => Channel<IBFCustomers>();
        protected static IBFCommon Common => Channel<IBFCommon>();

        private static string Open()
        {
            // The overrides are set before BFHost.Open so the host starts with the temporary
            // folders.
            foreach (var folder in new[] { "DataFolder", "BackupFolder" })
                BRBase.SettingOverrides[folder] = Path.Combine(DataFolder, folder);
            var address = "http://localhost:" + FreePort() + "/Mellelix/";
            BFHost.Open(address);
            return address;
        }

        /// <summary>
        /// Guid.Empty still sends an auth header, unlike a null key.
        /// </summary>
        protected static DOUserSession Login(string user, string password) =>
            Channel<IBFSecurity>(Guid.Empty).Login(new DOEnvironment(), ApplicationType.Client, 1, user, password);

        public static int FreePort()
        {
            // Port 0 asks the operating system for any free port; the listener is stopped at once
            // so that port can be handed out.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Runs python3 with the arguments (a stand-in server) while the work runs.
        protected static void WithPython(string arguments, Action work)
        {
            var process = Process.Start(new ProcessStartInfo("python3", arguments) { UseShellExecute = false });
            // Waits 1.5 seconds for the script to start listening before the work calls it.
            Thread.Sleep(1500);
            try
            {
                work();
            }
            finally
            {
                // Runs in finally so the process ends even when the work throws or an assertion
                // fails.
                process.Kill();
            }
        }

        protected static T Channel<T>() => Channel<T>(Session.SessionKey);

        // A channel that sends the given key in the auth header, or no header when key is null.
        protected static T Channel<T>(Guid? key)
        {
            // For IBFSecurity the address becomes BaseAddress + "BFSecurity".
            var factory = new ChannelFactory<T>(BFHost.CreateBinding(), new EndpointAddress(BaseAddress + typeof(T).Name.Substring(1)));
            BFHost.UseKnownTypes(factory.Endpoint);
            if (key.HasValue)
                factory.Endpoint.Behaviors.Add(new AuthHeaderBehavior { Key = key.Value });
            return factory.CreateChannel();
        }

        private class AuthHeaderBehavior : IEndpointBehavior, IClientMessageInspector
        {
            public Guid Key;

            /// <summary>
            /// Runs for each request on the channel and returns null because AfterReceiveReply
            /// needs no correlation state.
            /// </summary>
            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                request.Headers.Add(new AuthTokenMessageHeader(Key));
                return null;
            }

            /// <summary>
            /// Registering itself as a message inspector is what makes BeforeSendRequest run.
            /// </summary>
            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) => clientRuntime.MessageInspectors.Add(this);

            public void AfterReceiveReply(ref Message reply, object correlationState) { }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }

            public void Validate(ServiceEndpoint endpoint) { }
        }
    }
}
