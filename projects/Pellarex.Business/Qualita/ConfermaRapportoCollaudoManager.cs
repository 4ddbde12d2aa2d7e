/*
 * Drives the confirmation dialog for a test report, exposing the document options as a checklist
 * whose entries are hidden, locked or set according to the report's outcome and state.
 * OnDataLoaded applies the defaults once the entity is loaded and stores a snapshot of four option
 * values. OnDataChanged then keeps the options consistent as the user edits them, using that
 * snapshot to put values back. OnAction hands the entity back as the dialog result when the user
 * confirms.
 */
namespace Pellarex.Qualita
{
    using System.Collections.Generic;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.Enum;

    /// <summary>
    /// MANAGER PER IL DETTAGLIO ConfermaRapportoCollaudo
    /// </summary>
    public class ConfermaRapportoCollaudoManager : UIManagerBase
    {

        #region ---- Attributi ----
        /// <summary>
        /// Dichiara il comando server Modal
        /// </summary>
        protected ModalCommand mServerCommand;
        /// <summary>
        /// Dichiara un dictionary per memorizzare lo stato dei checkbox delle opzioni
        /// </summary>
        private Dictionary<string, bool> mDictOpzioni = new System.Collections.Generic.Dictionary<string, bool>();
        #endregion

        #region ---- Proprietà ----
        /// <summary>
        /// Restituisce il controllo [OperazioniDocumento]
        /// </summary>
        public ChecklistControlDescriptor OperazioniDocumento { get; protected set; }

        /// <summary>
        /// Restituisce l'Entita' [ConfermaRapportoCollaudoEntity]
        /// </summary>
        public ConfermaRapportoCollaudoEntity Entity
        {
            // The cast throws if the loaded entity is of another type, whereas an as-cast would
            // give null.
            get { return (ConfermaRapportoCollaudoEntity)(object)mEntity; }
        }
        #endregion

        #region ---- Costruttori ----
        /// <summary>
        /// Costruttore
        /// </summary>
        public ConfermaRapportoCollaudoManager()
        {
        }
        #endregion

        #region ---- Override ----
        /// <summary>
        /// Inizializza il manager
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        /// <summary>
        /// Azioni richieste dal server
        /// </summary>
        /// <param name="action">Azione da eseguire.</param>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    // Only "Ok" sets Result; "Close" and any other action leave it untouched.
                    Entity.Result =  Entity;
                    break;
                case "Close":
                    break;
                default:
                    break;
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Stock generation starts switched on at every load, matching the branch of
            // OnDataChanged that unlocks and restores the options.
            Entity.GeneraMagazzino = true;
            // ForzaChiusura is hidden by default and becomes visible only for an open report whose
            // declarations are not filled in.
            OperazioniDocumento.HiddenValues.Add("ForzaChiusura");

            // With a positive outcome the four stock options stay visible but are locked.
            // Otherwise Difettosita is switched on by default.
            if (Entity.EsitoRapporto == Esito.Positivo)
            {
                // Il rapporto ha esito positivo, nessuna operazione coinvolgente il magazzino è permessa
                OperazioniDocumento.ReadonlyValues.Add("Ricondizionamento");
                OperazioniDocumento.ReadonlyValues.Add("Difettosita");
                OperazioniDocumento.ReadonlyValues.Add("SingoloDettaglio");
                OperazioniDocumento.ReadonlyValues.Add("PreservaDettagliEsitoPositivo");
            }
            else
            {
                //Per impostazione predefinita si prevede la 'Difettosità'
                Entity.Difettosita = true;
            }

