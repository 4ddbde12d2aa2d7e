/*
 * Report layout storage for DevExpress web reporting, delegating all reads, writes and permission
 * checks to ReportDAL. Every override except IsValidUrl first restores the user context from the
 * request cookie and then calls ReportDAL. On any failure it logs through
 * AppConfig.SaveServerError under "ReportDAL" and throws a FaultException that ends with the
 * original message. Layouts move as XML bytes produced by SaveLayoutToXml. Both save paths go
 * through SetDataCore, which attaches the context from the X-Report-Update-Context header and
 * turns any messages in the update result into an error.
 */
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Web.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Web;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
    internal class DEReportStorage : ReportStorageWebExtension
    {
        /// <summary>
        /// Holds the characters returned by Path.GetInvalidPathChars, built once per instance so
        /// IsValidUrl does hash lookups.
        /// </summary>
        private readonly HashSet<char> mInvalidPathChars;

        public DEReportStorage()
        {
            mInvalidPathChars = new HashSet<char>(Path.GetInvalidPathChars());
        }

        public override bool CanSetData(string url)
        {
            try
            {
                // The context is restored before the permission check so that ReportDAL runs it
                // for the user carried by the request cookie.
                EnsureUserContext();
                return ReportDAL.CanUpdate(url);
            }
            catch (Exception ex)
            {
                AppConfig.SaveServerError("ReportDAL", "CanSetData", ex);
                throw new FaultException("Non è stato possibile verificare i permessi di scrittura - " + ex.Message);
            }
        }

        public override bool IsValidUrl(string url)
        {
            // A url is valid only if none of its characters is in the set; an empty url passes
            // because All is true on an empty sequence.
            return url.All(c => !mInvalidPathChars.Contains(c));
        }
        public override byte[] GetData(string url)
        {
            try
            {
                EnsureUserContext();

                var report = ReportDAL.Read(url);
                using (MemoryStream ms = new MemoryStream())
                {
                    // The layout read from ReportDAL is serialized to XML and returned as a byte
                    // array.
                    report.SaveLayoutToXml(ms);
                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                AppConfig.SaveServerError("ReportDAL", "GetData", ex);
                throw new FaultException($"Non è stato possibile leggere i dati del report {url} - {ex.Message}");
            }
        }
        public override Dictionary<string, string> GetUrls()
        {
            try
            {
                EnsureUserContext();

                // Each url is mapped to itself as both key and display text; a duplicate url makes
                // ToDictionary throw, which the catch turns into a FaultException.
                return ReportDAL.ReadUrls(false).ToDictionary(x => x);
            }
            catch (Exception ex)
            {
                AppConfig.SaveServerError("ReportDAL", "GetUrls", ex);
                throw new FaultException("Non è stato possibile leggere i percorsi dei report esistenti - " + ex.Message);
            }
        }
        public override void SetData(XtraReport report, string url)
        {
            try
            {
                EnsureUserContext();
                SetDataCore(report, url);
            }
            catch (Exception ex) 
            {
                AppConfig.SaveServerError("ReportDAL", "SetData", ex);
                // A FaultException raised by SetDataCore for update messages is also caught here,
                // logged and wrapped again, so its text follows this prefix.
                throw new FaultException($"Non è stato possibile aggiornare il report {url} - {ex.Message}");
            }
        }
        public override string SetNewData(XtraReport report, string defaultUrl)
        {
            try
            {
                EnsureUserContext();
                SetDataCore(report, defaultUrl);
                // The proposed url is returned unchanged, so the new report is stored under the
                // url the designer supplied.
                return defaultUrl;
            }
            catch (Exception ex)
            {
                AppConfig.SaveServerError("ReportDAL", "SetNewData", ex);
                throw new FaultException($"Non è stato possibile aggiornare il report {defaultUrl} - {ex.Message}");
            }
        }

        private static void SetDataCore(XtraReport report, string reportUrl)
        {
            // The context is read before serialization; with no header, a default
            // ReportUpdateContext is sent.
            var context = ReadUpdateContext();

            ResultEntity resultApi;
            using (MemoryStream ms = new MemoryStream())
            {
                report.SaveLayoutToXml(ms);
                resultApi = ReportDAL.Update(reportUrl, ms.ToArray(), context);
            }

            // Each message from the update result goes on its own line of a single FaultException,
            // so a save that returns messages counts as a failure.
            if (resultApi.HasMessages)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in resultApi.MessageList)
                {
                    sb.AppendLine(item.Text);
                }

                throw new FaultException(sb.ToString());

            }
        }

        /// <summary>
        /// Restore per-request user context from cookie.
        /// </summary>
        private void EnsureUserContext()
        {
            // Outside an HTTP request there is no cookie to read, so the current context is left
            // as it is.
            if (HttpContext.Current == null) return;
            var cookie = Pellarex.EstroAF.Core.Auth.MvcAuthenticationHelper.GetCryptedUserContextCookie();
            // Without the cookie, the context is not touched.
            if (cookie != null)
            {
                Pellarex.EstroAF.Core.Auth.MvcAuthenticationHelper.RestoreUserContext(cookie);
            }
        }

        /// <summary>
        /// Reads the optional X-Report-Update-Context header sent by the client
        /// before save and converts it into ReportUpdateContext.
        /// </summary>
        private static ReportUpdateContext ReadUpdateContext()
        {
            if (HttpContext.Current == null)
            {
                return new ReportUpdateContext();
            }

            var header = HttpContext.Current.Request.Headers["X-Report-Update-Context"];
            // A missing or blank header yields a default context; otherwise the header is parsed
            // as JSON.
            if (string.IsNullOrWhiteSpace(header))
            {
                return new ReportUpdateContext();
            }

            return JsonHelper.Deserialize<ReportUpdateContext>(header);
        }
    }

}
