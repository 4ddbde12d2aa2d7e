/*
 * Lets the user pick an enum definition from two searchable lists, one of standard enums and one
 * of custom enums, and add, edit or delete custom ones before saving. During initialization the
 * enums are read on a pool thread. Framework enums are dropped and the rest are split by IsCustom
 * into two ObservableCollections, and the controls are enabled only once both lists are bound.
 * Edits through the command bindings change the custom collection and DeletedEnumNames in place.
 * UpdateEnumAndClose then sends every added or modified custom entry, plus the deleted ones, to
 * the editor's Update in one call, and sets DialogResult only if no error came back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// Logica di interazione per SelectEnumNameWindow.xaml
    /// </summary>
    public partial class SelectEnumNameWindow : SelectionWindowBase, IUIEnumEditor
    {
        /// <summary>
        /// Data source used both to read the enum list and to save changes; OnDispose clears it, so
        /// it is only usable while the window is alive.
        /// </summary>
        private IEnumEditor mEnumDal;

        /// <summary>
        /// This window's own token, separate from the private one in SelectionWindowBase; it is
        /// handed to the load callbacks and to the save's dispatcher call, and BtnCancel_Click
        /// cancels it.
        /// </summary>
        private CancellationTokenSource mToken;

        public List<EnumEntity> DeletedEnumEntity { get; private set; }

        /// <summary>
        /// Nome dell'enum selezionato
        /// </summary>
        private EnumEntity EnumNameSelected { get; set; }

        /// <summary>
        /// What callers read after Open returns; it is null after Cancel.
        /// </summary>
        EnumEntity IUIEnumEditor.EnumEntity { get { return EnumNameSelected; } }

        /// <summary>
        /// Entries removed from the custom tab, kept here so the delete still reaches Update; holds
        /// at most one entry per Name.
        /// </summary>
        public List<EnumEntity> DeletedEnumNames { get; private set; }

        #region Constructor

        /// <summary>
        /// The fields are set before InitializeComponent because that call raises OnInitialized,
        /// which uses mEnumDal and mToken right away.
        /// </summary>
        public SelectEnumNameWindow(IEnumEditor enumDal)
        {
            mEnumDal = enumDal;

            DeletedEnumEntity = new List<EnumEntity>();
            DeletedEnumNames = new List<EnumEntity>();

            mToken = new CancellationTokenSource();

            InitializeComponent();
        }

        #endregion

        #region IUIEnumEditor Member

        /// <summary>
        /// The enumName argument is not used: the window opens with nothing preselected and blocks
        /// until it is closed.
        /// </summary>
        void IUIEnumEditor.Open(string enumName)
        {
            ShowDialog();
        }

        #endregion

        #region WindowOverride

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            //Lock buttons thie will be unblocked when loading operation is completed
            btnOk.IsEnabled = false;
            btnNew.IsEnabled = false;
            srcStandardViewName.IsEnabled = false;
            srcCustomViewName.IsEnabled = false;

            // Read runs off the UI thread so the dialog can appear while the list loads.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                //Read data
                var enumNameList = mEnumDal.Read().Where(a => !a.IsFrameworkEnum).ToList();

                // Controls may only be touched on the UI thread, so binding and re-enabling happen
                // inside this Dispatcher callback.
                DispatcherExt.SafeInvoke(Dispatcher, () =>
                {
                    //Unlock buttons
                    btnOk.IsEnabled = true;
                    btnNew.IsEnabled = true;
                    srcStandardViewName.IsEnabled = true;
                    srcCustomViewName.IsEnabled = true;

                    //Pass data to UI
                    srcStandardViewName.ItemsSource = new ObservableCollection<EnumEntity>(enumNameList.Where(a => !a.IsCustom).ToList());
                    srcStandardViewName.FilterItem = this.FilterItem;
                    srcStandardViewName.ItemSelected += SrcStandardViewName_ItemSelected;

                    srcCustomViewName.ItemsSource = new ObservableCollection<EnumEntity>(enumNameList.Where(a => a.IsCustom).ToList());
                    srcCustomViewName.FilterItem = this.FilterItem;
                    srcCustomViewName.ItemSelected += SrcCustomViewName_ItemSelected;

                }, mToken.Token);
            }, mToken.Token);
        }

        #region Events

        /// <summary>
        /// Picking a standard enum only records it and the window stays open, while a pick in the
        /// custom list also saves and closes.
        /// </summary>
        private void SrcStandardViewName_ItemSelected(object sender, ItemSelectedArg e)
        {
            EnumNameSelected = srcStandardViewName.SelectedItem as EnumEntity;
        }

        /// <summary>
        /// Picking a custom enum records it and then saves all pending changes at once.
        /// </summary>
        private void SrcCustomViewName_ItemSelected(object sender, ItemSelectedArg e)
        {
            EnumNameSelected = srcCustomViewName.SelectedItem as EnumEntity;

            UpdateEnumAndClose();
        }

        /// <summary>
        /// Case-insensitive substring match on Name; for example, the text "col" matches "Colors".
        /// Items that are not EnumEntity always pass.
        /// </summary>
        private bool FilterItem(String text, object item)
        {
            var result = true;

            var viewName = item as EnumEntity;
            if (viewName != null)
            {
                result = viewName.Name.ToLower().Contains(text.ToLower());
            }

            return result;
        }

        /// <summary>
        /// New is enabled only on tab 0, the custom tab.
        /// </summary>
        private void TabContrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnNew.IsEnabled = tabContrl.SelectedIndex == 0;
        }

        /// <summary>
        /// A new enum goes into the custom collection marked Added, so UpdateEnumAndClose picks it
        /// up; nothing is saved until then.
        /// </summary>
        private void BtnNew_Click(object sender, RoutedEventArgs e)
        {
            if (tabContrl.SelectedIndex == 0)
            {
                var win = new NewOrEditEnumNameWindow();

                win.Owner = this;

                var res = win.Show(null);

                if (res != null && res == true)
                {
                    var enumEntity = win.EnumEntity;
                    enumEntity.State = Pellarex.EstroAF.EntityState.Added;

                    (CollectionViewSource.GetDefaultView(srcCustomViewName.ItemsSource).SourceCollection as ObservableCollection<EnumEntity>).Add(enumEntity);
                }
            }
        }

        /// <summary>
        /// Tab 0 holds custom enums and tab 1 standard ones, the same as in
        /// CommandBinding_Executed.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (tabContrl.SelectedIndex == 0)
            {
                EnumNameSelected = srcCustomViewName.SelectedItem as EnumEntity;
            }

            if (tabContrl.SelectedIndex == 1)
            {
                EnumNameSelected = srcStandardViewName.SelectedItem as EnumEntity;
            }

            UpdateEnumAndClose();
        }

        /// <summary>
        /// The list is gathered on the UI thread before the work is queued; entries of the custom
        /// tab that are neither Added nor Modified are left out.
        /// </summary>
        private void UpdateEnumAndClose()
        {
            var resultList = new List<EnumEntity>();
            resultList.AddRange(srcCustomViewName.Items.OfType<EnumEntity>().Where(a => a.State == Pellarex.EstroAF.EntityState.Modified || a.State == Pellarex.EstroAF.EntityState.Added));
            resultList.AddRange(DeletedEnumNames);

            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                var res = mEnumDal.Update(resultList);
                // On any error, the texts of the Error messages are joined one per line and
                // DialogResult is left unset, so the window stays open.
                if (res.MessageList.HasErrors)
                {
                    var sb = new StringBuilder();
                    res.MessageList.Where(a => a.Type == MessageType.Error).ToList().ForEach(a => sb.AppendLine(a.Text));

                    MessageBox.Show(sb.ToString(),"Errore", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    // DialogResult must be set on the UI thread, so it goes through the
                    // Dispatcher.
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        DialogResult = true;
                    }, mToken.Token);
                }
            });
        }

        /// <summary>
        /// Signals the token given to the load callbacks and to the save's dispatcher call;
        /// EnumNameSelected is cleared so callers get null.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            mToken.Cancel();
            EnumNameSelected = null;
            DialogResult = false;
        }

        /// <summary>
        /// Handles Open (edit) and Delete for the selected item of the active tab, and does nothing
        /// when nothing is selected.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EnumEntity enumEntity = null;

            if (tabContrl.SelectedIndex == 0) //Customs
            {
                enumEntity = srcCustomViewName.SelectedItem as EnumEntity;
                if (enumEntity != null)
                {
                    if (e.Command == ApplicationCommands.Open)
                    {
                        var win = new NewOrEditEnumNameWindow();

                        win.Owner = this;

                        var res = win.Show(enumEntity);

                        if (res != null && res == true)
                        {
                            var newValued = win.EnumEntity;

                            // The edit is copied into the existing instance rather than swapping
                            // it, so the object already in the custom collection carries the
                            // change; Values is then assigned too.
                            EntityMapper.Copy(newValued, enumEntity);
                            enumEntity.Values = newValued.Values;
                        }
                    }
                    else if (e.Command == ApplicationCommands.Delete)
                    {
                        (CollectionViewSource.GetDefaultView(srcCustomViewName.ItemsSource).SourceCollection as ObservableCollection<EnumEntity>).Remove(enumEntity);

                        // If an entity with the same Name was already deleted, the older entry is
                        // replaced, so each name is sent to Update only once.
                        var alreadyIn = DeletedEnumNames.FirstOrDefault(a => a.Name == enumEntity.Name);
                        if (alreadyIn != null)
                        {
                            DeletedEnumNames.Remove(alreadyIn);
                        }

                        DeletedEnumNames.Add(enumEntity);

                        // Update sees this Deleted state, because the entry now lives only in
                        // DeletedEnumNames.
                        enumEntity.State = Pellarex.EstroAF.EntityState.Deleted;
                    }
                }
            }
            else if (tabContrl.SelectedIndex == 1) //Standard
            {
                enumEntity = srcStandardViewName.SelectedItem as EnumEntity;
                // Standard enums can be opened but not deleted.
                if (enumEntity != null && e.Command == ApplicationCommands.Open)
                {
                    var win = new NewOrEditEnumNameWindow();

                    win.Owner = this;

                    var res = win.Show(enumEntity);

                    if (res != null && res == true)
                    {
                        var newEnum = win.EnumEntity;

                        // An edited standard enum that comes back Modified moves to the custom
                        // list as a custom entry and keeps that state, so it is saved on close;
                        // any other state leaves both lists unchanged.
                        if (newEnum.State == Pellarex.EstroAF.EntityState.Modified)
                        {
                            (CollectionViewSource.GetDefaultView(srcStandardViewName.ItemsSource).SourceCollection as ObservableCollection<EnumEntity>).Remove(enumEntity);

                            newEnum.IsCustom = true;

                            (CollectionViewSource.GetDefaultView(srcCustomViewName.ItemsSource).SourceCollection as ObservableCollection<EnumEntity>).Add(newEnum);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Open and Delete are always enabled; CommandBinding_Executed checks for a selection
        /// itself.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion

        #region IDispose

        /// <summary>
        /// Called from SelectionWindowBase.Dispose when the window closes; it drops the data source
        /// reference.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            mEnumDal = null;
        }

        #endregion

        #endregion

    }
}
