using System.Windows;
using System.Windows.Controls;
using ClassLibraryAF.Utility;
using DatiComuniEntity;
using EstroAF.ParameterNames;
using EstroAF.Services;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.StampeEC;
using Statistiche.Entity;
using Statistiche.Generic;
using StatisticheEntity;
using Utility;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for AcquistatoAziendaStatistiche.xaml
    /// </summary>
    public partial class AcquistatoAziendaStatistiche : WindowReportBase
    {
        public AcquistatoAziendaStatistiche()
        {
            // Loads the XAML. TipoStampaComparata and IncludiFatture sit directly in the panel,
            // outside any group box.
            InitializeComponent();
        }
    }
}
