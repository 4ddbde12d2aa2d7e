/*
 * Extends IGraph with fit-to-view, real-size and stepwise zoom operations.
 */
namespace Pellarex.EstroAF.WPF.Interfaces {
	public interface IZoomableGraph : IGraph {
		void ScaleToFit();
		void AdaptToScreen();
		void ShowRealSize();

		void ZoomIn();
		void ZoomOut();
	}
}
