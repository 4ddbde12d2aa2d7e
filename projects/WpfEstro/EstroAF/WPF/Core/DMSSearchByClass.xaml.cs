/*
 * Provides a search panel for picking document categories and classes and showing the tag filters
 * and matching documents in a two-item accordion. The owning DMSSearch window supplies the entity,
 * the cancellation token, the tag reader and the manager descriptors. It must be set before Loaded
 * fires, because building the content reads it. ReadEntity fills the two multi-select combos once,
 * and a class selection change restarts a one-second timer. When the timer elapses, ReadClassTags
 * loads the tags of the checked class, and EndReadClassTags then shows them. The accordion's first
 * item holds the filters and its second holds the document list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Builder;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF.Core
{
	/// <summary>
	/// Logica di interazione per DMSSearchByClass.xaml
	/// </summary>
	public partial class DMSSearchByClass : UserControl, IDMSSearchPanel, IDisposable
	{
		#region Private Variables
		/// <summary>
		/// Set by Dispose(bool) so that a second Dispose call does nothing.
		/// </summary>
		private bool disposedValue = false;
		/// <summary>
		/// The following three controls are created in code by the Generate... methods, not in
		/// XAML, and stay null until DefineContent has run on Loaded.
		/// </summary>
		private ListBox mTagFilters;
		private ESListView mDocList;
		private TextBlock mNoClassSelected;
		/// <summary>
		/// Debounces class selection: each change stops and restarts it, so tags are read only one
		/// second after the last change. It raises Elapsed on a thread-pool thread, which is why
		/// the code it reaches marshals UI work through the Dispatcher.
		/// </summary>
		private System.Timers.Timer mTimer;
		#endregion

		internal DMSSearch DMSOwnerWindow { get; set; }
		/// <summary>
		/// Falls back to CancellationToken.None while no owner window is attached.
		/// </summary>
		private CancellationToken CancellationToken => DMSOwnerWindow?.CancellationToken ?? CancellationToken.None;

		public DMSSearchByClass ()
		{
			InitializeComponent();

		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			// The timer and the Loaded hook are set up only at run time, so the designer never
			// builds content or starts reads.
			if (!WpfUtility.IsDesignMode(this))
			{
				((IControlBinding)cbxListCategorie).IsDataBindingInitialized = true;
				((IControlBinding)cbxListClassi).IsDataBindingInitialized = true;

				mTimer = new System.Timers.Timer(1000);
				mTimer.Elapsed += mTimer_Elapsed;
				Loaded += DMSSearchByClass_Loaded;
			}
		}

		private void DMSSearchByClass_Loaded (object sender, RoutedEventArgs e)
		{
			// Unsubscribes at once so the accordion content is built only on the first Loaded,
			// even if the control is unloaded and loaded again.
			Loaded -= DMSSearchByClass_Loaded;
			DefineContent();

		}

		private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Stopping here makes the timer one-shot per selection burst; without it ReadClassTags
			// would repeat every second.
			mTimer.Stop();
			ReadClassTags();
		}

		private void ReadClassTags ()
		{
			// Hooks container generation before ItemsSource is replaced in EndReadClassTags, so
			// the first tag control can be focused once its containers exist. The handler removes
			// itself when it runs.
			Dispatcher.SafeInvoke(() =>
			{
				mTagFilters.ItemContainerGenerator.StatusChanged += tagFilters_ItemContainerGenerator_StatusChanged;
			}, CancellationToken);

			DMSSearchEntity entity = (DMSSearchEntity)(object)DMSOwnerWindow.UIManager.Entity;
			// Only the first checked class is used for the tag lookup, even though the class combo
			// allows multiple selection.
			var checkedClass = entity.Classes.Where(a => a.Checked).FirstOrDefault();
			if (checkedClass == null)
			{
				// With no checked class the tag list is emptied on the UI thread and the end step
				// runs straight away on the timer thread.
				Dispatcher.SafeInvoke(() => entity.ClassTags.Clear(), CancellationToken);
				EndReadClassTags(entity);
			}
			else
			{
				// The owner reads the tags asynchronously and calls back with the entity. The end
				// step is then queued on the UI thread without waiting.
				DMSOwnerWindow.ReadClassTagsAsync(entity, (ent) =>
				{
					Dispatcher.SafeBeginInvoke(() => {
								EndReadClassTags(ent);
					}, DMSOwnerWindow.CancellationToken);
				});
			}

		}

		/// <summary>
		/// si aggancia alla creazione degli item del filtro per focalizzare il primo
		/// </summary>
		private void tagFilters_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
		{
			// Containers exist only in the ContainersGenerated state; earlier states would give
			// null from ContainerFromIndex.
			if (mTagFilters.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
			{
				mTagFilters.ItemContainerGenerator.StatusChanged -= tagFilters_ItemContainerGenerator_StatusChanged;

				if (mTagFilters.Items.Count > 0)
				{
					// Searches the first item's visual tree for the first element that implements
					// IControlBinding, which is the editable control of the first tag.
					var item = WpfUtility.FindVisualChild<FrameworkElement>(mTagFilters.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem,
						(a) => a is IControlBinding);
					if (item != null)
						item.Focus();

					//se un item è una select lo riempio di testo per retro-compatibilità
					foreach (var tag in ((DMSSearchEntity)(object)DMSOwnerWindow.UIManager.Entity).ClassTags
						.Where((a)=>a.UIControlType == DMSUIControlType.ESCode))
					{
						// Each ESCode tag control gets its ViewName from the tag's ControlSource
						// after its container has been generated.
						var esCode = WpfUtility.FindVisualChild<ESCode>(this.mTagFilters.ItemContainerGenerator.ContainerFromItem((object)tag) as ListBoxItem,
							(a)=>a != null);
						if (esCode != null)
						{
							esCode.ViewName = tag.ControlSource;
						}

					}

				}

			}
		}

		/// <summary>
		/// Can run on the timer's thread or on the UI thread, so the UI updates inside are
		/// marshalled. It also switches the accordion back to the filters item.
		/// </summary>
		private void EndReadClassTags (DMSSearchEntity entity)
		{
			Dispatcher.SafeInvoke(() =>
			{
				mTagFilters.ItemsSource = entity.ClassTags;
				EnsureTagFilterVisibility(entity);
				(mAccordion.Items[0] as ESAccordionItem).DynamicInfo.IsSelected = true;
			}, CancellationToken);

			// An empty or missing tag set also clears the document results, so the list never
			// shows documents for a class that has no filters.
			if (entity.ClassTags == null ||
				entity.ClassTags.Count == 0)
				entity.DocInfoList = null;

			// Asks WPF to re-evaluate the commands' CanExecute state, since the set of tags has
			// just changed.
			CommandManager.InvalidateRequerySuggested();

		}

		/// <summary>
		/// aggiunge i 2 accordion delle liste: filtri e documenti
		/// </summary>
		private void DefineContent ()
		{
			// The order matters: index 0 is the filters item and index 1 the results item, and
			// ShowFilters, ShowDocumentList and EndReadClassTags select them by index.
			List<ESAccordionItem> items = new List<ESAccordionItem>();
			ESAccordionItem filterItem = new ESAccordionItem()
			{
				Content = GenerateTagFilterContent(),
				IsSelected = true,
				DynamicInfo = new DynamicContentItem("Filters", string.Empty, DynamicContainerPlacement.None)
				{
					IsLoaded = true,
					Text = new TextItem("Filtri", -1).Text
				}

			}
			;

			ESAccordionItem resultsItem = new ESAccordionItem()
			{
				Content = GenerateTagResultContent(),
				IsSelected = false,
				DynamicInfo = new DynamicContentItem("Results", string.Empty, DynamicContainerPlacement.None)
				{
					IsLoaded = true,
					Text = new TextItem("Risultato", -1).Text
				}

			};

			items.Add(filterItem);
			items.Add(resultsItem);

			// ItemsSource is set through SetValue on the dependency property.
			mAccordion.SetValue(System.Windows.Controls.ItemsControl.ItemsSourceProperty, items);

			// Only the results item is registered with the owner window.
			DMSOwnerWindow.RegisterAccordionItem(resultsItem);


		}

		/// <summary>
		/// crea il contenuto del filtro
		/// </summary>
		private object GenerateTagFilterContent()
		{
			// Builds the filter area and stores its list and placeholder into mTagFilters and
			// mNoClassSelected, which later calls use.
			DynamicContainerBase mainContainer = new DynamicContainerBase() ;
			Grid grid = new Grid() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };

			// Starts collapsed, so the placeholder text is visible until EnsureTagFilterVisibility
			// finds tags.
			ListBox tagControls = new ListBox() 
			{ HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch , Margin = new Thickness(8) };
			tagControls.Style = (this.SafeFindResource<Style>("DMSWindowListStyle", false));
			tagControls.ItemContainerStyle = (this.SafeFindResource<Style>("DMSClassTagItemStyle", false));
			tagControls.Visibility = Visibility.Collapsed;
			
			grid.Children.Add(tagControls);

			TextBlock noSelectedClassText = new TextBlock();
			noSelectedClassText.FontSize = 14;
			noSelectedClassText.Text = new TextItem("Selezionare una o più classi documentali", -1).Text;
			noSelectedClassText.VerticalAlignment = VerticalAlignment.Center;
			noSelectedClassText.HorizontalAlignment = HorizontalAlignment.Center;

			// The list and the text share the same grid cell and overlap, and only one of them is
			// visible at a time.
			grid.Children.Add(noSelectedClassText);
			
			
			mTagFilters = tagControls;
			mNoClassSelected = noSelectedClassText;

			mainContainer.Content = grid;
			return mainContainer;

		}

		/// <summary>
		/// crea il contenuto dei risultati
		/// </summary>
		private object GenerateTagResultContent ()
		{
			// Builds the document list, stores it in mDocList and hooks its user selection to open
			// the document.
			DynamicContainerBase mainContainer = new DynamicContainerBase();
			Grid grid = new Grid ();
			ESListView lstView = new ESListView()
			{
				AllowFilterBar = true,
				EnableExcelExport = false,
				EnabledColumnConfiguration = false,
				IsColumnSizeFixed = false,
				Margin = new Thickness(8)
			} ;
			
			lstView.HorizontalAlignment = HorizontalAlignment.Stretch;
			lstView.VerticalAlignment = VerticalAlignment.Stretch;
			lstView.Description = "Documenti";

			// CharNumber sets each column's width in characters. The base columns total 127.
			List<ColumnDefintionInfo> columns = new List<ColumnDefintionInfo>(new[] {
				new ColumnDefintionInfo() {Type = ColumnType.TextDefinition, Property = "Name", CharNumber = 15, Description = "Nome"},
				new ColumnDefintionInfo() {Type = ColumnType.TextDefinition, Property = "FileExtension", CharNumber = 6, Description = "Tipo"},
				new ColumnDefintionInfo() {Type = ColumnType.TextDefinition, Property = "ClassName", CharNumber = 12, Description = "Classe documentale"},
				new ColumnDefintionInfo() {Type = ColumnType.TextDefinition, Property = "Description", CharNumber = 14, Description = "Descrizione"},
				new ColumnDefintionInfo() {Type = ColumnType.TextDefinition, Property = "RicercaLibera", CharNumber = 60, Description = "RicercaLibera"},
                new ColumnDefintionInfo() {Type = ColumnType.DateDefinition, Property = "CreationTime", CharNumber = 10, Description = "Data creazione"},
                new ColumnDefintionInfo() {Type = ColumnType.ComboDefinition, Property = "FeAttachmentType", CharNumber = 10, Description = "Tipo Allegato FE", EnumName = "FeAttachemtType"},
			});

			// Extra columns are added only when the numbered license features are enabled.
			if (LicenseHelper.IsEnabled(90))
			{
				columns.Add(new ColumnDefintionInfo() { Type = ColumnType.ComboDefinition, Property = "StatoConservazione", CharNumber = 10, Description = "Stato Conservazione", EnumName = "StatoConservazione" });
                columns.Add(new ColumnDefintionInfo() { Type = ColumnType.TextDefinition, Property = "NomeFilePortale", CharNumber = 10, Description = "Nome File Portale" });
			}
			if (LicenseHelper.IsEnabled(91))
			{
				columns.Add(new ColumnDefintionInfo() { Type = ColumnType.TextDefinition, Property = "CodicePraticaFirmaSignBook", CharNumber = 12, Description = "Pratica Signbook" });
				columns.Add(new ColumnDefintionInfo() { Type = ColumnType.ComboDefinition, Property = "StatoFirmaSignBook", CharNumber = 12, Description = "Stato Pratica Signbook", EnumName = "StatoPraticaSignBook" });
			}

            //se sono attive le licenze di firma sostitutiva o firma signbook i caratteri sono da ridurre per la ricerca libera
            if (LicenseHelper.IsEnabled(90) || LicenseHelper.IsEnabled(91))
            {
                // The RicercaLibera column is always in the list, so the lookup finds it. Its
                // width drops from 60 to 40 characters when either license adds columns.
                columns.FirstOrDefault(x => x.Property == "RicercaLibera").CharNumber = 40;
            }

			var viewDefinition = ColumnDefinitionBuilder.CreateDefinitions(columns, true);

			// The binding has no Source, so it resolves Entity.DocInfoList against the inherited
			// DataContext.
			lstView.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, new Binding()
			{
				Path = new PropertyPath("Entity.DocInfoList")
			});

			lstView.Description = "Documenti";
			lstView.ColumnDefinitions = viewDefinition;
			lstView.DetailItemName = "DMSMetadataPanel";
			lstView.DetailToolbarVisibility = Visibility.Collapsed;

			((IListBinding)lstView).IsDataBindingInitialized = true;

			grid.Children.Add(lstView);

			mDocList = lstView;
			mDocList.UserSelect += mDocList_UserSelect;
			lstView.RowActions.Add(new MenuAction() { Title = "Reset Stato Conservazione", Name = "ResetConservationState" });
			// Casts the owner's UIManager to DMSSearchManager to reuse its list view descriptor.
			lstView.ControlDescriptor = ((DMSSearchManager)(object)DMSOwnerWindow.UIManager).listViewControl;
			 
			mainContainer.Content = grid;
			return mainContainer; 
			


		}



		private void mDocList_UserSelect(object sender, EventArgs e)
		{
			// Opens the document only when the selected row is a DMSDocInfo.
			var doc = this.mDocList.SelectedItem as DMSDocInfo;
			if (doc != null)
				DMSOwnerWindow.ShowDMSDocument(doc);
		}

		/// <summary>
		/// Switches between the tag list and the "select a class" text depending on whether the
		/// entity has any class tags.
		/// </summary>
		private void EnsureTagFilterVisibility (DMSSearchEntity entity)
		{
			Dispatcher.SafeInvoke(() =>
			{
				if (entity.ClassTags.Count == 0)
				{
					mTagFilters.Visibility = Visibility.Collapsed;
					mNoClassSelected.Visibility = Visibility.Visible;
				}
				else
				{
					mTagFilters.Visibility = Visibility.Visible;
					mNoClassSelected.Visibility = Visibility.Collapsed;
				}
			}, CancellationToken);
		}

		/// <summary>
		/// Runs only while the class combo has no ItemsSource, so the combo is filled once and
		/// later ReadEntity calls leave it as it is.
		/// </summary>
		private void DefineClasses(DMSSearchEntity entity)
		{

			if (this.cbxListClassi.ItemsSource == null)
			{
				this.Dispatcher.SafeInvoke(() =>
				{
					cbxListClassi.SelectionChanged -= this.cbxListClassi_SelectionChanged;
				}, CancellationToken);
				EnumCollection<CheckItem> values = new EnumCollection<CheckItem>();
				values.AllowMultipleSelection = true;
				// Each CheckItem carries the class Name in Property. The selection handlers and
				// ReadFromTemplate match classes back by that name.
				entity.Classes.Select(a => new CheckItem() { Property = a.Name, Text = a.Description, IsSelected = a.Checked }).ToList().ForEach((b) => values.Add(b));

				this.Dispatcher.SafeInvoke(() =>
				{
					// Hidden classes are set before ItemsSource is assigned, and the handler is
					// off during the assignment. Restoring the pre-checked items then neither
					// writes back to the entity nor starts the timer.
					this.FilterClassByCategory(entity);
					cbxListClassi.SelectionChanged -= this.cbxListClassi_SelectionChanged;
					this.cbxListClassi.ItemsSource = values;
					cbxListClassi.SelectionChanged += this.cbxListClassi_SelectionChanged;

				}, CancellationToken);
				// Runs after the combo is filled, so the placeholder or tag list matches the
				// entity's current tags.
				EnsureTagFilterVisibility(entity);
			}
		}

		private void DefineCategories(DMSSearchEntity entity)
		{
			if (this.cbxListCategorie.ItemsSource == null)
			{
				this.Dispatcher.SafeInvoke(() =>
				{
					cbxListCategorie.SelectionChanged -= this.cbxListCategorie_SelectionChanged;
				}, CancellationToken);
				EnumCollection<CheckItem> values = new EnumCollection<CheckItem>();
				values.AllowMultipleSelection = true;
				// Category items carry IDCategory as a string, which the category handler and
				// ReadFromTemplate compare by ToString().
				entity.Catagories.Select(a => new CheckItem() { Property = a.IDCategory.ToString(), Text = a.Name, IsSelected = a.Checked }).ToList().ForEach((b) => values.Add(b));

				this.Dispatcher.SafeInvoke(() =>
				{
					this.cbxListCategorie.ItemsSource = values;
					cbxListCategorie.SelectionChanged += this.cbxListCategorie_SelectionChanged;

				}, CancellationToken);

			}
		}

		/// <summary>
		/// Hides every class whose category is unchecked. Example: with category 1 checked and 2
		/// unchecked, only classes of category 2 go into HiddenValues.
		/// </summary>
		private void FilterClassByCategory(DMSSearchEntity entity)
		{
			if (this.cbxListCategorie.HiddenValues == null)
				this.cbxListClassi.ControlDescriptor = ((DMSSearchManager)(object)DMSOwnerWindow.UIManager).Classes;

			// Clearing first lets classes reappear when their category is checked again, because
			// the set is rebuilt from scratch.
			this.cbxListClassi.HiddenValues.Clear();

			var uncheckedCategories = entity.Catagories.Where((a) => a.Checked == false).ToList();
			if (uncheckedCategories.Count > 0)
			{
				foreach(var category in uncheckedCategories)
					entity.Classes.Where((a) => a.IDCategory == category.IDCategory).ToList().ForEach((a) => this.cbxListClassi.HiddenValues.Add(a.Name));
			}
		}

		private void cbxListClassi_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Stopping then starting the timer delays the tag read until one second after the last
			// change in a burst.
			mTimer.Stop();
			var entity = (DMSSearchEntity)(object)DMSOwnerWindow.UIManager.Entity;
			// Removed items are handled before added ones, so a class present in both ends up
			// checked.
			if (e.RemovedItems.Count > 0)
				e.RemovedItems.OfType<CheckItem>().ToList().ForEach((a) =>
				{
					DMSClass dmsClass = entity.Classes.FirstOrDefault((b) => b.Name == a.Property);
					if (dmsClass != null)
						dmsClass.Checked = false;
				});

			if (e.AddedItems.Count > 0)
				e.AddedItems.OfType<CheckItem>().ToList().ForEach((a) =>
				{
					DMSClass dmsClass = entity.Classes.FirstOrDefault((b) => b.Name == a.Property);
					if (dmsClass != null)
						dmsClass.Checked = true;
				});
			mTimer.Start();

		}

		private void cbxListCategorie_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// This cancels any pending tag read. Category changes don't restart the timer; they
			// only re-filter the class list.
			mTimer.Stop();
			DMSSearchEntity entity = (DMSSearchEntity)(object)DMSOwnerWindow.UIManager.Entity;

			if (e.RemovedItems.Count > 0)
			{
				e.RemovedItems.OfType<CheckItem>().ToList().ForEach((a) =>
				{
					DMSCategory category = entity.Catagories.FirstOrDefault((b) => b.IDCategory.ToString() == a.Property);
					if (category != null)
						category.Checked = false;
				});
			}

			if (e.AddedItems.Count > 0)
				e.AddedItems.OfType<CheckItem>().ToList().ForEach((a) =>
				{
					DMSCategory category = entity.Catagories.FirstOrDefault((b) => b.IDCategory.ToString() == a.Property);
					if (category != null)
						category.Checked = true;
				});

			this.FilterClassByCategory(entity);

		}

		private void ReadFromTemplate (DMSSearchEntity entity)
		{
			// Applies a saved entity to the panel. It expects both combos to have been filled by
			// ReadEntity first.
			this.mTagFilters.ItemsSource = entity.ClassTags;

			// Each combo's handler is detached while its IsSelected flags are synced from the
			// entity, so the sync neither writes back nor starts the timer.
			this.cbxListCategorie.SelectionChanged -= cbxListCategorie_SelectionChanged;
			var values = this.cbxListCategorie.ItemsSource as EnumCollection<CheckItem>;
			values.ToList().ForEach((a) =>
			{
				DMSCategory category = entity.Catagories.FirstOrDefault((b) => b.IDCategory.ToString() == a.Property);
				// A combo item with no matching category in the entity is unselected.
				a.IsSelected = (category != null) ? category.Checked : false;
			});
			this.cbxListCategorie.SelectionChanged += cbxListCategorie_SelectionChanged;

			this.cbxListClassi.SelectionChanged -= cbxListClassi_SelectionChanged;
			values = this.cbxListClassi.ItemsSource as EnumCollection<CheckItem>;
			values.ToList().ForEach((a) =>
			{
				DMSClass dmsClass = entity.Classes.FirstOrDefault((b) => b.Name == a.Property);
				a.IsSelected = (dmsClass != null) ? dmsClass.Checked : false;
			});
			// The class collection is assigned to ItemsSource again after its flags change.
			this.cbxListClassi.ItemsSource = values;
			this.cbxListClassi.SelectionChanged += cbxListClassi_SelectionChanged;

			EnsureTagFilterVisibility(entity);
			(mAccordion.Items[0] as ESAccordionItem).DynamicInfo.IsSelected = true;


		}

		#region Cleanup
		/// <summary>
		/// Standard dispose pattern: managed resources are released only when disposing is true,
		/// and disposedValue guards against a repeat.
		/// </summary>
		protected virtual void Dispose (bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					this.Loaded -= DMSSearchByClass_Loaded;
					
					cbxListClassi.SelectionChanged -= cbxListClassi_SelectionChanged;
					cbxListCategorie.SelectionChanged -= cbxListCategorie_SelectionChanged;
					if (mTimer != null)
					{
						// The timer is stopped and unhooked before it is disposed, so no Elapsed
						// callback runs after teardown.
						mTimer.Stop();
						mTimer.Elapsed -= mTimer_Elapsed;
						mTimer.Dispose();
						mTimer = null;
					}

					(cbxListCategorie as IDisposable)?.Dispose();
					cbxListCategorie = null;
					(cbxListClassi as IDisposable)?.Dispose();
					cbxListClassi = null;
					(mAccordion as IDisposable)?.Dispose();
					mAccordion = null;

					if (mTagFilters != null)
						mTagFilters.ItemsSource = null;
					mTagFilters = null;

					if (mDocList != null)
					{
						mDocList.UserSelect -= mDocList_UserSelect;
						// The DocInfoList binding is cleared before the list is disposed.
						BindingOperations.ClearBinding(mDocList, ItemsControl.ItemsSourceProperty);
						(mDocList as IDisposable)?.Dispose();
					}

					mDocList = null;

					BindingOperations.ClearAllBindings(this);
					// Clears the bindings and event handlers still left in this control's visual
					// tree.
					this.VisualTreeRemoveAllEventHandlers();

				}
				disposedValue = true;
			}
		}

		void IDisposable.Dispose()
		{
			Dispose(true);
		}
		#endregion

		#region IDMSSearchPanel
		DMSDocInfo IDMSSearchPanel.GetSelectedDocument()
		{
			// Returns null once Dispose has cleared the list.
			if (mDocList == null)
				return null;
			return mDocList.SelectedItem as DMSDocInfo;
		}


		void IDMSSearchPanel.ReadFromTemplate(DMSSearchEntity entity)
		{
			this.ReadFromTemplate(entity);
		}

		void IDMSSearchPanel.ReadEntity(DMSSearchEntity entity)
		{
			// Categories are defined before classes.
			DefineCategories(entity);
			DefineClasses(entity);	
			
		}

		void IDMSSearchPanel.ShowFilters()
		{
			(mAccordion.Items[0] as ESAccordionItem).DynamicInfo.IsSelected = true;
		}

		void IDMSSearchPanel.ShowDocumentList()
		{
			(mAccordion.Items[1] as ESAccordionItem).DynamicInfo.IsSelected = true;
		}

		void IDMSSearchPanel.ResetFilters()
		{
			// Selects every category and deselects every class, then refreshes the placeholder or
			// tag list from the entity.
			foreach (CheckItem item in (this.cbxListCategorie.ItemsSource as EnumCollection<CheckItem>))
				item.IsSelected = true;

			foreach (CheckItem item in (this.cbxListClassi.ItemsSource as EnumCollection<CheckItem>))
				item.IsSelected = false;

			EnsureTagFilterVisibility((object)DMSOwnerWindow.UIManager.Entity as DMSSearchEntity);

		}

		DataParameters IDMSSearchPanel.GetListViewFilters() 
		{
			// Returns the list view's Filters as the document list filters.
			return this.mDocList.Filters;
		}
		#endregion IDMSSearchPanel
	}
}
