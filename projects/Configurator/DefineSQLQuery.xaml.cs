/*
 * Modal window whose code-behind only loads its XAML-defined layout.
 */
using Pellarex.EstroAF.WPF;

namespace Configurator
{
	public partial class DefineSQLQuery : WindowModalBase
	{
		public DefineSQLQuery()
		{
			InitializeComponent();
		}
	}
}
