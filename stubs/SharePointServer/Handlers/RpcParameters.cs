// The stand-in SharePoint server (these machines have no SharePoint): FrontPage RPC parameter syntax.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharePointServer.Handlers
{
	/// <summary>
	/// Reads "method=...&amp;document=[document_name=a%20b;meta_info=[vti_author;SW|x]]": parameters are
	/// split at separators outside brackets, a bracketed value loses its brackets, and values are
	/// percent-decoded only where they are read as leaves.
	/// </summary>
	internal static class RpcParameters
	{
		public static Dictionary<string, string> Parse(string text, char separator)
		{
			var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var part in Split(text, separator).Where(p => p.Length > 0))
			{
				int equals = part.IndexOf('=');
				result[equals < 0 ? part : part.Substring(0, equals)] = equals < 0 ? "" : Unbracket(part.Substring(equals + 1));
			}
			return result;
		}

		/// <summary>
		/// The items of a list value "[a];[b]" or "a;b", each without its brackets.
		/// </summary>
		public static IEnumerable<string> Items(string list)
		{
			return Split(list, ';').Where(p => p.Length > 0).Select(Unbracket);
		}

		/// <summary>
		/// "name;TYPE|value;name;TYPE|value" as name to decoded value.
		/// </summary>
		public static Dictionary<string, string> MetaInfo(string list)
		{
			var parts = Split(list, ';');
			var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; i + 1 < parts.Count; i += 2)
				result[parts[i]] = Decode(parts[i + 1].Substring(parts[i + 1].IndexOf('|') + 1));
			return result;
		}

		public static string Decode(string value)
		{
			return Uri.UnescapeDataString(value);
		}

		private static List<string> Split(string text, char separator)
		{
			var parts = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '[')
					depth++;
				else if (text[i] == ']')
					depth--;
				else if (text[i] == separator && depth == 0)
				{
					parts.Add(text.Substring(start, i - start));
					start = i + 1;
				}
			}
			parts.Add(text.Substring(start));
			return parts;
		}

		private static string Unbracket(string value)
		{
			return value.StartsWith("[") && value.EndsWith("]") ? value.Substring(1, value.Length - 2) : value;
		}
	}
}
