/*
 * Handler signature for events that initialize an application menu item.
 */
namespace Pellarex.EstroAF.WPF.Core {
	public delegate void InizializeApplicationMenuItemHandler(object sender, InizializeApplicationMenuItemArgs e);
}
