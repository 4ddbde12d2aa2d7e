/*
 * Company-level version of the purchased/invoiced turnover report. It runs the base initialisation
 * first and then creates its own report command. After data loads, the inherited IncludiFatture
 * option is locked for the returned-goods document family and unlocked for every other family.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Operativi
{
    public class FatturatoAcquistatoAziendaManager : FatturatoAcquistatoManager
    {
        protected ReportCommand mServerCommand;
        public FatturatoAcquistatoAziendaManager()
        {
        }
       

        public FatturatoAcquistatoAziendaEntity Entity { get { return mEntity as FatturatoAcquistatoAziendaEntity; } }


        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ReportCommand>();
        }
        protected override void OnDataLoaded()
        {

            base.OnDataLoaded();
            // The option is recomputed on every load, so switching the document family before a
            // reload can unlock it again.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.DocumentoResoso)
            {
                IncludiFatture.IsReadOnly = true;
            }
            else
            {
                IncludiFatture.IsReadOnly = false;
            }

        }
    }
}
