/*
 * Browses a server-side tree of folders and files: each level is fetched through
 * NavigatorManager.ServiceClient.FreeDocument, shown in FreeDocumentList, and the path walked so
 * far is kept as entities in breadcrump. Picking a folder loads its children and pushes a crumb,
 * picking a file downloads it to a local path and hands that path on (to ProcessHelper.RunProcess
 * or to the mail dialog), and picking a crumb trims the path back. Service replies arrive on
 * callbacks and are moved onto the UI thread with Dispatcher.SafeInvoke and the container's
 * cancellation token. Every path that replaces ItemsSource sets mIsFirstShow so the next selection
 * change is not taken as a user pick. Setup waits for Loaded, because the command, the settings
 * and the token derived from them are only built there.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Linq;
using Microsoft.Win32;
using System.IO;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.UserControls;

namespace Pellarex.EstroAF.WPF
{
	public partial class FreeDocumentUC
	{
		#region Fields

		/// <summary>
		/// Built in the Loaded handler from the command receiver found for this control, then used
		/// for container settings, error display and mail; it is null before Loaded runs.
		/// </summary>
		private NavigatorCommand mNavigatorCommand;
        /// <summary>
        /// Source of CancellationToken; filled in the Loaded handler right after mNavigatorCommand,
        /// so the token property cannot be read before that.
        /// </summary>
        private ContainerSettings mContainerSettings;
        /// <summary>
        /// While true, the next selection change on FreeDocumentList is swallowed and the flag is
        /// cleared; it is set again before each replacement of ItemsSource.
        /// </summary>
        private bool mIsFirstShow = true;


		#endregion

		#region Properties

		/// <summary>
		/// Supplies the FreeDocument service client used for every load, search, upload and delete,
		/// and is handed on to the new-folder dialog.
		/// </summary>
		public UINavigatorManager NavigatorManager { get; set; }

		/// <summary>
		/// Shows the busy indicator, messages and dialogs; the same instance is passed to
		/// FreeDocumentNewFolderUC.
		/// </summary>
		public DialogHelper DialogHelper { get; set; }

        /// <summary>
        /// Passed to every dispatcher call and to the search box, so queued UI work can be dropped
        /// when the container cancels.
        /// </summary>
        private CancellationToken CancellationToken => mContainerSettings.CancellationToken;

		#endregion

		#region Constructors

		public FreeDocumentUC()
		{
			InitializeComponent();
		}

		#endregion

		#region Methods

		#region Initialize and SetState
		/// <summary>
		/// In design mode nothing is hooked up; otherwise the real setup waits for Loaded.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

            if (WpfUtility.IsDesignMode(this))
                return;

            Loaded += FreeDocumentUC_Loaded;
        }

        private void FreeDocumentUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first keeps the setup to a single run even if the control is loaded
            // again, since WPF raises Loaded each time the element enters a tree.
            Loaded -= FreeDocumentUC_Loaded;

            // Order matters: the settings come from the command, and the CancellationToken
            // property read below comes from the settings.
            mNavigatorCommand = NavigatorCommand.Create(WpfUtility.FindCommandReceiver(this));
            mContainerSettings = mNavigatorCommand.GetContainerSettings();

            // Passing true for handledEventsToo means selection changes reach these handlers even
            // when an inner element has already marked them handled; the context-menu handler is
            // registered with false.
            this.FreeDocumentList.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(FreeDocumentList_UserSelect), true);
            this.breadcrump.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(Breadcrump_UserSelect), true);
            this.FreeDocumentList.AddHandler(NavigatorContextMenu.ItemClickedEvent, new RoutedItemClickedEventHandler(DocumentList_ContextMenu_ItemClicked), false);
            AddressBookSearch.CancellationToken = CancellationToken;
            // The search box uses the themed font size plus two.
            AddressBookSearch.FontSize = NavigatorTheme.ThemedResources.FontSize + 2;
            AddressBookSearch.Search += AddressBookSearch_Search;

            // The first listing is the level whose parent key is "Root"; the breadcrumb is still
            // empty at this point, so the crumb added by LoadDocuments becomes its first entry.
            LoadDocuments("Root");

            EnsureMenuItemNewFolderVisibility();
        }

        /// <summary>
        /// Fetches the children of the given parent key, replaces the list and appends a
        /// "Principale" crumb whose Parent is "Root". The upload item is hidden here and only shown
        /// again by OpenFolder on a non-root folder. The method does not clear the breadcrumb, so
        /// callers clear it first.
        /// </summary>
        private void LoadDocuments(string parent)
        {
            MenuItemUploadFile.Visibility = Visibility.Collapsed;
            var fdEntity = new FreeDocumentParamsEntity
            {
                parent = parent
            };

            // The first callback receives the documents and the second receives errors; the list
            // is touched only inside the dispatcher call, on the UI thread.
            NavigatorManager.ServiceClient.FreeDocument.GetFreeDocuments(fdEntity, documents =>
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    try
                    {
                        // The flag and the StatusChanged subscription are set before ItemsSource,
                        // so the reload's own selection change is ignored and focus moves to the
                        // first item once its container exists.
                        mIsFirstShow = true;
                        FreeDocumentList.ItemContainerGenerator.StatusChanged += FreeDocumentList_ItemContainerGenerator_StatusChanged;
                        FreeDocumentList.ItemsSource = documents;
                        AddressBookSearch.Text = string.Empty;
                        breadcrump.Add(new FreeDocumentBaseEntity()
                        {
                            DocumentName = "Principale",
                            Parent = "Root"
                        });
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex);
                    }
                    finally
                    {
                        // Runs whether or not the update threw.
                        HideBusyIndicator();
                    }
                }, CancellationToken);
            }, ShowException);
        }
        #endregion

        /// <summary>
        /// The first selection change after a reload is only used to clear mIsFirstShow. After
        /// that, the first added item decides what happens: locked items are ignored, folders are
        /// opened with a new crumb, and anything else is downloaded and started through
        /// ProcessHelper.RunProcess.
        /// </summary>
        private void FreeDocumentList_UserSelect(object sender, SelectionChangedEventArgs e)
        {
            if (mIsFirstShow)
            {
                mIsFirstShow = false;
                return;
            }
            if (e.AddedItems.Count > 0)
            {
                FreeDocumentBaseEntity freeDocumentElement = (FreeDocumentBaseEntity)e.AddedItems[0];
                if (!freeDocumentElement.IsLocked)
                {
                    if (freeDocumentElement.DocumentType == FreeDocumentType.Folder)
                    {
                        OpenFolder(freeDocumentElement, true);
                    }
                    else
                    {
                        OpenFile(freeDocumentElement, (filePath) =>
                        {
                            ProcessHelper.RunProcess(filePath);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Uploads are offered in every folder except one named "root" in any letter case. The
        /// folder's DocumentName is sent as the parent key, and the crumb stores that name in both
        /// DocumentName and Parent, so a crumb for folder "A" is {A, A} and leads back to "A" when
        /// picked. addBreadCrumb is false when the breadcrumb already ends with this folder.
        /// </summary>
        private void OpenFolder(FreeDocumentBaseEntity folderElement, bool addBreadCrumb)
        {
            if (folderElement.DocumentName.ToLower() == "root")
            {
                MenuItemUploadFile.Visibility = Visibility.Collapsed;
            }
            else
            {
                MenuItemUploadFile.Visibility = Visibility.Visible;
            }

            var fdEntity = new FreeDocumentParamsEntity
            {
                parent = folderElement.DocumentName
            };
            NavigatorManager.ServiceClient.FreeDocument.GetFreeDocuments(fdEntity, documents =>
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    try
                    {
                        mIsFirstShow = true;
                        FreeDocumentList.ItemContainerGenerator.StatusChanged += FreeDocumentList_ItemContainerGenerator_StatusChanged;
                        FreeDocumentList.ItemsSource = documents;
                        if (addBreadCrumb)
                        {
                            breadcrump.Add(new FreeDocumentBaseEntity()
                            {
                                DocumentName = folderElement.DocumentName,
                                Parent = folderElement.DocumentName
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex);
                    }
                    finally
                    {
                        HideBusyIndicator();
                    }
                }, CancellationToken);
            }, ShowException);
        }

        /// <summary>
        /// Runs once per reload: it waits for ContainersGenerated, unsubscribes, and queues focus
        /// onto the first item's container. An empty list yields no container, so focus is left
        /// alone.
        /// </summary>
        private void FreeDocumentList_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (FreeDocumentList.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                FreeDocumentList.ItemContainerGenerator.StatusChanged -= FreeDocumentList_ItemContainerGenerator_StatusChanged;
                DependencyObject item = FreeDocumentList.ItemContainerGenerator.ContainerFromIndex(0);
                if (item is IInputElement inputElem)
                {
                    this.Dispatcher.SafeBeginInvoke(() =>
                    {
                        inputElem.Focus();
                    }, CancellationToken);
                }
            }
        }

        /// <summary>
        /// Downloads by IDFreeDoc; result.Data["NomeFile"] holds the downloaded temp path. The file
        /// is moved to the document's own name in the same directory. For example, temp
        /// "C:\t\x.tmp" with DocumentName "doc.pdf" becomes "C:\t\doc.pdf". If a file already sits
        /// there and cannot be deleted, the target becomes "doc_yyyyMMddHHmmss.pdf" stamped with
        /// the current local time. The callback receives the target path. When the result carries
        /// messages, the first one is shown instead.
        /// </summary>
        private void OpenFile(FreeDocumentBaseEntity folderElement, Action<string> callback)
        {
            string filePath = string.Empty;

            ShowBusyIndicator();
            NavigatorManager.ServiceClient.FreeDocument.DownloadLargeFileAsync(
                folderElement.IDFreeDoc,
                result =>
                {
                    try {
                        HideBusyIndicator();
                        if (!result.HasMessages)
                        {
                            string tempDocName = result.Data["NomeFile"].ToString();
                            // When DocumentName has no file part, for example when it is empty or
                            // ends with a separator, the temp file's own name is used.
                            string documentName = Path.GetFileName(folderElement.DocumentName);
                            if (string.IsNullOrEmpty(documentName))
                            {
                                documentName = Path.GetFileName(tempDocName);
                            }
                            filePath = Path.Combine(Path.GetDirectoryName(tempDocName), documentName);

                            if (File.Exists(filePath))
                            {
                                try
                                {
                                    File.Delete(filePath);
                                }
                                catch (Exception)
                                {
                                    filePath = Path.Combine(Path.GetDirectoryName(tempDocName), Path.GetFileNameWithoutExtension(documentName) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(documentName));
                                }
                            }

                            // The move is skipped when the temp file is gone or the target still
                            // exists.
                            if (File.Exists(tempDocName) && !File.Exists(filePath))
                            {
                                File.Move(tempDocName, filePath);
                            }

                            callback(filePath);
                        }
                        else
                        {
                            // The first entry of MessageList is cast to TextItem, so the reply is
                            // expected to carry at least one such message.
                            DialogHelper.ShowUserMessage(
                                new TextItem(((TextItem)result.MessageList[0]).Text, -1),
                                null,
                                uc => { },
                                null);
                        }
                    }
                    catch (Exception ex) {
                        HideBusyIndicator();
                        ShowException(ex);
                    }
                },
                ex => {
                    HideBusyIndicator();
                    ShowException(ex);
                });
        }

        /// <summary>
        /// Crumbs are routed by Parent. "Root" resets the view to the top level. "Ricerca" trims
        /// every crumb after the picked one and reruns the search without adding crumbs. Any other
        /// value trims the same way and reopens the picked folder, which is now last, without
        /// pushing it again. For example, with [Principale, A, B, C], picking A (index 1) removes B
        /// and C and reloads A. Picking index 0 or the last crumb does nothing in the last two
        /// branches.
        /// </summary>
        private void Breadcrump_UserSelect(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var crumpCellContext = e.AddedItems[0] as FreeDocumentBaseEntity;

                if (crumpCellContext != null)
                {
                    if (crumpCellContext.Parent == "Root")
                    {
                        breadcrump.Clear();
                        mIsFirstShow = true;
                        LoadDocuments("Root");
                    }
                    else if (crumpCellContext.Parent == "Ricerca")
                    {
                        int selectedIndex = breadcrump.Items.IndexOf(crumpCellContext);
                        if (selectedIndex > 0 && selectedIndex + 1 < breadcrump.Items.Count)
                        {
                            // The items are copied with ToList before removal, so the collection
                            // is not changed while it is being enumerated.
                            List<object> list = breadcrump.Items.OfType<object>().Skip(selectedIndex + 1).ToList();
                            breadcrump.Remove(list);
                            SearchCore(false);
                        }
                    }
                    else
                    {
                        int selectedIndex = breadcrump.Items.IndexOf(crumpCellContext);
                        if (selectedIndex > 0 && selectedIndex + 1 < breadcrump.Items.Count)
                        {
                            List<object> list = breadcrump.Items.OfType<object>().Skip(selectedIndex + 1).ToList();
                            breadcrump.Remove(list);
                            OpenFolder((FreeDocumentBaseEntity)breadcrump.Items[breadcrump.Items.Count - 1], false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The new folder's parent is the Parent of the last crumb: "Root" at the top level, or the
        /// folder name for a folder crumb. The breadcrumb must not be empty, since the result of
        /// LastOrDefault is dereferenced. The server's entity is marked Added and edited in the
        /// new-folder dialog, and a non-empty result replaces the list.
        /// </summary>
        public void NewFolder()
        {
            FreeDocumentBaseEntity freeDocument = breadcrump.Items.OfType<FreeDocumentBaseEntity>().LastOrDefault();
            ShowBusyIndicator();
            NavigatorManager.ServiceClient.FreeDocument.NewFolder(freeDocument.Parent, documents =>
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    try
                    {
                        HideBusyIndicator();
                        documents.State = EntityState.Added;
                        ShowNewFolder(documents, docs =>
                        {
                            if (docs.Count == 0)
                                return;
                            mIsFirstShow = true;
                            FreeDocumentList.ItemsSource = docs;
                        });
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex);
                    }
                    finally
                    {
                        HideBusyIndicator();
                    }
                }, CancellationToken);
            }, ex => {
                HideBusyIndicator();
                ShowException(ex);
            });
        }


        /// <summary>
        /// Lets the user pick one file, then fetches the upload configuration. MaxFileSize is in
        /// megabytes, and 0 is treated as 10. With 10 the limit is 10*1024*1024 = 10485760 bytes,
        /// and a file of exactly that size is accepted. The target id and parent come from the last
        /// crumb.
        /// </summary>
        public void UploadFile()
        {
            OpenFileDialog fileDialog = new OpenFileDialog
            {
                Multiselect = false
            };
            // ShowDialog returns a nullable bool; Value is true only when the user confirmed a
            // file.
            if (fileDialog.ShowDialog().Value)
            {
                NavigatorManager.ServiceClient.FreeDocument.GetConfig(config =>
                {
                    if (config.MaxFileSize == 0)
                    {
                        config.MaxFileSize = 10;
                    }
                    if (new System.IO.FileInfo(fileDialog.FileName).Length <= config.MaxFileSize * 1024 * 1024)
                    {
                        ShowBusyIndicator();
                        FreeDocumentBaseEntity freeDocument = breadcrump.Items.OfType<FreeDocumentBaseEntity>().LastOrDefault();
                        var entity = new FreeDocumentUpdateEntity
                        {
                            IDFreeDoc = freeDocument.IDFreeDoc,
                            DocumentName = Path.GetFileName(fileDialog.FileName),
                            Parent = freeDocument.Parent
                        };
                        NavigatorManager.ServiceClient.FreeDocument.UploadLargeFileAsync(
                            entity,
                            fileDialog.FileName,
                            (documents) =>
                            {
                                // Any message on the reply is reported as a file that already
                                // exists; without messages, the refreshed list is read from Data
                                // under "Documents".
                                if (documents.HasMessages)
                                {
                                    HideBusyIndicator();

                                    string message = "File già esistente";
                                    DialogHelper.ShowUserMessage(
                                        new TextItem(message, -1),
                                        null,
                                        uc => { },
                                        null);
                                }
                                else
                                {
                                    try
                                    {
                                        mIsFirstShow = true;
                                        FreeDocumentList.ItemsSource = documents.Data.Get<List<FreeDocumentBaseEntity>>("Documents");
                                    }
                                    catch (Exception ex)
                                    {
                                        ShowException(ex);
                                    }
                                    finally
                                    {
                                        HideBusyIndicator();
                                    }
                                }
                            },
                            ex =>
                            {
                                HideBusyIndicator();
                                ShowException(ex);
                            });
                    }
                    else
                    {
                        HideBusyIndicator();
                        string message = "Le dimensioni del file eccedono le dimensioni massime di upload";
                        DialogHelper.ShowUserMessage(
                            new TextItem(message, -1),
                            null,
                            uc => { },
                            null);
                    }
                }, ShowException);
            }
        }

        /// <summary>
        /// Reacts only to option items that carry an ItemAction and whose context is a document
        /// entity. Folders handle View, Delete and Modify, and files handle View, Delete and
        /// SendMail; any other action is ignored. The update entity copies the id, name and parent
        /// for the delete and modify calls.
        /// </summary>
        private void DocumentList_ContextMenu_ItemClicked(object sender, RoutedItemClickedArg e)
        {
            if (e.IsItemOption)
            {
                if (e.Item is ItemAction action)
                {
                    if (e.Context is FreeDocumentBaseEntity freeDocumentBaseEntity)
                    {
                        string message = string.Empty;
                        FreeDocumentUpdateEntity updateEntity = new FreeDocumentUpdateEntity
                        {
                            IDFreeDoc = freeDocumentBaseEntity.IDFreeDoc,
                            DocumentName = freeDocumentBaseEntity.DocumentName,
                            Parent = freeDocumentBaseEntity.Parent
                        };
                        if (freeDocumentBaseEntity.DocumentType == FreeDocumentType.Folder)
                        {
                            switch (action)
                            {
                                case ItemAction.View:
                                    OpenFolder(freeDocumentBaseEntity, true);
                                    break;
                                case ItemAction.Delete:
                                    message = "Attenzione verrà cancellata la cartella ed i relativi file di tutte le sotto cartelle, si vuole continuare?";
                                    DeleteDocumentAndFile(updateEntity, message);
                                    break;
                                case ItemAction.Modify:
                                    // Modify first reads the folder by id to copy its Groups and
                                    // FreeAccess, then marks the entity Modified and reuses the
                                    // new-folder dialog for editing.
                                    NavigatorManager.ServiceClient.FreeDocument.ReadFolderPK(updateEntity.IDFreeDoc, documents =>
                                    {
                                        this.Dispatcher.SafeInvoke(() =>
                                        {
                                            try
                                            {
                                                HideBusyIndicator();
                                                updateEntity.Groups = documents.Groups;
                                                updateEntity.State = EntityState.Modified;
                                                updateEntity.FreeAccess = documents.FreeAccess;
                                                ShowNewFolder(updateEntity, docs =>
                                                {
                                                    if (docs.Count == 0)
                                                        return;
                                                    mIsFirstShow = true;
                                                    FreeDocumentList.ItemsSource = docs;
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                ShowException(ex);
                                            }
                                            finally
                                            {
                                                HideBusyIndicator();
                                            }
                                        }, CancellationToken);
                                    }, ShowException);
                                    break;
                            }
                        }
                        else
                        {
                            switch (action)
                            {
                                case ItemAction.View:
                                    OpenFile(freeDocumentBaseEntity, (filePath) =>
                                    {
                                        ProcessHelper.RunProcess(filePath);
                                    });
                                    break;
                                case ItemAction.Delete:
                                    message = "Attenzione verrà cancellato il file definitivamente, si vuole continuare?";
                                    DeleteDocumentAndFile(updateEntity, message);
                                    break;
                                case ItemAction.SendMail:
                                    SendMail(freeDocumentBaseEntity);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletion is sent as an update whose State is Deleted, and the service call is made only
        /// when the user answers Yes. The returned Data entry "Documents" then replaces the list.
        /// </summary>
        private void DeleteDocumentAndFile(FreeDocumentUpdateEntity updateEntity, string message)
        {
            updateEntity.State = EntityState.Deleted;
            DialogHelper.ShowMessage(
                new TextItem(message, -1),
                UserMessageButton.YesNo,
                MessageBoxImage.Exclamation,
                (result) =>
                {
                    if (result == UserMessageResult.Yes)
                    {
                        NavigatorManager.ServiceClient.FreeDocument.UpdateNewFolder(updateEntity, (documents) =>
                        {
                            mIsFirstShow = true;
                            FreeDocumentList.ItemsSource = documents.Data.Get<List<FreeDocumentBaseEntity>>("Documents");
                        }, ShowException);
                    }
                },
                null);
        }

        /// <summary>
        /// All errors, from service callbacks and from local code, are routed to the navigator
        /// command's exception display.
        /// </summary>
        private void ShowException(Exception ex)
        {
            mNavigatorCommand.ShowException(ex);
        }

        private void ShowBusyIndicator()
        {
            DialogHelper.ShowBusyIndicator(true, true);
        }

        private void HideBusyIndicator()
        {
            DialogHelper.HideBusyIndicator(true);
        }

        /// <summary>
        /// The Big and Small buttons switch the list layout only while the list is visible.
        /// </summary>
        private void btnFreeDocumentListBigList_Click(object sender, RoutedEventArgs e)
        {
            if (FreeDocumentList.Visibility == Visibility.Visible)
            {
                FreeDocumentList.ListType = ListTypeEnum.Big;
            }
        }

        private void btnFreeDocumentListSmallList_Click(object sender, RoutedEventArgs e)
        {
            if (FreeDocumentList.Visibility == Visibility.Visible)
            {
                FreeDocumentList.ListType = ListTypeEnum.Small;
            }
        }


        private void AddressBookSearch_Search(object sender, RoutedEventArgs e)
        {
            SearchCore(true);
        }

        /// <summary>
        /// Does nothing when the search box is empty. Otherwise it searches by Filter across the
        /// store instead of by parent. With addBreadCrumb true, the path is reset to Principale
        /// followed by Ricerca; a rerun from the Ricerca crumb keeps the existing crumbs.
        /// </summary>
        private void SearchCore(bool addBreadCrumb)
        {
            if (!string.IsNullOrEmpty(AddressBookSearch.Text))
            {
                var fdEntity = new FreeDocumentParamsEntity
                {
                    Filter = AddressBookSearch.Text
                };

                NavigatorManager.ServiceClient.FreeDocument.GetSearchFreeDocument(fdEntity, documents =>
                {
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        mIsFirstShow = true;
                        FreeDocumentList.ItemsSource = documents;
                        if (addBreadCrumb)
                        {
                            breadcrump.Clear();
                            breadcrump.Add(new FreeDocumentBaseEntity()
                            {
                                DocumentName = "Principale",
                                Parent = "Root"
                            });
                            breadcrump.Add(new FreeDocumentBaseEntity()
                            {
                                DocumentName = "Ricerca",
                                Parent = "Ricerca"
                            });
                        }
                    }, CancellationToken);
                }, ShowException);
            }
        }

        /// <summary>
        /// Downloads the document first, then opens the mail dialog with no recipient and the local
        /// file attached.
        /// </summary>
        private void SendMail(FreeDocumentBaseEntity folderElement)
        {
            OpenFile(folderElement, (filePath) =>
            {
                string eMailAddress = string.Empty;
                SendMail(eMailAddress, filePath, folderElement, () => { });
            });
        }

        /// <summary>
        /// A whitespace-only address is normalised to empty. The delegates hand the local path on,
        /// build the dialog parameters and fill the mail entity. The title uses the local file
        /// name, which may carry OpenFile's time suffix, while the attachment is labelled with
        /// DocumentName.
        /// </summary>
        private void SendMail(string eMailAddress, string filePath, FreeDocumentBaseEntity folderElement, Action callback)
        {
            if (string.IsNullOrWhiteSpace(eMailAddress))
            {
                eMailAddress = string.Empty;
            }

            mNavigatorCommand.SendMail(
                "AnagraficaClienti",
                null,
                (act) =>
                {
                    act.Invoke(filePath);
                },
                () =>
                {
                    return new SendBaseMailDialogParameters()
                    {
                        To = eMailAddress,
                        Title = "Invio documento \"" + Path.GetFileName(filePath) + "\"",
                        AttachmentFilePath = filePath,
                        AttachmentFileName = folderElement.DocumentName,
                    };
                },
                (emailEntity) =>
                {
                    emailEntity.To = eMailAddress;
                    emailEntity.AddAttachment(folderElement.DocumentName, filePath);
                },
                callback);
        }

        /// <summary>
        /// The breadcrumb is cleared first because LoadDocuments appends the root crumb, then the
        /// new-folder item's visibility is evaluated again for the current user.
        /// </summary>
        public void Refresh()
        {
            breadcrump.Clear();
            LoadDocuments("Root");
            EnsureMenuItemNewFolderVisibility();
        }

        private void EnsureMenuItemNewFolderVisibility()
        {
            // The new-folder item is shown only when the current user name is "superuser" in any
            // letter case.
            MenuItemNewFolder.Visibility = UserContext.Current.User.ToLower() != "superuser" ? Visibility.Collapsed : Visibility.Visible;
        }
        /// <summary>
        /// Opens FreeDocumentNewFolderUC on the UI thread with the entity as DataContext and this
        /// control's manager and dialog helper. When the dialog completes, its Documents list is
        /// passed to the callback; the callers here ignore an empty list.
        /// </summary>
        public void ShowNewFolder(FreeDocumentUpdateEntity entity, Action<List<FreeDocumentBaseEntity>> callback)
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                FreeDocumentNewFolderUC ucNewFolder = new FreeDocumentNewFolderUC
                {
                    DataContext = entity,
                    NavigatorManager = NavigatorManager,
                    DialogHelper = DialogHelper
                };
                DialogHelper.ShowDialog(
                ucNewFolder,
                uc =>
                {
                    if (callback != null)
                        callback(ucNewFolder.Documents);
                },
                ex =>
                {
                    ShowException(ex);
                },
                false);
            }, CancellationToken);
        }
		#endregion
	}
}
