namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System;
    using FenmeBex.Network;
    using FenmeBex.SharePoint.Common;
    using Microsoft.SharePoint.Client;

    /// <summary>
    /// Runs a query and turns its transient failures into the exceptions callers repeat a query on:
    /// throttling becomes <see cref="TooManyResourcesException"/>, every other error the retry rules
    /// call transient becomes <see cref="RetriableContextException"/>. Anything else propagates as it is.
    /// </summary>
    public static class WrapQuery
    {
        private static readonly IRetryErrorSupport errorSupport = new RetrySupportFactory().Create();

        public static void ExecuteWithCatch(Action query)
        {
            try
            {
                query();
            }
            catch (ServerException e) when (e.Message == TooManyResourcesException.TooManyResourcesMessage
                                             || (e.Message != null && e.Message.StartsWith(TooManyResourcesException.RequestTooBig)))
            {
                throw new TooManyResourcesException(e);
            }
            catch (Exception e) when (errorSupport.IsRetrySupported(e))
            {
                throw new RetriableContextException(e);
            }
        }
    }
}
