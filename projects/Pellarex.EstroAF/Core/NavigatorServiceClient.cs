/*
 * Acts as a single entry point that builds one client per service area at construction, all
 * sharing the same cancellation token and exception callback. Card clients are instead created per
 * item on request, and each login check is answered by a fresh config proxy.
 */
using System;
using System.Threading;
using Pellarex.EstroAF.Proxy;

namespace Pellarex.EstroAF.Core
{
  public class NavigatorServiceClient : IDisposable
  {
    private CancellationToken mToken = CancellationToken.None;
    private Action<Exception> mExceptionCallback = null;

    /// <summary>
    /// ctor
    /// </summary>
    public NavigatorServiceClient(CancellationToken token, Action<Exception> exceptionCallback)
    {
      mToken = token;
      mExceptionCallback = exceptionCallback;

      Menu = new MenuServiceClient(token, exceptionCallback);
      User = new UserServiceClient(token, exceptionCallback);
      Edi = new EDIServiceClient(token, exceptionCallback);
      Controls = new ControlsServiceClient(token, exceptionCallback);
      // Grid, Script and Mail are created with a null item name, unlike the per-item clients
      // returned by ActiveCard and Card.
      Grid = new GridServiceClient(null, token, exceptionCallback);
      Dashboard = new DashboardServiceClient(token, exceptionCallback);
      Script = new ScriptServiceClient(null, token, exceptionCallback);
      AddressBook = new AddressBookServiceClient(token, exceptionCallback);
      FreeDocument = new FreeDocumentServiceClient(token, exceptionCallback);
      Mail = new MailServiceClient(null, token, exceptionCallback);
      Image = new ImageServiceClient(token, exceptionCallback);
      DMS = new DMSServiceClient(token, exceptionCallback);
    }

    public MenuServiceClient Menu { get; private set; }

    public UserServiceClient User { get; private set; }

    public EDIServiceClient Edi { get; private set; }

    public ControlsServiceClient Controls { get; private set; }

    public DashboardServiceClient Dashboard { get; private set; }

    public GridServiceClient Grid { get; private set; }

    public ScriptServiceClient Script { get; private set; }

    public AddressBookServiceClient AddressBook { get; private set; }

    public FreeDocumentServiceClient FreeDocument { get; private set; }

    public MailServiceClient Mail { get; private set; }

    public ImageServiceClient Image { get; private set; }

    public DMSServiceClient DMS{get; private set;}

    public bool IsUserLogged
    {
      get
      {
        // Each read creates a new ConfigServiceProxy, and this class caches no value.
        return (new ConfigServiceProxy(mToken, mExceptionCallback).IsUserLogged);
      }
    }


    #region Public Methods

    /// <summary>
    /// Returns a new client on every call. This class keeps no reference to it, so its lifetime
    /// belongs to the caller.
    /// </summary>
    public ActiveCardServiceClient ActiveCard(string itemName)
    {
      return (new ActiveCardServiceClient(itemName, mToken, mExceptionCallback));
    }

    public CardServiceClient Card(string itemName)
    {
      return (new CardServiceClient(itemName, mToken, mExceptionCallback));
    }

    #endregion


    #region IDisposable Members

    /// <summary>
    /// Only User, Menu and Edi are disposed and cleared; the other clients keep their references.
    /// Because mExceptionCallback is cleared, later IsUserLogged, ActiveCard and Card calls pass a
    /// null handler.
    /// </summary>
    public void Dispose()
    {
      // User
      if (User != null)
        User.Dispose();
      User = null;

      // Menu
      if (Menu != null)
        Menu.Dispose();
      Menu = null;

      // EDI
      if (Edi != null)
        Edi.Dispose();
      Edi = null;

      mExceptionCallback = null;
    }

    #endregion
  }
}
