/*
 * Lets the user pick a parent folder from the script folder tree and returns that folder's name in
 * Result. On the first Loaded it asks ServiceClient for the tree asynchronously, then assigns it
 * to MenuTree on the dispatcher under mCTS's token. Focus moves to OK once the tree's containers
 * are generated. A user-select in the tree, or OK with a valid selection, sets Result and reports
 * true to ParentContainer. Cancel clears Result and reports false. Dispose cancels mCTS so a tree
 * that arrives afterwards is not applied, then detaches handlers.
 */
namespace Pellarex.EstroAF.WPF.UserControls {
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.CommandPattern;
	using Pellarex.EstroAF.Core;
	using System;
	using System.Threading;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Data;
	using System.Windows.Input;

	[DesignerVisibility(DesignerVisibility.Always)]
	public partial class ScriptChooseParent : UserControl, IDialogControl, IDisposable, IUICommandReceiver
	{
		private CancellationTokenSource mCTS;

		public ScriptChooseParent()
		{
			InitializeComponent();
			mCTS = new CancellationTokenSource();
		}

		public ScriptServiceClient ServiceClient { get; set; }

		public Action<Exception> ExceptionHandler { get; set; }

		public string Result { get; private set; }

		public string OpenItem { get; set; }

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			// ServiceClient must be set before Loaded fires, because LoadFolders uses it.
			this.Loaded += ScriptChooseParent_Loaded;
			MenuTree.UserSelect += MenuTree_UserSelect;
		}

		private void MenuTree_UserSelect(object sender, UserSelectArg e)
		{
			Result = ((MenuItemConfig)e.CurrentItem).Name;
			this.ParentContainer.ChildResult = true;
		}

		private void ScriptChooseParent_Loaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing first means the folders load once, even if the control raises Loaded
			// again later.
			this.Loaded -= ScriptChooseParent_Loaded;
			LoadFolders();
		}

		private void LoadFolders()
		{
			ServiceClient.ReadFolderTreeAsync(
				tree =>
				{
					this.Dispatcher.SafeInvoke(() =>
					{
						// The status handler is attached before ItemList is set, so it sees the
						// generation pass that the assignment triggers.
						MenuTree.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
						MenuTree.ItemList = tree;
					}, mCTS.Token);
				},
				ex =>
				{
					// Load failures are reported only when ExceptionHandler is set; otherwise the
					// tree simply stays empty.
					if (ExceptionHandler != null) ExceptionHandler(ex);
				});
		}

		private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
		{
			if (MenuTree.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
			{
				MenuTree.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
				BtnOk.Focus();
			}
		}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			// OK does nothing unless the selected tree item wraps a MenuItemConfig, so without a
			// valid selection the dialog stays open.
			TreeItem ti = MenuTree.SelectedItem as TreeItem;
			if (ti != null)
			{
				MenuItemConfig mi = ti.Context as MenuItemConfig;
				if (mi != null)
				{
					Result = mi.Name;
					this.ParentContainer.ChildResult = true;
				}
			}
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			Result = null;
			this.ParentContainer.ChildResult = false;
		}

		#region IDialogControl Membri di

		public TextItem Caption { get { return new TextItem("Seleziona la cartella padre..."); } }

		public IResult ParentContainer { get; set; }

		#endregion

		#region IDisposable Membri di
		public void Dispose()
		{
			mCTS.Cancel();
			MenuTree.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
			MenuTree.UserSelect -= MenuTree_UserSelect;
			this.Loaded -= ScriptChooseParent_Loaded;
			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
			BindingOperations.ClearAllBindings(this);
			CommandBindings.Clear();
			Template = null;
		}

		#endregion

		object IUICommandReceiver.Execute(IUICommand command)
		{
			switch (command.Key)
			{
				// Actions are allowed only when the tree has at least one item. Every other key is
				// forwarded to ParentContainer when it receives commands; otherwise null is
				// returned.
				case CommandKeys.CtrlQueryAllowAction:
					command.Processed = true;
					return MenuTree.Items.Count > 0;
			}
			IUICommandReceiver parent = ParentContainer as IUICommandReceiver;
			if (parent != null)
				return parent.Execute(command);
			else
				return null;
		}
	}
}
