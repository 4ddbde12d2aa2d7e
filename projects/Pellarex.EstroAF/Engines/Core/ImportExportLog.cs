/*
 * Collects log lines in memory and writes them to a file on demand. Write adds timestamped lines
 * under a lock, formatted by level. SaveToFile writes every collected line and then empties the
 * list. Clear and Show do nothing.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pellarex.EstroAF.Engines.Core
{
	public class ImportExportLog : ILogHelper
	{
		/// <summary>
		/// Serialises Write calls that add to mList.
		/// </summary>
		object mLock = new object();
		private List<string> mList = new List<string>();

		public ImportExportLog()
		{
			this.Enable = true;
		}

		/// <summary>
		/// When false, Write discards messages. The constructor sets it to true.
		/// </summary>
		public bool Enable { get; set; }

		public void Clear()
		{
		}

		public void Show()
		{
		}

		public void Write(string message)
		{
			Write(message, LogLevel.Detail);
		}

		public void Write(string message, LogLevel level)
		{
			if (Enable)
			{
				lock (mLock)
				{
					switch (level)
					{
						// Warning and Error add a marker line and then one timestamped line with
						// the whole message. Info surrounds its message with separator lines and a
						// blank line. Timestamps use local time with milliseconds.
						case LogLevel.Warning:
							mList.Add("======================================> WARNING");
							mList.Add($"{DateTime.Now.ToString("HH:mm:ss:fff")} : {message}");
							break;
						case LogLevel.Error:
							mList.Add("======================================> ERROR");
							mList.Add($"{DateTime.Now.ToString("HH:mm:ss:fff")} : {message}");
							break;
						case LogLevel.Info:
							mList.Add("");
							mList.Add("======================================================================");
							mList.Add($"{DateTime.Now.ToString("HH:mm:ss:fff")} : {message}");
							mList.Add("======================================================================");
							break;
						// Detail, and any other level, splits a multi-line message into separate
						// timestamped lines and drops empty ones. For example, "a\r\nb\r\n"
						// becomes two lines, "a" and "b".
						default:
							message = message.TrimEnd('\r', '\n');
							foreach (var line in message.Split('\r', '\n'))
							{
								if(!string.IsNullOrEmpty(line))
									mList.Add($"{DateTime.Now.ToString("HH:mm:ss:fff")} : {line}");
							}
							break;
					}

				}
			}
		}

		public void SaveToFile(string fileName)
		{
			try
			{
				File.WriteAllText(fileName, string.Join(Environment.NewLine, mList.ToArray()));
				// The list is cleared only after the write succeeds. Any exception is swallowed,
				// so after a failed write the lines stay and are written again by the next
				// SaveToFile.
				mList.Clear();
			}
			catch
			{ }
		}
	}
}
