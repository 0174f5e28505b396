using System.Text;

namespace FenmeBex.WorkflowMigrator.Common
{
    public static class UrlEncoder
    {
        /// <summary>
        /// Percent-encodes every UTF-8 byte of the text except letters, digits, "-_.~" and "/", so
        /// "Shared Documents/Ä.txt" becomes "Shared%20Documents/%C3%84.txt".
        /// </summary>
        public static string UrlEncode(string url)
        {
            var result = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(url))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.~/".IndexOf(c) >= 0)
                {
                    result.Append(c);
                }
                else
                {
                    result.Append('%').Append(b.ToString("X2"));
                }
            }

            return result.ToString();
        }
    }
}
