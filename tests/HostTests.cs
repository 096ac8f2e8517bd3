using System;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Transient;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    [Collection("Server")]
    public class HostTests
    {
        private readonly ServerFixture _server;

        public HostTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void LoggedInClientPingsEveryService()
        {
            _server.Channel<IBFAdmin>().Ping();
            _server.Channel<IBFAudit>().Ping();
            _server.Channel<IBFCommon>().Ping();
            _server.Channel<IBFCustomField>().Ping();
            _server.Channel<IBFCustomers>().Ping();
            _server.Channel<IBFFinancial>().Ping();
            _server.Channel<IBFFixedAsset>().Ping();
            _server.Channel<IBFLookup>().Ping();
            _server.Channel<IBFProducts>().Ping();
            _server.Channel<IBFSecurity>().Ping();
            _server.Channel<IBFStaff>().Ping();
            _server.Channel<IBFUpgrade>().Ping();
            _server.Channel<IBFSecurity>().CheckSessionValid();
        }

        [Fact]
        public void CallsWithoutAValidSessionAreRefused()
        {
            Assert.ThrowsAny<FaultException>(() => _server.Channel<IBFSecurity>(null).Ping());
            Assert.ThrowsAny<FaultException>(() => _server.Channel<IBFSecurity>(Guid.NewGuid()).CheckSessionValid());
            Assert.ThrowsAny<FaultException>(() => _server.Channel<IBFSecurity>(Guid.Empty).Login(new DOEnvironment(), ApplicationType.Client, 1, "Admin", "wrong"));
        }

        [Fact]
        public void LogoutEndsTheSession()
        {
            var security = _server.Channel<IBFSecurity>(Guid.Empty);
            Assert.Contains(security.GetDatabases(), d => d.DatabaseKey == 1);
            var session = security.Login(new DOEnvironment(), ApplicationType.Client, 1, "Admin", "");
            _server.Channel<IBFSecurity>(session.SessionKey).CheckSessionValid();
            _server.Channel<IBFSecurity>(session.SessionKey).Logout(session);
            Assert.ThrowsAny<FaultException>(() => _server.Channel<IBFSecurity>(session.SessionKey).CheckSessionValid());
        }
    }
}
