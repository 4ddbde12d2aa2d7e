/*
 * Lets the user pick one slave from a filterable, name-sorted list of the card configuration's
 * slaves that are not one-to-many. Open resolves the config provider, stores the current slave
 * name and the list, and then shows the dialog. On Loaded the list is bound and the current slave,
 * if present, is preselected. OK stores the chosen name in Slave, and Cancel sets it to null.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// Interaction logic for SelectSlaveWindow.xaml
    /// </summary>
    public partial class SelectSlaveWindow : SelectionWindowBase, IUISlaveEditor, IDesignerPropertyTypeEditorComponent
    {
        #region Membri Privati

        /// <summary>
        /// Holds the initial slave name from Open, then the chosen name after OK, or null after
        /// Cancel.
        /// </summary>
        private string mSlave;

        /// <summary>
        /// Empty until Open replaces it. It is bound in the Loaded handler, which runs after
        /// ShowDialog starts, so Open fills it first.
        /// </summary>
        private List<SelectSlaveEntity> mSlaveNames = new System.Collections.Generic.List<SelectSlaveEntity>();

        #endregion

        #region Costruttori
        /// <summary>
        /// Inizializza il contesto e i componenti della finestra
        /// </summary>
        public SelectSlaveWindow()
        {
            InitializeComponent();
            this.Loaded += SelectSlaveWindow_Loaded;
        }

        private void SelectSlaveWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler unsubscribes itself, so binding and preselection happen only on the
            // first Loaded.
            this.Loaded -= SelectSlaveWindow_Loaded;

            searchControl.ItemsSource = mSlaveNames;
            searchControl.FilterItem = FilterItems;

            if (!string.IsNullOrEmpty(mSlave))
            {
                // A name that is not in the list leaves nothing selected.
                if (mSlaveNames.Any(x => x.SlaveName == mSlave))
                {
                    searchControl.SelectedItem = mSlaveNames.First(x => x.SlaveName == mSlave);
                }
            }
        }

        public string Slave { get { return mSlave; } }
        #endregion

        #region Implementazione Interfaccia IUISlaveEditor

        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey
        {
            get;
            set;
        }

        private IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent { get { return this; } }

        public void Open(string slaveName)
        {
            IDesignerGetConfig getCardConfig = EstroAFDesignerContext.Current.Resolve<IDesignerGetConfig>(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);
            CardConfig cardConfig =  getCardConfig.GetCardConfig();
            mSlave = slaveName;
            // Example: Slaves {"B": not one-to-many, "A": one-to-many, "C": not one-to-many} gives
            // the entries B and C, in that order.
            mSlaveNames = cardConfig.Slaves.Where(a => !a.Value.OneToMany).Select(a => new SelectSlaveEntity { SlaveName = a.Key, TableName = a.Value.TableName }).OrderBy(a => a.SlaveName).ToList();
            this.ShowDialog();
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Funzione di filtro per la comboBox Slave
        /// </summary>
        /// <param name="searchText"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool FilterItems(string searchText, object item)
        {
            // Empty search text and objects that are not entities always pass. Otherwise SlaveName
            // must contain the text, ignoring case.
            if (!string.IsNullOrEmpty(searchText))
            {
                var ent = item as SelectSlaveEntity;
                if (ent != null)
                {
                    return ent.SlaveName.ToLower().Contains(searchText.ToLower());
                }
            }
            return true;
        }
        #endregion

        #region Event Handlers
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = searchControl.SelectedItem as SelectSlaveEntity;
            // With no selection, OK does nothing and the dialog stays open.
            if (selectedItem != null)
            {
                mSlave = selectedItem.SlaveName;
                this.DialogResult = true;
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            mSlave = null;
            this.DialogResult = false;
        }
        #endregion
    }
}
