/*
 * Application menu content that can be activated through a single Activate call.
 */
namespace Pellarex.EstroAF.WPF.Core {
	public interface IUIApplicationMenuContent {
		void Activate();
	}
}
