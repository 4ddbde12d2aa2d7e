/*
 * Shows, for each database source, the results of a sync-compatibility check and asks whether to
 * continue. The caller calls Init with the source names and a cancellation source before the
 * window loads. On Loaded, one tab per source is built in code. AnalizeDBSourceCallback then
 * receives the check result and, on the UI dispatcher, fills the matching tabs, swaps the wait
 * panel for the results, sets the question text and buttons, and fills ObjectToExclude. Yes closes
 * with DialogResult true, while No or the caption close button close with false; OnApplyTemplate
 * wires the custom caption buttons to the standard system commands.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Online;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Input;
using TabItem = System.Windows.Controls.TabItem;

namespace Configurator
{
	/// <summary>
	/// Interaction logic for CheckDatabaseForSync.xaml
	/// </summary>
	public partial class CheckDatabaseForSync : Window
	{
		#region parts variables
		/// <summary>
		/// Template parts of the custom chrome, looked up by name in OnApplyTemplate; each is null
		/// when the template has no element of that name and type.
		/// </summary>
		private SystemButton mPartMinimizeWindowButton;
		private SystemButton mPartRestoreWindowButton;
		private SystemButton mPartMaximizeWindowButton;
		private SystemButton mPartCloseWindowButton;
		private SystemMenuButton mPartSystemMenuButton;
		#endregion

		/// <summary>
		/// Set only by Init and read by the Loaded handler, so Init must run before the window
		/// loads; a null list would throw in the foreach.
		/// </summary>
		private List<String> mDbSources;
		private SOMapDBSourceEntity mEntity;
		/// <summary>
		/// Owned by the caller; its token is passed to every dispatcher call made by the result
		/// callback.
		/// </summary>
		private CancellationTokenSource mCancellationTokenSource;

		/// <summary>
		/// Falls back to CancellationToken.None when Init got no source, so the dispatched UI
		/// updates then cannot be cancelled.
		/// </summary>
		private CancellationToken CancellationToken => mCancellationTokenSource != null ? mCancellationTokenSource.Token : CancellationToken.None;

		public CheckDatabaseForSync()
		{
			InitializeComponent();

			//Quello che ho messo qui riguarda l'evento loaded perchè e' nel costruttore, quindi ciclo su un componente che ancora non e' creato
			if (!WpfUtility.IsDesignMode(this))
			{
				// The design-mode guard keeps the designer from running the handler, since
				// mDbSources is never set there.
				this.Loaded += CheckDatabaseForSync_Loaded;
			}
		}

		/// <summary>
		/// Read by the caller after the dialog closes: null when the check found no errors,
		/// otherwise one entry per checked source with its non-product table names.
		/// </summary>
		public List<SyncObjectToExclude> ObjectToExclude { get; set; }

		/// <summary>
		/// Must be called before the window is shown, because the Loaded handler iterates the
		/// stored list.
		/// </summary>
		public void Init(List<String> dbSources, CancellationTokenSource cancellationTokenSource)
		{
			mDbSources = dbSources;
			mCancellationTokenSource = cancellationTokenSource;
		}

		#region Event
		void CheckDatabaseForSync_Loaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing first means the tabs are added only once, even though WPF can raise
			// Loaded again, for example after re-parenting.
			this.Loaded -= CheckDatabaseForSync_Loaded;

			foreach (String dbSource in mDbSources)
			{
				// The header is the plain source string, and the result callback finds a tab by
				// comparing this header text with DBSource, so the two must stay equal.
				tabCtrlDBSources.Items.Add(CreateTabItem(dbSource));
			}
		}

		/// <summary>
		/// Controls are found by Name among the logical children of the tab content, so these names
		/// must match the ones given in CreateTabItem.
		/// </summary>
		private void HideColumnsInfo(TabItem tabItem)
		{
			WpfUtility.FindLogicalChild<TextBlock>(tabItem.Content as Panel, a => (a != null && a.Name == "lblColumns")).Visibility = Visibility.Collapsed;
			WpfUtility.FindLogicalChild<ListView>(tabItem.Content as Panel, a => (a != null && a.Name == "lstColumns")).Visibility = Visibility.Collapsed;
		}

		private void HideScriptInfo(TabItem tabItem)
		{
			WpfUtility.FindLogicalChild<TextBlock>(tabItem.Content as Panel, a => (a != null && a.Name == "lblScript")).Visibility = Visibility.Collapsed;
			WpfUtility.FindLogicalChild<ListView>(tabItem.Content as Panel, a => (a != null && a.Name == "lstScript")).Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Every control access is marshalled through DispatcherExt.SafeInvoke, so the callback can
		/// run off the UI thread. If result.Data has no "DBCheckResult" entry nothing happens, and
		/// that includes the wait-cursor reset.
		/// </summary>
		public void AnalizeDBSourceCallback(ResultEntity result)
		{
			if (result.Data.Contains("DBCheckResult"))
			{
				//Preparo il risultato per popolare la griglia
				var dbResults = result.Data.Get<ObservableList<DBCheckResult>>("DBCheckResult");

				// One dispatched update is queued per source result. The shared part (panels,
				// question, buttons, ObjectToExclude) depends only on the whole result and list,
				// so each repetition leaves the same final state.
				foreach (var dbResult in dbResults)
				{
					//Nascondo i pulsanti e mostro la finestra con i risultati
					DispatcherExt.SafeInvoke(this.Dispatcher, () =>
					{
						//Nascondo i pulsanti e mostro la finestra con i risultati
						btnNo.Visibility = Visibility.Collapsed;
						btnYes.Visibility = Visibility.Collapsed;
						btnOk.Visibility = Visibility.Collapsed;

						// A tab is paired with its result only by header text equal to DBSource;
						// results with no matching tab change no tab.
						foreach (TabItem tabItem in tabCtrlDBSources.Items)
						{
							//Aggiorno la grid con l'elenco delle colonne non supportate e degli oggetti script non sincronizzabili
							if (Convert.ToString(tabItem.Header) == dbResult.DBSource)
							{
								// A source with no column and no script problems reuses the column
								// caption as a centered message and hides both lists and the
								// script caption.
								if (dbResult.CheckTables.Count == 0 && dbResult.CheckScript.Count == 0)
								{
									TextBlock lblColumns = WpfUtility.FindLogicalChild<TextBlock>(tabItem.Content as Panel, a => (a != null && a.Name == "lblColumns"));
									lblColumns.Text = "Nessuna incompatibilità rilevata";
									lblColumns.VerticalAlignment = VerticalAlignment.Center;
									lblColumns.FontSize = 14;

									WpfUtility.FindLogicalChild<ListView>(tabItem.Content as Panel, a => (a != null && a.Name == "lstColumns")).Visibility = Visibility.Collapsed;
									HideScriptInfo(tabItem);
								}
								else
								{
									// Otherwise each non-empty list is bound and shown, and an
									// empty list is hidden together with its caption.
									if (dbResult.CheckTables.Count == 0)
									{
										HideColumnsInfo(tabItem);
									}
									else
									{
										ListView lstColumns = WpfUtility.FindLogicalChild<ListView>(tabItem.Content as Panel, a => (a != null && a.Name == "lstColumns"));

										lstColumns.ItemsSource = dbResult.CheckTables;
										lstColumns.Visibility = Visibility.Visible;
									}

									if (dbResult.CheckScript.Count == 0)
									{
										HideScriptInfo(tabItem);
									}
									else
									{
										ListView lstScript = WpfUtility.FindLogicalChild<ListView>(tabItem.Content as Panel, a => (a != null && a.Name == "lstScript"));

										lstScript.ItemsSource = dbResult.CheckScript;
										lstScript.Visibility = Visibility.Visible;
									}

									// Rows 1 and 3 hold the two lists and start as Auto. Star
									// heights make the shown lists share the leftover space: both
									// shown gives 0.5* each, so half each; only scripts gives row
									// 3 1*; only columns gives row 1 1*.
									var grid = tabItem.Content as Grid;

									if (dbResult.CheckTables.Count > 0 && dbResult.CheckScript.Count > 0)
									{
										grid.RowDefinitions[1].Height = new GridLength(.5, GridUnitType.Star);
										grid.RowDefinitions[3].Height = new GridLength(.5, GridUnitType.Star);
									}
									else if (dbResult.CheckTables.Count == 0)
									{
										grid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
									}
									else
									{
										grid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
									}
								}
							}
						}

						// The wait panel gives way to the tabs and the question area once results
						// arrive.
						panelWait.Visibility = Visibility.Collapsed;
						panelDBSources.Visibility = Visibility.Visible;
						panelContinue.Visibility = Visibility.Visible;

						tblWait.Text = "Analisi prerequisiti di sincronizzazione terminata";

						//Imposto il testo relativo alla situazione analisi e nascondo le griglie se necessario
						if (result.MessageList.HasErrors)
						{
							//Se c'è una tabella che non è di prodotto siamo in problemi seri
							if (dbResults.FirstOrDefault(a => a.CheckTables.FirstOrDefault(b => b.IsProductTable) != null) != null)
							{
								// Reached when any table reported for any source has
								// IsProductTable set, and only the Ok button is offered.
								lblQuestion.Text = "Una o più ditte da sincronizzare hanno incompatibilità su tabelle o script, non è possibile continuare";
							}
							//Posso correggere il problema: Lo chiedo
							else
							{
								// Reached when every reported table is non-product; those tables
								// are collected into ObjectToExclude below.
								lblQuestion.Text = "Rimuovere le incompatibilità per procedere alla associazione";
							}

							// In the error branch Ok is the only button made visible.
							btnOk.Visibility = Visibility.Visible;

							// Worked example: source A reports non-product table T1 for two
							// columns and product table T2, so its entry is DBSource A with
							// Objects [T1]. Distinct merges the duplicate T1 rows, one per column.
							// Sources with no table rows get an empty list.
							ObjectToExclude = dbResults.Select(a => new SyncObjectToExclude
							{
								DBSource = a.DBSource
								,
								Objects = a.CheckTables.Where(c => c.IsProductTable == false).Select(b => b.TableName).Distinct().ToList()
							}).ToList();

							//Seleziono la prima tabdb source
							((TabItem)tabCtrlDBSources.Items[0]).IsSelected = true;
						}
						else
						{
							// Without errors ObjectToExclude is reset to null and only Yes and No
							// are shown, so the caller gets a plain proceed or decline.
							lblQuestion.Text = "Non è stata rilevata alcuna incompatibilità, si vuol procedere con l'associazione?";
							ObjectToExclude = null;

							//Mostro solo i pulsanti yes e no
							btnNo.Visibility = Visibility.Visible;
							btnYes.Visibility = Visibility.Visible;
						}
					}, CancellationToken);
				}

				//Tolgo il wait cursor
				DispatcherExt.SafeInvoke(this.Dispatcher, () =>
				{
					// Queued after all per-source updates on the same dispatcher, so the wait
					// cursor is cleared after the results have been laid out.
					EstroApplication.Current.UnsetWaitCursor();
				}, CancellationToken);
			}
		}

		/// <summary>
		/// Builds a tab whose grid has four Auto rows: 0 column caption, 1 column list, 2 script
		/// caption, 3 script list. The callback relies on these names and row indexes.
		/// </summary>
		private Object CreateTabItem(String dbSource)
		{
			TabItem tabItem = new TabItem
			{
				Header = dbSource
			};

			Grid grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition());
			grid.Name = "GridTabItem";

			TextBlock txtCaptionColumns = new TextBlock { Name = "lblColumns", Text = "Le colonne elencate hanno tipo di dato non supportato", Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Center };
			grid.Children.Add(txtCaptionColumns);

			// Both lists start collapsed, and only the result callback makes them visible.
			ListView lstColumns = new ListView { Name = "lstColumns", View = CreateTablDBSourceGridView(), Margin = new Thickness(4, 0, 4, 4), Visibility = Visibility.Collapsed };
			Grid.SetRow(lstColumns, 1);

			grid.Children.Add(lstColumns);

			TextBlock txtCaptionScripts = new TextBlock { Name = "lblScript", Text = "I seguenti oggetti non sono validi", Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Center };
			Grid.SetRow(txtCaptionScripts, 2);

			grid.Children.Add(txtCaptionScripts);

			ListView lstScripts = new ListView { Name = "lstScript", View = CreateTablDBSourceScriptGridView(), Margin = new Thickness(4, 0, 4, 4), Visibility = Visibility.Collapsed };
			Grid.SetRow(lstScripts, 3);

			grid.Children.Add(lstScripts);

			tabItem.Content = grid;

			return tabItem;
		}

		/// <summary>
		/// The columns bind to TableName, ColumnName and DataType of the CheckTables items.
		/// </summary>
		private ViewBase CreateTablDBSourceGridView()
		{
			GridView gridView = new GridView();

			gridView.Columns.Add(new GridViewColumn { Header = "Tabella", DisplayMemberBinding = new System.Windows.Data.Binding("TableName"), Width = 250 });
			gridView.Columns.Add(new GridViewColumn { Header = "Colonna", DisplayMemberBinding = new System.Windows.Data.Binding("ColumnName"), Width = 200 });
			gridView.Columns.Add(new GridViewColumn { Header = "Tipo di dato", DisplayMemberBinding = new System.Windows.Data.Binding("DataType"), Width = 120 });

			return gridView;
		}

		/// <summary>
		/// The columns bind to ScriptName and ErrorDescription of the CheckScript items.
		/// </summary>
		private ViewBase CreateTablDBSourceScriptGridView()
		{
			GridView gridView = new GridView();

			gridView.Columns.Add(new GridViewColumn { Header = "Oggetto script", DisplayMemberBinding = new System.Windows.Data.Binding("ScriptName"), Width = 250 });
			gridView.Columns.Add(new GridViewColumn { Header = "Descrizione", DisplayMemberBinding = new System.Windows.Data.Binding("ErrorDescription"), Width = 320 });

			return gridView;
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The as casts give null for missing parts, which the guarded assignments below allow
			// for.
			mPartMinimizeWindowButton = Template.FindName("PART_MinimizeWindowButton", this) as SystemButton;
			mPartRestoreWindowButton = Template.FindName("PART_RestoreWindowButton", this) as SystemButton;
			mPartMaximizeWindowButton = Template.FindName("PART_MaximizeWindowButton", this) as SystemButton;
			mPartCloseWindowButton = Template.FindName("PART_CloseWindowButton", this) as SystemButton;
			mPartSystemMenuButton = Template.FindName("PART_SystemMenuButton", this) as SystemMenuButton;

			//Attenzione per alcuni oggetti estro (es. propertyGrid) a causa della ridefinizione del controllo Window
			//questo evento non viene scatenato in design mode con la conseguenza che alcune proprietà dei controlli non vengono inizializzate
			if (WpfUtility.IsDesignMode(this) == false)
			{
				if (mPartMinimizeWindowButton != null) mPartMinimizeWindowButton.Command = SystemCommands.MinimizeWindowCommand;
				if (mPartRestoreWindowButton != null) mPartRestoreWindowButton.Command = SystemCommands.RestoreWindowCommand;
				if (mPartMaximizeWindowButton != null) mPartMaximizeWindowButton.Command = SystemCommands.MaximizeWindowCommand;
				if (mPartSystemMenuButton != null)
				{
					mPartSystemMenuButton.Command = SystemCommands.ShowSystemMenuCommand;

					mPartSystemMenuButton.MouseDoubleClick += mPartSystemMenuButton_MouseDoubleClick;
					// Kept out of the Tab order so keyboard focus skips the chrome icon.
					KeyboardNavigation.SetIsTabStop(mPartSystemMenuButton, false);
				}

				mPartCloseWindowButton.Command = SystemCommands.CloseWindowCommand;

				// These bindings route the system commands to the handlers below; the CanExecute
				// handlers enable maximize, restore and minimize according to ResizeMode.
				CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, OnCloseWindow));
				CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, OnMaximizeWindow, OnCanResizeWindow));
				CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, OnMinimizeWindow, OnCanMinimizeWindow));
				CommandBindings.Add(new CommandBinding(SystemCommands.RestoreWindowCommand, OnRestoreWindow, OnCanResizeWindow));
				CommandBindings.Add(new CommandBinding(SystemCommands.ShowSystemMenuCommand, OnShowSystemCommand, OnCanShowSystemCommand));
			}
		}

		/// <summary>
		/// Double-clicking the caption icon closes the window, as in standard Windows chrome.
		/// </summary>
		private void mPartSystemMenuButton_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			Close();
		}
		#endregion

		#region Window management
		private void OnRestoreWindow(object sender, ExecutedRoutedEventArgs e)
		{
			SystemCommands.RestoreWindow(this);
		}
		private void OnMinimizeWindow(object sender, ExecutedRoutedEventArgs e)
		{
			SystemCommands.MinimizeWindow(this);
		}
		private void OnMaximizeWindow(object sender, ExecutedRoutedEventArgs e)
		{
			SystemCommands.MaximizeWindow(this);
		}
		/// <summary>
		/// Setting DialogResult to false first makes the caption close button report a refusal,
		/// just like No.
		/// </summary>
		private void OnCloseWindow(object sender, ExecutedRoutedEventArgs e)
		{
			this.DialogResult = false;
			SystemCommands.CloseWindow(this);
		}
		/// <summary>
		/// Maximize and restore are enabled only for CanResize or CanResizeWithGrip, while minimize
		/// is blocked only by NoResize; so CanMinimize allows minimize but not maximize.
		/// </summary>
		private void OnCanResizeWindow(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = ResizeMode == ResizeMode.CanResize || ResizeMode == ResizeMode.CanResizeWithGrip;
		}
		private void OnCanMinimizeWindow(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = ResizeMode != ResizeMode.NoResize;
		}
		private void OnShowSystemCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// A maximized window sits at the screen origin, so only the frame thickness offsets
			// the menu; otherwise the window's Left and Top are added.
			Thickness windowBorder = SystemParameters.WindowNonClientFrameThickness;

			// Show the system menu under the caption bar icon
			if (WindowState == WindowState.Maximized)
				SystemCommands.ShowSystemMenu(this, new Point(windowBorder.Left, windowBorder.Top));
			else
				SystemCommands.ShowSystemMenu(this, new Point(this.Left + windowBorder.Left, this.Top + windowBorder.Top));
		}
		private void OnCanShowSystemCommand(object sender, CanExecuteRoutedEventArgs e)
		{
			// A Window always has a system menu. Chrome can't prevent the menu from being shown by the user.
			e.CanExecute = true;
		}

		/// <summary>
		/// DialogResult true tells the caller to proceed; Yes is shown only in the no-error path,
		/// where ObjectToExclude is null.
		/// </summary>
		private void BtnYes_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			this.Close();
		}

		private void BtnNo_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}
		#endregion
	}
}
