/*
 * Supplies a grid designer with column definitions including advanced columns for a list, a
 * service client and user grid definitions.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.Core {
	public interface IGridDesignerHost {
		CustomColumnDefinitions GetXamlColumnDefinitionWithAdvancedColumn(IListBinding list);
		AbstractServiceClient GetAbstractServiceClient();
		UserGridDefinitions GetUserGridDefinitions();
	}
}
