/*
 * Wraps session-level service calls such as startup, login, license upload and quitting. The class
 * keeps only the cancellation token and a default exception callback, and each call builds a new
 * SupportServiceProxy, CoreServiceProxy or ConfigServiceProxy. Most methods take the exception
 * callback as an argument for that call. Quit and the license and private cloud methods use the
 * stored default instead.
 */
using System;
using System.Threading;
using Pellarex.EstroAF.Proxy;
using Microsoft.Win32;
using System.IO;

namespace Pellarex.EstroAF.Core
{
  public class SessionServiceClient : IDisposable
  {
    private CancellationToken mToken = CancellationToken.None;
    private Action<Exception> mExceptionCallback = null;

    /// <summary>
    /// ctor
    /// </summary>
    public SessionServiceClient(CancellationToken token, Action<Exception> exceptionCallback=null)
    {
      mToken = token;
      mExceptionCallback = exceptionCallback;
    }

    /// <summary>
    /// Inizializza la gestione del PC Sleep e le callback di errore su:
    /// - errori di connessione al servizio
    /// - errori di timeout nella chiamata al servizio
    /// </summary>
    public void Init(Action<Exception> defaultExceptionCallback, Action<PowerModes> powerModeChangedCallback, Action<Exception> sessionExceptionCallback)
    {
      // All three callbacks are required, and any null throws ArgumentNullException, without a
      // parameter name, before a proxy is created.
      if (defaultExceptionCallback == null || powerModeChangedCallback == null || sessionExceptionCallback == null)
        throw new ArgumentNullException();

      var proxy = new SupportServiceProxy(mToken, defaultExceptionCallback);

      // The default callback is passed both to the proxy constructor and to the session agent
      // itself.
      proxy.InitSessionAgent(defaultExceptionCallback , powerModeChangedCallback, sessionExceptionCallback, false);
    }

    public void GetStartupInfoAsync(bool isMultiTenant, ClientTypeEnum clientType, Action<StartupInfo> callback, Action<Exception> exceptionCallback)
    {
      var proxy = new SupportServiceProxy(mToken, exceptionCallback);
      proxy.GetStartupInfoAsync(isMultiTenant, clientType, callback);
    }

    public void GetStartupInfoAsync(SetupClientInfo clientInfo, Action<StartupInfo> callback, Action<Exception> exceptionCallback)
    {
      var proxy = new SupportServiceProxy(mToken, exceptionCallback);
      proxy.GetStartupInfoAsync(clientInfo, callback);
    }

    public void LoginAsync(int idTenant, string user, string password, string dbSource, DateTime dataApp, Action<UserContext> callback, Action<Exception> exceptionCallback)
    {
      // Plain login is the password-change overload with newPassword set to null.
      LoginAsync(idTenant, user, password, null, dbSource, dataApp, callback, exceptionCallback);
    }

    public void LoginAsync(int idTenant, string user, string password, string newPassword, string dbSource, DateTime dataApp, Action<UserContext> callback, Action<Exception> exceptionCallback)
    {
      var proxy = new SupportServiceProxy(mToken, exceptionCallback);
      proxy.LoginAsync(idTenant, user, password, newPassword, dbSource, dataApp, callback);
    }

    public void LoginConfiguratorAsync(int idTenant, string userName, string superUserPassword, Action<UserContext> callback, Action<Exception> exceptionCallback)
    {
      var proxy = new SupportServiceProxy(mToken, exceptionCallback);
      proxy.LoginConfiguratorAsync(idTenant, userName, superUserPassword, callback);
    }

    public void GetConfiguratorStartupInfoAsync(ClientTypeEnum clientType, Action<StartupInfo> callback, Action<Exception> exceptionCallback)
    {
      var proxy = new SupportServiceProxy(mToken, exceptionCallback);
      proxy.GetConfiguratorStartupInfoAsync(clientType, callback);
    }

    public void GetConfiguratorStartupInfoAsync(SetupClientInfo clientInfo, Action<StartupInfo> callback, Action<Exception> exceptionCallback)
    {
      var proxy = new SupportServiceProxy(mToken, exceptionCallback);
      proxy.GetConfiguratorStartupInfoAsync(clientInfo, callback);
    }

    public void QuitSessionAsync(Action<bool> callback)
    {
      var svcOwner = new SupportServiceProxy(mToken, mExceptionCallback);
      svcOwner.QuitSessionAsync(callback);
    }

    /// <summary>
    /// The license file is read whole and synchronously, so a missing or unreadable path throws on
    /// the caller's thread before any request is sent.
    /// </summary>
    public void UploadNewLicense(string licensePath, int idDeployment, int idTenant, string dbSource, Action<ResultEntity> callback)
    {
      // Estraggo il file con la licenza
      byte[] buffer = File.ReadAllBytes(licensePath);

      var svcOwner = new SupportServiceProxy(mToken, mExceptionCallback);
      svcOwner.UploadNewLicenseAsync(buffer, idDeployment, idTenant, dbSource, callback);
    }

    public void CreateNewPrivateCloud(string licensePath, int idDeployment, int idTenant, Action<ResultEntity> callback)
    {
      // Estraggo il file con la licenza
      byte[] buffer = File.ReadAllBytes(licensePath);

      var svcOwner = new CoreServiceProxy(mToken, mExceptionCallback);
      // Only cancellation is checked before callback runs. This class has no disposed flag, so
      // Dispose does not suppress replies.
      Action<ResultEntity> pCallback = (r) =>
      {
        if (!mToken.IsCancellationRequested)
        {
          callback?.Invoke(r);
        }
      };
      svcOwner.CreateNewPrivateCloud(buffer, idDeployment, idTenant, pCallback);
    }

    public void UploadPrivateCloudLicense(string licensePath, Action<ResultEntity> callback)
    {
      // Estraggo il file con la licenza
      byte[] buffer = File.ReadAllBytes(licensePath);

      var svcOwner = new CoreServiceProxy(mToken, mExceptionCallback);
      Action<ResultEntity> pCallback = (r) =>
      {
        if (!mToken.IsCancellationRequested)
        {
          callback?.Invoke(r);
        }
      };
      svcOwner.UploadPrivateCloudLicense(buffer, pCallback);
    }

    public void Dispose()
    {
      // Only the default callback is cleared. Methods that use it afterwards pass null to their
      // proxies, while methods taking an exceptionCallback argument are unaffected.
      mExceptionCallback = null;
    }

    public void RouteApplication(int idCloud, Action<Exception> defaultExceptionCallback)
    {
      // Uses the callback given here, not the stored default.
      var proxy = new SupportServiceProxy(mToken, defaultExceptionCallback);
      proxy.RouteApplication(idCloud);
    }

    public void TwoFactorAuthenticationAsync(string OTP, bool registerMachine, Action<bool> callback, Action<Exception> exceptionCallback)
    {
      // Unlike the other login steps, this call goes through ConfigServiceProxy rather than
      // SupportServiceProxy.
      var proxy = new ConfigServiceProxy(mToken, exceptionCallback);
      proxy.TwoFactorAuthenticationAsync(OTP, registerMachine, callback);
    }
  }
}
