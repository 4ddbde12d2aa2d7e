/*
 * Runs the SQL commands job engine when IsMultiTenant parses as true, or otherwise when a licence
 * with the SCHPROCESSI module exists. The callback, when not null, gets the engine's messages or
 * an empty list if nothing ran.
 */
using System;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Pellarex.EstroAF.Engines.Jobs
{
	public class SqlCommandsJob : IJob, IDisposable
	{
		public void Run(string xmlCommand, Action<MessageList> callback)
		{
			bool isMultiTenant = false;
			MessageList messageList = new MessageList();
			if (ConfigurationManager.AppSettings["IsMultiTenant"] != null)
				bool.TryParse(ConfigurationManager.AppSettings["IsMultiTenant"], out isMultiTenant);

			if (isMultiTenant)
				messageList = new SqlCommandsJobEngine().Run();
			else if (License.LicenseReader.ExistLicense() && License.LicenseReader.HasModule("SCHPROCESSI"))
				messageList = new SqlCommandsJobEngine().Run();

			if (callback != null)
				callback(messageList);
		}

		public void Dispose() { }
	}
}
