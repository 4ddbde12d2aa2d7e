/*
 * Picks the lookup view for Proprieta from the PrimaNotaDocumento flag. OnInit sets the Doc view,
 * and OnDataLoaded keeps it or switches to the Cont view.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class ProprietaPrimeNoteReportManager : UIManagerBase
    {            
        protected ReportCommand mServerCommand;

        /// <summary>
        /// The direct cast throws InvalidCastException when mEntity is of another type, instead of
        /// returning null.
        /// </summary>
        public ProprietaPrimeNoteReportEntity Entity => (ProprietaPrimeNoteReportEntity)mEntity;
        public CodeControlDescriptor Proprieta { get; protected set; }

        public ProprietaPrimeNoteReportManager()
        { }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            Proprieta.ViewName = "ProprietaPrimeNoteDoc";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            if (Entity.PrimaNotaDocumento)
                Proprieta.ViewName = "ProprietaPrimeNoteDoc";
            else
                Proprieta.ViewName = "ProprietaPrimeNoteCont";
        }
    }
}
