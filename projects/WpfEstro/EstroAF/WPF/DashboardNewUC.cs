/*
 * A dialog for creating a custom dashboard from a name and one of seven fixed layouts. The layout
 * list is filled during initialization, and once loaded, the name box gets focus. Save builds a
 * DashboardConfig with an empty, enabled part slot for each region of the chosen layout and
 * reports true to the parent container. Close reports false. DshLayout pairs each layout value
 * with the text shown for it in the list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
	public partial class DashboardNewUC : UserControl, IDialogControl, IDisposable
	{
		#region Constructors

		public DashboardNewUC()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Properties

		public DashboardConfig DashbordConfig { get; private set; }

		#endregion

		#region Methods

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			if (!WpfUtility.IsDesignMode(this))
			{
				this.Loaded += DashboardNewUC_Loaded;
			}

			// The layout list is filled in design mode too; only the focus handler is skipped
			// there.
			this.layoutList.ItemsSource = GetDashboardLayouts();
		}

		#endregion

		#region Implementation

		/// <summary>
		/// When no layout is selected, DashbordConfig keeps its previous value; the result is still
		/// set to true.
		/// </summary>
		private void SaveNewDashboard()
		{
			DshLayout selectedLayout = this.layoutList.SelectedItem as DshLayout;
			if (selectedLayout != null)
			{
				DashboardConfig dashConfig = new DashboardConfig();
				dashConfig.Description = this.txtDshName.Text;
				dashConfig.IsCustom = true;
				// IDDashboard -1 together with IsCustom marks a dashboard that has no stored
				// identifier yet.
				dashConfig.IDDashboard = -1;
				dashConfig.Layout = selectedLayout.Layout;
				dashConfig.Parts = new List<DashboardPartConfig>();
				// The number of empty parts matches the layout's regions: two for the two-part
				// layouts, three for the ThreeBig variants and four for Four. Each part is enabled
				// and included in the personal area.
				switch (selectedLayout.Layout)
				{
				case DashboardLayout.TowHorizontally:
				case DashboardLayout.TwoVertically:
					dashConfig.Parts.AddRange(new DashboardPartConfig[] {
						new DashboardPartConfig() { Enabled = true, IncludedInPersonalArea=true},
						new DashboardPartConfig() { Enabled = true, IncludedInPersonalArea = true} });
					break;
				case DashboardLayout.ThreeBigOnTop:
				case DashboardLayout.ThreeBigOnBottom:
				case DashboardLayout.ThreeBigOnLeft:
				case DashboardLayout.ThreeBigOnRight:
					dashConfig.Parts.AddRange(new DashboardPartConfig[] {
						new DashboardPartConfig() { Enabled = true, IncludedInPersonalArea = true},
						new DashboardPartConfig() { Enabled = true, IncludedInPersonalArea = true} ,
						new DashboardPartConfig() { Enabled = true, IncludedInPersonalArea = true} } );
					break;
				case DashboardLayout.Four:
					dashConfig.Parts.AddRange(new DashboardPartConfig[] {
						new DashboardPartConfig() { Enabled = true, IncludedInPersonalArea = true},
						new DashboardPartConfig() { Enabled = true, IncludedInPersonalArea = true} ,
						new DashboardPartConfig() { Enabled = true, IncludedInPersonalArea = true}, 
						new DashboardPartConfig() { Enabled = true, IncludedInPersonalArea = true}});
					break;
				}

				this.DashbordConfig = dashConfig;
			}
			this.ParentContainer.ChildResult = true;
		}

		private void CloseNewDashboard()
		{
			ParentContainer.ChildResult = false;
		}

		private List<DshLayout> GetDashboardLayouts()
		{
			return new List<DshLayout>()
			{
				new DshLayout() { Layout = DashboardLayout.TowHorizontally, Decription = new TextItem("Due in orizzontale") },
				new DshLayout() { Layout = DashboardLayout.TwoVertically, Decription = new TextItem("Due in verticale") },
				new DshLayout() { Layout = DashboardLayout.ThreeBigOnTop, Decription = new TextItem("Uno in alto e due in basso") },
				new DshLayout() { Layout = DashboardLayout.ThreeBigOnBottom, Decription = new TextItem("Due in alto e uno in basso") },
				new DshLayout() { Layout = DashboardLayout.ThreeBigOnLeft, Decription = new TextItem("Uno sulla sinistra e due sulla destra") },
				new DshLayout() { Layout = DashboardLayout.ThreeBigOnRight, Decription = new TextItem("Due sinistra e uno sulla destra")  },
				new DshLayout() { Layout = DashboardLayout.Four, Decription = new TextItem("Quattro della stessa dimensione")  }
			};
		}

		/// <summary>
		/// Detaches itself so the name box takes focus only on the first load.
		/// </summary>
		private void DashboardNewUC_Loaded(object sender, RoutedEventArgs e)
		{
			this.Loaded -= DashboardNewUC_Loaded;

			this.txtDshName.Focus();
		}

		#endregion

		#region IDialogControl Members

		public IResult ParentContainer { get; set; }

		public TextItem Caption { get { return new TextItem("Nuova Dashboard"); } }

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			this.CommandBindings.Clear();
			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
			BindingOperations.ClearAllBindings(this);
			this.Content = null;
		}

		#endregion

		#region EventHandling

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			SaveNewDashboard();
		}


		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			CloseNewDashboard();
		}

		#endregion
	}

	/// <summary>
	/// List item for the layout picker: the layout value that SaveNewDashboard switches on, and its
	/// display text.
	/// </summary>
	public class DshLayout
	{
		public DashboardLayout Layout { get; set; }
		public TextItem Decription { get; set; }
	}
}
