/*
 * Dialog control that asks for the name of a new data-list view and the existing view to base it
 * on, then returns a NewDataListViewResult to its parent container. Init fills the combo box from
 * the configuration entity's views, labelling each with its header and type description. It
 * preselects the default report view, or else the first view. OK checks that the name is non-empty
 * and is not the header of a visible view before building the result. Cancel clears the result,
 * and both buttons report through ParentContainer.ChildResult.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Mime;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Interaction logic for DataListNewList.xaml
    /// </summary>
    public partial class DataListNewList : UserControl, IDialogControl, IDisposable
    {
        private EstroAF.Core.DataListConfigurationEntity mInputEntity;



        public DataListNewList()
        {
            InitializeComponent();
        }

        public IResult ParentContainer { get; set; }
        public TextItem Caption => new TextItem("Nuovo elenco");

        public NewDataListViewResult Result { get; set; } 

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!WpfUtility.IsDesignMode(this))
            {
                Loaded += DataListNewList_Loaded;
            }

        }
        /// <summary>
        /// Cancelled on OK, on Cancel and in Dispose.
        /// </summary>
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        public void Init(EstroAF.Core.DataListConfigurationEntity inputEntity )
        {
            mInputEntity = inputEntity;
            var dlvTypes = EstroAF.Core.EnumHelper.GetEnums("DataListViewTypeEnum");
            // Each item's value is the view's position in Views, so the combo's SelectedIndex
            // indexes Views directly; OK relies on this to read the source list name.
            List<ComboItem> comboItems = mInputEntity.Views.Select(a => new ComboItem { Value = mInputEntity.Views.IndexOf(a), Text = a.Header + " (" + GetEnumDescription(a.Type, dlvTypes) + ")" }).ToList();
            EnumCollection<ComboItem> enumValues = new EnumCollection<ComboItem>();
            comboItems.ForEach(a=> enumValues.Add(a));
            cbList.ItemsSource = enumValues;
            // Prefers the default view of type ElencoReport, then the first view; with an empty
            // Views list reportView is null, IndexOf gives -1 and nothing is selected.
            var reportView = mInputEntity.Views.FirstOrDefault(a => a.Type== DataListViewTypeEnum.ElencoReport && a.IsDefaultView);
            if (reportView == null)
            {
                reportView = mInputEntity.Views.FirstOrDefault();
            }
            this.cbList.SelectedIndex =  mInputEntity.Views.IndexOf(reportView);
        }

        private string GetEnumDescription(DataListViewTypeEnum type, List<EnumEntry> dlvTypes)
        {
            int value = (int)type;
            // Matches the type by its integer value and turns a null Text into an empty string.
            return dlvTypes.FirstOrDefault(a => a.Value == value).Text??"";

        }

        private void DataListNewList_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler detaches itself so focus is set only on the first load; the focus call
            // is queued at Loaded priority instead of running inline.
            Loaded -= DataListNewList_Loaded;
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                tbxInput.Focus();
            }, System.Windows.Threading.DispatcherPriority.Loaded);

        }



        private void Button_Click(object sender, RoutedEventArgs e)
        {

     
            // OK gathers every validation error before showing any, so several problems appear in
            // one message.
            if (sender is ESButton bt && bt == OkButton)
            {
                MessageList messages = new MessageList();
                
                if (string.IsNullOrEmpty(tbxInput.Text))
                {
                    messages.Add(new MessageItem("Definire il nome della nuova vista", -1, MessageType.Error));
                }

                // verifico che non ci siano duplicati

                var dupl = mInputEntity.Views.FirstOrDefault(a => a.IsVisible == DataListViewIsVisibleType.Visible && a.Header == tbxInput.Text);
                // The duplicate check compares headers exactly and case-sensitively among visible
                // views only, so a hidden view may share the new name.
                if (dupl != null)
                {
                    messages.Add(new MessageItem("Esiste già un lista con nome '{0}'", -1, MessageType.Error, tbxInput.Text));

                }
                if(messages.HasErrors)
                {
                    ShowUserMessage(new TextItem("Errori"), messages);
                }
                else
                {
                    // The result is built only when validation passes; SourceListName is null when
                    // no view is selected in the combo.
                    cancellationTokenSource.Cancel();
                    Result = new NewDataListViewResult()
                    {
                        ListName = tbxInput.Text,
                        IncludeSqlDetail = cbxIncludeDetail.IsChecked.Value,
                        SourceListName = cbList.SelectedIndex >= 0 ? mInputEntity.Views[cbList.SelectedIndex].ListName : null

                    };
                    ParentContainer.ChildResult = true;
                }


            }
            else if (sender is ESButton bt1 && bt1 == CancelButton)
            {
                // Cancel clears any earlier Result and reports false to the parent.
                cancellationTokenSource.Cancel();
                Result = null;
                ParentContainer.ChildResult = false;

            }
        }

        private void ShowUserMessage(TextItem title, MessageList  messageItems)
        {
            ((WindowBase)Window.GetWindow(this)).ShowUserMessage(title, messageItems);

        }

        #region IDisposable Support

        /// <summary>
        /// Cancels the token, detaches both button handlers, releases the input entity and clears
        /// bindings and visual-tree handlers before dropping the template.
        /// </summary>
        public void Dispose()
        {
            cancellationTokenSource.Cancel();
            OkButton.Click -= Button_Click;
            CancelButton.Click -= Button_Click;

            mInputEntity = null;
            BindingOperations.ClearAllBindings(this);

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }

        #endregion
    }


    /// <summary>
    /// Returned on OK: the new view name, the ListName of the chosen source view or null, and
    /// whether to include the SQL detail.
    /// </summary>
    public class NewDataListViewResult
    {
        public string ListName { get; set; }
        public string SourceListName { get; set; }

        public bool IncludeSqlDetail { get; set; }

    }
}
