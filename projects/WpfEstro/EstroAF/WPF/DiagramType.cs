/*
 * Declares an internal enum naming chart diagram kinds: 2D, XY, radar, polar and 3D.
 */
using DevExpress.Xpf.Charts;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    #region DiagramType enum
    enum DiagramType
    {
        /// <summary>
        /// Implicitly zero, so it is the default of any unassigned DiagramType.
        /// </summary>
        NoCompatibility,
        Simple2D,
        XYDiagram,
        Radar,
        Polar,
        Simple3D,
        XYDiagram3D
    }
    #endregion
}
