/*
 * Lets the user pick a format info name from a searchable list read once from the editor passed
 * in, and hands the choice back through IUIFormatInfoEditor.FormatInfo, which is null after
 * Cancel.
 */
using System;
using System.Linq;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// Logica di interazione per SelectFormatInfoWindow.xaml
    /// </summary>
    public partial class SelectFormatInfoWindow : SelectionWindowBase, IUIFormatInfoEditor
    {
        private IFormatInfoEditor mFormatInfoReader;

        public String SelectedFormatInfoName { get; private set; }

        #region Constructor

        /// <summary>
        /// mFormatInfoReader is assigned before InitializeComponent because that call raises
        /// OnInitialized, which reads the list from it.
        /// </summary>
        public SelectFormatInfoWindow(IFormatInfoEditor formatInfoReader)
        {
            mFormatInfoReader = formatInfoReader;
            InitializeComponent();
        }

        #endregion

        #region IUIFormatInfoEditor Member

        String IUIFormatInfoEditor.FormatInfo
        {
            get
            {
                return this.SelectedFormatInfoName;
            }
        }

        /// <summary>
        /// The list is already bound, since OnInitialized ran in the constructor, so a preselection
        /// set here can match an item before ShowDialog.
        /// </summary>
        void IUIFormatInfoEditor.Open(String formatInfoName = null)
        {
            if (!String.IsNullOrEmpty(formatInfoName)) {
                srcControl.SelectedItem = formatInfoName;
            }
            ShowDialog();
        }
        #endregion

        #region Event Handlers

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Read is called synchronously on the UI thread, so the constructor returns only after
            // the list is loaded.
            srcControl.ItemsSource = mFormatInfoReader.Read();
            srcControl.FilterItem = this.FilterItems;
            srcControl.ItemSelected += SrcControl_ItemSelected;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// An empty or null value is ignored and the dialog stays open.
        /// </summary>
        private void SrcControl_ItemSelected(object sender, ItemSelectedArg e)
        {
            var val = e.Get<String>();
            if (!String.IsNullOrEmpty(val)) {
                SetFormatInfoAndClose(val);
            }

        }

        private void BtnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            String item = srcControl.SelectedItem as String;
            if (item != null)
            {
                SetFormatInfoAndClose(item);
            }
        }

        /// <summary>
        /// Both a list pick and OK close through here, so FormatInfo is set before DialogResult
        /// closes the window.
        /// </summary>
        private void SetFormatInfoAndClose(string formatInfoName) {

            SelectedFormatInfoName = formatInfoName;
            DialogResult = true;
        }


        /// <summary>
        /// Clears the name so callers reading FormatInfo get null.
        /// </summary>
        private void BtnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SelectedFormatInfoName = null;
            DialogResult = false;
        }
        #endregion

        /// <summary>
        /// Case-insensitive substring match; an empty search text or an item that is not a string
        /// always passes.
        /// </summary>
        private bool FilterItems(string searchText, object item)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                var text = item as String;
                if (text != null)
                {
                    return text.ToLower().Contains(searchText.ToLower());
                }
            }

            return true;
        }
    }
}
