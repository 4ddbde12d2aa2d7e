using System.Windows;
using System.Windows.Controls;
using DatiComuniEntity;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.StampeEC;
using EstroAF.DynamicConfiguration;
using EstroAF.ParameterNames;
using EstroAF.Services;
using Statistiche.Entity;
using StatisticheEntity;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Logica di interazione per FatturatoAgenteStatistiche.xaml
    /// </summary>
    public partial class FatturatoAgenteStatistiche : WindowReportBase
    {
        public FatturatoAgenteStatistiche()
        {
            // Loads the XAML, which declares Mese and Anno as empty group boxes. Named fields are
            // null before this call.
            InitializeComponent();
        }     
    }
}
