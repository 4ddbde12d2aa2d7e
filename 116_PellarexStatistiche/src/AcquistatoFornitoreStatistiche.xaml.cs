using System.Windows;
using System.Windows.Controls;
using ClassLibraryAF.Utility;
using DatiComuniEntity;
using EstroAF.ParameterNames;
using EstroAF.Services;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.StampeEC;
using Statistiche.Generic;
using Statistiche.Entity;
using StatisticheEntity;
using Utility;
using ValviMex.AccessControl;
using NameLibrary.AccessControl;
using EstroAF.DynamicConfiguration;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for AcquistatoFornitoreStatistiche.xaml
    /// </summary>
    public partial class AcquistoFornitoreStatistiche : WindowReportBase
    {
        /// <summary>
        /// The XAML x:Class names AcquistoFornitoreStatistiche, not the file name, so renaming this
        /// class means changing x:Class as well.
        /// </summary>
        public AcquistoFornitoreStatistiche()
        {
            InitializeComponent();
        }
    }
}
