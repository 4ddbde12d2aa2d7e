/*
 * Asks a remote update server over HTTPS whether a newer release or a refreshed demo database is
 * available, and compares a returned version with the running one. The async methods build a query
 * URL, send a GET request with the given timeout and report through callbacks instead of return
 * values: callback on success, exceptionCallback on any failure. The two entity classes at the end
 * describe server and client error records that carry IdAttivazione.
 */
using Pellarex.EstroAF.License;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading;
using System.Timers;

namespace Pellarex.EstroAF.Core
{
    public class AutomaticUpdatesEngine
    {
        #region Updates
        /// <summary>
        /// For any IdTenant other than -666 a license is required. Without one, callback receives
        /// null at once and no request is sent; with one, the license's activation id goes into the
        /// URL, while -666 sends the tenant id instead. Errors raised before the request invoke
        /// exceptionCallback before the method returns, and later results arrive from the
        /// continuation after it has returned.
        /// </summary>
        public void GetFixInfoEntityAsync(ParameterEntity parameter, int updateTimeout, Action<FixInfoEntity> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                string url=string.Empty;
                if (parameter.IdTenant!=-666)
                {
                    if (!LicenseReader.ExistLicense())
                    {
                        callback.Invoke(null);
                        return;
                    }
                    LicenseEntry license = LicenseReader.GetLicenseEntry();
                    url = this.GetFixInfoURL(parameter, license);
                }
                else
                {
                    url = this.GetFixInfoURL(parameter);
                }
                var httpClient = new HttpClient();
                httpClient.Timeout = TimeSpan.FromSeconds(updateTimeout);
                // Reading resp.Result rethrows a failed or timed-out request, so that error
                // reaches exceptionCallback. An exception thrown by callback itself is routed
                // there too.
                httpClient.GetAsync(url).ContinueWith((resp) =>
                {
                    try
                    {
                        HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                        FixInfoEntity result1 = HttpClientHelper.Get<FixInfoEntity>(resp.Result);
                        callback.Invoke(result1);
                    }
                    catch (Exception ex1)
                    {
                        exceptionCallback.Invoke(ex1);
                    }
                });
            }
            catch (Exception ex)
            {
                exceptionCallback.Invoke(ex);
            }
        }

        /// <summary>
        /// An empty Version yields NotUpgradable whatever LicenseError holds. Otherwise the server
        /// version is compared with the running Major.Minor.Build, and a null entity throws.
        /// </summary>
        public VersionEnum CheckFixInfoEntityVersion(FixInfoEntity fixInfoEntity)
        {
            string appVersion = GetCurrentAppVersion();
            VersionEnum found = VersionEnum.NotUpgradable;
            if (string.IsNullOrWhiteSpace(fixInfoEntity.Version))
            {
                if(!string.IsNullOrWhiteSpace(fixInfoEntity.LicenseError))
                {
                    found = VersionEnum.NotUpgradable;
                }
            }
            else
            {
                found = VersionHelper.CheckVersions(fixInfoEntity.Version, appVersion, false);
            }
            return found;
        }
        #endregion

        #region CheckUpdatesInfo

        /// <summary>
        /// Uses the same request pattern as GetFixInfoEntityAsync, but sends lastClientWrite and
        /// reads a bool from the response. No license is needed.
        /// </summary>
        public void CheckAppDbDemoUpdatesAsync(ParameterEntity parameter, int updateTimeout, DateTime lastClientWrite, Action<bool> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                var httpClient = new HttpClient();
                httpClient.Timeout = TimeSpan.FromSeconds(updateTimeout);
                string url = this.GetCheckAppDBDemoURL(parameter, lastClientWrite);
                httpClient.GetAsync(url).ContinueWith((resp) =>
                {
                    try
                    {
                        HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                        bool result1 = HttpClientHelper.Get<bool>(resp.Result);
                        callback.Invoke(result1);
                    }
                    catch (Exception ex1)
                    {
                        exceptionCallback.Invoke(ex1);
                    }
                });
            }
            catch (Exception ex)
            {
                exceptionCallback.Invoke(ex);
            }

        }
        #endregion

        #region Private method
        private string GetFixInfoURL(ParameterEntity parametri, LicenseEntry license)
        {
            // Sends the activation id, host name, MAC address, current version and both flags from
            // the parameters as query string values.
            string url = $"https://{parametri.AutomaticUpdatesServer}/api/CheckUpdate24?idAttivazione={GetIdAttivazione(license)}&pcName={GetPcName()}&macAddress={SystemHelper.GetMacAddress()}&version={GetCurrentAppVersion()}&enableTestUpdate={parametri.EnableTestUpdate}&allowSendError={parametri.AllowSendError}";

            return url;
        }

        /// <summary>
        /// Ottiene l'url per fare il check usando l'IdTenant al posto della licenza
        /// </summary>
        /// <param name="parametri"></param>
        /// <returns></returns>
        private string GetFixInfoURL(ParameterEntity parametri)
        {
            // In this variant test updates are always off and error sending is always on.
            string url = $"https://{parametri.AutomaticUpdatesServer}/api/CheckUpdate24?idAttivazione={parametri.IdTenant}&pcName={GetPcName()}&macAddress={SystemHelper.GetMacAddress()}&version={GetCurrentAppVersion()}&enableTestUpdate={false}&allowSendError={true}";

            return url;
        }

        private string GetCheckAppDBDemoURL(ParameterEntity parametri, DateTime lastClientWrite)
        {
            string url = $"https://{parametri.AutomaticUpdatesServer}/api/CheckAppDBDemo?version={GetCurrentAppVersion()}&clientLastWrite={lastClientWrite}";

            return url;
        }

        private string GetCurrentAppVersion()
        {
            //Version Corrente
            string appVersion = VersionHelper.GetMajorMinorBuild(VersionHelper.ReadApplicationRelease());
            return appVersion;
        }

        private string GetIdAttivazione(LicenseEntry license)
        {
            return license.IdAttivazione.ToString();
        }

        private string GetPcName()
        {
            // The name is resolved through DNS for "LocalHost", giving the host name the resolver
            // reports.
            return System.Net.Dns.GetHostEntry("LocalHost").HostName;
        }
        #endregion
    }
    /// <summary>
    /// Data contract for posting client errors. IdAttivazione is mapped to a column and serialized
    /// alongside the inherited members.
    /// </summary>
    [DataContract()]
    public class PostClientErrorEntity: ClientErrorEntity
    {
        [ColumnAttribute("IdAttivazione"), DataMember]
        public int IdAttivazione { get; set; }
    }

    /// <summary>
    /// Server error record. Column attributes map every property except IdAttivazione and State,
    /// and State is left out of the JSON.
    /// </summary>
    public class PostServerErrorEntity : IUpdatableEntity
    {
        public int IdAttivazione {get;set;}
        [Column("ID")]
        public int IdLog { get; set; }

        [Column("IDTenant")]
        public int IdTenant { get; set; }

        [Column("DBSource")]
        public string DBSource { get; set; }

        [Column("UserName")]
        public string UserName { get; set; }

        [Column("WCSService")]
        public string WCSService { get; set; }

        [Column("WCFOperation")]
        public string WCFOperation { get; set; }

        [Column("ErrorDate")]
        public DateTime ErrorDate { get; set; }

        [Column("ErrorMessage")]
        public string ErrorMessage { get; set; }

        [Column("Checked")]
        public bool Checked { get; set; }

        [Column("SysRelease")]
        public string SysRelease { get; set; }

        [JsonIgnore]
        public EntityState State { get; set; }
    }
}
