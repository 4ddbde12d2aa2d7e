/*
 * Code-behind for a dynamic container that only builds the components declared in its XAML, with
 * no further logic of its own.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.Statistiche {
    /// <summary>
    /// Logica di interazione per AcquistatoAreaStatisticheAvanzate.xaml
    /// </summary>
    public partial class AcquistatoAreaStatisticheAvanzate : DynamicContainerBase {
        public AcquistatoAreaStatisticheAvanzate() {
            InitializeComponent();
        }
    }
}
