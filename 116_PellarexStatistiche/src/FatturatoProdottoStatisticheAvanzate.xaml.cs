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
    /// Interaction logic for FatturatoProdottoStatisticheAvanzate.xaml
    /// </summary>
    public partial class FatturatoProdottoStatisticheAvanzate : DynamicContainerBase
    {
        public FatturatoProdottoStatisticheAvanzate()
        {
            // Builds the XAML. The group box Cliente and the code field Cliente1 need distinct
            // x:Name values in one namescope.
            InitializeComponent();
        }
    }
}
