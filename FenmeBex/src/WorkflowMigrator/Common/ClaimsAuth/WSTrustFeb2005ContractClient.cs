/*
 * WCF client for a WS-Trust Feb 2005 issue contract, forwarding the asynchronous Begin and End
 * issue calls to the channel.
 */
namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    public class WSTrustFeb2005ContractClient
        : ClientBase<IWSTrustFeb2005Contract>, IWSTrustFeb2005Contract
    {
        public WSTrustFeb2005ContractClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }


        /// <summary>
        /// Begin and End follow the IAsyncResult pattern, so EndIssue must get the result returned
        /// by BeginIssue.
        /// </summary>
        public IAsyncResult BeginIssue(Message request, AsyncCallback callback, object state)
        {
            return this.Channel.BeginIssue(request, callback, state);
        }

        public Message EndIssue(IAsyncResult asyncResult)
        {
            return this.Channel.EndIssue(asyncResult);
        }

    }
}
