/*
 * Shows a dialog body that asks for a new name for an existing dashboard and reports the outcome
 * through ParentContainer.ChildResult. Save with a non-empty name sets NewName and ChildResult to
 * true, and Close sets NewName to null and ChildResult to false. The caller sets Config before the
 * template is applied so the prompt can show the current description, and the hosting dialog must
 * set ParentContainer before either button is clicked. Dispose clears command bindings, handlers,
 * bindings and content, then drops both references.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF
{
    public partial class DashboardRenameUC : UserControl, IDialogControl, IDisposable
    {
        public DashboardRenameUC()
        {
            InitializeComponent();
            // The focus handler is attached only at run time, never in the designer.
            if (!WpfUtility.IsDesignMode(this))
            {
                Loaded += DashboardRenameUC_Loaded;
            }
        }

        public TextItem Caption
        {
            get { return new TextItem("Nuovo nome"); }
        }

        /// <summary>
        /// ParentContainer
        /// </summary>
        public IResult ParentContainer { get; set; }

        /// <summary>
        /// NewName
        /// </summary>
        public string NewName { get; private set; }

        /// <summary>
        /// Config
        /// </summary>
        public DashboardConfig Config { get; set; }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this) && Config != null)
            {
                // The prompt is filled only if Config is already set when the template is applied,
                // so setting Config later leaves the label unchanged.
                lblDsh.DataValue = new TextItem("Rinomina la dashboard '{0}' in: ", -1, Config.Description);
            }
        }

        /// <summary>
        /// Rename dashboard
        /// </summary>
        private void RenameDashboard()
        {
            NewName = txtDshNewName.Text;
            ParentContainer.ChildResult = true;
        }

        /// <summary>
        /// Close new dashboard
        /// </summary>
        private void CloseNewDashboard()
        {
            NewName = null;
            ParentContainer.ChildResult = false;
        }

        private void DashboardRenameUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means focus moves to the text box only on the first load, not on
            // later reloads.
            Loaded -= DashboardRenameUC_Loaded;
            txtDshNewName.Focus();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            CommandBindings.Clear();
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            BindingOperations.ClearAllBindings(this);

            Content = null;

            Config = null;
            ParentContainer = null;
        }

        #region [ Events ]

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only text passes this check. Null or empty text only shows the error,
            // leaving the dialog open and ChildResult untouched.
            if (!string.IsNullOrEmpty(txtDshNewName.Text))
            {
                RenameDashboard();
            }
            else
            {
                txtDshNewName.ErrorMessage = "Definire un nome valido";
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseNewDashboard();
        }

        #endregion
    }
}
