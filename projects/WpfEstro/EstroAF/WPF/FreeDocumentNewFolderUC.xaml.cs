/*
 * Dialog that edits a FreeDocumentUpdateEntity for a new folder, validates its name and security
 * groups, and sends it to the service through UpdateNewFolder. Setup is staged. OnInitialized
 * hooks Loaded outside design mode. Loaded creates the navigator command and then hooks a one-shot
 * DataContextChanged that enables the group list unless FreeAccess is set. The free-access
 * checkbox clears every group's Enabled flag and locks the list. On save, a failed check shows a
 * single message. Otherwise the service callback stores the returned documents and then either
 * closes with true or shows the first returned message.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaction logic for FreeDocumentNewFolderUC.xaml
    /// </summary>
    public partial class FreeDocumentNewFolderUC : IDialogControl
    {
        public TextItem Caption { get; } = new TextItem("Nuova Cartella");

        public FreeDocumentNewFolderUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaced by the list the service returns on every save callback, including callbacks
        /// that carry error messages.
        /// </summary>
        public List<FreeDocumentBaseEntity> Documents { get; set; } = new List<FreeDocumentBaseEntity>();

        /// <summary>
        /// Created in the Loaded handler, and ShowException depends on it, so a service error
        /// raised before Loaded would hit a null field.
        /// </summary>
        private NavigatorCommand mNavigatorCommand;

        /// <summary>
        /// Ottiene il gestore dei dati
        /// </summary>
        public UINavigatorManager NavigatorManager { get; set; }

        /// <summary>
        /// Ottiene il gestore delle finestre di dialogo
        /// </summary>
        public DialogHelper DialogHelper { get; set; }

        /// <summary>
        /// Ottiene la finestra contenitore
        /// </summary>
        public IResult ParentContainer { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!WpfUtility.IsDesignMode(this))
            {
                Loaded += FreeDocumentNewFolderUC_Loaded;
            }
        }

        private void FreeDocumentNewFolderUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again if the control is re-added to the visual tree, so the handler
            // removes itself to run this setup once.
            Loaded -= FreeDocumentNewFolderUC_Loaded;

            mNavigatorCommand = NavigatorCommand.Create(WpfUtility.FindCommandReceiver(this));

            ((IControlBinding)lstGroups).IsDataBindingInitialized = true;
            // Subscribed only after load, so a DataContext assigned before Loaded never reaches
            // the handler.
            DataContextChanged += FreeDocumentNewFolderUC_DataContextChanged;
        }

        private void FreeDocumentNewFolderUC_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Self-removal means only the first DataContext change after load applies FreeAccess
            // to the group list.
            DataContextChanged -= FreeDocumentNewFolderUC_DataContextChanged;

            FreeDocumentUpdateEntity model = DataContext as FreeDocumentUpdateEntity;

            if (model != null)
            {
                lstGroups.IsEnabled = !model.FreeAccess;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ParentContainer.ChildResult = false;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            FreeDocumentUpdateEntity model = DataContext as FreeDocumentUpdateEntity;

            if (model != null)
            {
                string userMessage = string.Empty;

                // IsChecked.Value throws if the checkbox is ever in its indeterminate (null)
                // state.
                if (!ChkFreeAccess.IsChecked.Value)
                {
                    // For example, with an empty name and no enabled groups both requirements are
                    // reported together. An empty Groups list also passes All, so it counts as no
                    // group selected.
                    if (string.IsNullOrEmpty(model.DocumentName) && model.Groups.All(x => x.Enabled == false))
                    {
                        userMessage = "Inserire il nome della cartella e impostare un gruppo per la sicurezza";
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(model.DocumentName) && model.Groups.Any(x => x.Enabled == true))
                        {
                            userMessage = "Inserire il nome della cartella";
                        }
                    }

                    // Needs a non-empty name, so it never overwrites a message set by the branches
                    // above.
                    if (!string.IsNullOrEmpty(model.DocumentName) && model.Groups.All(x => x.Enabled == false))
                    {
                        userMessage = "Impostare un gruppo per la sicurezza";
                    }
                }
                else
                {
                    // With free access, groups are ignored and only the name is required.
                    if (string.IsNullOrEmpty(model.DocumentName))
                    {
                        userMessage = "Inserire il nome della cartella";
                    }
                }

                // An empty message means every check passed.
                if (!string.IsNullOrEmpty(userMessage))
                {
                    DialogHelper.ShowUserMessage(new TextItem(userMessage),
                                                 null,
                                                 uc => { },
                                                 null);
                }
                else
                {
                    NavigatorManager.ServiceClient.FreeDocument.UpdateNewFolder(
                        model,
                        documents =>
                        {
                            // Assigned before the messages are inspected, so Documents reflects
                            // the server reply even when the dialog stays open.
                            Documents = documents.Data.Get<List<FreeDocumentBaseEntity>>("Documents");

                            if (documents.MessageList.Count() == 0)
                            {
                                ParentContainer.ChildResult = true;
                            }
                            else
                            {
                                // Only the first message is displayed, even when the server
                                // returns several.
                                MessageItem userMessage2 = documents.MessageList[0];

                                DialogHelper.ShowUserMessage(new TextItem(userMessage2.Text),
                                                             null,
                                                             uc => { },
                                                             null);
                            }
                        },
                        ShowException);
                }
            }
        }

        private void ShowException(Exception ex)
        {
            mNavigatorCommand.ShowException(ex);
        }

        public void Dispose()
        {
            // Covers the case where DataContext never changed after load; removing a handler that
            // is not attached has no effect.
            DataContextChanged -= FreeDocumentNewFolderUC_DataContextChanged;
        }

        private void ESCheckBox_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            FreeDocumentUpdateEntity model = DataContext as FreeDocumentUpdateEntity;

            if (model != null)
            {
                if (ChkFreeAccess.IsChecked.Value)
                {
                    // Clearing is one-way: unchecking the box later does not restore the previous
                    // group selection.
                    foreach (FreeDocumentGroups group in model.Groups)
                    {
                        group.Enabled = false;
                    }
                }

                lstGroups.IsEnabled = !ChkFreeAccess.IsChecked.Value;
            }
        }
    }
}
