/*
 * Runs the executables job engine when IsMultiTenant parses as true, or otherwise when a licence
 * exists with the SCHPROCESSI module. In every other case the callback, if given, receives an
 * empty message list.
 */
using System;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Pellarex.EstroAF.Engines.Jobs
{
	public class ExecutablesJob : IJob, IDisposable
	{
		public void Run(string xmlCommand, Action<MessageList> callback)
		{
			bool isMultiTenant = false;
			MessageList messageList = new MessageList();
			if (ConfigurationManager.AppSettings["IsMultiTenant"] != null)
				bool.TryParse(ConfigurationManager.AppSettings["IsMultiTenant"], out isMultiTenant);

			if (isMultiTenant)
				messageList = new ExecutablesJobEngine().Run();
			else if (License.LicenseReader.ExistLicense() && License.LicenseReader.HasModule("SCHPROCESSI"))
				messageList = new ExecutablesJobEngine().Run();
			if (callback != null)
				callback(messageList);
		}

		public void Dispose() { }
	}
}
