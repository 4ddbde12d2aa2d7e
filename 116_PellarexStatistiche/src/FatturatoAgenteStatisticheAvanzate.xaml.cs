using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
using EstroAF.Services;
using Statistiche.Entity;
using StatisticheEntity;
using ClassLibraryAF.Utility;
using EstroAF.ParameterNames;
using Statistiche.Generic;
using SubSystems;
using Utility;
using DatiComuniEntity;
using Pellarex.EstroAF.WPF.StampeEC;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for FatturatoAgenteStatisticheAvanzate.xaml
    /// </summary>
    public partial class FatturatoAgenteStatisticheAvanzate : DynamicContainerBase
    {
        public FatturatoAgenteStatisticheAvanzate()
        {
            // Loads the XAML. The checkbox Agente becomes a field here, so no other element can
            // reuse that name.
            InitializeComponent();
        }
    }
}
