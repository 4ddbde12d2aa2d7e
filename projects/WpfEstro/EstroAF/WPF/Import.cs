/*
 * Code-behind for the export and import modal windows, the import result container, and the item
 * that tracks one code window per name. Export handles its own busy indicator, close and
 * state-check commands on the dispatcher and passes everything else to the base. Import adds
 * ImportFolder to the inherited validation commands. CodeWindowItem creates its window lazily
 * through WindowFactory and either shows it or hands it to a callback. On close it clears its
 * reference and removes itself from EstroApplication.Current.CodeWindows.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
	/// Interaction logic for Export.xaml
	/// </summary>
	public partial class Export : WindowModalBase
	{
        #region Constructors

        public Export()
            : base()
        {
            InitializeComponent();

        }

        #endregion Constructors

        #region UIController Members
        protected override object OnUICommandExecute(IUICommand command)
        {
            // Each handled key is marshalled to the dispatcher, marked processed and answered with
            // null, so the base never sees it.
            switch (command.Key)
            {
                case "CST_SetBusyIndicator":
                    this.Dispatcher.SafeInvoke(new System.Action(() => SetBusyIndicator()), CancellationToken);
                    command.Processed = true;
                    return null;
                case "CST_UnsetBusyIndicator":
                    this.Dispatcher.SafeInvoke(new System.Action(() => UnsetBusyIndicator()), CancellationToken);
                    command.Processed = true;
                    return null;
                case "CST_Close":
                    this.Dispatcher.SafeInvoke(new System.Action(() => Close()), CancellationToken);
                    command.Processed = true;
                    return null;
                case "CST_CallCheckState":
                    this.Dispatcher.SafeInvoke(new System.Action(() => ExecuteActionAsync("CheckState", null)), CancellationToken);
                    command.Processed = true;
                    return null;
                // The base handles the message, then the window is activated again; Processed is
                // left to the base here.
                case "ShowUserMessage5":
                    object res = base.OnUICommandExecute(command);
                    this.Dispatcher.SafeInvoke(new Func<bool>(() => this.Activate()), CancellationToken);
                    return res;

            }
            return base.OnUICommandExecute(command);
        }

        #endregion UIController Members
    }
	/// <summary>
	/// Interaction logic for Import.xaml
	/// </summary>
	public partial class Import : WindowModalBase
	{
        #region Constructors

        public Import()
            : base()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Methods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Added after base.OnApplyTemplate, so the name joins whatever validation commands the
            // base has set up.
            mValidationCommands.Add("ImportFolder");
        }

        #endregion Public Methods
    }

	/// <summary>
	/// Interaction logic for ImportResult.xaml
	/// </summary>
	public partial class ImportResult : DynamicContainerBase
	{
        #region Constructors

        public ImportResult()
            : base()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
    public sealed class CodeWindows : ItemList<CodeWindowItem>
    { internal CodeWindows() : base(){} }
    public sealed class CodeWindowItem : IItem
    {
        #region Private Members
        private CodeWindowBase mCodeWindowView;
        /// <summary>
        /// Source for the CancellationToken property, which yields CancellationToken.None while
        /// this is null.
        /// </summary>
        System.Threading.CancellationTokenSource mCTS;
        private string mItemName;

        #endregion Private Members

        public bool OpenScriptEditor { get; set; }
        internal System.Threading.CancellationToken CancellationToken { get { return mCTS == null ? System.Threading.CancellationToken.None : mCTS.Token; } }

        #region Constructors

        internal CodeWindowItem() : base() { }

        #endregion Constructors

        #region IItem Members

        void RemoveFromCollection()
        {
            EstroApplication.Current.CodeWindows.Remove(mItemName);
        }


        /// <summary>
        /// Disposes the view when its type implements IDisposable and detaches every handler on
        /// this item; the finally block clears the reference and deregisters the item even if
        /// disposal throws.
        /// </summary>
        void mCodeWindowView_Closed(object sender, EventArgs e)
        {
            try
            {
                if (mCodeWindowView != null && typeof(IDisposable).IsAssignableFrom(mCodeWindowView.GetType()) == true)
                    ((IDisposable)mCodeWindowView).Dispose();
                EventHelper.RemoveAllEventHandlers(this);
            }
            catch { throw; }
            finally
            {
                mCodeWindowView = null;
                RemoveFromCollection();
            }
        }

        /// <summary>
        /// Runs as the CompleteClose callback after the window closes, and as cleanup when creation
        /// fails; the item leaves CodeWindows by name.
        /// </summary>
        void WindowClosed()
        {
            if (mCodeWindowView != null)
                mCodeWindowView.CompleteClose = null;
            mCodeWindowView = null;
            RemoveFromCollection();
        }

        public void Show()
        {
            try
            {
                if (mCodeWindowView == null)
                {
                    // The window reference is set only when the asynchronous creation succeeds;
                    // until then repeated calls see null and request another window.
                    WindowFactory.CreateWindowAsync<CodeWindowBase>(mItemName, new Action<CodeWindowBase>(w =>
                    {
                        mCodeWindowView = w;
                        mCodeWindowView.CompleteClose = WindowClosed;
                        mCodeWindowView.Show();
                    }), new Action<Exception>(e =>
                    {
                        UserMessage.Show(e);
                        if (mCodeWindowView != null)
                            mCodeWindowView.Close();
                        else WindowClosed();
                    }));
                }
                else
                {
                    mCodeWindowView.Show();
                }
            }
            catch
            {
                // A synchronous failure from the factory call is cleaned up like an asynchronous
                // one and rethrown.
                if (mCodeWindowView != null)
                    mCodeWindowView.Close();
                else WindowClosed();
                throw;
            }
        }

		/// <summary>
		/// One-shot handler: it unsubscribes from ContentRendered before activating, so the window
		/// is brought forward only after its first render.
		/// </summary>
		void RunSelectTemplate(object sender, EventArgs e)
		{
			if (mCodeWindowView != null)
			{
				mCodeWindowView.ContentRendered -= RunSelectTemplate;
				mCodeWindowView.Activate();
			}
		}

		public void Close()
        {
            if (mCodeWindowView != null)
                mCodeWindowView.Close();
        }

        /// <summary>
        /// Closes the window, then drops the reference; removal from CodeWindows happens through
        /// WindowClosed if the window invokes CompleteClose.
        /// </summary>
        public void Abort()
        {
            Close();
            mCodeWindowView = null;
        }

        public string ItemName
        {
            get { return mItemName; }
            set { mItemName = value; }
        }

        public AbstractBindableEntity SourceEntity { get; set; }

        #endregion IItem Members

        #region Private Methods
        /// <summary>
        /// Vetoes a close while the window is active, unsubscribes itself and queues Close on the
        /// dispatcher; the second attempt is no longer intercepted by this handler.
        /// </summary>
        void WindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (mCodeWindowView.IsActive == true)
            {
                e.Cancel = true;
                mCodeWindowView.Closing -= WindowBase_Closing;
                // Posted rather than invoked, so Close runs after the current Closing event has
                // finished.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.SafeBeginInvoke(new System.Action(()=>Close()), mCTS.Token);
            }
        }

        #endregion Private Methods


        /// <summary>
        /// Same lifecycle as Show, but the created or existing window is passed to callback instead
        /// of being shown; callback must not be null.
        /// </summary>
        internal void LoadWindowAsync(Action<CodeWindowBase> callback)
        {
            try
            {
                if (mCodeWindowView == null)
                {
                    WindowFactory.CreateWindowAsync<CodeWindowBase>(mItemName, new Action<CodeWindowBase>(w =>
                    {
                        mCodeWindowView = w;
                        mCodeWindowView.CompleteClose = WindowClosed;
                        callback.Invoke(mCodeWindowView);
                    }), new Action<Exception>(e =>
                    {
                        UserMessage.Show(e);
                        if (mCodeWindowView != null)
                            mCodeWindowView.Close();
                        else WindowClosed();
                    }));
                }
                else
                {
                    callback.Invoke(mCodeWindowView);
                }
            }
            catch
            {
                if (mCodeWindowView != null)
                    mCodeWindowView.Close();
                else WindowClosed();
                throw;
            }
        }
    }
}
