/*
 * Runs the report scheduler engine for a multi-tenant setup. In a single-tenant setup it runs only
 * when a license exists and includes the SCHPROCESSI module. The callback gets the engine's
 * messages, or an empty list when the job was skipped.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.License;
using System;

namespace Pellarex.EstroAF.Engines.Jobs
{
    public class ReportSchedulerJob : IJob
    {
        public void Run(string xmlCommand, Action<MessageList> callback)
        {
            bool multiTenant = false;
            MessageList messages = new MessageList();

            // A missing or unparsable IsMultiTenant setting leaves multiTenant false, since
            // TryParse sets false on failure.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["IsMultiTenant"]))
            {
                bool.TryParse(ConfigurationManager.AppSettings["IsMultiTenant"], out multiTenant);
            }

            if (multiTenant)
            {
                messages = new ReportSchedulerJobEngine().Run();
            }
            else
            {
                if (Pellarex.EstroAF.License.LicenseReader.ExistLicense())
                {
                    if (LicenseReader.HasModule("SCHPROCESSI"))
                    {
                        messages = new ReportSchedulerJobEngine().Run();
                    }
                }
            }

            // Chiamata di callback se definita
            if (callback != null)
                callback(messages);
        }

        public void Dispose()
        {
        }
    }
}
