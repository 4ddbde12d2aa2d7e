/*
 * Full-text search panel for a DMS search window, shown as an accordion with a filter item and a
 * result item. Both items are built in OnApplyTemplate; DMSOwnerWindow must already be set by
 * then, because building reads it without a null check. The filter item shows the control template
 * found under "DMSFullTextSearchTemplate", and the result item holds a list view bound to
 * Entity.DocInfoList. When the user selects a row, the document is passed to the owner window to
 * be shown. The IDMSSearchPanel members switch between the items by index, return the selected
 * document and list filters, and clear the full-text fields of the search entity.
 */
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Logica di interazione per DMSSearchByFullText.xaml
    /// </summary>
    public partial class DMSSearchByFullText : UserControl, IDMSSearchPanel, IDisposable
    {
        private ListBox mTagFilters;

        /// <summary>
        /// Result list view created in GenerateTagResultContent; it stays null until then and is
        /// set back to null by Dispose, a case GetSelectedDocument checks for.
        /// </summary>
        private ESListView mDocList;

        #region Properties

        /// <summary>
        /// Set by the owning DMSSearch; DefineContent, the result list and ResetFilters all
        /// dereference it, so it has to be assigned before the template is applied.
        /// </summary>
        internal DMSSearch DMSOwnerWindow { get; set; }

        /// <summary>
        /// Returns CancellationToken.None while DMSOwnerWindow is null, so reading it never throws.
        /// </summary>
        System.Threading.CancellationToken CancellationToken => this.DMSOwnerWindow?.CancellationToken ?? System.Threading.CancellationToken.None;

        #endregion  

        public DMSSearchByFullText()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {

            base.OnInitialized(e);

            if (WpfUtility.IsDesignMode(this)) return;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Runs on every OnApplyTemplate call, so each call replaces the accordion ItemsSource
            // with newly built items and registers the new result item with the owner.
            DefineContent();

            // Makes WPF re-evaluate CanExecute for commands now that the accordion content exists.
            CommandManager.InvalidateRequerySuggested();
        }

        private void DefineContent()
        {
            List<ESAccordionItem> items = new List<ESAccordionItem>();

            // The filter item is marked selected both on the accordion item and on its
            // DynamicInfo, so the panel opens on the filters.
            ESAccordionItem accordionItemFilter = new ESAccordionItem()
            {
                Content = this.GenerateTagFilterContent(),
                IsSelected = true,
                DynamicInfo = new DynamicContentItem("Filters", string.Empty, DynamicContainerPlacement.SideLeft)
                {
                    IsLoaded = true,

                    Text = new TextItem("Filtri", -1).Text,
                    IsSelected = true
                }
            };

            ESAccordionItem accordionItemResult = new ESAccordionItem()
            {
                Content = this.GenerateTagResultContent(),
                IsSelected = false,
                DynamicInfo = new DynamicContentItem("Results", string.Empty, DynamicContainerPlacement.SideLeft)
                {
                    IsLoaded = true,

                    Text = new TextItem("Risultato", -1).Text
                }
            };

            items.Add(accordionItemFilter);
            items.Add(accordionItemResult);
            
            // Item order is part of the contract: index 0 is the filter item and index 1 the
            // result item, and ShowFilters, ShowDocumentList, ReadEntity and ReadFromTemplate
            // index mAccordion.Items by these positions.
            this.mAccordion.SetValue(ItemsControl.ItemsSourceProperty, items);

            // Only the result item is registered with the owner window; the filter item is not.
            this.DMSOwnerWindow.RegisterAccordionItem(accordionItemResult);
        }

        private object GenerateTagFilterContent()
        {
            DynamicContainerBase container = new DynamicContainerBase();

            Grid grid = new Grid()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            // A transparent brush, unlike no background, lets WPF hit-test the grid's empty area,
            // so mouse input over the whole filter area reaches the grid.
            grid.Background = System.Windows.Media.Brushes.Transparent;

            ContentControl contentControl = new ContentControl()
            {
                Template = WpfUtility.SafeFindResource<ControlTemplate>(this, "DMSFullTextSearchTemplate", false)                
            };
            
            grid.Children.Add(contentControl);

            container.Content = grid;

            return container;
        }


        private object GenerateTagResultContent()
        {
            DynamicContainerBase container = new DynamicContainerBase();

            Grid grid = new Grid();

            ESListView listView = new ESListView()
            {
                Name = "DMSDocInfoList",

                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,

                Description = "Documenti",
                
                AllowFilterBar =  true,
                EnableExcelExport = false,
                EnabledColumnConfiguration = false,

                IsColumnSizeFixed = false,
                Margin = new Thickness(8)
            };



            // Seven base columns, always present; the license checks below can append up to four
            // more.
            List<ColumnDefintionInfo> columns = new List<ColumnDefintionInfo>(
                                                    new ColumnDefintionInfo[] {
                                                        new ColumnDefintionInfo()
                                                        {
                                                            Type = ColumnType.TextDefinition,
                                                            Property = "Name",
                                                            CharNumber = 15,
                                                            Description = "Nome"
                                                        },
                                                        new ColumnDefintionInfo()
                                                        {
                                                            Type = ColumnType.TextDefinition,
                                                            Property = "FileExtension",
                                                            CharNumber = 6,
                                                            Description = "Tipo"
                                                        },
                                                        new ColumnDefintionInfo()
                                                        {
                                                            Type = ColumnType.TextDefinition,
                                                            Property = "ClassName",
                                                            CharNumber = 12,
                                                            Description = "Classe documentale"
                                                        },
                                                        new ColumnDefintionInfo()
                                                        {
                                                            Type = ColumnType.TextDefinition,
                                                            Property = "Description",
                                                            CharNumber = 14,
                                                            Description = "Descrizione"
                                                        },
                                                        new ColumnDefintionInfo()
                                                        {
                                                            Type = ColumnType.TextDefinition,
                                                            Property = "RicercaLibera",
                                                            CharNumber = 60,
                                                            Description = "RicercaLibera"
                                                        },
                                                        new ColumnDefintionInfo()
                                                        {
                                                            Type = ColumnType.DateDefinition,
                                                            Property = "CreationTime",
                                                            CharNumber = 10,
                                                            Description = "Data creazione"
                                                        },
                                                        new ColumnDefintionInfo()
                                                        {
                                                            Type = ColumnType.ComboDefinition,
                                                            Property = "FeAttachmentType",
                                                            CharNumber = 10,
                                                            Description = "Tipo Allegato FE",
                                                            EnumName= "FeAttachemtType"
                                                        }
                                                    });
            
            // When licensed feature 90 is enabled, the conservation-state combo column and the
            // portal file-name column are appended after the base seven.
            if (LicenseHelper.IsEnabled(90))
            {
                columns.Add(new ColumnDefintionInfo()
                {
                    Type = ColumnType.ComboDefinition,
                    Property = "StatoConservazione",
                    CharNumber = 10,
                    Description = "Stato Conservazione",
                    EnumName = "StatoConservazione"
                });

                columns.Add(new ColumnDefintionInfo()
                {
                    Type = ColumnType.TextDefinition,
                    Property = "NomeFilePortale",
                    CharNumber = 10,
                    Description = "Nome File Portale",
                });
            }

            // When licensed feature 91 is enabled, two SignBook columns are appended; with both 90
            // and 91 enabled the list has 7 + 2 + 2 = 11 columns.
            if (LicenseHelper.IsEnabled(91))
            {
                columns.Add(new ColumnDefintionInfo()
                {
                    Type = ColumnType.TextDefinition,
                    Property = "CodicePraticaFirmaSignBook",
                    CharNumber = 12,
                    Description = "Pratica Signbook"
                });

                columns.Add(new ColumnDefintionInfo()
                {
                    Type = ColumnType.ComboDefinition,
                    Property = "StatoFirmaSignBook",
                    CharNumber = 12,
                    Description = "Stato Pratica Signbook",
                    EnumName = "StatoPraticaSignBook"
                });
            }

            // With either optional group added, the RicercaLibera column's CharNumber drops from
            // 60 to 40; with neither, it keeps 60.
            if (LicenseHelper.IsEnabled(90)
                ||
                LicenseHelper.IsEnabled(91))
            {
                // The RicercaLibera column is always in the base list, so FirstOrDefault finds it
                // here and never returns null.
                columns.FirstOrDefault(x => x.Property == "RicercaLibera").CharNumber = 40;
            }

            ColumnDefinitions columnDefinitions = ColumnDefinitionBuilder.CreateDefinitions(columns, true);

            // The items come through a binding path resolved against the list view's DataContext
            // rather than a direct assignment, so they follow whatever Entity.DocInfoList the
            // current context exposes.
            listView.SetBinding(ListView.ItemsSourceProperty, new Binding("Entity.DocInfoList"));
            listView.Description = "Documenti";

            listView.ColumnDefinitions = columnDefinitions;

            listView.DetailItemName = "DMSMetadataPanel";
            listView.DetailToolbarVisibility = Visibility.Collapsed;
            ((IListBinding)listView).IsDataBindingInitialized = true;

            grid.Children.Add(listView);

            this.mDocList = listView;
            // This subscription is removed in Dispose before the list is disposed.
            mDocList.UserSelect += mDocList_UserSelect;


            listView.RowActions.Add(new MenuAction() { Title = "Reset Stato Conservazione", Name = "ResetConservationState"});

            ContextMenuInfo info = new ContextMenuInfo()
            {
                Action = "Conservazione",
                Description = "Conservazione",
                IsRowAction = true,
                MenuType = ContextMenuInfoType.SubItem
            };

            // Adds a "Conservazione" sub-item entry to the row context menu next to the row action
            // added above.
            mDocList.MergeRowActions(new List<ContextMenuInfo>() { info});

            // Direct cast: if UIManager is not a DMSSearchManager this throws InvalidCastException
            // and no result content is built.
            listView.ControlDescriptor = ((DMSSearchManager)this.DMSOwnerWindow.UIManager).listViewControl;

            container.Content = grid;

            return container;
        }

        /// <summary>
        /// Forwards the selection to the owner only when the selected item is a DMSDocInfo; a null
        /// selection or an item of another type is ignored.
        /// </summary>
        private void mDocList_UserSelect(object sender, EventArgs e)
        {
            DMSDocInfo docInfo = this.mDocList.SelectedItem as DMSDocInfo;

            if (docInfo != null)
                this.DMSOwnerWindow.ShowDMSDocument(docInfo);
        }

        /// <summary>
        /// Does not read the entity; it only brings the filter accordion item (index 0) to the
        /// front.
        /// </summary>
        private void ReadFromTemplate(DMSSearchEntity entity)
        {
            ((this.mAccordion.Items[0] as ESAccordionItem).DynamicInfo).IsSelected = true;
        }

        #region IDisposable Support

        /// <summary>
        /// Guards against repeated disposal: once set, further Dispose calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    DMSSearchEntity entity = this.DMSOwnerWindow.UIManager.Entity as DMSSearchEntity;

                    // After this mAccordion is null, so any IDMSSearchPanel method that indexes
                    // mAccordion.Items throws NullReferenceException if called after Dispose.
                    if (this.mAccordion != null)
                    {
                        ((IDisposable)this.mAccordion).Dispose();
                        this.mAccordion = null;
                    }

                    if (this.mTagFilters != null)
                        this.mTagFilters.ItemsSource = null;
                    this.mTagFilters = null;

                    if (this.mDocList != null)
                    {
                        // The handler is removed first, so the list no longer holds a reference to
                        // this control through the event.
                        this.mDocList.UserSelect -= this.mDocList_UserSelect;
                        // The ItemsSource binding is cleared before disposal so the list no longer
                        // tracks Entity.DocInfoList.
                        BindingOperations.ClearBinding(this.mDocList, ItemsControl.ItemsSourceProperty);

                        ((IDisposable)this.mDocList).Dispose();
                        this.mDocList = null;
                    }

                    // Removes any bindings still set on the control itself after its children have
                    // been released.
                    BindingOperations.ClearAllBindings(this);

                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                }

                // Set on both paths, so a call with disposing false also counts as disposed and
                // later calls skip the managed cleanup.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Explicit implementation: callers reach it only through an IDisposable reference, and it
        /// always runs the managed cleanup.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        DMSDocInfo IDMSSearchPanel.GetSelectedDocument()
        {
            // Returns null before the result list is built and after Dispose, instead of throwing.
            if (this.mDocList == null) return null;

            return this.mDocList.SelectedItem as DMSDocInfo;
        }

        void IDMSSearchPanel.ReadFromTemplate(DMSSearchEntity entity)
        {
            this.ReadFromTemplate(entity);
        }

        /// <summary>
        /// Ignores the entity's contents and only brings the filter item forward, like
        /// ReadFromTemplate.
        /// </summary>
        void IDMSSearchPanel.ReadEntity(DMSSearchEntity entity)
        {
            ((this.mAccordion.Items[0] as ESAccordionItem).DynamicInfo).IsSelected = true;
        }

        void IDMSSearchPanel.ShowFilters()
        {
            ((this.mAccordion.Items[0] as ESAccordionItem).DynamicInfo).IsSelected = true;
        }

        /// <summary>
        /// Index 1 is the result item added second in DefineContent.
        /// </summary>
        void IDMSSearchPanel.ShowDocumentList()
        {
            ((this.mAccordion.Items[1] as ESAccordionItem).DynamicInfo).IsSelected = true;
        }

        void IDMSSearchPanel.ResetFilters()
        {
            // The `as` cast gives null if Entity is not a DMSSearchEntity, in which case the first
            // assignment below throws NullReferenceException.
            var entity = this.DMSOwnerWindow.UIManager.Entity as DMSSearchEntity;

            entity.FullTextFileName = String.Empty;
            // The date is reset to DBHelper.NullDateValue rather than to null, while the three
            // text fields become empty strings.
            entity.FullTextCreationDate = DBHelper.NullDateValue;
            entity.FullTextExtensionFile = String.Empty;
            entity.FullTextRicercaFullText = String.Empty;
        }

        /// <summary>
        /// Reads mDocList without a null check, so calling it before the result list is built or
        /// after Dispose throws NullReferenceException.
        /// </summary>
        DataParameters IDMSSearchPanel.GetListViewFilters() => this.mDocList.Filters;
       
        #endregion
    }
}
