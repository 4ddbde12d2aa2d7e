/*
 * Modal window on WindowModalBase; the constructor only loads the XAML, and everything else comes
 * from markup and base.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Configurator
{
	/// <summary>
	/// Interaction logic for OnlineCustomSyncTable.xaml
	/// </summary>
	public partial class OnlineCustomSyncTable : WindowModalBase
	{
		#region Constructors
		public OnlineCustomSyncTable()
		{
			InitializeComponent();
		}
		#endregion
	}
}
