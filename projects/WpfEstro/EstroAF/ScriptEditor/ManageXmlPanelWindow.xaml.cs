/*
 * Dialog for reordering and removing XamlPanel entries. The caller fills XamlPanels, the MoveUp,
 * MoveDown and Delete command handlers edit that collection, and OK writes each item's list
 * position into its Order before closing with a true result. The panel named "Principale" cannot
 * be deleted or moved down, and no panel can be moved up past it. The move commands index
 * XamlPanels with the list's selected index, so the list must show that collection in the same
 * order.
 */
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Controls;

namespace Pellarex.EstroAF.ScriptEditor
{
	/// <summary>
	/// Logica di interazione per ManageXmlPanelWindow.xaml
	/// </summary>
	public partial class ManageXmlPanelWindow : Window
	{
		public ManageXmlPanelWindow()
		{
			this.InitializeComponent();
			this.Style = (Style)this.TryFindResource("DesignerWindowStyle");
			// Gives each window its own empty collection, since the registered dependency property
			// has no default value.
			this.XamlPanels = new ObservableCollection<XamlPanel>();
		}

		public static readonly DependencyProperty XamlPanelsProperty =
			DependencyProperty.Register("XamlPanels", typeof(ObservableCollection<XamlPanel>), typeof(ManageXmlPanelWindow), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

		public ObservableCollection<XamlPanel> XamlPanels
		{
			get { return (ObservableCollection<XamlPanel>)GetValue(XamlPanelsProperty); }
			set { SetValue(XamlPanelsProperty, value); }
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			// Order comes from the final list position. For example, after the third panel is
			// moved up it gets Order 1 and the panel it passed gets 2. Items that are not
			// XamlPanel are skipped but still count toward the index.
			for (int i = 0; i < list.Items.Count; i++)
			{
				var xamlPanel = list.Items[i] as XamlPanel;
				if (xamlPanel != null)
					xamlPanel.Order = i;
			}
			DialogResult = true;
		}

		private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			var xamlPanel = list.SelectedItem as XamlPanel;
			if (e.Command == ComponentCommands.MoveUp)
			{
				if (list.Items.Count > 0)
				{
					// Falls back to the first item so toCheck is always assigned. With no
					// selection (SelectedIndex -1), CanExecute stays false because of the index
					// test.
					XamlPanel toCheck = (XamlPanel)list.Items[0];
					if (list.SelectedIndex > 0)
					{
						toCheck = (XamlPanel)list.Items[list.SelectedIndex - 1];
					}
					e.CanExecute = list.SelectedIndex > 0 && !isPanelPrincipale(toCheck);
				}
				else
				{
					e.CanExecute = false;
				}
			}
			// Disabled for the last item and for the Principale panel itself.
			if (e.Command == ComponentCommands.MoveDown)
				e.CanExecute = list.SelectedIndex < list.Items.Count - 1 && !isPanelPrincipale(xamlPanel);

			if (e.Command == ApplicationCommands.Delete)
				e.CanExecute = !isPanelPrincipale(xamlPanel);
		}

		/// <summary>
		/// Only a non-null panel whose Name is exactly "Principale" counts; the match is
		/// case-sensitive.
		/// </summary>
		private bool isPanelPrincipale(XamlPanel panel)
		{
			return panel != null && panel.Name == "Principale";
		}

		private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			var xamlPanel = list.SelectedItem as XamlPanel;
			// Without a selection there is nothing to move or delete.
			if (xamlPanel != null)
			{
				if (e.Command == ComponentCommands.MoveUp)
					XamlPanels.Move(list.SelectedIndex, list.SelectedIndex - 1);
				if (e.Command == ComponentCommands.MoveDown)
					XamlPanels.Move(list.SelectedIndex, list.SelectedIndex + 1);
				if (e.Command == ApplicationCommands.Delete)
					XamlPanels.Remove(xamlPanel);
			}
		}
	}

	public class XamlPanel
	{
		public int Order { get; set; }
		public string Name { get; set; }
	}
}
