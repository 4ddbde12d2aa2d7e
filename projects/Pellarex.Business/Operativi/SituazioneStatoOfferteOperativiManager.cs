/*
 * Configures the filter screen of an offer-status report. OnInit runs the base initialisation,
 * creates the report command, and binds Articolo, Commessa and SottoCommessa to their views and
 * Anagrafica to the shared browser start.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Operativi
{
    public class SituazioneStatoOfferteOperativiManager : CategorieArticoliRptManager
    {
        #region Private Member

        protected ReportCommand mServerCommand;
        #endregion

        #region Properties

        public SituazioneStatoOfferteOperativiEntity Entity
        {
            get
            {
                // Yields null instead of throwing when the loaded entity has another type.
                return (mEntity as SituazioneStatoOfferteOperativiEntity);
            }
        }
     
        public CodeControlDescriptor Anagrafica { get; protected set; }
        public CodeControlDescriptor Articolo { get; protected set; }
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor SottoCommessa { get; protected set; }
        public CodeControlDescriptor ClasseOfferta { get; protected set; }
        public CodeControlDescriptor StatoOfferta { get; protected set; }
        #endregion

        #region Public Method


        public override void OnInit()
        {
            base.OnInit();

            //--Command Initializations 
            mServerCommand = CreateCommand<ReportCommand>();


            // Set after base.OnInit, so these view names take precedence over any it assigns.
            Articolo.ViewName = "AnagraficaArticoliServizi";
          
            Commessa.ViewName = "Commesse";
            SottoCommessa.ViewName = "SottoCommesse";
           

            Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            
        }

      
        #endregion
    }
}
