/*
 * Report window built on WindowReportBase; the constructor only loads its XAML, and nothing else
 * is declared.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
namespace Pellarex.Statistiche
{
    /// <summary>
    /// Logica di interazione per FatturatoRegioneStatistiche.xaml
    /// </summary>
    public partial class FatturatoRegioneStatistiche : WindowReportBase
    {
        public FatturatoRegioneStatistiche()
        {
            // Creates the XAML-declared controls; named elements are unset before this call.
            InitializeComponent();
        }     
    }
}
