// Replacement of the WS-Trust types of Windows Identity Foundation (Microsoft.IdentityModel), which no
// registry serves: only the types the project's code names, on its WIF sign-in path, which is not rebuilt.
using System;
using System.Xml;

namespace Microsoft.IdentityModel.Protocols.WSTrust
{
	public class RequestSecurityToken
	{
	}

	public class WSTrustSerializationContext
	{
	}

	public abstract class WSTrustRequestSerializer
	{
		public abstract void WriteXml(RequestSecurityToken request, XmlWriter writer, WSTrustSerializationContext context);
	}
}
