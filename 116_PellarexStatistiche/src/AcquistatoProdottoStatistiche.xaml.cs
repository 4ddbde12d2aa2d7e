using System.Windows;
using System.Windows.Controls;
using EstroAF.Services;
using Statistiche.Entity;
using StatisticheEntity;
using ClassLibraryAF.Utility;
using EstroAF.ParameterNames;
using Statistiche.Generic;
using SubSystems;
using Utility;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.StampeEC;
using DatiComuniEntity;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for AcquistatoProdottoStatistiche.xaml
    /// </summary>
    public partial class AcquistatoProdottoStatistiche : WindowReportBase
    {
        public AcquistatoProdottoStatistiche()
        {
            // Loads the XAML, creating the DaCodArt/ACodArt range and the DescrizioneArticolo text
            // field. These are null until it returns.
            InitializeComponent();
        }
    }
}
