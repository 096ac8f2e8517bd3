/*
 * Runs the BF service classes as SOAP-over-HTTP WCF services inside a console process. Main reads
 * the base address from configuration and calls Open, which builds one ServiceHost per entry in
 * ServiceTypes. Each host gets a single endpoint on a CreateBinding binding, an
 * AuthTokenServiceBehavior, exception details in faults, and a serializer behavior that hands each
 * operation's known types to DataContractSerializer. UseKnownTypes is public so a client endpoint
 * can be given the same serializer setup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Xml;
using Mellelix.BFImplementation.WCFExtensions;
using Mellelix.BRGeneral;

namespace Mellelix.BFImplementation
{
    public static class BFHost
    {
        /// <summary>
        /// Each type must implement an interface whose simple name is "I" plus its own name, or
        /// GetInterface in Open returns null and adding the endpoint fails. The array order is the
        /// order in which hosts open and their addresses are printed.
        /// </summary>
        public static readonly Type[] ServiceTypes =
        {
            typeof(BFAdmin), typeof(BFAudit), typeof(BFCommon), typeof(BFCustomField), typeof(BFCustomers), typeof(BFFinancial),
            typeof(BFFixedAsset), typeof(BFLookup), typeof(BFProducts), typeof(BFSecurity), typeof(BFStaff), typeof(BFUpgrade)
        };

        /// <summary>
        /// Stays null until Main has opened every host.
        /// </summary>
        public static BFSchedule Schedule { get; private set; }

        /// <summary>
        /// A new binding is built on each call, so no two endpoints share an instance. Size limits
        /// and reader quotas are at their maximum so that large MemoryStream values in buffered
        /// messages are not rejected.
        /// </summary>
        public static BasicHttpBinding CreateBinding()
        {
            return new BasicHttpBinding
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max,
                SendTimeout = TimeSpan.FromMinutes(10),
                ReceiveTimeout = TimeSpan.FromMinutes(10)
            };
        }

        // Opens one ServiceHost per BF class at baseAddress + class name.
        public static List<ServiceHost> Open(string baseAddress)
        {
            var hosts = new List<ServiceHost>();
            foreach (var type in ServiceTypes)
            {
                // The address is a plain concatenation, so baseAddress needs a trailing slash: a
                // base ending in "/svc/" gives "/svc/BFAdmin", while one ending in "/svc" gives
                // "/svcBFAdmin".
                var host = new ServiceHost(type, new Uri(baseAddress + type.Name));
                UseKnownTypes(host.AddServiceEndpoint(type.GetInterface("I" + type.Name), CreateBinding(), ""));
                host.Description.Behaviors.Add(new AuthTokenServiceBehavior());
                // A behavior collection holds one instance per type, so an existing
                // ServiceDebugBehavior is reused rather than added a second time.
                var debug = host.Description.Behaviors.Find<ServiceDebugBehavior>();
                if (debug == null)
                    host.Description.Behaviors.Add(debug = new ServiceDebugBehavior());
                debug.IncludeExceptionDetailInFaults = true;
                host.Open();
                hosts.Add(host);
            }
            return hosts;
        }

        // Lets the endpoint (a host's or a client's) read the types that stand for IDOProductComponent.
        public static void UseKnownTypes(ServiceEndpoint endpoint)
        {
            foreach (var operation in endpoint.Contract.Operations)
            {
                operation.KnownTypes.Add(typeof(DataObjects.Products.DOProductComponent));
                operation.KnownTypes.Add(typeof(DataObjects.Products.DOProductComponentCustom));
                // Removing the stock behavior leaves the subclass as the only one building
                // serializers for this operation.
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation));
            }
        }

        // Mono's formatter hands the serializer no known types, so a parameter of an interface type
        // (IDOProductComponent) could not be read; this passes the operation's own.
        private class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
        {
            private readonly OperationDescription _operation;

            public KnownTypesSerializerBehavior(OperationDescription operation)
                : base(operation)
            {
                _operation = operation;
                MaxItemsInObjectGraph = int.MaxValue;
            }

            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                // Swaps the supplied knownTypes for the operation's own list, which UseKnownTypes
                // filled before this behavior was constructed.
                return base.CreateSerializer(type, name, ns, _operation.KnownTypes);
            }
        }

        public static void Main()
        {
            var hosts = Open(BRBase.GetConfigSetting("BaseAddress"));
            Schedule = new BFSchedule();
            foreach (var host in hosts)
                Console.WriteLine(host.BaseAddresses[0]);
            Console.WriteLine("Running; press Ctrl+C to stop.");
            // WCF serves requests on its own threads. The hosts are never closed, so the process
            // runs until it is stopped.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
