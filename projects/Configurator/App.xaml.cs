using System.Windows;
using Pellarex.EstroAF.WPF;
using System.Windows.Resources;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Configurator
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{		
	}
}
