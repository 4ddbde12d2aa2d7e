/*
 * Modal window on WindowModalBase whose behavior comes wholly from its XAML and base class; the
 * constructor only loads the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Configurator
{
	/// <summary>
	/// Interaction logic for CheckDatabaseRequirement.xaml
	/// </summary>
	public partial class CheckDatabaseRequirement : WindowModalBase
	{
		#region Constructors
		public CheckDatabaseRequirement()
		{
			InitializeComponent();
		}
		#endregion
	}

}
