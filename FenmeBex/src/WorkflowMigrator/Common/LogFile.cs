using System;
using System.Globalization;
using System.IO;

namespace FenmeBex.WorkflowMigrator.Common
{
	public enum LogLevel
	{
		Debug,
		Info,
		Normal,
		Error
	}

	/// <summary>
	/// A wizard's log: lines of time, level and text appended to a file, from any thread.
	/// </summary>
	public class LogFile
	{
		private readonly object syncRoot = new object();
		private readonly LogLevel minLevel;

		public LogFile(string folder, string fileName) : this(folder, fileName, LogLevel.Info)
		{ }

		public LogFile(string folder, string fileName, LogLevel minLevel)
		{
			Directory.CreateDirectory(folder);
			this.FilePath = Path.Combine(folder, fileName);
			this.minLevel = minLevel;
		}

		public string FilePath { get; }

		/// <summary>
		/// Writes one line; the text is formatted only when arguments are given, so other text may hold braces.
		/// </summary>
		public void Write(LogLevel level, string format, params object[] args)
		{
			if (level < this.minLevel)
			{
				return;
			}

			string text = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
			string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}{3}", DateTime.Now, level, text, Environment.NewLine);
			lock (this.syncRoot)
			{
				File.AppendAllText(this.FilePath, line);
			}
		}
	}
}
