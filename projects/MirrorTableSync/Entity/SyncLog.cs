/*
 * Adapts the IDatabaseUpdaterLog interface to a single delegate that takes a message, a verbose
 * flag and a level. Info and section messages are marked verbose, while errors and warnings are
 * not. The SQL and event hooks do nothing.
 */
using Pellarex.Engines;
using Pellarex.EstroAF;

using System;

namespace MirrorTableSync.Entity
{
	public class SyncLog : IDatabaseUpdaterLog
	{
		Action<string, bool, LogLevel> mLog;

		public SyncLog(Action<string, bool, LogLevel> logDelegate)
		{
			mLog = logDelegate;
		}

		public void EndEvent(bool successed)
		{
		}

		/// <summary>
		/// The type and step arguments are dropped; only the formatted exception text is forwarded.
		/// </summary>
		public void Error(string type, string step, Exception ex)
		{
			mLog?.Invoke((ExceptionHelper.ToString(ex)), false, LogLevel.Error);
		}

		public void Error(string message)
		{
			mLog?.Invoke((message), false, LogLevel.Error);
		}

		public void Info(string message, params object[] args)
		{
			// The message is run through string.Format, so literal braces in it must be doubled.
			Info(string.Format(message, args));
		}

		public void Info(string message)
		{
			mLog?.Invoke((message), true, LogLevel.Info);
		}

		public void Section(string name)
		{
			mLog?.Invoke(name, true, LogLevel.SectionTitle);
		}

		public void Sql(string statement)
		{
		}

		public void Sql(string statement, params object[] args)
		{
		}

		/// <summary>
		/// Returns null because no event state is kept.
		/// </summary>
		public object StartEvent(object input = null)
		{
			return null;
		}

		public void Warning(string message)
		{
			mLog?.Invoke((message), false, LogLevel.Warning);
		}

		public void Warning(string message, params object[] args)
		{
			Warning(string.Format(message, args));
		}
	}
}
