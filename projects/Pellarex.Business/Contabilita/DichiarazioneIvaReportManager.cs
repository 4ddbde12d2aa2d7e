using EstroAF = Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Base for the VAT report screens. Subclasses use the mServerCommand created here, so
    /// overrides of OnInit must call base.
    /// </summary>
    public class DichiarazioneIvaReportManager : EstroAF.UIManagerBase
    {
        /// <summary>
        /// Manager per la maschera di stampa della liquidazione IVA.
        /// </summary>
        protected EstroAF.ReportCommand mServerCommand;

        public DichiarazioneIvaReportEntity Entity
        {
            get { return (DichiarazioneIvaReportEntity)mEntity; }
        }

        public DichiarazioneIvaReportManager()
        {
        }

        public override void OnInit()
        {
            // inizializzo il command utilizzato al momento del preview e della stampa
            mServerCommand = CreateCommand<EstroAF.ReportCommand>();
        }


    }
}
