/*
 * Adds helpers for contexts of the extended client type: a framework version string chosen from
 * the server's major version, one paged fetch step, and a localized-string lookup. The paged step
 * and the lookup react to two exception types, RetriableContextException and
 * TooManyResourcesException. The paged step reports them and rewinds the page. The lookup retries
 * them, up to five attempts in all.
 */
namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Security;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using FenmeBex.SharePoint.Common;
    using Microsoft.SharePoint.Client;

    public static class ClientContextExExtension
    {
        public static string GetCompatibleNetFramework(this ClientContextEx context)
        {
            switch (context.ServerVersion.Major)
            {
                case 14:
                    return "2.0.0.0";
                case 15:
                    return "4.0.0.0";
                default:
                    return "4.0.0.0";
            }
        }

        public static void ExecutePagedQuery<T>(
            this ClientContextEx context,
            PagedItemCollection<T> coll,
            Action<IEnumerable<T>> success,
            Action<Exception> error) where T : class
        {
            // On success the current page goes to success and is then marked complete. On the two
            // handled exceptions the page is reset and the method returns without retrying. Any
            // other exception propagates with the page left as it was.
            try
            {
                context.ExecuteQuery();
                success?.Invoke(coll.GetPage());
                coll.CompletePage();
            }
            catch (RetriableContextException ex)
            {
                error?.Invoke(ex);
                coll.ResetPage();
                // Only the retriable case pauses 200 ms before returning.
                Thread.Sleep(200);
            }
            catch (TooManyResourcesException ex)
            {
                error?.Invoke(ex);
                coll.ResetPage();
            }
        }

        public static string GetLocalizedString(this ClientContextEx context, string source)
        {
            // Attempts 1 to 4 swallow both exception types and try again. On attempt 5,
            // TooManyResourcesException is rethrown as is, while RetriableContextException is
            // unwrapped and its InnerException thrown.
            for (int i = 1; i <= 5; i++)
            {
                try
                {
                    return GetLocalizedStringInternal(context, source);
                }
                catch (TooManyResourcesException)
                {
                    if (i == 5)
                    {
                        throw;
                    }
                }
                catch (RetriableContextException ex)
                {
                    if (i == 5)
                    {
                        throw ex.InnerException;
                    }
                }
            }

            throw new InvalidOperationException();
        }

        private static string GetLocalizedStringInternal(ClientContextEx context, string source)
        {
            // Reads Web.Language from the context, so that property has to be loaded before this
            // call.
            var lang = (int)context.Web.Language;
            var localized = Microsoft.SharePoint.Client.Utilities.Utility.GetLocalizedString(context, source, null, lang);
            // Uses the overridden ExecuteQuery, so the request runs under SyncRoot.
            context.ExecuteQuery();
            return localized.Value;
        }
    }
}
