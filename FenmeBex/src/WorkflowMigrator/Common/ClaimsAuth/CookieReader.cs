/*
 * Reads the cookies that WinInet holds for a URL, including HttpOnly ones, as one string, or
 * returns null.
 */
namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    internal static class CookieReader
    {
        private const int INTERNET_COOKIE_HTTPONLY = 0x00002000;

        [DllImport("wininet.dll", EntryPoint = "InternetGetCookieEx", SetLastError = true)]
        private static extern bool InternetGetCookieEx(
            string url,
            string cookieName,
            StringBuilder cookieData,
            ref int size,
            int flags,
            IntPtr pReserved);

        public static string GetCookie(string url)
        {
            // First try uses a 512-character buffer. When that call fails, WinInet writes the
            // required size into size, and a second call is made with a buffer of that size.
            int size = 512;
            var cookieData = new StringBuilder(size);
            if (!InternetGetCookieEx(
                    url,
                    null,
                    cookieData,
                    ref size,
                    INTERNET_COOKIE_HTTPONLY,
                    IntPtr.Zero))
            {
                // A negative size after the failed first call means there is no usable length, so
                // null is returned.
                if (size < 0)
                {
                    return null;
                }

                cookieData = new StringBuilder(size);
                if (!InternetGetCookieEx(
                        url,
                        null,
                        cookieData,
                        ref size,
                        INTERNET_COOKIE_HTTPONLY,
                        IntPtr.Zero))
                {
                    return null;
                }
            }

            return cookieData.ToString();
        }
    }
}
