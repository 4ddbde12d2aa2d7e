using Pellarex.EstroAF.WPF;

namespace Pellarex.Common
{
    /// <summary>
    /// Interaction logic for DettagliMovimentazioneDatiAnagrafici.xaml.
    /// </summary>
    public partial class DettagliMovimentazioneDatiAnagrafici : WindowModalBase
    {
        /// <summary>Initializes a new instance of the <see cref="DettagliMovimentazioneDatiAnagrafici"/> class.</summary>
        public DettagliMovimentazioneDatiAnagrafici()
        {
            // No command handler is overridden, so every command goes to WindowModalBase. This
            // window declares no grid.
            InitializeComponent();
        }
    }
}
