using System;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Percipienti
{
    #region CertificazioneRitenuteReportManager
    /// <summary>
    /// Manager per la form CertificazioneRitenuteReportForm
    /// </summary>
    public class CertificazioneRitenuteReportManager : UIManagerBase
    {
        #region Declarations
        protected ReportCommand mServerCommand = null;
		#endregion

        #region Properties

        /// <summary>
        /// Gets the Entity object
        /// </summary>
        public CertificazioneRitenuteReportEntity Entity
        {
            get
            {
                return (CertificazioneRitenuteReportEntity)mEntity;
            }
        }

        /// <summary>
        /// Percipiente
        /// </summary>
        public CodeControlDescriptor Percipiente { get; protected set; }

        /// <summary>
        /// Conservazione sostitutiva
        /// </summary>
        public ControlDescriptor ConservazioneSostitutiva { get; protected set; }
        #endregion

        /// <summary>
        /// Handler evento inizializzazione
        /// </summary>
        public override void OnInit()
        {
            //istanzio ed alloco le variabili
            mServerCommand = CreateCommand<ReportCommand>();
            Percipiente.ViewName = "AnagraficaFornitori";
            Percipiente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Percipiente.BrowserFilter = Percipiente_BrowserFilter;
            // The archiving option can only be changed when the substitute-storage module is
            // licensed; otherwise it stays read-only.
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(Enum.ModuliGestionali.ConservazioneSostitutiva);
        }

        /// <summary>
        /// Gestione evento DataChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            #region CambiamentoStatoConservazioneSostitutiva
            // Turning archiving on clears the payee (0 means none chosen) and locks the selector,
            // so an archiving run never targets a single payee.
            if (e.Property=="AbilitaConservazioneSostitutiva")
            {
                if (Entity.AbilitaConservazioneSostitutiva)
                {
                    Entity.IdAnagrafica = 0;
                    Percipiente.IsReadOnly = true;
                }
                else
                {
                    // Turning archiving off only unlocks the selector; the cleared payee is not
                    // restored.
                    Percipiente.IsReadOnly = false;
                }
            }
            #endregion
        }


        /// <summary>
        /// Filtro browser percipienti
        /// </summary>
        /// <param name="arg"></param>
        private void Percipiente_BrowserFilter(BrowserFilterArg arg)
        {
            //Filtro
            arg.Filters.Add(new DataParameter("Percipiente", "Percipiente", null, DataType.Boolean, Operator.Equal, true));
        }

        /// <summary>
        /// Gestione evento prima di un'azione
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                //Stampa certificazione
                case "PreviewNew":
                    //disabilito la conservazione sostitutiva che dovrà essere fatto tramite l'altro bottone
                    //in questo modo eviterò problemi di doppia stampa
                    ConservazioneSostitutiva.IsReadOnly = true;
                    // After PreviewNew the archiving option stays read-only, since nothing in this
                    // manager sets IsReadOnly back to false.
                    return base.OnBeforeAction(action);
                    
                default:
                    return base.OnBeforeAction(action);
            }
        }


        /// <summary>
        /// Gestione evento permesso processo
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        protected override bool OnAllowAction(string action)
        {
            // The two print actions depend on the same flag in opposite ways, so exactly one of
            // them is allowed at any time.
            switch (action)
            {
                // Esecuzione di Stampa certificazione
                case "PreviewNew":
                    return !Entity.AbilitaConservazioneSostitutiva;

                case "Conservation":
                    return Entity.AbilitaConservazioneSostitutiva;

                default:
                    return base.OnAllowAction(action);
            }
        }
    }
    #endregion
}
