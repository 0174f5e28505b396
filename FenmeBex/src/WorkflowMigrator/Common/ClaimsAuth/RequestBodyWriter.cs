/*
 * Serializes a WS-Trust RequestSecurityToken as the body of a WCF message.
 */
namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System;
    using System.ServiceModel.Channels;
    using System.Xml;
    using Microsoft.IdentityModel.Protocols.WSTrust;

    internal class RequestBodyWriter : BodyWriter
    {
        private WSTrustRequestSerializer _serializer;

        private RequestSecurityToken _rst;

        public RequestBodyWriter(
            WSTrustRequestSerializer serializer,
            RequestSecurityToken rst)
            : base(false)
        {
            // Only the serializer is checked; the token is stored even when it is null.
            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            this._serializer = serializer;
            this._rst = rst;
        }

        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            this._serializer.WriteXml(this._rst, writer, new WSTrustSerializationContext());
        }
    }
}
