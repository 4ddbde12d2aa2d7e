/*
 * Lays a column designer over the list so columns can be customised and saved per user.
 * PrepareWindowForGridDesigner first resolves a data source and lets the behaviour prepare the
 * window. OpenDesigner then adds a GridAdorner whose close callback removes and disposes it.
 * ActiveDesignerMode keeps the GridDesignerParameters in mDesignerInfo and turns design mode on;
 * the handlers read that object, IsDesignModeActive and the lazily built popups. Saving,
 * cancelling or deleting ends in mDesignerInfo.CloseCallback. A "superuser" account can also load
 * another user's customization or save for chosen users.
 */
namespace Pellarex.EstroAF.WPF.Core
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Pellarex.EstroAF.ControlBehaviours.Core;
    using Pellarex.EstroAF.Core;

    public partial class ListViewBase : ListView, IWeakEventListener, IListBinding, IDisposable, IControlDesign
    {
        #region Public and Internal Methods

        #region Grid Advanced Settings
        /// <summary>
        /// Null parameters are replaced by a default instance, and their values are copied into a
        /// new GridDesignerParameters for the adorner. When the list sits inside an ESAccordion,
        /// the adorner layer is looked up from the accordion rather than from the list.
        /// AdornerLayer.GetAdornerLayer returns the first layer above the given element, so the
        /// designer is then drawn over the accordion's area.
        /// </summary>
        private void OpenDesigner(GrigDesignerOpenParameters? openGridDesignerParameters, Action? closeCallback)
        {
            AdornerLayer? layer = null;

            if (openGridDesignerParameters == null)
            {
                openGridDesignerParameters = new GrigDesignerOpenParameters();
            }

            ESAccordion? accordionParent = WpfUtility.GetVisualParent<Pellarex.EstroAF.WPF.ESAccordion>(this);

            if (accordionParent == null)
            {
                layer = AdornerLayer.GetAdornerLayer(this);
            }
            else
            {
                layer = AdornerLayer.GetAdornerLayer(accordionParent);
            }


            // The variable is declared before the initializer so the CloseCallback lambda can
            // capture it. The lambda only runs later, once the variable holds the finished
            // adorner.
            GridAdorner? designerLayer = null;
            designerLayer = new GridAdorner(this, new GridDesignerParameters()
            {
                CustomizationOwner = openGridDesignerParameters.CustomizationOwner,
                CanDelete = openGridDesignerParameters.CanDelete,
                CanChangeOpenDetailInModalWindow = openGridDesignerParameters.CanChangeOpenDetailInModalWin,
                RemoveColumnDelegate = openGridDesignerParameters.RemoveColumnDelegate,
                EnableAdvancedSql = openGridDesignerParameters.EnableAdvancedSql,
                IsFromSDK = openGridDesignerParameters.IsFromSDK,
                UseSimpleMode = openGridDesignerParameters.UseSimpleMode,
                ShowNotIncluded = openGridDesignerParameters.ShowNotIncluded,
                CloseCallback = () =>
                {
                    // The order is the caller's callback, then removal of the adorner from the
                    // layer, then Dispose. The caller's code therefore runs while the adorner is
                    // still shown.
                    closeCallback!();
                    layer.Remove(designerLayer);
                    designerLayer!.Dispose();
                },
                DisableSaveForOtherUser = openGridDesignerParameters.DisableSaveForOTherUser
            });

            // Adding the adorner to the layer is what makes the designer visible. Afterwards only
            // the layer and the close lambda hold it.
            layer.Add(designerLayer);
        }

        /// <summary>
        /// The flag must be set before SetVisibilityOnGridDesignerButtons, because every visibility
        /// choice there reads IsDesignModeActive. EnsureUIModeOnColumns runs last, so the columns
        /// switch to UIMode.Design only after the toolbar is ready.
        /// </summary>
        internal void ActiveDesignerMode(GridDesignerParameters designerInfo)
        {
            mDesignerInfo = designerInfo;
            IsDesignModeActive = true;

            // Column configuration, the filter bar and Excel export are switched off for as long
            // as the designer is active.
            EnabledColumnConfiguration = false;
            EnabledFilterBar = false;
            EnableExcelExport = false;
            AllowFilterBar = false;

            SetVisibilityOnGridDesignerButtons();

            // The delete entry is enabled only when the caller's parameters allow deletion.
            if (mCtxDesignerDelete != null)
            {
                mCtxDesignerDelete.IsEnabled = designerInfo.CanDelete;
            }

            if (mCtxDesignerOpenDetailInModalWindow != null)
            {
                SetBtnDesignerOpenDetailInModalWindowVisibility(designerInfo);
            }

            EnsureUIModeOnColumns();
        }

        /// <summary>
        /// The popup is built only in design mode, before disposal, with the other-user button
        /// present and mDesignerInfo set. Otherwise mPopupDesignerSaveForUser stays null.
        /// </summary>
        private void DefineDesignerCustomizationSaveForUserPopupUI()
        {
            if (IsDesignModeActive && !mDisposed && mCtxDesignerOtherUserOk != null && mDesignerInfo != null)
            {
                // StaysOpen = false closes the popup when the user clicks outside it. It opens to
                // the left of the options button.
                mPopupDesignerSaveForUser = new Popup()
                {
                    Placement = PlacementMode.Left,
                    PlacementTarget = mBtnDesignerOptions,
                    IsOpen = false,
                    Width = 250,
                    Height = 400,
                    StaysOpen = false
                };

                // Row 0 takes the remaining height for the user list, and the auto-sized row 1
                // holds the OK button.
                var contentGrid = new Grid();
                contentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                contentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                var txtBlock = new TextBlock()
                {
                    Foreground = ControlTheme.ThemedResources.FontColor,
                    TextAlignment = TextAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Text = new TextItem("Salva per ").Text,
                    Margin = new Thickness(30, 4, 4, 2),
                    Padding = new Thickness(2, 2, 2, 2)
                };

                // The list shows mDesignerInfo.UserList with checkboxes. The two property names
                // set below map the checkbox and the caption to each GridDesignerUser's IsChecked
                // and UserName.
                var listBox = new ESListBox()
                {
                    Margin = new Thickness(4, 4, 4, 0),
                    AllowAddNew = false,
                    AllowDelete = false,
                    ItemsSource = mDesignerInfo.UserList,
                    ShowCheckbox = true
                };

                // Set property
                listBox.IsCheckedPropertyName = "IsChecked";
                listBox.DisplayMemberPath = "UserName";

                var btnOk = new ESButton
                {
                    Content = "Ok",
                    Width = 80,
                    Margin = new Thickness(4, 4, 4, 4),
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                btnOk.Click += PopupDesignerSaveForUserBtnOk_Click;
                Grid.SetRow(btnOk, 1);

                // The rectangle spans both rows and is added first, so Grid draws it behind the
                // other children as background and border.
                var separator = new System.Windows.Shapes.Rectangle
                {
                    Fill = ControlTheme.ThemedResources.ApplicationBackground,
                    Stroke = ControlTheme.ThemedResources.ControlBorderAlternative,
                    StrokeThickness = 1
                };

                Grid.SetRowSpan(separator, 2);

                contentGrid.Children.Add(separator);
                contentGrid.Children.Add(listBox);
                contentGrid.Children.Add(btnOk);
                // The text block has no row set, so it shares row 0 with the list box. Because it
                // is added last, it is drawn over the top of the list, offset by its left margin
                // of 30.
                contentGrid.Children.Add(txtBlock);

                // The OK button is kept in a field so it can be reached after the popup is built.
                mPopupDesignerSaveForUserBtnOk = btnOk;
                mPopupDesignerSaveForUser.Child = contentGrid;

                // Adding the popup to mPartPanel places it in the visual tree next to the list.
                mPartPanel!.Children.Add(mPopupDesignerSaveForUser);
            }
        }

        /// <summary>
        /// The popup closes first, then the names of the checked users are saved. For example,
        /// UserList [UserA checked, UserB unchecked, UserC checked] gives ["UserA","UserC"]. With
        /// nothing checked, an empty list is passed. mCtxDesignerOtherUserOk is the control that
        /// SaveDesignerCustomization disables.
        /// </summary>
        private void PopupDesignerSaveForUserBtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (!mDisposed && mDesignerInfo != null && mDesignerInfo.UserList != null && mPopupDesignerSaveForUser != null)
            {
                mPopupDesignerSaveForUser.IsOpen = false;
                // User selected
                SaveDesignerCustomization(
                    mDesignerInfo.UserList.Where(a => a.IsChecked).Select(a => a.UserName).ToList(),
                    mCtxDesignerOtherUserOk);
            }
        }

        /// <summary>
        /// The owner toggle is shown but disabled from the start. For superuser it shows the
        /// account name. Without advanced SQL it gets the Checked/Unchecked handlers and is enabled
        /// later by LoadUserCustomization. With advanced SQL it stays disabled and, unless
        /// IsFromSDK, delete, save-for-other-user and the toggle are hidden. Other users see a
        /// label only when CustomizationOwner is superuser.
        /// </summary>
        private void InitDesignerCustomizationOwner()
        {
            if (IsDesignModeActive && !mDisposed && mDesignerCustomizationOwner != null && mDesignerInfo != null && UserContext.Current != null)
            {
                mDesignerCustomizationOwner.Visibility = Visibility.Visible;
                mDesignerCustomizationOwner.IsEnabled = false;

                // If user is SuperUser can select the user to configure the grid
                if (UserContext.Current.User.ToLower() == "superuser")
                {
                    mDesignerCustomizationOwner.Content = UserContext.Current.User;

                    if (!mDesignerInfo.EnableAdvancedSql)
                    {
                        mDesignerCustomizationOwner.Checked += DesignerCustomizationOwner_Checked;
                        mDesignerCustomizationOwner.Unchecked += DesignerCustomizationOwner_Unchecked;
                    }
                    else
                    {
                        mDesignerCustomizationOwner.IsEnabled = false;
                        if (!mDesignerInfo.IsFromSDK)
                        {
                            mCtxDesignerDelete.Visibility = Visibility.Collapsed;
                            mCtxDesignerOtherUserOk.Visibility = Visibility.Collapsed;
                            mDesignerCustomizationOwner.Visibility = Visibility.Collapsed;
                        }
                    }

                    LoadUserCustomization();
                }
                else if (!string.IsNullOrEmpty(mDesignerInfo.CustomizationOwner) && mDesignerInfo.CustomizationOwner.ToLower() == "superuser")
                {
                    mDesignerCustomizationOwner.Content = new TextItem("Pers. definita da SuperUser").Text;
                }
                if (mDesignerInfo.EnableAdvancedSql)
                {
                    // Removing the handler before adding it leaves exactly one subscription, even
                    // if this method runs more than once. IsChecked shows the opposite of
                    // UseSimpleMode.
                    mBtnDesignerSqlAvandanced.Click -= BtnDesignerSqlAvandanced_Clicked;
                    mBtnDesignerSqlAvandanced.Visibility = Visibility.Visible;
                    mBtnDesignerSqlAvandanced.IsChecked = !mDesignerInfo.UseSimpleMode;
                    mBtnDesignerSqlAvandanced.Click += BtnDesignerSqlAvandanced_Clicked;
                    mBtnDesignerSqlAvandanced.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// The popup closes on its own when the user clicks outside it. Unchecking the toggle here
        /// raises DesignerCustomizationOwner_Unchecked, which enables the toggle again.
        /// </summary>
        private void PopupDesignerCustomizationUsers_Closed(object sender, EventArgs e)
        {
            mDesignerCustomizationOwner.IsChecked = false;
        }

        /// <summary>
        /// Unchecking re-enables the toggle and closes the user popup, which undoes what
        /// DesignerCustomizationOwner_Checked did.
        /// </summary>
        private void DesignerCustomizationOwner_Unchecked(object sender, RoutedEventArgs e)
        {
            mDesignerCustomizationOwner.IsEnabled = true;
            mPopupDesignerUserWithCustomization.IsOpen = false;
        }
        /// <summary>
        /// The popup is built on the first check only. The column buttons are hidden while it is
        /// open, and the toggle stays disabled until it is unchecked, normally by the popup's
        /// Closed handler.
        /// </summary>
        private void DesignerCustomizationOwner_Checked(object sender, RoutedEventArgs e)
        {
            if (mPopupDesignerUserWithCustomization == null)
            {
                DefinePopupDesignerUserWithCustomizationUI();
            }

            HideDesignerButtons();
            mPopupDesignerUserWithCustomization.IsOpen = true;
            mDesignerCustomizationOwner!.IsEnabled = false;
        }

        /// <summary>
        /// The popup is anchored to the right of the owner toggle and lists the users whose stored
        /// definition is not null. Row 1 shows either that list or a "no user" text. The popup is
        /// built once, so its list reflects UserGridDefinitions as they were at the first check.
        /// </summary>
        private void DefinePopupDesignerUserWithCustomizationUI()
        {
            mPopupDesignerUserWithCustomization = new Popup()
            {
                Placement = PlacementMode.Right,
                PlacementTarget = mDesignerCustomizationOwner,
                IsOpen = false,
                Width = 300,
                Height = 400,
                StaysOpen = false
            };

            var contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

            var separator = new System.Windows.Shapes.Rectangle
            {
                Fill = ControlTheme.ThemedResources.ApplicationBackground,
                Stroke = ControlTheme.ThemedResources.ControlBorderAlternative,
                StrokeThickness = 1
            };

            Grid.SetRowSpan(separator, 2);

            var txtBlock = new TextBlock()
            {
                Foreground = ControlTheme.ThemedResources.FontColor,
                TextAlignment = TextAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Text = new TextItem("Carica la personalizzazione di").Text,
                Margin = new Thickness(4, 4, 4, 2),
                Padding = new Thickness(2, 2, 2, 2)
            };

            var listView = new ESListBox()
            {
                Margin = new Thickness(4),
                AllowAddNew = false,
                AllowDelete = false,
                ItemsSource = null
            };

            listView.UserSelect += PopupDesignerUserList_UserSelect;
            listView.Visibility = Visibility.Collapsed;
            // Only keys with a non-null value are listed. For example, {UserA: definition, UserB:
            // null} lists only UserA. Reading Items.Count evaluates the query.
            listView.ItemsSource = mDesignerInfo.UserGridDefinitions
                .Where(a => a.Value != null)
                .Select(a => a.Key);

            listView.Visibility = listView.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

            Grid.SetRow(listView, 1);

            // This text block uses the inverse of the list's visibility, so exactly one of the two
            // is shown in row 1.
            var noUserTxtBlock = new TextBlock()
            {
                Text = new TextItem("Nessun utente ha personalizzato questo elenco").Text,
                Background = ControlTheme.ThemedResources.ControlBackground,
                Foreground = ControlTheme.ThemedResources.FontColor,
                Padding = new Thickness(40, 32, 40, 8),
                TextWrapping = TextWrapping.Wrap,
                Opacity = 0.8,
                TextAlignment = TextAlignment.Center,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(2, 2, 2, 2),
                Visibility = listView.Items.Count == 0 ? Visibility.Visible : Visibility.Collapsed
            };

            Grid.SetRow(noUserTxtBlock, 1);

            contentGrid.Children.Add(separator);
            contentGrid.Children.Add(noUserTxtBlock);
            contentGrid.Children.Add(listView);
            contentGrid.Children.Add(txtBlock);

            // Closed unchecks the owner toggle, which keeps the toggle and the popup in step.
            mPopupDesignerUserWithCustomization.Closed += PopupDesignerCustomizationUsers_Closed;

            mPopupDesignerUserWithCustomization.Child = contentGrid;
            mPartPanel.Children.Add(mPopupDesignerUserWithCustomization);
        }

        /// <summary>
        /// The selected item is a user name taken from the UserGridDefinitions keys, so the
        /// dictionary lookup below finds it. The popup closes, the toggle shows that name, delete
        /// and OK are enabled, and the behaviour applies that user's stored definition to this
        /// list.
        /// </summary>
        private void PopupDesignerUserList_UserSelect(object? sender, EventArgs e)
        {
            var userName = (sender as ESListBox).SelectedItem as string;
            mPopupDesignerUserWithCustomization.IsOpen = false;

            mDesignerCustomizationOwner.Content = userName;
            mCtxDesignerDelete.IsEnabled = true;
            mBtnDesignerOk.IsEnabled = true;

            if (mDesignerInfo != null)
            {
                SetDesignerOkButtonVisibility();
                var userGridDefinition = mDesignerInfo.UserGridDefinitions[userName];
                GetBehaviour().ApplyUserGridDefinition(this, userGridDefinition);
            }
        }

        /// <summary>
        /// Only the Checked handler is detached here, and the toggle's content is cleared. Save and
        /// cancel call this after leaving design mode.
        /// </summary>
        private void DisposeDesignerCustomizationOwner()
        {
            if (mDesignerCustomizationOwner != null)
            {
                if (mDesignerCustomizationOwner != null)
                {
                    mDesignerCustomizationOwner.Checked -= DesignerCustomizationOwner_Checked;
                }
                mDesignerCustomizationOwner.Content = null;
            }
        }

        /// <summary>
        /// The request is queued at Background priority. Both the success and the error callbacks
        /// are sent back through the control's dispatcher with CancellationToken before they touch
        /// any UI. On success the toggle is enabled unless advanced SQL is on, and
        /// save-for-other-user follows DisableSaveForOtherUser. On error the toggle is disabled and
        /// the exception is shown.
        /// </summary>
        private void LoadUserCustomization()
        {
            DispatcherExt.SafeBeginInvoke(this.Dispatcher, (Action)(() =>
            {
                GetBehaviour().GetUserGridSettings(iThis.PropertyPath, (dict) =>
                {
                    DispatcherExt.SafeBeginInvoke(this.Dispatcher, (Action)(() =>
                    {
                        if (mDesignerInfo != null)
                        {
                            mDesignerInfo.UserGridDefinitions = dict;
                            // One unchecked GridDesignerUser is made per key. For example, keys
                            // UserA and UserB give two entries. Unlike the load popup, this list
                            // also keeps users whose stored definition is null.
                            mDesignerInfo.UserList = dict.Select(a => new GridDesignerUser() { IsChecked = false, UserName = a.Key }).ToList();
                        }

                        if (mDesignerCustomizationOwner != null && !mDesignerInfo.EnableAdvancedSql)
                        {
                            mDesignerCustomizationOwner.IsEnabled = true;
                        }

                        if (mCtxDesignerOtherUserOk != null)
                        {
                            mCtxDesignerOtherUserOk.IsEnabled = !mDesignerInfo.DisableSaveForOtherUser;
                        }
                    }), CancellationToken);
                }, (ex) =>
                {
                    DispatcherExt.SafeBeginInvoke(this.Dispatcher, (Action)(() =>
                    {
                        if (mDesignerCustomizationOwner != null)
                        {
                            mDesignerCustomizationOwner.IsEnabled = false;
                        }
                        SafeShowUserMessage(ex);
                    }), CancellationToken);
                });
            }), DispatcherPriority.Background, CancellationToken);
        }

        /// <summary>
        /// Sets tooltips and shows each designer control only while IsDesignModeActive is true.
        /// Handlers are removed before being added, so repeated calls leave a single subscription
        /// for each event.
        /// </summary>
        private void SetVisibilityOnGridDesignerButtons()
        {
            if (mCtxDesignerOpenDetailInModalWindow != null)
            {
                mCtxDesignerOpenDetailInModalWindow.ToolTip = new TextItem("Se impostato apre i dettagli in una finestra modale").Text;
                mCtxDesignerOpenDetailInModalWindow.IsChecked = iThis.OpenDetailInModalWindow;
                mCtxDesignerOpenDetailInModalWindow.Visibility = IsDesignModeActive ? Visibility.Visible : Visibility.Collapsed;
            }

            if (mBtnDesignerOk != null)
            {
                mBtnDesignerOk.ToolTip = new TextItem("Conferma le modifiche").Text;
                mBtnDesignerOk.Checked -= BtnDesignerOk_Checked;
                mBtnDesignerOk.Checked += BtnDesignerOk_Checked;
                mBtnDesignerOk.Visibility = IsDesignModeActive ? Visibility.Visible : Visibility.Collapsed;
            }

            if (mBtnDesignerCancel != null)
            {
                mBtnDesignerCancel.ToolTip = new TextItem("Scarta le modifiche e chiudi il designer").Text;
                mBtnDesignerCancel.Checked -= BtnDesignerCancel_Checked;
                mBtnDesignerCancel.Checked += BtnDesignerCancel_Checked;
                mBtnDesignerCancel.Visibility = IsDesignModeActive ? Visibility.Visible : Visibility.Collapsed;
            }

            if (mCtxDesignerDelete != null)
            {
                mCtxDesignerDelete.ToolTip = new TextItem("Elimina la personalizzazione").Text;
                mCtxDesignerDelete.Click -= CtxDesignerDelete_Clicked;
                mCtxDesignerDelete.Click += CtxDesignerDelete_Clicked;
                mCtxDesignerDelete.Visibility = IsDesignModeActive ? Visibility.Visible : Visibility.Collapsed;
            }

            if (mBtnDesignerOptions != null)
            {
                mBtnDesignerOptions.Visibility = IsDesignModeActive ? Visibility.Visible : Visibility.Collapsed;
            }

            if (mRectDesignerSeparator != null)
            {
                mRectDesignerSeparator.Visibility = IsDesignModeActive ? Visibility.Visible : Visibility.Collapsed;
            }

            // The other-user button is updated only when a current user name is available.
            if (mCtxDesignerOtherUserOk != null && UserContext.Current != null && !string.IsNullOrEmpty(UserContext.Current.User))
            {
                SetDesignerOkButtonVisibility();
            }
        }

        /// <summary>
        /// On the early return the button keeps its current visibility. Otherwise it is visible
        /// only in design mode for a superuser.
        /// </summary>
        private void SetDesignerOkButtonVisibility()
        {
            if (mCtxDesignerOtherUserOk == null || mBtnDesignerOk == null || UserContext.Current == null || string.IsNullOrEmpty(UserContext.Current.User) || mDisposed)
            {
                return;
            }
            mCtxDesignerOtherUserOk.Visibility = IsDesignModeActive && UserContext.Current.User.ToLower() == "superuser" ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// When the superuser want to "force" a grid customization on an other user
        /// </summary>
        private void CtxDesignerOtherUserOk_Click(object sender, RoutedEventArgs e)
        {
            // The check is repeated here because the button's visibility alone does not stop the
            // handler from running for other accounts.
            if (mDisposed || UserContext.Current == null || UserContext.Current.User.ToLower() != "superuser")
            {
                return;
            }

            // The first click builds the popup. Later clicks rebind every ESListBox in it to the
            // current UserList, because LoadUserCustomization may have replaced that list object.
            if (mPopupDesignerSaveForUser == null)
            {
                DefineDesignerCustomizationSaveForUserPopupUI();
            }
            else if (mDesignerInfo != null && mPopupDesignerSaveForUser.Child is Grid popupGrid)
            {
                foreach (var popupListBox in popupGrid.Children.OfType<ESListBox>())
                {
                    popupListBox.ItemsSource = mDesignerInfo.UserList;
                }
            }

            // Clearing every IsChecked flag means earlier choices are not carried into a new save.
            if (mDesignerInfo != null && mDesignerInfo.UserList != null)
            {
                // Resetting checkboxes
                mDesignerInfo.UserList.ForEach(a => a.IsChecked = false);
            }

            mPopupDesignerSaveForUser.IsOpen = true;
        }

        /// <summary>
        /// Cancel leaves design mode without saving. It disables its own button, detaches the owner
        /// toggle and then runs mDesignerInfo.CloseCallback.
        /// </summary>
        private void BtnDesignerCancel_Checked(object sender, RoutedEventArgs e)
        {
            if (mDisposed)
            {
                return;
            }
            mBtnDesignerCancel.IsEnabled = false;
            this.IsDesignModeActive = false;
            DisposeDesignerCustomizationOwner();
            mDesignerInfo.CloseCallback();
        }

        /// <summary>
        /// A normal confirm saves only for the current account. mBtnDesignerOk is passed as the
        /// control to disable while saving.
        /// </summary>
        private void BtnDesignerOk_Checked(object sender, RoutedEventArgs e)
        {
            if (mDisposed || UserContext.Current == null)
            {
                return;
            }

            SaveDesignerCustomization(new List<string>() { UserContext.Current.User }, mBtnDesignerOk);
        }

        /// <summary>
        /// The delete button is disabled while the request runs. A superuser whose toggle shows
        /// another name deletes that user's customization. For example, current user "SuperUser"
        /// with toggle "UserA" deletes UserA's; with toggle "SuperUser" it deletes their own. The
        /// callback re-enables the button and closes the designer only when something was deleted.
        /// </summary>
        private void CtxDesignerDelete_Clicked(object sender, RoutedEventArgs e)
        {
            if (mDisposed)
            {
                return;
            }
            mCtxDesignerDelete.IsChecked = false;
            mCtxDesignerDelete.IsEnabled = false;

            var behaviour = GetBehaviour();
            var userName = UserContext.Current.User;
            var customizationOwner = Convert.ToString(mDesignerCustomizationOwner.Content);

            if (userName.ToLower() == "superuser" && !string.IsNullOrEmpty(customizationOwner) && customizationOwner.ToLower() != userName.ToLower())
            {
                userName = customizationOwner;
            }
            behaviour.RemoveUserGridCustomDefinition(mDesignerInfo.Adorner.AdornedElement as IListBinding, userName, (deleted) =>
            {
                DispatcherExt.SafeInvoke(this.Dispatcher, (Action)(() =>
                {
                    this.mCtxDesignerDelete.IsEnabled = true;
                    if (deleted)
                    {
                        mDesignerInfo?.CloseCallback();
                    }
                }), CancellationToken);
            });
        }

        /// <summary>
        /// The button is disabled first, and any open description edit is committed. Design mode
        /// then ends and the column list is rebuilt. The behaviour saves the result with the
        /// modal-detail flag and the target users. Success and failure both end in CloseCallback;
        /// on failure the message is shown first.
        /// </summary>
        private void SaveDesignerCustomization(List<string>? userNameList, UIElement btn)
        {
            btn.IsEnabled = false;

            mDesignerInfo.Adorner.SetDescriptionIfEditorVisible();

            this.IsDesignModeActive = false;
            DisposeDesignerCustomizationOwner();

            EstroAF.Core.ColumnDefinitions columnList = new EstroAF.Core.ColumnDefinitions();
            // The direct cast requires View to be a GridView.
            GridView? gr = (GridView)View;

            // This query is lazy, and it is evaluated again for each definition inside the Where
            // below.
            IEnumerable<GridColumn> enumOfGridColumn = gr.Columns.OfType<GridColumn>();

            // The columns shown in the grid come first, in their current order, and keep their
            // definitions.
            foreach (GridColumn gridColumn in enumOfGridColumn)
            {
                columnList.Add(gridColumn.Definition);
            }

            columnList.FirstFocusableProperty = this.CurrentColumnDefinitions.FirstFocusableProperty;
            // Definitions with no matching grid column are appended with Include set to false on
            // the existing objects. For example, definitions A,B,C,D with the grid showing C,A
            // give C,A,B(excluded),D(excluded).
            foreach (var col in ColumnDefinitions.Where(a => !enumOfGridColumn.Any(b => b.Definition.Property == a.Property)))
            {
                col.Include = false;
                columnList.Add(col);
            }
            // The rebuilt list is stored in mOverrideColumnDefinitions before the save call
            // starts.
            this.mOverrideColumnDefinitions = columnList;

            var behaviour = GetBehaviour();
            behaviour.SaveUserGridCustomDefinition(this, this.mDesignerInfo.Adorner.AdornedElement as IListBinding, mCtxDesignerOpenDetailInModalWindow.IsChecked, userNameList, () =>
            {
                mDesignerInfo?.CloseCallback();
            }, (exc) =>
            {
                SafeShowUserMessage(exc);
                mDesignerInfo?.CloseCallback();
            });
        }

        /// <summary>
        /// The mode comes from IsDesignModeActive. Every column of the GridView must implement
        /// IBindingColumn, because the foreach casts each one.
        /// </summary>
        internal void EnsureUIModeOnColumns()
        {
            if (this.View is GridView gridView)
            {
                foreach (IBindingColumn column in gridView.Columns)
                {
                    column.UIMode = this.IsDesignModeActive ? UIMode.Design : UIMode.Normal;
                }
            }
        }

        /// <summary>
        /// The data source is resolved in one of three ways: from the card entity when AutoProperty
        /// is set, from a DataView ItemsSource, or from PropertyPath on the DataContext. A null
        /// source shows an info message, runs the callback at once and stops. Otherwise the
        /// behaviour prepares the window and then hands over the parameters for OpenDesigner.
        /// </summary>
        private void PrepareWindowForGridDesigner(Action? callback = null)
        {
            object? itemSource = null;
            if (!string.IsNullOrEmpty(iThis.AutoProperty))
            {
                // If the DataContext yields no AbstractCardEntity at "Entity", itemSource stays
                // null and the info message is shown.
                if (this.DataContext.EvaluatePropertyPath("Entity", -1, false) is AbstractCardEntity entity)
                {
                    if (iThis.AutoProperty.StartsWith("Entity.AutoSlaves1N["))
                    {
                        // For example, "Entity.AutoSlaves1N[Rows]" becomes "Rows". Every "]" in
                        // the string is removed.
                        string newAutoProperty1 = iThis.AutoProperty.Replace("Entity.AutoSlaves1N[", "").Replace("]", "");
                        itemSource = entity.AutoSlaves1N[newAutoProperty1];
                    }
                    else
                    {
                        // Propriety startig with "Entity.X"
                        string newAutoProperty2 = iThis.AutoProperty.Replace("{Binding Entity.", "").Replace("}", "");
                        // For example, "{Binding Entity.Rows}" becomes "Rows". A value in neither
                        // form only loses any "}" and is used as the key otherwise unchanged.
                        itemSource = entity.AutoSlaves1N[newAutoProperty2];
                    }
                }
            }
            else if (this.ItemsSource is DataView)
            {
                itemSource = this.ItemsSource;
            }
            else
            {
                itemSource = this.DataContext.EvaluatePropertyPath(iThis.PropertyPath, -1, false);
            }

            var behaviour = GetBehaviour();

            // Only a null source stops here; a source that is not null passes this check.
            if (itemSource == null)
            {
                behaviour.ShowMessage(new TextItem("Personalizzazione colonne"), messages: new MessageList()
                {
                    new MessageItem("Per personalizzare le colonne l'elenco deve avere almeno una riga", -1, MessageType.Info)
                });
                if (callback != null)
                {
                    callback();
                }
                return;
            }


            behaviour.PrepareWindowForGridDesigner(this, (openGridDesignerParameters) =>
            {
                try
                {
                    // The close callback notifies the behaviour, returns focus to the list and
                    // then runs the caller's callback.
                    this.OpenDesigner(openGridDesignerParameters, () =>
                    {
                        behaviour.NotifyWindowGridDesignerClosed();
                        this.Focus();
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                }
                catch (Exception exc)
                {
                    // Exceptions from the notification are swallowed, so the original error is
                    // still shown. The caller's callback is not run on this path.
                    try
                    {
                        behaviour.NotifyWindowGridDesignerClosed();
                    }
                    catch (Exception)
                    {
                    }

                    SafeShowUserMessage(exc);
                }
            });
        }

        /// <summary>
        /// Nothing happens without mDesignerInfo, an adorner, or active design mode. The given
        /// column is used, or else the selected one.
        /// </summary>
        internal void ShowDesignerButtons(BaseListColumnControl? baseListColumn = null)
        {
            if (mDesignerInfo == null)
            {
                return;
            }

            GridAdorner? designerLayer = mDesignerInfo.Adorner;
            if (designerLayer != null && this.IsDesignModeActive)
            {
                var selectedColumnControl = baseListColumn ?? GetSelectedColumnControl();
                designerLayer.ShowColumnButtons(selectedColumnControl);
            }
        }

        /// <summary>
        /// Besides needing designer info, an adorner and design mode, this also does nothing once
        /// the control is disposed.
        /// </summary>
        internal void HideDesignerButtons()
        {
            if (mDesignerInfo == null || mDisposed)
            {
                return;
            }

            GridAdorner? designerLayer = mDesignerInfo.Adorner;
            if (designerLayer != null && this.IsDesignModeActive)
            {
                designerLayer.HideColumnButtons();
            }
        }

        /// <summary>
        /// The description editor follows the same guards as HideDesignerButtons before the adorner
        /// opens it for the column.
        /// </summary>
        internal void ShowDescriptionEditor(BaseListColumnControl baseListColumn)
        {
            if (mDesignerInfo == null || mDisposed)
            {
                return;
            }

            GridAdorner? designerLayer = mDesignerInfo.Adorner;
            if (designerLayer != null && this.IsDesignModeActive)
            {
                designerLayer.ShowDescriptionEditor(baseListColumn);
            }
        }

        /// <summary>
        /// This works only in design mode, with a behaviour and a GridView. In advanced SQL mode
        /// (UseSimpleMode false) an info message is shown instead. The column whose property
        /// matches columnControl is looked up; if none matches, nothing opens. Any exception is
        /// shown to the user.
        /// </summary>
        internal void OpenColumnSelector(int delta, BaseListColumnControl columnControl)
        {
            if (IsDesignModeActive)
            {
                var behaviour = GetBehaviour();
                if (behaviour != null && this.View is GridView gr && gr != null)
                {
                    if (!mDesignerInfo.UseSimpleMode)
                    {
                        behaviour.ShowMessage(new TextItem("Modalità Sql Avanzata attiva"), messages: new MessageList()
                        {
                            new MessageItem("Utilizzare 'Sql Avanzata' per ridefinire le colonne", -1, MessageType.Info)
                        });
                        return;
                    }
                    try
                    {
                        var currentColumn = gr.Columns.OfType<GridColumn>().FirstOrDefault(a => a.Definition.Property == columnControl.Definition.Property);

                        if (currentColumn != null)
                        {
                            HideDesignerButtons();
                            var currentColumnDefinitions = new EstroAF.Core.ColumnDefinitions()
                            {
                                FirstFocusableProperty = this.CurrentColumnDefinitions.FirstFocusableProperty
                            };
                            foreach (GridColumn gridColumn in (this.View as GridView).Columns.OfType<GridColumn>())
                            {
                                currentColumnDefinitions.Add(gridColumn.Definition);
                            }

                            // A null or empty selection leaves mOverrideColumnDefinitions
                            // unchanged.
                            behaviour.OpenColumnSelector(this, delegate (EstroAF.Core.DataListViewCustomizationResult result)
                            {
                                if (result != null && result.SelectedColumns != null && result.SelectedColumns.Count > 0)
                                {
                                    EstroAF.Core.ColumnDefinitions columnList = new EstroAF.Core.ColumnDefinitions();
                                    bool currentColumnAdded = false;
                                    // With delta 0, the selected entry with the current column's
                                    // property is replaced by the current column's own definition,
                                    // with Include set to true. With delta > 0, that entry is kept
                                    // and the current definition is added right after it.
                                    foreach (EstroAF.Core.AbstractDefinition col in result.SelectedColumns)
                                    {
                                        if (delta == 0 && col.Property == currentColumn.Definition.Property)
                                        {
                                            currentColumn.Definition.Include = true;
                                            columnList.Add(currentColumn.Definition);
                                            currentColumnAdded = true;
                                        }
                                        else
                                        {
                                            columnList.Add(col);
                                        }
                                        if (delta > 0 && col.Property == currentColumn.Definition.Property)
                                        {
                                            currentColumn.Definition.Include = true;
                                            columnList.Add(currentColumn.Definition);
                                            currentColumnAdded = true;
                                        }
                                    }
                                    // With delta < 0, the current definition is added after all
                                    // selected entries. For example, selection [X,Y] with current
                                    // column P gives [X,Y,P].
                                    if (delta < 0)
                                    {
                                        // At the first position
                                        currentColumn.Definition.Include = true;
                                        columnList.Add(currentColumn.Definition);
                                        currentColumnAdded = true;
                                    }

                                    columnList.FirstFocusableProperty = this.CurrentColumnDefinitions.FirstFocusableProperty;
                                    // The new list replaces mOverrideColumnDefinitions, keeping
                                    // the FirstFocusableProperty of CurrentColumnDefinitions.
                                    this.mOverrideColumnDefinitions = columnList;
                                }
                            }
                            );
                        }
                    }
                    catch (Exception exc)
                    {
                        SafeShowUserMessage(exc);
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
