namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for DisponibilitaArticoli.xaml
    /// </summary>
    public partial class DisponibilitaArticoli : Pellarex.EstroAF.WPF.WindowReportBase
    { 
        public DisponibilitaArticoli()
        {
            // Loads the XAML; filter fields such as CodArtDa are null before this call.
            InitializeComponent();
        }
    }
}
