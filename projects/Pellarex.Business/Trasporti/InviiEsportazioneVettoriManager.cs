/*
 * Drives the screen of past carrier exports: it binds the carrier category lookup and, on the
 * StampaBorderaux action, prints the borderaux report for the export currently shown.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Trasporti;
using Pellarex.Enum;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Invii Esportazione Vettori Manager
    /// </summary>
    public class InviiEsportazioneVettoriManager : UIManagerBase
    {

        /// <summary>
        /// ServerCommand
        /// </summary>
        private CardCommand mServerCommand;

        /// <summary>
        /// Controllo IdCategoriaVettori.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale IdCategoriaVettori.<remarks>
        public CodeControlDescriptor IdCategoriaVettori { get; protected set; }

        #region Properties

        /// <summary>
        /// Entity
        /// </summary>
        public InviiEsportazioneVettoriEntity Entity
        {
            // Yields null rather than throwing if the loaded entity has another type.
            get { return mEntity as InviiEsportazioneVettoriEntity; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public InviiEsportazioneVettoriManager()
        {


        }

        #endregion

        /// <summary>
        /// Descrizione.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // Created here and needed by StampaBorderaux, which asks it for the report entity.
            mServerCommand = CreateCommand<CardCommand>();

            // The IdCategoriaVettori lookup browser reads the CategorieVettori view.
            IdCategoriaVettori.ViewName = "CategorieVettori";

        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();


        }
        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "StampaBorderaux":
                    // Obtains a BorderauxReportEntity by name from the server command, points it
                    // at the current export's id, and opens the RptBorderauxReport report with it;
                    // other actions only get the base handling.
                    BorderauxReportEntity borderauxReport = mServerCommand.GetEntity<BorderauxReportEntity>("BorderauxReport");
                    borderauxReport.IdEsportazioneVettori = Entity.IdEsportazione;
                    base.ClientCommand.ShowReport("RptBorderauxReport", borderauxReport);


                    break;
            }
        }
    }
}
