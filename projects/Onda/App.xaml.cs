using System.Windows;

namespace Onda
{
	/// <summary>
	/// The client program (Onda.exe, the name that the setup and the launcher start). Its StartupUri
	/// opens MainWindow.
	/// </summary>
	public partial class App : Application
	{
	}
}
