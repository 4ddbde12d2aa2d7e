/*
 * Code-behind for a report window that only builds the components declared in its XAML and adds no
 * logic of its own.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF;
using System.Windows;
using System.Windows.Controls;

using System.Data.SqlClient;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Logica di interazione per AcquistatoAreaStatistiche.xaml
    /// </summary>
    public partial class AcquistatoAreaStatistiche : WindowReportBase
    {
        public AcquistatoAreaStatistiche()
        {
            InitializeComponent();
        }
    }
}
