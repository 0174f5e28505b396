using System;
using System.Linq;

namespace FenmeBex.WorkflowManagement
{
	public static class SharePointUtils
	{
		/// <summary>
		/// Whether a folder path ("A/B", '\' also separates) may name folders of a library: no empty name,
		/// none longer than 128 characters, none starting or ending with a dot or ending with a space, and
		/// none of ~ " # % &amp; * : &lt; &gt; ? { | } (newer servers than 2013 allow # and %).
		/// </summary>
		public static bool IsFolderPathValid(string path, int serverMajorVersion)
		{
			string invalid = serverMajorVersion > 15 ? "~\"&*:<>?{|}" : "~\"#%&*:<>?{|}";
			var names = (path ?? "").Split('/', '\\');
			return names.All(n => n.Length > 0 && n.Length <= 128 && !n.StartsWith(".") && !n.EndsWith(".") && !n.EndsWith(" ")
				&& n.IndexOfAny(invalid.ToCharArray()) < 0 && !n.Any(char.IsControl));
		}
	}
}
