namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for ListaMovimentiPerData.xaml
    /// </summary>
    public partial class ListaMovimentiPerData : Pellarex.EstroAF.WPF.WindowReportBase
    {
        public ListaMovimentiPerData()
        {
            // Loads the XAML; controls nested inside the group boxes still become fields here.
            InitializeComponent();
        }
    }
}
