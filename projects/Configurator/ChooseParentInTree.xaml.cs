/*
 * Code-behind for a modal window that only loads its XAML-defined content.
 */
using Pellarex.EstroAF.WPF;
using System.Windows;
using System.Windows.Controls;

namespace Configurator
{
	public partial class ChooseParentInTree : WindowModalBase
	{
		public ChooseParentInTree()
		{
			InitializeComponent();
		}
	}
}
