using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Percipienti
{
    #region ProformaPercipientiReportManager
    /// <summary>
    /// Manager per la form ProformaPercipientiReportForm
    /// </summary>
    public class ProformaPercipientiReportManager : UIManagerBase
    {
        #region Declarations
        protected ReportCommand mServerCommand = null;
		#endregion

		#region Properties

		/// <summary>
		/// Sezionale IVA
		/// </summary>
		public CodeControlDescriptor SezionaleIva { get; protected set; }
		/// <summary>
		/// Proprieta
		/// </summary>
		public CodeControlDescriptor Proprieta { get; protected set; }
		/// <summary>
		/// Fornitore
		/// </summary>
		public CodeControlDescriptor Fornitore { get; protected set; }
		
		/// <summary>
		/// Gets the Entity object
		/// </summary>
		public ProformaPercipientiReportEntity Entity
        {
            get
            {
                return (ProformaPercipientiReportEntity)mEntity;
            }
        }
		#endregion
		
		/// <summary>
        /// Handler evento inizializzazione
        /// </summary>
        public override void OnInit()
        {
            //istanzio ed alloco le variabili
            mServerCommand = CreateCommand<ReportCommand>();
            // Lookup views are set at init, before any browse on these fields can open.
            SezionaleIva.ViewName = "SezionaliIvaPassivi";
            Proprieta.ViewName = "ProprietaPrimeNote";
            Fornitore.ViewName = "AnagraficaFornitori";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        /// <summary>
        /// Gestione evento dopo un'azione
        /// </summary>
        /// <param name="action"></param>
        protected override void OnAfterAction(string action)
        {
            // Base handling runs before the reset, so it still sees this print's
            // ProformaDatiParcella; the next Preview then starts from null.
            base.OnAfterAction(action);

            switch (action)
            {
                //Stampa
                case "Preview":
                    //azzeramente risultato query ProformaDatiParcella per evitare errore dati doppi in Browser campi Ritenute 
                    Entity.ProformaDatiParcella = null;
                    break;
            }
        }
    }
    #endregion
}
