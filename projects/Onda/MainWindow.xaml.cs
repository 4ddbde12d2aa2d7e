using System.Windows;
using Pellarex.EstroAF.WPF;

namespace Onda
{
	/// <summary>
	/// Main window of the client. It hands itself to EstroApplication.Run before
	/// InitializeComponent, so the framework's start (login, then the navigator that the
	/// NavigatorAssembly setting names) runs when the window initialises. The navigator adds itself
	/// to the window's Grid; the title holds "Onda Vision", the name that the rebranding replaces.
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
