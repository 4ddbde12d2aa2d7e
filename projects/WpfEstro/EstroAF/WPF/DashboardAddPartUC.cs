/*
 * A dialog that lets the user pick one dashboard part from a list. When the list's item containers
 * are first generated, the first entry gets focus and is selected. Both the list's UserSelect
 * event and the Save button store the selected item in PartConfigSelected and report true to the
 * parent container, while Close reports false. Dispose detaches the handlers and clears bindings
 * and content.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Pellarex.EstroAF.Core;


namespace Pellarex.EstroAF.WPF
{
	public partial class DashboardAddPartUC : UserControl, IDialogControl, IDisposable
	{
		#region Constructors

		public DashboardAddPartUC()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Properties

		public DashboardPartConfig PartConfigSelected { get; private set; }

		#endregion

		#region Overrides

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			if (!WpfUtility.IsDesignMode(this))
			{
				this.lstDshParts.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
			}
		}

		/// <summary>
		/// The handler runs once: it detaches itself on the first ContainersGenerated status and
		/// does nothing more if the list is empty.
		/// </summary>
		private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
		{
			if (this.lstDshParts.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
			{
				this.lstDshParts.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;

				if (this.lstDshParts.Items.Count > 0)
				{
					DependencyObject dpObj = this.lstDshParts.ItemContainerGenerator.ContainerFromIndex(0);
					IInputElement elemento = dpObj as IInputElement;
					if (elemento != null)
					{
						elemento.Focus();
					}
					Selector.SetIsSelected(dpObj, true);
				}
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (!WpfUtility.IsDesignMode(this))
			{
				this.lstDshParts.UserSelect += lstDshParts_UserSelect;
			}
		}

		private void lstDshParts_UserSelect(object sender, EventArgs e)
		{
			SaveDshConfiguration();
		}

		#endregion

		#region Implementation

		private void CloseUC()
		{
			ParentContainer.ChildResult = false;
		}

		private void SaveDshConfiguration()
		{
			// Holds null when nothing is selected or the selection is not a DashboardPartConfig;
			// the result is reported as true either way.
			this.PartConfigSelected = this.lstDshParts.SelectedItem as DashboardPartConfig;

			ParentContainer.ChildResult = true;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// The two handlers attached in OnInitialized and OnApplyTemplate are removed by name
		/// before the general cleanup of the visual tree.
		/// </summary>
		public void Dispose()
		{
			this.lstDshParts.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
			this.lstDshParts.UserSelect -= lstDshParts_UserSelect;

			this.CommandBindings.Clear();
			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
			BindingOperations.ClearAllBindings(this);
			this.CommandBindings.Clear();
			this.Content = null;
		}

		#endregion

		#region IDialogControl Members

		public IResult ParentContainer { get; set; }

		public TextItem Caption { get { return new TextItem("Seleziona un grafico"); } }

		#endregion

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			SaveDshConfiguration();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			CloseUC();
		}

	}
}
