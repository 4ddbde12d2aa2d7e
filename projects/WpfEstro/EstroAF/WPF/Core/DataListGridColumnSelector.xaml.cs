/*
 * A dialog control that lets the user add columns from a server-side list structure to a data list
 * grid, and returns the chosen columns, an SQL text and a data table. Init must run first, after
 * ItemName and DataListView are set: it keeps the list control, creates the service client and
 * starts reading the list structure. The read callback then shows, on the UI thread, only the
 * columns the grid does not already define. OK rejects names selected twice; otherwise it sends
 * the selection for approval, and the approval callback builds the result and closes the dialog
 * with true. Cancel clears the result and closes with false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core.ClassExtensions;

namespace Pellarex.EstroAF.WPF.Core
{
	/// <summary>
	///     usercontrol di selezione colonne per ESDataList
	/// </summary>
	public partial class DataListGridColumnSelector : UserControl, IDialogControl, IGridDesignerColumnSelector
	{
		/// <summary>
		/// Lets repeated Dispose calls still cancel both token sources while the control teardown
		/// runs only once.
		/// </summary>
		private bool mDisposed;
		private List<DataListViewColumnEditorEntity> mAvailableProperties = new List<DataListViewColumnEditorEntity>();
		private ColumnDefinitions mXamlDefinitionAndAdvancedColumn;
		/// <summary>
		/// Cancelled when the dialog closes through OK, Cancel or Dispose; mCTS is separate, feeds
		/// the service client and UI dispatch, and is cancelled only in Dispose.
		/// </summary>
		private CancellationTokenSource mCancellationTokenSource = new CancellationTokenSource();
		private DataListViewCustomizationResult mResult;
		private DataListServiceClient mServiceClient;
		private readonly CancellationTokenSource mCTS = new CancellationTokenSource();
		private Action<Exception> mExceptionCallback;
		private IListBinding mListControl;

		/// <summary>
		///     Nome della grid
		/// </summary>
		internal string ItemName { get; set; }

		/// <summary>
		///     ottengo listManager da cui estrarre le colonne
		/// </summary>
		internal DataListView DataListView { get; set; }

		/// <summary>
		/// Gives the class access to its own explicitly implemented IDialogControl members.
		/// </summary>
		private IDialogControl iDialogControl
		{
			get { return this; }
		}

		/// <summary>
		///     Costruttore
		/// </summary>
		public DataListGridColumnSelector()
		{
			InitializeComponent();
		}

		/// <summary>
		///     applico il template e aggancia event handler
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// In the designer no handlers are attached, so the buttons do nothing there.
			if (!WpfUtility.IsDesignMode(this))
			{
				BtnOk.Click += BtnOk_Click;
				BtnCancel.Click += BtnCancel_Click;
			}
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			mCancellationTokenSource.Cancel();
			mResult = null;
			iDialogControl.ParentContainer.ChildResult = false;
		}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			// The check runs over every column the server returned, grouped without regard to
			// case: selecting "Code" and "CODE" yields one group of two, and the message lists
			// "Code".
			var duplicateSelected = mAvailableProperties
			                        .Where(a => a.IsSelected == TempTableColumnIsSelected.Selected)
			                        .GroupBy(a => a.ColumnName.ToLower())
			                        .Where(a => a.Count() > 1);
			List<string> selectedColumns;
			if (duplicateSelected.Count() > 0)
			{
				string duplicateColumns = String.Join(", ", duplicateSelected.ToList().Select(a => a.First().ColumnName).ToArray());
				var parentWindow = Window.GetWindow(this) as WindowBase;
				parentWindow?.ShowUserMessage(new TextItem("Le sequenti colonne sono state selezionate più di una volta: {0}", -1, new[] { duplicateColumns }),
					UserMessageButton.OK, null, null, DialogWindowMode.OnlyExternal);
			}
			else
			{
				var selectedDataListColumns = mAvailableProperties.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).ToList();
				// The list control must be a ListView with a GridView of GridColumn items that
				// implement IBindingColumn; otherwise these casts throw.
				selectedColumns = ((GridView)((ListView)mListControl).View).Columns.OfType<GridColumn>().Cast<IBindingColumn>().Select(a => a.Definition.Property).ToList();
				UserContext userContext = UserContext.Current;
				// For the user named "superuser" (any case), properties of definitions marked not
				// Include are also sent, so they count as existing columns during approval.
				if (userContext.User.ToLower() == "superuser")
				{
					List<string> nonIncludedColumns = mListControl.GetCurrentColumnDefinitions().Where(a => !a.Include).Select(a => a.Property).ToList();
					if (nonIncludedColumns.Count > 0)
					{
						selectedColumns.AddRange(nonIncludedColumns);
					}
				}

				mServiceClient.ApproveListNameStructureAsync(DataListView.ListName, selectedDataListColumns, selectedColumns,
					result =>
					{
						var userDefinitionColumns = new List<UserColumnDefinitionInfo>();
						// Each selected entity becomes a visible user column definition marked
						// CustomNotExisting, with its name used as both Property and Description.
						foreach (var column in selectedDataListColumns)
						{
							userDefinitionColumns.Add(new UserColumnDefinitionInfo
							{
								Property = column.ColumnName,
								Description = column.ColumnName,
								CharNumber = column.ColumnName.GetCharNumber(),
								EditType = column.DataType,
								Type = column.DataType.GetColumnType(),
								ItemName = ItemName,
								PropertyPath = DataListView.ListName,
								IsVisible = true,
								ChangeType = ChangeTypeEnum.CustomNotExisting,
								FormatInfoName = column.DataType.GetFormatInfoName()
							});
						}

						string sql = result.Data.Get<string>("Sql");
						var customizationResult = new DataListViewCustomizationResult { UseSimpleMode = true };
						// New columns are merged into the XAML and advanced column definitions
						// captured in Init.
						customizationResult.SelectedColumns = mXamlDefinitionAndAdvancedColumn.Merge(userDefinitionColumns);
						customizationResult.Sql = sql;
						customizationResult.UseSimpleMode = true;

						var data = result.Data.Get<DataTable>("DataTable");
						customizationResult.Data = data;

						// Result is stored before ChildResult is set, so the container can read it
						// when the dialog closes.
						mResult = customizationResult;

						mCancellationTokenSource.Cancel();
						iDialogControl.ParentContainer.ChildResult = true;
					}, mExceptionCallback);
			}
		}

		IResult IDialogControl.ParentContainer { get; set; }

		TextItem IDialogControl.Caption
		{
			get { return new TextItem("Seleziona una o più colonne", -1); }
		}

		void IDisposable.Dispose()
		{
			// The flag is read before it is set, so only the first call unhooks and disposes the
			// controls and the client.
			bool alreadyDisposed = mDisposed;
			mDisposed = true;
			if (!mCancellationTokenSource.IsCancellationRequested)
			{
				mCancellationTokenSource.Cancel();
			}

			if (!mCTS.IsCancellationRequested)
			{
				mCTS.Cancel();
			}

			if (!alreadyDisposed)
			{
				BtnCancel.Click -= BtnCancel_Click;
				BtnCancel.Dispose();

				BtnOk.Click -= BtnOk_Click;
				BtnOk.Dispose();

				lstProperties.ItemsSource = null;
				lstProperties.Dispose();

				mListControl = null;
				mServiceClient?.Dispose();
				mServiceClient = null;

				WpfUtility.VisualTreeRemoveAllEventHandlers(this);
				BindingOperations.ClearAllBindings(this);
			}
		}

		DataListViewCustomizationResult IGridDesignerColumnSelector.Result
		{
			get { return mResult; }
		}

		/// <summary>
		/// mListControl is assigned before the asynchronous read starts because SetColumnListCore
		/// reads it when the structure arrives.
		/// </summary>
		void IGridDesignerColumnSelector.Init(IListBinding listControl, List<UIGridContainer> uiGridContainers, Action<Exception> exceptionCallback)
		{
			mListControl = listControl;
			mServiceClient = new DataListServiceClient(ItemName, mCTS.Token, exceptionCallback);
			mExceptionCallback = exceptionCallback;
			mServiceClient.ReadListNameStructureAsync(DataListView.ListName, SetColumnList, exceptionCallback);
			lstProperties.IsDataBindingInitialized = true;
			mXamlDefinitionAndAdvancedColumn = listControl.GetXamlColumnDefinitionWithAdvancedColumn(uiGridContainers);
		}

		private void SetColumnList(List<DataListViewColumnEditorEntity> columns)
		{
			// Keeps the full server list, including columns later hidden from the list box, so the
			// duplicate check in BtnOk_Click sees every entry.
			mAvailableProperties = columns;
			// Moves the binding to the dispatcher thread, passing the token that Dispose cancels.
			Dispatcher.SafeInvoke<List<DataListViewColumnEditorEntity>>(SetColumnListCore, columns, mCTS.Token);
		}

		private void SetColumnListCore(List<DataListViewColumnEditorEntity> columns)
		{
			// Names are compared without regard to case: with grid property "Code" and server
			// columns "code" and "Name", only "Name" is listed.
			var currentColumnDefinition = mListControl.CloneCurrentDefinitions().OfType<AbstractDefinition>().Select(a => a.Property.ToLower());
			var existingColumns = columns.Where(a => currentColumnDefinition.Any(b => b.ToLower() == a.ColumnName.ToLower()));
			columns = columns.Except(existingColumns).ToList();
			lstProperties.ItemsSource = new ObservableList<DataListViewColumnEditorEntity>(columns);
		}
	}
}
