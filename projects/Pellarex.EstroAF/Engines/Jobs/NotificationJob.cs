/*
 * Runs the application notification engine in multi-tenant mode or when the licence holds the
 * SCHPROCESSI module, and passes its messages to the callback when one is given. A missing or
 * unparsable setting counts as not multi-tenant.
 */
using System;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.License;

namespace Pellarex.EstroAF.Engines.Jobs
{
	public class NotificationJob : IJob, IDisposable
	{
		public void Run(string xmlCommand, Action<MessageList> callback)
		{
			bool isMultiTenant = false;
			MessageList messageList = new MessageList();
			if (ConfigurationManager.AppSettings["IsMultiTenant"] != null)
				bool.TryParse(ConfigurationManager.AppSettings["IsMultiTenant"], out isMultiTenant);

			if (isMultiTenant || (License.LicenseReader.ExistLicense() && License.LicenseReader.HasModule("SCHPROCESSI")))
				messageList = new ApplicationNotificationEngine().Run();
			if (callback != null)
				callback(messageList);
		}

		public void Dispose() { }
	}
}
