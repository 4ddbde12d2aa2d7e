/*
 * Drives the UI of a wizard that dismisses fixed assets. It binds lookup views and filters to the
 * code controls and keeps the quantity to dismiss on each asset row in step with its serial-number
 * rows. It rescales that row's values in proportion and has the entity recompute the dismissal
 * result. OnInit must run first, because it creates the wizard command whose AlbeTor handle feeds
 * the later exercise, document-property and currency lookups. The entity's CurrentState ("Filtri",
 * "Selezione", "Esito") decides which navigation actions are enabled, when the date check runs and
 * when the negative outcome is highlighted.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    public class DismissioneCespitiManager : UIManagerBase
    {
        #region Properties
        /// <summary>
        /// Mantiene il riferimento al command corrente
        /// </summary>
        protected WizardCommand mServerCommand;

        #region Entity

        /// <summary>
        /// Entity di tipo DismissioneCespitiEntity
        /// </summary>
        public DismissioneCespitiEntity Entity
        {
            get { return (DismissioneCespitiEntity)mEntity; }
        }

        #endregion

        #region Control

        /// <summary>
        /// Esercizio
        /// </summary>
        public CodeControlDescriptor Esercizio { get; protected set; }

        /// <summary>
        /// Sottoclasse
        /// </summary>
        public CodeControlDescriptor SottoClasse { get; protected set; }

        /// <summary>
        /// Gruppo
        /// </summary>
        public CodeControlDescriptor Categoria { get; protected set; }

        /// <summary>
        /// CodiceSottoclasseDes
        /// </summary>
        public CodeControlDescriptor CodClasse { get; protected set; }

        /// <summary>
        /// Sezionale
        /// </summary>
        public CodeControlDescriptor Sezionale { get; protected set; }

        /// <summary>
        /// CodiceCausaleDismissione
        /// </summary>
        public CodeControlDescriptor CausaliCespiti { get; protected set; }

        /// <summary>
        /// ProprietaDocumento
        /// </summary>
        public CodeControlDescriptor ProprietaPrimeNoteCont { get; protected set; }

        /// <summary>
        /// RigheDaContabilizzare
        /// </summary>
        public GridControlDescriptor RigheDaContabilizzare { get; protected set; }

        /// <summary>
        /// CodConto
        /// </summary>
        public CodeControlDescriptor RigheDaContabilizzare_CodConto { get; protected set; }

        /// <summary>
        /// RigheMatricole
        /// </summary>
        public GridControlDescriptor RigheMatricole { get; protected set; }

        /// <summary>
        /// EsitoGenerazioneMovimenti
        /// </summary>
        public OperationResultControlDescriptor Esito { get; protected set; }

        /// <summary>
        /// RigheDaDismettere
        /// </summary>
        public ListViewControlDescriptor RigheDaDismettere { get; protected set; }
        #endregion
        #endregion

        #region Methods

        #region Event Managment

        /// <summary>
        /// Wires each lookup control to its view and filter callback and blocks adding or deleting
        /// rows on both grids, so rows come only from the entity. It also hooks the two edit guards
        /// and the outcome click handler. mServerCommand is assigned here, and every later AlbeTor
        /// lookup depends on it.
        /// </summary>
        public override void OnInit()
        {
            //recuparo il riferimento al command
            mServerCommand = base.CreateCommand<WizardCommand>();

            //Gluing dei filtri logici al controllo dell'esercizio
            Esercizio.ViewName = "Esercizi";
            // Filter callbacks read entity values when they are invoked, not when they are wired,
            // so they follow what the user has already chosen.
            Esercizio.BrowserFilter = Esercizio_BrowserFilter;

            Categoria.ViewName = "CategorieCespiti";
            Categoria.BrowserFilter = Categoria_BrowserFilter;

            SottoClasse.ViewName = "SottoClasseCespiti";
            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;

            CodClasse.ViewName = "NumerazioneCespiti";
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;

            Sezionale.ViewName = "SezionaliContabili";
            Sezionale.BrowserFilter = Sezionale_BrowserFilter;

            CausaliCespiti.ViewName = "CausaliCespiti";
            CausaliCespiti.BrowserFilter = CausaliCespiti_BrowserFilter;

            ProprietaPrimeNoteCont.ViewName = "ProprietaPrimeNoteCont";

            RigheDaContabilizzare.AllowAddNew = false;
            RigheDaContabilizzare.AllowDelete = false;

            RigheDaContabilizzare_CodConto.ViewName = "PianoDeiContiSoloSottoconti";
            // The account code mask comes from the current user context, and browsing starts from
            // UIUtility.BrowserStartPDC.
            RigheDaContabilizzare_CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            RigheDaContabilizzare_CodConto.BrowserStart = UIUtility.BrowserStartPDC;

            // This guard rejects manual quantity edits on material assets unless serial numbers
            // are dismissed automatically.
            RigheDaContabilizzare.BeforeDataEdit = RigheDaContabilizzare_BeforeDataEdit;

            RigheMatricole.AllowAddNew = false;
            RigheMatricole.AllowDelete = false;
            // This is the mirror guard: it rejects toggling Dismesso on a serial number when
            // dismissal is automatic.
            RigheMatricole.BeforeDataEdit = RigheMatricole_BeforeDataEdit;

            Esito.PositiveControlDescriptor.UserSelect = Esito_UserSelect;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The subclass stays read-only until a class is set, because its browser filters on
            // Entity.Classe.
            SottoClasse.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Classe);

            // Column visibility depends on an entity flag that exists only once data is loaded, so
            // it is set here rather than in OnInit.
            NascondiDismissione();
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                // Opens the asset card for the row selected in RigheDaDismettere; OnAllowAction
                // enables this only when that row has an asset code.
                case ("CMVisualizzaCespite"):
                    var item = RigheDaDismettere.CurrentItem as RigaCespitiDaDismettere;
                    if (item != null)
                        ClientCommand.ShowCard("CespitiInAmm", item.CodCespite);
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Esercizio":
                    // A new exercise reloads its defaults and then re-reads the accounting
                    // document properties for Entity.ProprietaPrimeNote.
                    Entity.SetDefaultEsercizio(AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.Esercizio));
                    Entity.SetProprietaPrimaNota(AlbeTorCommon.GetProprietaDocumentoContabile(mServerCommand.AlbeTor, Entity.ProprietaPrimeNote));
                    break;
                case "Proprietà":
                    // Changing only the properties re-reads them without touching the exercise
                    // defaults.
                    Entity.SetProprietaPrimaNota(AlbeTorCommon.GetProprietaDocumentoContabile(mServerCommand.AlbeTor, Entity.ProprietaPrimeNote));
                    break;
                case "Classe":
                    SottoClasse.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Classe);
                    // The subclass is cleared because it was chosen under the previous class
                    // filter.
                    Entity.Sottoclasse = String.Empty;
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Serial-number edits are applied to the asset row currently selected in
            // RigheDaContabilizzare, which is the master of those serial rows.
            var item = RigheDaContabilizzare.CurrentItem as RigaCespitiDaDismettere;

            switch (e.Property)
            {
                //Variazione che dipende dalle righe matricole sotto
                //deve tener conto del valore di partenza
                case "Dismesso":
                    // Each ticked serial number adds one unit to the asset row and each unticked
                    // one removes one. old keeps the quantity before the step as the scaling base.
                    // Example: with old 2, ticking a third serial gives 3, and ModificaQuantita
                    // scales the values by 3/2.
                    var child = e.CurrentItem as RigaMatricoleDaDismettere;
                    var old = item.QtaDaDismettere;
                    int newQtaDaDismettere = 0;
                    if (child.Dismesso)
                    {
                        newQtaDaDismettere = ++item.QtaDaDismettere;
                    }
                    else
                    {
                        newQtaDaDismettere = --item.QtaDaDismettere;
                    }
                    ModificaQuantita(item, newQtaDaDismettere, old);
                    Entity.CalcolaRisultatoDismissione(item);
                    break;
                case "RicavoVendita":
                    // A change in sale revenue affects only the outcome, so just the result is
                    // recomputed.
                    Entity.CalcolaRisultatoDismissione(item);
                    break;
                case "QtaDaDismettere":
                    //Modifico il valore
                    if (item.TipoCespite != TipologiaCespite.Materiale || Entity.DismissioneAutomaticaMatricole)
                    {
                        // e.OldValue supplies the previous quantity as the scaling base. For
                        // material assets with manual serial selection, the quantity changes only
                        // through the Dismesso case.
                        ModificaQuantita(item, item.QtaDaDismettere, (int)e.OldValue);
                        Entity.CalcolaRisultatoDismissione(item);
                    }
                    //se sono un cespite materiale la qtà non ammette modifiche svincolate dalle matricole
                    break;

                default:
                    // Properties not handled above go to the base handling unchanged.
                    base.OnDataSlaveChanged(e);
                    break;
            }
        }

        /// <summary>
        /// PreviousPhase is disabled once the outcome is shown. LastPhase is disabled in the three
        /// listed states and allowed in any other. NextPhase and unlisted actions fall through to
        /// true.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "PreviousPhase":
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    switch (Entity.CurrentState)
                    {
                        case "Filtri":
                        case "Selezione":
                        case "Esito":
                            return false;
                    }
                    break;
                case "NextPhase":
                    break;
                case "CMVisualizzaCespite":
                    // Enabled only when a dismissal row is selected and its asset code is not
                    // empty.
                    RigaCespitiDaDismettere item = RigheDaDismettere.CurrentItem as RigaCespitiDaDismettere;
                    if (item != null && !String.IsNullOrEmpty(item.CodCespite))
                        return true;
                    return false;
            }
            return true;
        }

        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);
            //Questi controllo sono validi solo sul superamento della prima pagina di filtri
            //se slittassi sulla validazione di esercizio alle righe tutto come effetto risulterebbe bloccato.            
            MessageList messages = new MessageList();

            if (Entity.CurrentState == "Filtri")
            {
                // Both the registration date and the competence date must fall inclusively between
                // InizioEsercizio and FineEsercizio. Otherwise a warning, not an error, is added.
                if (!(Entity.InizioEsercizio <= Entity.DataRegistrazione && Entity.FineEsercizio >= Entity.DataRegistrazione
                   && Entity.InizioEsercizio <= Entity.DataCompetenza && Entity.FineEsercizio >= Entity.DataCompetenza))
                {
                    messages.Add(new MessageItem("Le date contabili sono incongruenti con l'Esercizio.", -1, MessageType.Warning));
                }
            }
            return messages;
        }

        protected override void OnAfterAction(string action)
        {
            //Decido se evidenziare la segnalazione sugli esiti errati
            if (Entity.CurrentState == "Esito")
                Esito.ShowNegativeResult = Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty;
        }
        #endregion

        private void NascondiDismissione()
        {
            // Clearing first makes Dismesso visible again when the flag is off, since an entry
            // added on an earlier load would otherwise remain.
            RigheMatricole.HiddenColumns.Clear();
            if (Entity.DismissioneAutomaticaMatricole)
                RigheMatricole.HiddenColumns.Add("Dismesso");
        }

        /// <summary>
        /// Metodo che si occupa di ricalcolare i valori di riga sulla base della variazione della quantità da dismettere
        /// </summary>
        /// <param name="rigaCespite"></param>
        /// <param name="nuovaQta"></param>
        /// <param name="oldQtaDaDismettere"></param>
        private void ModificaQuantita(RigaCespitiDaDismettere rigaCespite, int nuovaQta, int oldQtaDaDismettere)
        {
            // The base currency of the exchange data supplies the rounding used for every scaled
            // value.
            var c = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor);

            rigaCespite.QtaDaDismettere = nuovaQta;

            //Ho tolto dismissione, ritorno ai valori originari
            if (oldQtaDaDismettere == 0)
            {
                // A previous quantity of zero means the row is coming back from no dismissal, so
                // the saved Old values are restored and no division by zero takes place.
                rigaCespite.ValoreDaDismettere = rigaCespite.OldValoreDaDismettere;
                rigaCespite.ValoreNetto = rigaCespite.OldValoreNetto;
                rigaCespite.ValoreNettoCivilistico = rigaCespite.OldValoreNettoCivilistico;
                rigaCespite.QuotaGiaAmmortizzata = rigaCespite.OldQuotaGiaAmmortizzata;
                rigaCespite.QuotaGiaAmmortizzataCivilistica = rigaCespite.OldQuotaGiaAmmortizzataCivilistica;
            }
            //E' la prima volta che dismeto, salvo tutti i valori come valori originari
            else
            {
                // Current values are copied into the Old fields before scaling, so a later step
                // from quantity zero has something to restore.
                rigaCespite.OldValoreDaDismettere = rigaCespite.ValoreDaDismettere;
                rigaCespite.OldValoreNetto = rigaCespite.ValoreNetto;
                rigaCespite.OldValoreNettoCivilistico = rigaCespite.ValoreNettoCivilistico;
                rigaCespite.OldQuotaGiaAmmortizzata = rigaCespite.QuotaGiaAmmortizzata;
                rigaCespite.OldQuotaGiaAmmortizzataCivilistica = rigaCespite.QuotaGiaAmmortizzataCivilistica;

                // Each value is scaled by nuovaQta/oldQtaDaDismettere and rounded in base
                // currency. Example: 1000 with old 4 and new 3 gives 1000/4*3 = 750.
                rigaCespite.ValoreDaDismettere = c.ValutaBase.Arrotonda(rigaCespite.ValoreDaDismettere / oldQtaDaDismettere * nuovaQta);
                rigaCespite.ValoreNetto = c.ValutaBase.Arrotonda(rigaCespite.ValoreNetto / oldQtaDaDismettere * nuovaQta);
                rigaCespite.ValoreNettoCivilistico = c.ValutaBase.Arrotonda(rigaCespite.ValoreNettoCivilistico / oldQtaDaDismettere * nuovaQta);
                rigaCespite.QuotaGiaAmmortizzata = c.ValutaBase.Arrotonda(rigaCespite.QuotaGiaAmmortizzata / oldQtaDaDismettere * nuovaQta);
                rigaCespite.QuotaGiaAmmortizzataCivilistica = c.ValutaBase.Arrotonda(rigaCespite.QuotaGiaAmmortizzataCivilistica / oldQtaDaDismettere * nuovaQta);                

            }    
        }

        private void Esercizio_BrowserFilter(BrowserFilterArg arg)
        {
            // Offers only exercises whose AmmortamentoEffettuato and EsercizioChiuso are both 0.
            arg.Filters.Add(new DataParameter("AmmortamentoEffettuato", "AmmortamentoEffettuato", null, DataType.Int, Operator.Equal, 0));
            arg.Filters.Add(new DataParameter("EsercizioChiuso", "EsercizioChiuso", null, DataType.Int, Operator.Equal, 0));
        }

        private void Categoria_BrowserFilter(BrowserFilterArg arg)
        {
            // Excludes categories whose TipoCespite is Immobilizzazioni.
            arg.Filters.Add(new DataParameter("TipoCespite", "TipoCespite", null, DataType.Int, Operator.NotEqual, Pellarex.Enum.TipologiaCespite.Immobilizzazioni));
        }

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // Lists only the subclasses of the class currently set on the entity.
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
        }

        private void CodClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // Restricts numbering entries to the currently selected exercise.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.Esercizio));
        }

        /// <summary>
        /// Restricts ledger sections to the currently selected exercise.
        /// </summary>
        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            //non so se possa avere senso filtrare per classe perchè non andrebbe a filtrare per la classe di quel cespite
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.Esercizio));
        }

        private void CausaliCespiti_BrowserFilter(BrowserFilterArg filter)
        {
            // Keeps only causals with OpeValoreDismesso equal to 1 and both OpeQta and
            // OpeCostoStorico equal to -1.
            filter.Filters.Add(new DataParameter("OpeValoreDismesso", "OpeValoreDismesso", null, DataType.Int, Operator.Equal, 1));
            filter.Filters.Add(new DataParameter("OpeQta", "OpeQta", null, DataType.Int, Operator.Equal, -1));
            filter.Filters.Add(new DataParameter("OpeCostoStorico", "OpeCostoStorico", null, DataType.Int, Operator.Equal, -1));
        }

        private void RigheMatricole_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var ritmo = arg.CurrentItem as RigaMatricoleDaDismettere;

            if (arg.Property == "Dismesso")
            {
                // Setting CancelMessage rejects the edit and shows that text.
                if (Entity.DismissioneAutomaticaMatricole)
                    arg.CancelMessage = new TextItem("Impossibile modificare il valore: dismissione automatica matricole abilitata nei parametri", -1);
            }
        }

        private void RigheDaContabilizzare_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var ritmo = arg.CurrentItem as RigaCespitiDaDismettere;

            if (arg.Property == "QtaDaDismettere")
            {
                // Material assets get their quantity from ticked serial numbers, so direct edits
                // are rejected unless automatic dismissal is enabled.
                if (ritmo.TipoCespite == TipologiaCespite.Materiale && !Entity.DismissioneAutomaticaMatricole)
                    arg.CancelMessage = new TextItem("Impossibile modificare il valore: cespite di tipo materiale. Selezionare le matricole", -1);
            }
        }

        private void Esito_UserSelect(UserSelectArg arg)
        {

            // Keeps the outcome window open so more cards can be opened from it.
            arg.CloseWindow = false;
            var esito = arg.CurrentItem as DismissioneCespitiRigaEsitoPositivo;
            if (esito == null)
                return;

            // One row may open two cards: the asset movement card when its id is nonzero and the
            // accounting entry card when the document id is nonzero.
            if (esito.IdMovCespite != 0)
                ClientCommand.ShowCard("MovimentiCespiti", esito.IdMovCespite);

            if (esito.IdDoc != 0)
                ClientCommand.ShowCard("PrimeNoteContabili", esito.IdDoc);
        }
    }
        #endregion
}
