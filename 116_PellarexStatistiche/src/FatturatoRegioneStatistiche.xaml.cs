using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.StampeEC;
using EstroAF.DynamicConfiguration;
using EstroAF.ParameterNames;
using EstroAF.Services;
using Statistiche.Entity;
using StatisticheEntity;
using DatiComuniEntity;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Logica di interazione per FatturatoRegioneStatistiche.xaml
    /// </summary>
    public partial class FatturatoRegioneStatistiche : WindowReportBase
    {
        public FatturatoRegioneStatistiche()
        {
            // Creates the DaRegione and ARegione range fields with the rest of the XAML. None
            // exist before this call.
            InitializeComponent();
        }     
    }
}