            //In caso di rapporto aperto e dichiarazioni non compilate (o non inviate) viene nascosta la scelta generazione movimentazione fiscale
            if (Entity.StatoRapporto == StatoRapporto.DaCompilare && Entity.DichiarazioniCompilate == false)
            {
                // This reverses the default visibility: ForzaChiusura is shown, while
                // GeneraMagazzino and the four options are hidden.
                OperazioniDocumento.HiddenValues.Remove("ForzaChiusura");
                OperazioniDocumento.HiddenValues.Add("GeneraMagazzino");
                OperazioniDocumento.HiddenValues.Add("Ricondizionamento");
                OperazioniDocumento.HiddenValues.Add("Difettosita");
                OperazioniDocumento.HiddenValues.Add("SingoloDettaglio");
                OperazioniDocumento.HiddenValues.Add("PreservaDettagliEsitoPositivo");
            }

            // The snapshot is taken after the defaults above, so for a report with a non-positive
            // outcome Difettosita is stored as true.
            mDictOpzioni.Add("Ricondizionamento", Entity.Ricondizionamento);
            mDictOpzioni.Add("Difettosita", Entity.Difettosita);
            mDictOpzioni.Add("SingoloDettaglio", Entity.SingoloDettaglio);
            mDictOpzioni.Add("PreservaDettagliEsitoPositivo", Entity.PreservaDettagliEsitoPositivo);
        }

        /// <summary>
        /// Runs after a single property changes and keeps the four options consistent with that
        /// change.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "GeneraMagazzino":
                    if (Entity.GeneraMagazzino)
                    {
                        // Removing these entries also unlocks options that were locked at load
                        // because the outcome was positive.
                        OperazioniDocumento.ReadonlyValues.Remove("Ricondizionamento");
                        OperazioniDocumento.ReadonlyValues.Remove("Difettosita");
                        OperazioniDocumento.ReadonlyValues.Remove("SingoloDettaglio");
                        OperazioniDocumento.ReadonlyValues.Remove("PreservaDettagliEsitoPositivo");

                        // Values come from the load-time snapshot. Edits made while the options
                        // were enabled are not written back to it, so re-enabling restores the
                        // loaded values.
                        Entity.Ricondizionamento = mDictOpzioni["Ricondizionamento"];
                        Entity.Difettosita = mDictOpzioni["Difettosita"];
                        Entity.SingoloDettaglio = mDictOpzioni["SingoloDettaglio"];
                        Entity.PreservaDettagliEsitoPositivo = mDictOpzioni["PreservaDettagliEsitoPositivo"];
                    }
                    else
                    {
                        // Turning stock generation off both locks and clears all four options.
                        OperazioniDocumento.ReadonlyValues.Add("Ricondizionamento");
                        OperazioniDocumento.ReadonlyValues.Add("Difettosita");
                        OperazioniDocumento.ReadonlyValues.Add("SingoloDettaglio");
                        OperazioniDocumento.ReadonlyValues.Add("PreservaDettagliEsitoPositivo");
                        Entity.Ricondizionamento = false;
                        Entity.Difettosita = false;
                        Entity.SingoloDettaglio = false;
                        Entity.PreservaDettagliEsitoPositivo = false;
                    }
                    break;
                // Ricondizionamento and Difettosita exclude each other, and either one clears
                // SingoloDettaglio.
                case "Ricondizionamento":
                    if (Entity.Ricondizionamento)
                    {
                        Entity.Difettosita = false;
                        Entity.SingoloDettaglio = false;
                    }
                    else
                    {
                        Entity.Difettosita = true;
                    }
                    break;
                case "Difettosita":
                    if (Entity.Difettosita)
                    {
                        Entity.Ricondizionamento = false;
                        Entity.SingoloDettaglio = false;
                    }
                    else
                    {
                        Entity.Ricondizionamento = true;
                    }
                    break;
                // Checking SingoloDettaglio clears both of the other options. Unchecking it
                // changes nothing, so all three may end up off.
                case "SingoloDettaglio":
                    if (Entity.SingoloDettaglio)
                    {
                        Entity.Ricondizionamento = false;
                        Entity.Difettosita = false;
                    }
                    break;
                default:
                    break;
            }
        }

       
        #endregion


    }
}
