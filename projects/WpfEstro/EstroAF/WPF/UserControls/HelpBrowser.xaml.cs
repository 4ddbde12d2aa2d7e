/*
 * Shows a help page in an embedded browser for the item named by ItemName. Each time ItemName
 * changes, the page URL is rebuilt from the part before any '#' and navigation is dispatched to
 * the UI thread. Dispose cancels the token that the dispatched call carries.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Effects;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.UserControls
{
    public partial class HelpBrowser : UserControl, IDisposable, IDialogControl
    {
        /// <summary>
        /// Changing this property runs OnItemNameChanged, which reloads the help page.
        /// </summary>
        public static readonly DependencyProperty ItemNameProperty = DependencyProperty.Register("ItemName", typeof(string), typeof(HelpBrowser), new UIPropertyMetadata(null, OnItemNameChanged));

        /// <summary>
        /// Created in the constructor and cancelled in Dispose. Its token is passed to the
        /// dispatched navigation.
        /// </summary>
        protected System.Threading.CancellationTokenSource mCTS;

        TextItem mCaption = new TextItem("Help");
        
        public HelpBrowser()
        {
            InitializeComponent();
            mCTS = new System.Threading.CancellationTokenSource();
        }

        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        private static void OnItemNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HelpBrowser helpBrowser = d as HelpBrowser;
            helpBrowser.LoadItemHelp();
        }

        public bool HelpIsFound { get; set; } = false;


        private void LoadItemHelp()
        {
            // For a null or empty name nothing happens, and HelpIsFound keeps its previous value.
            if (String.IsNullOrEmpty(this.ItemName))
            {
                return;
            }

            // For example, "Orders" gives one part and navigates to Orders.html. "Orders#Detail"
            // gives two parts, so the page name is built but no navigation takes place.
            string[] splitItemName = this.ItemName.Split('#');

            string url = "https://autoupdate.vendor.example/help41";
            
            string helpPage = url + "/helpondavision/pages/" + splitItemName[0] + ".html";
            // Set to true whenever a name is present, whether or not navigation follows.
            this.HelpIsFound = true;

            if (splitItemName.Length == 1)
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    this.mWebBrowser.Url = helpPage;
                }, mCTS.Token);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        void IDisposable.Dispose()
        {
            // Cancelling first stops a dispatched navigation that has not yet run.
            mCTS.Cancel();
            BindingOperations.ClearAllBindings(this);
            this.Template = null;
        }

        public IResult ParentContainer
        {
            get; set;
        }

        TextItem IDialogControl.Caption
        {
            get { return mCaption; }
        }
    }
}
