/*
 * Inspects each incoming WCF request before dispatch: it reads the auth token header, stores the
 * token's key as an incoming message property for later code in the same operation, then passes
 * the message to a BRSecurity instance for validation.
 */
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Mellelix.BRGeneral;
using Mellelix.DataObjects;
using Mellelix.CommonUtilities.WCFExtensions;

namespace Mellelix.BFImplementation.WCFExtensions
{
	public class AuthTokenServiceMessageInspector : IDispatchMessageInspector
	{
		private BRGeneral.BRSecurity _currentBRSecurity;
		/// <summary>
		/// Created on the first request and reused by this inspector for later ones.
		/// </summary>
		private BRGeneral.BRSecurity CurrentBRSecurity 
		{
			get 
			{
				if(_currentBRSecurity == null) 
				{
					_currentBRSecurity = new BRGeneral.BRSecurity();
				}
				return _currentBRSecurity;
			}
		}

		public object AfterReceiveRequest(ref System.ServiceModel.Channels.Message request, IClientChannel channel, InstanceContext instanceContext)
		{
			//Get the auth token header
			const string AUTH_HEADER_NAMESPACE = "http://schemas.galvovex.co.nz/AuthTokenHeader";
			const string AUTH_HEADER_NAME = "AuthTokenHeader";
			// FindHeader returns -1 when the header is absent, and GetReaderAtHeader then throws,
			// so requests without it fail here.
			int authHeaderPosition = request.Headers.FindHeader(AUTH_HEADER_NAME, AUTH_HEADER_NAMESPACE);
			XmlDictionaryReader xmlReader = request.Headers.GetReaderAtHeader(authHeaderPosition);
			AuthTokenMessageHeader authTokenHeader = AuthTokenMessageHeader.ReadHeader(xmlReader);
			OperationContext.Current.IncomingMessageProperties.Add("AuthTokenKey", authTokenHeader.Key);

			CurrentBRSecurity.ValidateRequest(request);

			// No correlation state is needed, since BeforeSendReply leaves replies untouched.
			return null;
		}

		public void BeforeSendReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
		{
		}
	}
}
