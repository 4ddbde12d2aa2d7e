using System.Windows;
using DatiComuniEntity;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.StampeEC;
using StatisticheEntity;
using Utility;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Logica di interazione per AcquistatoFornitoreAvanzateStat.xaml
    /// </summary>
    public partial class AcquistatoFornitoreAvanzateStat : DynamicContainerBase
    {
        public AcquistatoFornitoreAvanzateStat()
        {
            // Named fields such as Comparato and IncludiFatture stay null until this call loads
            // the XAML.
            InitializeComponent();
        }
    }
}
