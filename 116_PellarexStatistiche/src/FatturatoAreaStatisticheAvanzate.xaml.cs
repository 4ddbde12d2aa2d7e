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
using ValviMex.AccessControl;
using NameLibrary.AccessControl;
using EstroAF.DynamicConfiguration;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for FatturatoAreaStatisticheAvanzate.xaml
    /// </summary>
    public partial class FatturatoAreaStatisticheAvanzate : DynamicContainerBase
    {
        public FatturatoAreaStatisticheAvanzate()
        {
            // Loads the XAML controls. Every x:Name in it, including Area, Comparato and Conai,
            // becomes a field that stays null until this completes.
            InitializeComponent();
        }
    }
}
