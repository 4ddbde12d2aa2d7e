/*
 * User control listing the modules available for one item, with the currently active ones ticked.
 * Each time it is attached to a visual parent, it creates a new cancellation source. It then loads
 * the list on a thread-pool worker through the IModuleEditor resolved for the item name, showing
 * an overlay until the result is applied on the UI thread. Closing cancels pending work and passes
 * the checked names to CloseAction.
 */
using System;
using System.Threading;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF;
using System.Windows.Controls;

namespace Pellarex.EstroAF.ScriptEditor
{
	/// <summary>
	/// Interaction logic for ModulesPanel.xaml
	/// </summary>
	public partial class ModulesPanel : UserControl
	{
		IModuleEditor mDAL = null;
		string mItemName = null;
		private List<ActiveModuleEntity> mModules = new List<ActiveModuleEntity>();
		private CancellationTokenSource mCancellationTokenSource;

		public ModulesPanel(string itemName, List<string> activeModules)
		{
			this.InitializeComponent();
			this.Unloaded += ModulesPanel_Unloaded;

			this.mItemName = itemName;
			this.mModules = activeModules.Select(a => new ActiveModuleEntity { Checked = true, Name = a }).ToList();
			this.mDAL = EstroAFDesignerContext.Current.Resolve<IModuleEditor>(mItemName);
		}

		public Action<List<string>> CloseAction { get; set; }

		private void UpdateModuleList()
		{
			this.overlay.Visibility = Visibility.Visible;

			var token = this.mCancellationTokenSource.Token;
			ThreadPoolHelper.QueueUserWorkItem(() =>
			{
				// Builds a fresh, all-unchecked list from the data source. Previously checked
				// names are then matched case-insensitively, so an active name the source no
				// longer returns is dropped from mModules.
				var modules = this.mDAL.Read().Select(a => new ActiveModuleEntity { Name = a.Name, Checked = false }).ToList();

				foreach (var module in this.mModules.Where(a => a.Checked))
				{
					var existing = modules.FirstOrDefault(a => a.Name.ToLower() == module.Name.ToLower());
					if (existing != null)
						existing.Checked = true;
				}
				this.mModules = modules;
				// ItemsSource and the overlay belong to the UI thread, so the result is applied
				// through the dispatcher with the same token as the worker.
				this.Dispatcher.SafeInvoke(() =>
				{
					this.lstModules.ItemsSource = this.mModules;
					this.overlay.Visibility = Visibility.Hidden;
				}, token);
			}, token);
		}

		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			base.OnVisualParentChanged(oldParent);
			// A null old parent means the panel has just been attached, including when it is
			// re-added by Show. A new token source is created before loading.
			if (oldParent == null)
			{
				this.mCancellationTokenSource = new CancellationTokenSource();
				this.UpdateModuleList();
			}
		}

		private void ModulesPanel_Unloaded(object sender, RoutedEventArgs e)
		{
			this.Unloaded -= ModulesPanel_Unloaded;
			this.mCancellationTokenSource.Dispose();
		}

		private class ActiveModuleEntity
		{
			public bool Checked { get; set; }
			public string Name { get; set; }
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.mCancellationTokenSource.Cancel();
			// Only checked entries are returned, in the order of the loaded list.
			this.CloseAction?.Invoke(this.mModules.Where(a => a.Checked).Select(a => a.Name).ToList());
		}
	}
}
