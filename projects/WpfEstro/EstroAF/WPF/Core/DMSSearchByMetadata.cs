/*
 * Implements a search panel in which the user checks metadata tags, and after a one-second pause
 * the panel loads the class tags for the checked metadata and shows them as filter controls. The
 * panel holds two accordion items: the filters come first and the document results second.
 * OnInitialized creates the timer and waits for Loaded, which builds both accordion items. The
 * owner calls ReadEntity to fill the tag check list and bind the filter text box. From then on, a
 * selection change writes IsChecked back to the entity and restarts the timer, and the timer's
 * Elapsed event runs ReadClassTags. Every step shares the entity held by DMSOwnerWindow.UIManager,
 * so the owner must be set before Loaded fires.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    using Core = Pellarex.EstroAF.Core;

    public partial class DMSSearchByMetadata : UserControl, IDMSSearchPanel, IDisposable
    {

        /// <summary>
        /// Owner search window. Most members dereference it and its UIManager without a null check,
        /// so it must be assigned before the control loads.
        /// </summary>
        internal DMSSearch DMSOwnerWindow { get; set; }

        /// <summary>
        /// Created in GenerateTagFilterContent, so it stays null until DefineContent runs on
        /// Loaded.
        /// </summary>
        System.Windows.Controls.ListBox mTagFilters = null;
        /// <summary>
        /// Result list created in GenerateTagResultContent, and its ItemsSource is bound to
        /// Entity.DocInfoList.
        /// </summary>
        ESListView mDocList;
        /// <summary>
        /// Message shown in place of mTagFilters while no metadata tag is checked.
        /// </summary>
        System.Windows.Controls.TextBlock mNoClassSelected;
        /// <summary>
        /// Debounce timer. System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
        /// ReadClassTags reaches the UI only through the dispatcher.
        /// </summary>
        System.Timers.Timer mTimer = null;
        /// <summary>
        /// Falls back to CancellationToken.None when no owner is set, so the dispatcher calls below
        /// still get a token.
        /// </summary>
        private CancellationToken CancellationToken => this.DMSOwnerWindow?.CancellationToken ?? CancellationToken.None;

        public DMSSearchByMetadata()
        {
            this.InitializeComponent();

        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // In the designer the timer and the Loaded handler are never set up, so no content is
            // built that would need an owner window.
            if (!WpfUtility.IsDesignMode(this))
            {
                ((IControlBinding)cbxTagList).IsDataBindingInitialized = true;
                // The interval is 1000 ms. AutoReset keeps its default, and mTimer_Elapsed stops
                // the timer itself so that it fires once per burst of changes.
                mTimer = new System.Timers.Timer(1000);
                mTimer.Elapsed += mTimer_Elapsed;
                this.Loaded += DMSSearchByMetadata_Loaded;
            }

        }

        private void DMSSearchByMetadata_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is removed before the content is built, so the accordion is built only
            // once even if the control is loaded again.
            this.Loaded -= DMSSearchByMetadata_Loaded;
            DefineContent();
        }

        private void mTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping first makes the timer one-shot. Only CbxTagList_SelectionChanged starts it
            // again.
            mTimer.Stop();
            this.ReadClassTags();
        }
        private void ReadClassTags()
        {

            // Each read subscribes again, because the handler removes itself once the new item
            // containers exist.
            DispatcherExt.SafeInvoke(this.Dispatcher, () =>
            {
                mTagFilters.ItemContainerGenerator.StatusChanged += tagFilters_ItemContainerGenerator_StatusChanged;
            }, CancellationToken);

            // This runs on the timer thread, so only the reads of the entity happen here and all
            // UI changes are marshalled.
            DMSSearchEntity entity = (DMSSearchEntity)DMSOwnerWindow.UIManager.Entity;
            // With no metadata checked, the class tags are cleared and the read ends
            // synchronously. Otherwise the owner reads them asynchronously and calls back with the
            // entity.
            if (entity.MetadataList.FirstOrDefault(a => a.IsChecked) == null)
            {
                DispatcherExt.SafeInvoke(this.Dispatcher, () => entity.ClassTags.Clear(), CancellationToken);
                EndReadClassTags(entity);
            }
            else
            {
                DMSOwnerWindow.ReadClassTagsAsync(entity, (DMSSearchEntity ent) =>
                {
                    // The callback's thread is not known here, so the completion is queued on the
                    // dispatcher instead of run inline.
                    this.Dispatcher.SafeBeginInvoke(() =>
                    {
                        this.EndReadClassTags(ent);
                    }, CancellationToken);
                });
            }
        }

        /// <summary>
        /// Rebinds the tag list to the freshly read ClassTags, updates which of the list or the
        /// message is visible, and brings the filters item (index 0) to the front.
        /// </summary>
        private void EndReadClassTags(DMSSearchEntity entity)
        {
            DispatcherExt.SafeInvoke(this.Dispatcher, () =>
            {
                mTagFilters.ItemsSource = entity.ClassTags;
                EnsureTagFilterVisibility(entity);
                (mAccordion.Items[0] as ESAccordionItem).DynamicInfo.IsSelected = true;
            }, CancellationToken);
            // This check runs on the calling thread after the invoke. Setting DocInfoList to null
            // empties the result list through its binding, so stale results never sit beside an
            // empty filter set.
            if (entity.ClassTags == null || entity.ClassTags.Count == 0)
            {
                entity.DocInfoList = null;
            }
            // Makes WPF re-evaluate command CanExecute states, because the tag set that they may
            // depend on has changed.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Exactly one of mTagFilters and mNoClassSelected is visible at a time, decided by whether
        /// any MetadataList entry is checked.
        /// </summary>
        private void EnsureTagFilterVisibility(DMSSearchEntity entity)
        {
            DispatcherExt.SafeInvoke(this.Dispatcher, () =>
            {
                if (entity.MetadataList.FirstOrDefault(a => a.IsChecked) == null)
                {
                    mTagFilters.Visibility = System.Windows.Visibility.Collapsed;
                    mNoClassSelected.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    mTagFilters.Visibility = System.Windows.Visibility.Visible;
                    mNoClassSelected.Visibility = System.Windows.Visibility.Collapsed;
                }
            }, CancellationToken);
        }

        private void tagFilters_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // The generator passes through other states first. Only at ContainersGenerated can the
            // containers be looked up, and unsubscribing then stops later regenerations from
            // moving the focus again.
            if (mTagFilters.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                mTagFilters.ItemContainerGenerator.StatusChanged -= tagFilters_ItemContainerGenerator_StatusChanged;

                if (mTagFilters.Items.Count > 0)
                {
                    // Focus goes to the first element in the first container that implements
                    // IControlBinding, which is the input control of the first tag.
                    FrameworkElement firstControl = (mTagFilters.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem).FindVisualChild<FrameworkElement>((a) => a is IControlBinding);
                    if (firstControl != null)
                    {
                        firstControl.Focus();
                    }

                    // For each tag of type ESCode, the container is found by item and its ESCode
                    // child gets ControlSource as its ViewName.
                    foreach (DMSClassTags tag in ((DMSSearchEntity)DMSOwnerWindow.UIManager.Entity).ClassTags.Where(a => a.UIControlType == DMSUIControlType.ESCode))
                    {
                        ESCode code = (mTagFilters.ItemContainerGenerator.ContainerFromItem(tag) as ListBoxItem).FindVisualChild<ESCode>((a) => a != null);
                        if (code != null)
                        {
                            code.ViewName = tag.ControlSource;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds exactly two accordion items in a fixed order: index 0 holds the filters and index
        /// 1 the results. EndReadClassTags, ReadFromTemplate, ShowFilters and ShowDocumentList
        /// index into mAccordion.Items by this order.
        /// </summary>
        private void DefineContent()
        {
            var lstItems = new List<ESAccordionItem>();
            ESAccordionItem tagItem = new ESAccordionItem()
            {
                Content = GenerateTagFilterContent(),
                IsSelected = true,
                DynamicInfo = new DynamicContentItem("Filters", string.Empty, DynamicContainerPlacement.SideLeft) { IsLoaded = true, Text = new TextItem("Filtri").Text }
            };
            ESAccordionItem resultItem = new ESAccordionItem()
            {
                Content = GenerateTagResultContent(),
                IsSelected = false,
                DynamicInfo = new DynamicContentItem("Results", string.Empty, DynamicContainerPlacement.SideLeft) { IsLoaded = true, Text = new TextItem("Risultato").Text }
            };
            lstItems.Add(tagItem);
            lstItems.Add(resultItem);
            this.mAccordion.SetValue(ItemsControl.ItemsSourceProperty, lstItems);
            // Only the result item is registered with the owner window.
            DMSOwnerWindow.RegisterAccordionItem(resultItem);
        }

        /// <summary>
        /// The list and the message share one grid cell and overlap. The list starts collapsed, so
        /// the message shows until EnsureTagFilterVisibility decides otherwise.
        /// </summary>
        private object GenerateTagFilterContent()
        {
            var container = new DynamicContainerBase();
            Grid grid = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
            ListBox tagList = new ListBox() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Margin = new Thickness(8) };
            // Styles are looked up from this control's resources. If a key is missing, the default
            // style is kept.
            tagList.Style = WpfUtility.SafeFindResource<Style>(this, "DMSWindowListStyle");
            tagList.ItemContainerStyle = WpfUtility.SafeFindResource<Style>(this, "DMSClassTagItemStyle");
            tagList.Visibility = Visibility.Collapsed;
            grid.Children.Add(tagList);
            TextBlock noClass = new TextBlock
            {
                FontSize = 14,
                Text = new TextItem("Selezionare uno o più dati di ricerca").Text,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            grid.Children.Add(noClass);
            // Storing these references is what lets the other members reach controls that exist
            // only in code.
            mTagFilters = tagList;
            mNoClassSelected = noClass;
            container.Content = grid;
            return container;
        }

        /// <summary>
        /// Builds the result list with a fixed set of base columns, adds extra columns depending on
        /// license checks, binds it to the entity's document list and wires selection to the owner.
        /// </summary>
        private object GenerateTagResultContent()
        {
            var container = new DynamicContainerBase();
            Grid grid = new Grid();
            ESListView lv = new ESListView
            {
                Margin = new Thickness(8),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                AllowFilterBar = true,
                EnableExcelExport = false,
                EnabledColumnConfiguration = false,
                IsColumnSizeFixed = false,
                Description = "Documenti",
            };

            #region ColumnDefinitions
            // There are seven base columns, and every one of them is always present.
            List<Core.ColumnDefintionInfo> columnDefinition = new List<Core.ColumnDefintionInfo>(new Core.ColumnDefintionInfo[]
            {
                new Core.ColumnDefintionInfo()
                {
                    Type = Core.ColumnType.TextDefinition,
                    Property = "Name",
                    CharNumber = 15,
                    Description = "Nome",
                },
                new Core.ColumnDefintionInfo()
                {
                    Type = Core.ColumnType.TextDefinition,
                    Property = "FileExtension",
                    CharNumber = 6,
                    Description = "Tipo",
                },
                new Core.ColumnDefintionInfo()
                {
                    Type = Core.ColumnType.TextDefinition,
                    Property = "ClassName",
                    CharNumber = 12,
                    Description = "Classe documentale",
                },
                new Core.ColumnDefintionInfo()
                {
                    Type = Core.ColumnType.TextDefinition,
                    Property = "Description",
                    CharNumber = 14,
                    Description = "Descrizione",
                },
                new Core.ColumnDefintionInfo()
                {
                    Type = Core.ColumnType.TextDefinition,
                    Property = "RicercaLibera",
                    CharNumber = 60,
                    Description = "RicercaLibera",
                },
                new Core.ColumnDefintionInfo()
                {
                    Type = Core.ColumnType.DateDefinition,
                    Property = "CreationTime",
                    CharNumber = 10,
                    Description = "Data creazione",
                },
                new Core.ColumnDefintionInfo()
                {
                    Type = Core.ColumnType.ComboDefinition,
                    Property = "FeAttachmentType",
                    CharNumber = 10,
                    Description = "Tipo Allegato FE",
                    EnumName = "FeAttachemtType"
                },
            });

            // When LicenseHelper.IsEnabled(90) is true, two columns are added after the base
            // columns.
            if (LicenseHelper.IsEnabled(90))
            {
                columnDefinition.Add(new Core.ColumnDefintionInfo()
                {
                    Type = Core.ColumnType.ComboDefinition,
                    Property = "StatoConservazione",
                    CharNumber = 10,
                    Description = "Stato Conservazione",
                    EnumName = "StatoConservazione"
                });

                columnDefinition.Add(new Core.ColumnDefintionInfo()
                {
                    Type = Core.ColumnType.TextDefinition,
                    Property = "NomeFilePortale",
                    CharNumber = 10,
                    Description = "Nome File Portale",
                });
            }

            // When LicenseHelper.IsEnabled(91) is true, two further columns are added after those.
            if (LicenseHelper.IsEnabled(91))
            {
                columnDefinition.Add(new Core.ColumnDefintionInfo()
                {
                    Type = Core.ColumnType.TextDefinition,
                    Property = "CodicePraticaFirmaSignBook",
                    CharNumber = 12,
                    Description = "Pratica Signbook"
                });

                columnDefinition.Add(new Core.ColumnDefintionInfo()
                {
                    Type = Core.ColumnType.ComboDefinition,
                    Property = "StatoFirmaSignBook",
                    CharNumber = 12,
                    Description = "Stato Pratica Signbook",
                    EnumName = "StatoPraticaSignBook"
                });
            }

            // If either license adds columns, RicercaLibera drops from 60 to 40. For example, with
            // both enabled there are 11 columns and the free-text column is the one that shrinks.
            // FirstOrDefault always finds it because it is one of the base columns.
            if (LicenseHelper.IsEnabled(90) || LicenseHelper.IsEnabled(91))
            {
                columnDefinition.FirstOrDefault(x => x.Property == "RicercaLibera").CharNumber = 40;
            }


            var colDefs = Builder.ColumnDefinitionBuilder.CreateDefinitions(columnDefinition, true);
            #endregion

            // The path is resolved against the inherited DataContext, so when EndReadClassTags
            // sets DocInfoList to null the list is emptied.
            lv.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Entity.DocInfoList"));
            
            lv.Description = "Documenti";
            lv.ColumnDefinitions = colDefs;
            lv.DetailItemName = "DMSMetadataPanel";
            lv.DetailToolbarVisibility = Visibility.Collapsed;

            ((IListBinding)lv).IsDataBindingInitialized = true;

            grid.Children.Add(lv);
            mDocList = lv;
            // The handler is removed again in Dispose before the list is disposed.
            mDocList.UserSelect += this.mDocList_UserSelect;

            #region ActionMenu
            lv.RowActions.Add(
            new MenuAction()
            {
                Title = "Reset Stato Conservazione",
                Name = "ResetConservationState",
            }
            );
            #endregion

            // The cast requires UIManager to be a DMSSearchManager, which ApplyMetadataFilter also
            // relies on.
            lv.ControlDescriptor = ((DMSSearchManager)DMSOwnerWindow.UIManager).listViewControl;

            container.Content = grid;

            return container;
        }

        private void mDocList_UserSelect(object sender, EventArgs e)
        {
            // Only a selected DMSDocInfo opens a document. Any other selection, or none, is
            // ignored.
            if (mDocList.SelectedItem is Pellarex.EstroAF.Core.DMSDocInfo dmsDoc)
            {
                DMSOwnerWindow.ShowDMSDocument(dmsDoc);
            }
        }

        /// <summary>
        /// Fills the check list only the first time. The handler is detached while ItemsSource is
        /// assigned, so the initial IsSelected states copied from IsChecked do not restart the
        /// timer.
        /// </summary>
        private void DefineMetadataList(Core.DMSSearchEntity entity)
        {
            if (cbxTagList.ItemsSource == null)
            {
                DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                {
                    cbxTagList.SelectionChanged -= CbxTagList_SelectionChanged;
                    cbxTagList.ItemsSource = DMSSearchByMetadata.GenerateCheckItemCollectionFromEntity(entity);
                    cbxTagList.SelectionChanged += CbxTagList_SelectionChanged;
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Entries with a null or empty Tag are skipped. Property and Text are both set to Tag, and
        /// Property is the key used to find the MetadataList entry again. With duplicate tags,
        /// FirstOrDefault always resolves to the first match.
        /// </summary>
        private static Core.EnumCollection<Core.CheckItem> GenerateCheckItemCollectionFromEntity(Core.DMSSearchEntity entity)
        {
            var col = new Core.EnumCollection<Core.CheckItem>();
            col.AllowMultipleSelection = true;
            entity.MetadataList.Where(a => !string.IsNullOrEmpty(a.Tag)).Select(a => new Core.CheckItem { Property = a.Tag, Text = a.Tag, IsSelected = a.IsChecked }).ToList().ForEach(b => col.Add(b));
            return col;
        }

        /// <summary>
        /// Mirrors the check list into MetadataList.IsChecked and restarts the one-second timer.
        /// For example, checking tag A and then tag B half a second later gives a single read, one
        /// second after B.
        /// </summary>
        private void CbxTagList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // After disposal mTimer is null and disposedValue is true, so late selection events
            // are ignored.
            if (this.mTimer != null && !disposedValue)
            {
                mTimer.Stop();

                Core.DMSSearchEntity entity = (Core.DMSSearchEntity)DMSOwnerWindow.UIManager.Entity;
                if (e.RemovedItems.Count > 0)
                {
                    // Removals are handled before additions, so an item that is both removed and
                    // added in the same event ends up checked.
                    e.RemovedItems.OfType<Core.CheckItem>().ToList().ForEach(a =>
                    {
                        Core.DMSGroupedMetadataEntity item = entity.MetadataList.FirstOrDefault(b => b.Tag == a.Property);
                        if (item != null)
                        {
                            item.IsChecked = false;
                        }
                    });
                }

                if (e.AddedItems.Count > 0)
                {
                    e.AddedItems.OfType<Core.CheckItem>().ToList().ForEach(a =>
                    {
                        Core.DMSGroupedMetadataEntity item = entity.MetadataList.FirstOrDefault(b => b.Tag == a.Property);
                        if (item != null)
                        {
                            item.IsChecked = true;
                        }
                    });
                }
                mTimer.Start();
            }
        }

        /// <summary>
        /// Runs without the dispatcher, so the caller must be on the UI thread. It also needs
        /// Loaded to have built mTagFilters and ReadEntity to have filled cbxTagList.ItemsSource.
        /// </summary>
        private void ReadFromTemplate(Core.DMSSearchEntity entity)
        {
            #region ReadClassTags
            mTagFilters.ItemsSource = entity.ClassTags;

            // The handler is detached while IsSelected is synced from the template, so the sync
            // does not write back to the entity or start a new read.
            cbxTagList.SelectionChanged -= CbxTagList_SelectionChanged;
            (cbxTagList.ItemsSource as Core.EnumCollection<Core.CheckItem>).ToList().ForEach(a =>
            {
                Core.DMSGroupedMetadataEntity item = entity.MetadataList.FirstOrDefault(b => b.Tag == a.Property);
                a.IsSelected = item != null && item.IsChecked;
            });
            cbxTagList.SelectionChanged += CbxTagList_SelectionChanged;

            EnsureTagFilterVisibility(entity);
            (mAccordion.Items[0] as ESAccordionItem).DynamicInfo.IsSelected = true;
            #endregion

            // The entity's PropertyChanged is detached around the call so that ApplyMetadataFilter
            // runs exactly once here.
            if (!string.IsNullOrEmpty(entity.MetadataFilter))
            {
                entity.PropertyChanged -= Entity_PropertyChanged;
                ApplyMetadataFilter();
                entity.PropertyChanged += Entity_PropertyChanged;
            }
        }

        /// <summary>
        /// Each keystroke updates MetadataFilter because the binding uses
        /// UpdateSourceTrigger.PropertyChanged. Detaching before attaching keeps one handler when
        /// ReadEntity is called more than once.
        /// </summary>
        private void DefineMetadataFilter()
        {
            if (DMSOwnerWindow != null && DMSOwnerWindow.UIManager != null && DMSOwnerWindow.UIManager.Entity != null)
            {
                var entity = DMSOwnerWindow.UIManager.Entity;
                entity.PropertyChanged -= this.Entity_PropertyChanged;
                BindingOperations.ClearBinding(tbxMetadataFilter, ESText.DataValueProperty);
                var binding = new Binding("Entity.MetadataFilter") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                tbxMetadataFilter.SetBinding(ESText.DataValueProperty, binding);
                entity.PropertyChanged += this.Entity_PropertyChanged;
            }
        }

        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to MetadataFilter matter here. The change may be raised on any thread,
            // so the work is marshalled to the dispatcher.
            if (e.PropertyName == nameof(DMSSearchEntity.MetadataFilter))
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    this.ApplyMetadataFilter();
                }, CancellationToken);
            }
        }

        /// <summary>
        /// HiddenValues is cleared first and then rebuilt from scratch. The match is a
        /// case-insensitive substring test on Text. For example, the filter "cli" keeps "Cliente"
        /// and hides "Fornitore". An empty or null filter hides nothing, because every string
        /// contains "".
        /// </summary>
        private void ApplyMetadataFilter()
        {
            if (DMSOwnerWindow != null && DMSOwnerWindow.UIManager != null)
            {
                var uiManager = (DMSSearchManager)DMSOwnerWindow.UIManager;
                uiManager.MetadataList.HiddenValues.Clear();
                Core.EnumCollection<Core.CheckItem> list = this.cbxTagList.ItemsSource as EnumCollection<CheckItem>;
                if (list != null)
                {
                    string filter = (uiManager.Entity.MetadataFilter ?? string.Empty).ToLower();
                    foreach (var item in list.Where(a => !a.Text.ToLower().Contains(filter)))
                    {
                        uiManager.MetadataList.HiddenValues.Add(item.Property);
                    }
                }
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Also read by CbxTagList_SelectionChanged, so selection events that arrive after disposal
        /// are dropped.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Handlers are detached before the timer and the controls are disposed, so no event
        /// reaches a half-disposed panel. Later calls do nothing once disposedValue is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.Loaded -= DMSSearchByMetadata_Loaded;
                    // The owner and its UIManager must still be set when the panel is disposed.
                    var entity = DMSOwnerWindow.UIManager.Entity;
                    if (entity != null)
                    {
                        entity.PropertyChanged -= this.Entity_PropertyChanged;
                    }

                    cbxTagList.SelectionChanged -= CbxTagList_SelectionChanged;

                    // The timer is stopped before its handler is removed, and then nulled, which
                    // CbxTagList_SelectionChanged also checks.
                    if (mTimer != null)
                    {
                        mTimer.Stop();
                        mTimer.Elapsed -= mTimer_Elapsed;
                        mTimer.Dispose();
                        mTimer = null;
                    }

                    ((IDisposable)cbxTagList)?.Dispose();
                    this.cbxTagList = null;
                    ((IDisposable)tbxMetadataFilter)?.Dispose();
                    this.tbxMetadataFilter = null;
                    mAccordion?.Dispose();
                    this.mAccordion = null;

                    if (mTagFilters != null) { mTagFilters.ItemsSource = null; }
                    this.mTagFilters = null;

                    if (mDocList != null)
                    {
                        mDocList.UserSelect -= this.mDocList_UserSelect;
                        BindingOperations.ClearBinding(this.mDocList, ItemsControl.ItemsSourceProperty);
                        mDocList?.Dispose();

                    }
                    this.mDocList = null;

                    // Last of all, any remaining bindings and visual-tree handlers on the control
                    // itself are cleared.
                    BindingOperations.ClearAllBindings(this);
                    this.VisualTreeRemoveAllEventHandlers();
                }

                disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            // Reached only through the interface, because the class implements it explicitly.
            Dispose(true);
        }

        #endregion

        Core.DMSDocInfo IDMSSearchPanel.GetSelectedDocument()
        {
            // Returns null when nothing is selected, when the selection is not a DMSDocInfo, or
            // after disposal.
            return this.mDocList?.SelectedItem as Pellarex.EstroAF.Core.DMSDocInfo;
        }

        void IDMSSearchPanel.ReadFromTemplate(Core.DMSSearchEntity entity)
        {
            this.ReadFromTemplate(entity);
        }

        void IDMSSearchPanel.ReadEntity(Core.DMSSearchEntity entity)
        {
            // Fills the check list first, so that the filter binding set up next has items to
            // hide.
            this.DefineMetadataList(entity);
            this.DefineMetadataFilter();
        }

        void IDMSSearchPanel.ShowFilters()
        {
            (mAccordion.Items[0] as Pellarex.EstroAF.WPF.ESAccordionItem).DynamicInfo.IsSelected = true;
        }

        void IDMSSearchPanel.ShowDocumentList()
        {
            (mAccordion.Items[1] as Pellarex.EstroAF.WPF.ESAccordionItem).DynamicInfo.IsSelected = true;
        }

        void IDMSSearchPanel.ResetFilters()
        {
            // The text filter is applied again before every check item is cleared, and then the
            // list or the message is shown according to the entity's IsChecked state.
            ApplyMetadataFilter();
            foreach (Core.CheckItem item in this.cbxTagList.ItemsSource as Core.EnumCollection<Core.CheckItem>)
            {
                item.IsSelected = false;
            }
            this.EnsureTagFilterVisibility(DMSOwnerWindow.UIManager.Entity as DMSSearchEntity);
        }

        Pellarex.EstroAF.DataParameters IDMSSearchPanel.GetListViewFilters()
        {
            // Needs mDocList, so it is valid only after Loaded and before Dispose.
            return this.mDocList.Filters;
        }
    }
}
