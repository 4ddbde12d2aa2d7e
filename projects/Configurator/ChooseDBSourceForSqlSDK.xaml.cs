/*
 * Modal window on WindowModalBase; the constructor only loads the XAML, and all behavior comes
 * from markup and base class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Configurator
{
	/// <summary>
	/// Interaction logic for ChooseDBSourceForSqlSDK.xaml
	/// </summary>
	public partial class ChooseDBSourceForSqlSDK : WindowModalBase
	{
		#region Constructors
		public ChooseDBSourceForSqlSDK()
		{
			InitializeComponent();
		}
		#endregion
	}
}
