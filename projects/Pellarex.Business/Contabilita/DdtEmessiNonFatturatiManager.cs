using EstroAF = Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Screen for issued delivery notes not yet invoiced. It only creates the report command and
    /// narrows Entity.
    /// </summary>
    public class DdtEmessiNonFatturatiManager : EstroAF.UIManagerBase
    {
        /// <summary>
        /// Manager per la maschera di stampa dei ddt emessi (inviati)
        /// non fatturati (non matchati).
        /// </summary>
        protected EstroAF.ReportCommand mServerCommand;

        public new DdtEmessiNonFatturatiEntity Entity
        {
            // The direct cast throws when mEntity has another type.
            get { return (DdtEmessiNonFatturatiEntity)mEntity; }
        }


        public DdtEmessiNonFatturatiManager()
        {
        }


        public override void OnInit()
        {
            // inizializzo il command utilizzato al momento del preview e della stampa
            mServerCommand = CreateCommand<EstroAF.ReportCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
