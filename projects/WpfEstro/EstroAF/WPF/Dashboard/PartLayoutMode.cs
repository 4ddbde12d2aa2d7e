/*
 * Lists the three display modes of a dashboard part; the presenter picks one based on cell size or
 * full-screen state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Pellarex.EstroAF.Core;
using System.Transactions;
using System.Windows.Automation;
using System.Windows.Interop;
using Pellarex.EstroAF.WPF.Dashboard.Properties;

namespace Pellarex.EstroAF.WPF.Dashboard
{
    public enum PartLayoutMode
    {
        ChartAndData = 0,
        ChartAndDataAndDetail = 1,
        OnlyChart = 2,
    }
}
