/*
 * A WCF message header that carries a single Guid key. OnWriteHeaderContents writes the key's text
 * as a Key element in HeaderNamespace. ReadHeader reads the header start element and then that Key
 * element to rebuild the header, so both sides must use the same name and namespace.
 */
using System;
using System.ServiceModel.Channels;
using System.Xml;

namespace Mellelix.CommonUtilities.WCFExtensions
{
    public class AuthTokenMessageHeader : MessageHeader
    {
        public const string HeaderName = "AuthTokenHeader";
        public const string HeaderNamespace = "http://schemas.galvovex.co.nz/AuthTokenHeader";

        public AuthTokenMessageHeader(Guid key)
        {
            Key = key;
        }

        public Guid Key { get; set; }

        public override string Name => HeaderName;

        public override string Namespace => HeaderNamespace;

        protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
        {
            writer.WriteElementString("Key", HeaderNamespace, Key.ToString());
        }

        public static AuthTokenMessageHeader ReadHeader(XmlDictionaryReader reader)
        {
            reader.ReadStartElement(HeaderName, HeaderNamespace);
            // new Guid(string) throws a FormatException when the Key text is not a valid Guid.
            return new AuthTokenMessageHeader(new Guid(reader.ReadElementString("Key", HeaderNamespace)));
        }
    }
}
