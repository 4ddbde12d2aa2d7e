using System.Windows;
using Pellarex.EstroAF.WPF;

namespace Configurator
{
	/// <summary>
	/// Main window of the configurator. It hands itself to EstroApplication.Run before
	/// InitializeComponent, so the framework's start (login, then the navigator that the
	/// NavigatorAssembly setting names) runs when the window initialises. The navigator adds itself
	/// to the window's Grid.
	/// </summary>
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			EstroApplication.Run(this);
			InitializeComponent();
		}
	}
}
