/*
 * Two settable double properties plus an integer ZIndex for a graph value.
 */
namespace Pellarex.EstroAF.WPF.Interfaces {
	public interface IGraphValue {
		double X { get; set; }
		double Y { get; set; }
		int ZIndex { get; set; }
	}
}
