/*
 * Holds a node graph and prepares it, with or without zoom.
 */
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Interfaces {
	public interface IGraphContainer {
		void PrepareGraph(bool withZoom);
		IGraph NodeGraph { get; }
	}
}
