/*
 * Sink for elapsed time, caller, SQL and parameters of database calls, with a way to clear it.
 */
#region Using

using System;

#endregion

namespace Pellarex.EstroAF
{
	internal interface IDataDBLog : IDisposable
	{
		void Log(TimeSpan timeElapsed, string className, string method, string sql, DataParameters parameter);

		void ClearLog();
	}
}
