/*
 * Lets the user pick attachments from a DMSDocListEntity supplied by the caller. Init binds
 * LstDocInfo to the entity's DocInfoList, and OK keeps the entries whose IsSelected equals
 * Selected. Init must run before OK, because BtnOk_Click reads mDmsDocList. Both buttons set
 * Result, and OK also sets ResultDocuments, before ParentContainer.ChildResult is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.UserControls
{
    /// <summary>
    /// Interaction logic for EditEMailDialog_ChooseCardAttachmentDialog.xaml
    /// </summary>
    public partial class EditEMailDialog_ChooseCardAttachmentDialog : UserControl, IDialogControl, IDisposable
    {
        private DMSDocListEntity mDmsDocList;

        public EditEMailDialog_ChooseCardAttachmentDialog()
        {
            InitializeComponent();

            // The handler is attached only outside the designer, so focusing happens only at run
            // time.
            if (!WpfUtility.IsDesignMode(this))
            {
                Loaded += Dialog_Loaded;
            }
        }

        public List<DMSDocInfo> ResultDocuments { get; private set; } = new List<DMSDocInfo>();

        public UserMessageResult Result { get; private set; }

        #region Metodi
        private void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler detaches itself, so focus moves to the list on the first Loaded only and
            // not on later reloads.
            Loaded -= Dialog_Loaded;
            LstDocInfo.Focus();
        }

        public void Init(DMSDocListEntity dmsDocList)
        {
            mDmsDocList = dmsDocList;

            // BtnOk_Click filters this same DocInfoList, so the objects shown here are the ones
            // whose IsSelected is checked.
            LstDocInfo.ItemsSource = mDmsDocList.DocInfoList;
            LstDocInfo.IsDataBindingInitialized = true;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // On cancel ResultDocuments keeps its initial empty list, so callers never see null.
            ResultDocuments = mDmsDocList.DocInfoList.Where(x => x.IsSelected == TempTableColumnIsSelected.Selected).ToList();
            Result = UserMessageResult.OK;
            ParentContainer.ChildResult = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = UserMessageResult.Cancel;
            ParentContainer.ChildResult = false;
        }

        public IResult ParentContainer { get; set; }

        public TextItem Caption => new TextItem("Seleziona i file dagli allegati al documento");
        #endregion

        public void Dispose()
        {
            Loaded -= Dialog_Loaded;

            this.VisualTreeRemoveAllEventHandlers();
            BindingOperations.ClearAllBindings(this);
            CommandBindings.Clear();
        }
    }
}
