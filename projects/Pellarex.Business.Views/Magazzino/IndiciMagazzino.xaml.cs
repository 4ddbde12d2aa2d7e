namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for IndiciMagazzino.xaml
    /// </summary>
    public partial class IndiciMagazzino : Pellarex.EstroAF.WPF.WindowReportBase
    {

        public IndiciMagazzino()
        {
            // Loads the XAML; CodDep and the other named filters exist only afterwards.
            InitializeComponent();
        }
    }
}
