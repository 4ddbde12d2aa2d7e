/*
 * Drives the card for an MPS plan document (PianoMPSEntity) and its grid of plan rows. OnInit
 * creates mServerCommand, binds each lookup control to its view and browser filter, and hooks the
 * row grid's detail, edit and delete events; every later server lookup goes through
 * mServerCommand, so OnInit must run first. Header and row field changes are routed through
 * OnDataChanged and OnDataSlaveChanged, which recompute quantities, conversion factors,
 * provenance, sub-order defaults and the document number. OnAllowAction decides which context
 * actions are enabled and OnAction runs them by opening modals or cards, mostly on the currently
 * selected row. The grid handlers keep each row's movement and fulfilment details consistent with
 * its quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.Analitica;
using Pellarex.Importatore;
using Pellarex.Magazzino;
using Pellarex.Vendite;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Classe manager per gestione interfaccia del '<see cref="PianoMPSEntity"/>'.
    /// </summary>
    public class PianoMPSManager : UIManagerBase
    {
        /// <summary>
        /// Typed view of the base mEntity; the cast throws if the loaded entity is not a
        /// PianoMPSEntity.
        /// </summary>
        public new PianoMPSEntity Entity
        {
            get { return (PianoMPSEntity)mEntity; }
        }

        #region Declarations

        /// <summary>
        /// Created in OnInit and used for every AlbeTor lookup and GetEntity call in this class, so
        /// it is null until OnInit has run.
        /// </summary>
        protected CardCommand mServerCommand;

        #endregion

        #region Controls

        /// <summary>
        /// Codice della classe MPS
        /// </summary>
        public CodeControlDescriptor CodClasse { get; protected set; }

        /// <summary>
        /// Codice della commessa
        /// </summary>
        public CodeControlDescriptor Commessa { get; protected set; }

        /// <summary>
        /// Codice della sottocommessa
        /// </summary>
        public CodeControlDescriptor SottoCommessa { get; protected set; }

        /// <summary>
        /// Righe del piano MPS
        /// </summary>
        public GridControlDescriptor RigheDocumento { get; protected set; }

        /// <summary>
        /// Codice del prodotto
        /// </summary>
        [BrowserFilter("BrowserFilter", WebEnabled = true)]
        public CodeControlDescriptor RigheDocumento_Prodotto { get; protected set; }

        /// <summary>
        /// Codice del deposito
        /// </summary>
        public CodeControlDescriptor RigheDocumento_Deposito { get; protected set; }

        /// <summary>
        /// Tipo provenienza (DB || Cliente || Configuratore)
        /// </summary>
        [EnumValues(typeof(TipoProvenienza), LoadOnStart = true)]
        [Initializer("InitComboTipoPrenotazione", InitOnGetEntity = true)]
        public ComboControlDescriptor RigheDocumento_TipoProvenienza { get; protected set; }

        /// <summary>
        /// Codice dell'analitica
        /// </summary>
        public CodeControlDescriptor RigheDocumento_Sottocommessa { get; protected set; }

        /// <summary>
        /// Codice revisione semilavorato
        /// </summary>
        [BrowserFilter("BrowserFilter")]
        public CodeControlDescriptor RigheDocumento_IdRevisioneSemilavorato { get; protected set; }

        /// <summary>
        /// Codice configurazione prodotto
        /// </summary>
        [BrowserFilter("BrowserFilter")]
        public CodeControlDescriptor RigheDocumento_IdConfigurazioneSemilavorato { get; protected set; }

        /// <summary>
        /// Codice deposito di default
        /// </summary>
        [BrowserFilter("BrowserFilter")]
        public CodeControlDescriptor RigheDocumento_DepositoDefault { get; protected set; }

        #endregion

        #region Event handlers

        /// <summary>
        /// Wiring only: nothing is loaded here. The filter delegates run later, when the user opens
        /// a lookup, and read the current Entity or selected row at that time.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
         
            CodClasse.ViewName = "CodClassePianiMPS";
            // Restricts MPS classes to the year of the document's registration date (see
            // CodClasse_BrowserFilter).
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;

            Commessa.ViewName = "Commesse";

            SottoCommessa.ViewName = "SottoCommesse";
            // Limits header sub-orders to the header's Commessa; with no Commessa the lookup stays
            // unfiltered, but OnDataLoaded makes the field read-only in that case.
            SottoCommessa.BrowserFilter = Sottocommessa_BrowserFilter;

            RigheDocumento_Prodotto.ViewName = "AnagraficaSemilavorati";
            RigheDocumento_Prodotto.BrowserFilter = RigheDocumento_Prodotto_BrowserFilter;

            RigheDocumento_Deposito.ViewName = "Depositi";

            RigheDocumento_Sottocommessa.ViewName = "SottoCommesse";
            RigheDocumento_Sottocommessa.BrowserFilter = RigheDocumento_Sottocommessa_BrowserFilter;

            RigheDocumento_IdRevisioneSemilavorato.ViewName = "RevisioneDistintaBase";
            RigheDocumento_IdRevisioneSemilavorato.BrowserFilter = RigheDocumento_IdRevisioneSemilavorato_BrowserFilter;
            
            RigheDocumento_IdConfigurazioneSemilavorato.ViewName = "ConfigurazioniProdotto";
            RigheDocumento_IdConfigurazioneSemilavorato.BrowserFilter = RigheDocumento_IdConfigurazioneSemilavorato_BrowserFilter;

            RigheDocumento_DepositoDefault.ViewName = "Depositi";
            RigheDocumento_DepositoDefault.BrowserFilter = RigheDocumento_DepositoDefault_BrowserFilter;

            // Default detail view; RigheDocumento_OnDetailGetEntity switches it per row to the
            // deposit-to-deposit variant when needed.
            RigheDocumento.DetailItemName = "DettagliMovimentazione";
            RigheDocumento.OnDetailGetEntity = RigheDocumento_OnDetailGetEntity;
            RigheDocumento.OnDetailClose = RigheDocumento_OnDetailClose;
            RigheDocumento.AfterDelete = RigheDocumento_AfterDelete;
            RigheDocumento.BeforeDataEdit = RigheDocumento_BeforeDataEdit;
            RigheDocumento.BeforeDelete = RigheDocumento_BeforeDelete;
        }

        /// <summary>
        /// Runs after every load: the MPS class is locked once a number has been assigned, because
        /// OnDataChanged_CodClasse derives the number from it, and the sub-order stays locked until
        /// a Commessa exists.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            CodClasse.IsReadOnly = Entity.NumerazioneGiaAssegnata;
            SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

            ImpostaTipoProvenienza();
            ImpostaVisibilitaColonne();
        }

        /// <summary>
        /// On Save the numbering flag is set so the document receives its number; returning null
        /// adds no messages and does not stop the action.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "Save")
                Entity.OpzioniDocumento.NumeraDocumento = true;

            return null;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
        }

        /// <summary>
        /// The base handler runs first; then only the three header properties below get extra
        /// handling and any other property is left as the base handled it.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Commessa":
                    OnDataChanged_Commessa();
                    break;

                // The property name is ClasseMPS while the control is CodClasse; both refer to the
                // same field.
                case "ClasseMPS":
                    OnDataChanged_CodClasse();
                    break;

                case "NumeroDocumento":
                    {
                        // Only applies to automatic numbering: a manual numbering or a blank
                        // number skips validation and formatting entirely.
                        if (Entity.NumerazioneDocumentoEDI != null && !Entity.NumerazioneDocumentoEDI.NumerazioneManuale && !string.IsNullOrWhiteSpace(Entity.NumeroDocumento))
                        {
                            MessageList messageList = new MessageList();
                            // The typed number is copied into the numbering object before
                            // CheckNumeroDocumento, which validates what that object holds and
                            // reports problems into messageList.
                            Entity.NumerazioneDocumentoEDI.NumeroCompleto = Entity.NumeroDocumento;
                            Entity.NumerazioneDocumentoEDI.CheckNumeroDocumento(messageList);

                            if (!messageList.IsEmpty)
                            {
                                messageList.Add(new MessageItem("Numero documento non valido", -1, "NumeroDocumento"));
                                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);

                                // On a rejected number the previous value is restored and the
                                // method returns, so NumeroModificato is never reached for an
                                // invalid number.
                                Entity.NumeroDocumento = (string)e.OldValue;
                                Entity.NumerazioneDocumentoEDI.NumeroCompleto = Entity.NumeroDocumento; // To refresh from clients
                                return;                                
                            }

                            // Strips prefix and suffix to get the bare progressive; for example
                            // prefix "MP", suffix "/A" and number "MP00012/A" (length 9) give
                            // Substring(2, 9 - 2 - 2) = "00012". A number shorter than prefix plus
                            // suffix would make Substring throw, so this relies on the validation
                            // above having accepted it.
                            string numeroDocumento = Entity.NumeroDocumento.Substring(Entity.NumerazioneDocumentoEDI.Prefisso.Length, Entity.NumeroDocumento.Length - Entity.NumerazioneDocumentoEDI.Prefisso.Length - Entity.NumerazioneDocumentoEDI.Suffisso.Length);
                            NumeroModificato(numeroDocumento);
                        }
                    }
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only changes in the plan rows grid are handled; e.CurrentItem is the edited row.
            if (e.DataSlave == "RigheDocumento")
            {
                RigaDocumentoPianoMPS riga = (RigaDocumentoPianoMPS)e.CurrentItem;
                // Used only by the UnitaMisura case to announce that details were removed.
                MessageList messageList = new MessageList();

                switch(e.Property)
                {
                    case "Articolo":
                        OnDataSlaveChanged_Articolo(riga);
                        break;
                    case "Quantita":
                        {
                            // A zero factor means no conversion, so base quantity copies the
                            // quantity; otherwise base = rounded quantity × factor, e.g. 3 × 2.5 =
                            // 7.5 before ArrotondaQuantita.
                            if (riga.FattoreConversione == decimal.Zero)
                                riga.QuantitaBase = riga.Quantita;
                            else
                                riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * riga.FattoreConversione);
                        }
                        break;

                    case "FattoreConversione":
                        {
                            // Unlike the Quantita case there is no zero guard, so a factor of 0
                            // yields a base quantity of 0.
                            riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * riga.FattoreConversione);
                        }
                        break;

                    case "QuantitaBase":
                        {
                            // Works the factor back from the base quantity: base 10 and quantity 4
                            // give 2.5. If the rounded ratio is zero the existing factor is kept
                            // rather than set to zero; with quantity 0 the factor becomes 1 and
                            // the quantity takes the base value.
                            if (riga.Quantita != decimal.Zero)
                            {
                                if (ProdottiBase.ArrotondaQuantita(riga.QuantitaBase / riga.Quantita) != decimal.Zero)
                                    riga.FattoreConversione = ProdottiBase.ArrotondaFattoreConversione(riga.QuantitaBase / riga.Quantita);
                            }
                            else
                            {
                                riga.FattoreConversione = decimal.One;
                                riga.Quantita = riga.QuantitaBase;
                            }
                        }
                        break;

                    case "UnitaMisura":
                        {
                            // Changing the unit invalidates existing movement details, so they are
                            // deleted first; the user is told only when the row actually manages
                            // details, locations or variants.
                            Entity.CancellaDettagliMovimentazione(riga);

                            if (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
                            {
                                messageList.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Info));
                                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
                            }

                            // Fetches the conversion factor for the article in the new unit and
                            // recomputes the base quantity from the current quantity with it.
                            FattoreConversioneResult fatt = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, riga.Articolo, riga.UnitaMisura);

                            riga.FattoreConversione = fatt.FattoreConversione;
                            riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * fatt.FattoreConversione);
                        }
                        break;

                    case "IdRevisioneSemilavorato":
                        {
                            // The chosen revision determines provenance; any value other than DB
                            // or ClienteCommittente is stored as Manuale.
                            DistintaBaseInfo info = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, riga.Articolo, riga.IdRevisioneSemilavorato);
                            riga.Provenienza = info.Provenienza;

                            if (riga.Provenienza != TipoProvenienza.DB && riga.Provenienza != TipoProvenienza.ClienteCommittente)
                                riga.Provenienza = TipoProvenienza.Manuale;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Enables or disables actions; currentItem is null when no row is selected or the
        /// selection is not a plan row, and every row-based case below handles that before using
        /// it.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            var currentItem = RigheDocumento.CurrentItem as RigaDocumentoPianoMPS;

            switch (action)
            {
                case "ImportatoreOrdiniDaClienteMPS":
                    {
                        // The order importer works only while the card is being inserted or
                        // edited.
                        if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
                            return true;
                        return false;
                    }
                case "CMCruscottoArticoli":
                    {
                        // The article monitor needs at least one row and a selected row of
                        // article, kit or bundle type.
                        if (Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Count() == 0 || currentItem == null)
                            return false;

                        return currentItem.TipoRiga == TipoRigaDocumento.Articolo ||
                            currentItem.TipoRiga == TipoRigaDocumento.ArticoloKit ||
                            currentItem.TipoRiga == TipoRigaDocumento.ArticoloBundle;
                    }
                case "CMDistintaBase":
                    // Opening the bill of materials needs a selected row with an article flagged
                    // as having one.
                    return currentItem != null && !string.IsNullOrWhiteSpace(currentItem.Articolo) && currentItem.IsDistintaBase;
                case "CMConfiguratoreProdotto":
                    {
                        if (currentItem == null)
                            return false;

                        // The configurator is allowed for rows whose article was generated from a
                        // base variant, or for still-empty rows of type Articolo or Nessuno where
                        // it can produce the article.
                        return IsGeneratoDaBaseVariante(currentItem) ||
                            (string.IsNullOrWhiteSpace(currentItem.Articolo) &&
                            (currentItem.TipoRiga == TipoRigaDocumento.Articolo || currentItem.TipoRiga == TipoRigaDocumento.Nessuno));
                    }                    

                case "CMAttribuzioneMatricole":
                    // Serial assignment needs a card that is in an editing state and at least one
                    // imported row managed by serial numbers.
                    if (Entity.EntityState == CardEntityState.None || Entity.GetRigheDocumento<RigaDocumentoPianoMPS>()
                                            .Where(a => a.RigaImportata && a.GestitoMatricole).Count() == 0)
                        return false;
                    return true;

                case "CMChiudiProduzione":
                    // Enablement rules for closing production live in AbilitaChiudiProduzione.
                    return AbilitaChiudiProduzione(currentItem);

                default:
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// Base handling runs first. The row-based cases dereference currentItem without a null
        /// check, relying on OnAllowAction having enabled them only when a suitable row is
        /// selected.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            var currentItem = RigheDocumento.CurrentItem as RigaDocumentoPianoMPS;

            switch (action)
            {
                case "ImportatoreOrdiniDaClienteMPS":
                    ApriImportatore("ImportatoreOrdiniClienteInPianiMPS", TipologiaDocumento.OrdineDaCliente, false);
                    break;
                case "CMAttribuzioneMatricole":
                    AttribuisciMatricole();
                    break;
                case "CMCruscottoArticoli":
                    CruscottoArticoliParamEntity param = new CruscottoArticoliParamEntity();
                    param.Articolo = currentItem.Articolo;
                    param.Deposito = currentItem.Deposito1;
                    // The calculation date is derived from the registration date, passed for both
                    // arguments of DeterminaDataCalcolo.
                    param.DataCalcolo = Entity.DeterminaDataCalcolo(Entity.DataRegistrazione, Entity.DataRegistrazione);

                    // The monitor entity is built on the server from the row's article and first
                    // deposit, then shown in the MonitorArticoli data view.
                    CruscottoArticoliEntity entityMonitor = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", param);
                    ClientCommand.ShowDataView("MonitorArticoli", entityMonitor, null, null);
                    break;

                case "CMDistintaBase":
                    // Uses the overload that resolves the bill of materials from article and
                    // revision rather than from an id.
                    ApriDistintaBase(TipoDistintaBase.DistintaBase, currentItem.Articolo, currentItem.IdRevisioneSemilavorato);
                    break;

                case "CMConfiguratoreProdotto":
                    ApriConfiguratoreProdotto(currentItem);
                    break;

                case "CMChiudiProduzione":
                    ChiudiProduzione(currentItem);
                    break; 
            }
        }

        /// <summary>
        /// Opens the importer as a modal on the current entity, importing from the given source
        /// document type into this document's type with an empty destination property.
        /// </summary>
        protected virtual void ApriImportatore(string itemName, TipologiaDocumento source, bool entrataProdottiTerzista)
        {
            var param = new ImportatoreParamEntity();
            param.Source = source;
            param.Destination = Entity.TipoDocumento;
            param.ProprietaDestinazione = string.Empty;
            param.EntrataProdottiTerzista = entrataProdottiTerzista;

            ClientCommand.ShowModal(itemName, null, Entity, param, false);
        }

        /// <summary>
        /// Opens the card matching the bill-of-materials type for a known id; any other type does
        /// nothing.
        /// </summary>
        protected virtual void ApriDistintaBase(TipoDistintaBase tipoDistinta, int idDistinta)
        {
            switch (tipoDistinta)
            {
                case TipoDistintaBase.DistintaBase:
                    ClientCommand.ShowCard("GestioneDistintaBase", idDistinta);
                    break;

                case TipoDistintaBase.DistintaBaseArticoliAbbinati:
                    ClientCommand.ShowCard("GestioneDistintaBaseKit", idDistinta);
                    break;

                case TipoDistintaBase.DistintaBaseBundle:
                    ClientCommand.ShowCard("GestioneDistintaBaseBundle", idDistinta);
                    break;

                case TipoDistintaBase.DistintaBaseNeutra:
                    ClientCommand.ShowCard("GestioneDistintaBaseNeutra", idDistinta);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Resolves the bill of materials from the article before opening its card. Only the
        /// standard type uses the row's revision; kit and bundle look up by article alone, and the
        /// neutral type uses the article part before the first separator, e.g. "TAV-01" with
        /// separator "-" gives "TAV". That case needs the separator to be present in the article,
        /// since IndexOf returning -1 would make Substring throw.
        /// </summary>
        protected virtual void ApriDistintaBase(TipoDistintaBase tipoDistinta, string articolo, int idRevisioneSemilavorato)
        {
            switch (tipoDistinta)
            {
                case TipoDistintaBase.DistintaBase:
                    DistintaBaseInfo infoRevisione = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, articolo, idRevisioneSemilavorato);

                    // The card opens only when the lookup returned a valid bill of materials;
                    // otherwise nothing is shown.
                    if (infoRevisione.IsValid)
                        ClientCommand.ShowCard("GestioneDistintaBase", infoRevisione.IdDistinta);
                    break;

                case TipoDistintaBase.DistintaBaseArticoliAbbinati:
                    DistintaBaseInfo infoRevisione1 = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, articolo);

                    if (infoRevisione1.IsValid)
                        ClientCommand.ShowCard("GestioneDistintaBaseKit", infoRevisione1.IdDistinta);
                    break;

                case TipoDistintaBase.DistintaBaseBundle:
                    DistintaBaseInfo infoRevisione2 = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, articolo);

                    if (infoRevisione2.IsValid)
                        ClientCommand.ShowCard("GestioneDistintaBaseBundle", infoRevisione2.IdDistinta);
                    break;

                case TipoDistintaBase.DistintaBaseNeutra:
                    string codEntitaPadre = articolo.Substring(0, articolo.IndexOf(Entity.GenerazioneArticoliSeparatore1));

                    DistintaBaseInfo codDistinta = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, codEntitaPadre);

                    if (codDistinta.IsValid)
                        ClientCommand.ShowCard("GestioneDistintaBaseNeutra", codDistinta.IdDistinta);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Loads the article's MPS defaults from the server and applies them to the row through
        /// SetRigaDocumentoMPS; a blank article leaves the row untouched.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Articolo(RigaDocumentoPianoMPS riga)
        {
            if (!string.IsNullOrWhiteSpace(riga.Articolo))
            {
                RigaDocumentoMPSResult rigaDoc = AlbeTorProduzione.GetRigaDocumentoMPSResult(mServerCommand.AlbeTor, riga.Articolo);
                Entity.SetRigaDocumentoMPS(riga, rigaDoc);
            }
        }

        /// <summary>
        /// A non-null modal result means the closure was confirmed, so the card is refreshed from
        /// the server and the user is told; a null result changes nothing.
        /// </summary>
        protected virtual void ChiudiProduzione(RigaDocumentoPianoMPS riga)
        {
            ChiudiProduzioneEntity entityCalcoloCarico = mServerCommand.GetEntity<ChiudiProduzioneEntity>("ChiudiProduzione", GeneraParametriChiudiProduzione(riga));

            if (ClientCommand.ShowModal<ResultEntity>("ChiudiProduzione", entityCalcoloCarico, null, null, false) != null)
            {
                mServerCommand.Refresh();
                this.ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata", -1));
            }
        }

        /// <summary>
        /// Identifies the single row to close by family, type, document id and row id.
        /// </summary>
        protected virtual ChiudiProduzioneParamEntity GeneraParametriChiudiProduzione(RigaDocumentoPianoMPS riga)
        {
            return new ChiudiProduzioneParamEntity
            {
                TipoFamigliaDocumento = Entity.TipoFamiglia,
                TipoDocumento = Entity.TipoDocumento,
                IdDocumento = Entity.IdDocumento,
                IdRiga = riga.IdRiga
            };
        }

        /// <summary>
        /// Passes the whole document and row to the configurator. On a result the article is
        /// replaced only if it was empty or differs, and OnDataSlaveChanged_Articolo is called
        /// directly so the row's data follows the new article; configuration id and unit value,
        /// taken from the total sale price, are always updated.
        /// </summary>
        protected virtual void ApriConfiguratoreProdotto(RigaDocumentoPianoMPS riga)
        {
            ConfiguratoreProdottoParamEntity param = new ConfiguratoreProdottoParamEntity();

            param.FromDocumento = true;
            param.TipoDocumento = Entity.TipoDocumento;
            param.IdConfigurazione = riga.IdConfigurazione;
            param.Articolo = riga.Articolo;
            param.IdAnagrafica = Entity.IdAnagrafica;
            param.DocumentoEntity = Entity;
            param.RigaDocumento = riga;

            ConfiguratoreProdottoEntity entity = mServerCommand.GetEntity<ConfiguratoreProdottoEntity>("ConfiguratoreProdotto", param);
            ConfiguratoreProdottoResult result = ClientCommand.ShowModal<ConfiguratoreProdottoResult>("ConfiguratoreProdotto", entity, param, null, Entity.EntityState == CardEntityState.None);

            if (result != null)
            {
                if (string.IsNullOrWhiteSpace(riga.Articolo) || riga.Articolo != result.Articolo)
                {
                    riga.Articolo = result.Articolo;
                    OnDataSlaveChanged_Articolo(riga);
                }

                riga.IdConfigurazione = result.IdConfigurazione;
                riga.ValoreUnitario = result.PrezzoVenditaTotale;
            }
        }

        /// <summary>
        /// Builds the list of movement details still lacking a serial number, shows the assignment
        /// modal, and writes the chosen serials back into Entity.DettagliMovimentazione. It runs in
        /// three phases: trim placeholder details to the row quantity, join rows with details and
        /// then with fulfilment entries, and apply the modal's result.
        /// </summary>
        protected virtual void AttribuisciMatricole()
        {
            AttribuzioneMatricoleParamEntity param = new AttribuzioneMatricoleParamEntity();

            // Unlike the enabling check in OnAllowAction, every serial-managed row is taken here,
            // imported or not.
            List<RigaDocumentoPianoMPS> righeGenerate = Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Where(a =>
                a.GestitoMatricole).ToList();

            foreach (RigaDocumentoPianoMPS rigaDocumentoGestiteMatricole in righeGenerate)
            {
                // Elimino, seesistenti, i dettagli fittizi generati in fase di salvataggio documento
                RigaDettaglioMovimentazioneBase dettaglioMovimentazioneFittizio = 
                    Entity.DettagliMovimentazione.Where(
                    a => a.IdRiga == rigaDocumentoGestiteMatricole.IdRiga &&
                    a.NrDettaglio == 1 && a.NrDettaglioMovimentazione == 1).FirstOrDefault();

                // A placeholder is recognised by detail 1 / movement 1 carrying
                // IsDettaglioFittizio; when found, movement and fulfilment entries numbered above
                // the base quantity are removed, e.g. base quantity 3 keeps movements 1 to 3 and
                // drops 4 and higher.
                if (dettaglioMovimentazioneFittizio != null && dettaglioMovimentazioneFittizio.IsDettaglioFittizio)
                {
                    Entity.DettagliMovimentazione.RemoveAll(
                        a => a.IdRiga == rigaDocumentoGestiteMatricole.IdRiga &&
                        a.NrDettaglioMovimentazione > rigaDocumentoGestiteMatricole.QuantitaBase);

                    Entity.DettaglioEvasione.RemoveAll(
                        a => a.IdRiga == rigaDocumentoGestiteMatricole.IdRiga &&
                        a.NrDettaglioMovimentazione > rigaDocumentoGestiteMatricole.QuantitaBase);
                }
            }

            // Ricavo i dettagli di movimentazione senza matricola assegnata
            List<RigaDettaglioMovimentazioneBase> righeDettaglioMovimentazioneSenzaMatricola =
                Entity.DettagliMovimentazione.Where(a =>
                    (string.IsNullOrWhiteSpace(a.Matricola) || a.Matricola == "<Da Assegnare>")
                    && a.NrDettaglio == 1).ToList(); // Solo dettaglio 1 per i componenti

            // Ricavo le righe di attribuzione matricole
            // Non considero le righe senza dettaglio di evasione: sono i dettagli di evasione ai clienti
            List<RigaDettaglioEvasioneCommon> righeDettaglioEvasione =
                Entity.DettaglioEvasione.Where(a => a.IdDocumentoCollegato != 0).ToList();
            // Rows and detail entries are joined on document id and row id concatenated with a
            // '\x0' separator, so pairs such as (1, 23) and (12, 3) produce different keys instead
            // of both becoming "123". The displayed movement number falls back to the real
            // movement number when the on-screen one is 0.
            var righeDoc1Doc2Det = (
                from rigaDoc in righeGenerate
                join rigaDettaglioMovimentazione in righeDettaglioMovimentazioneSenzaMatricola
                on string.Concat(rigaDoc.IdDocumento, '\x0', rigaDoc.IdRiga) equals
                string.Concat(rigaDettaglioMovimentazione.IdDocumento, '\x0', rigaDettaglioMovimentazione.IdRiga)
                select new RigaAttribuzioneMatricole
                {
                    TipoDocumento = rigaDettaglioMovimentazione.TipoDocumento,
                    IdDocumento = rigaDettaglioMovimentazione.IdDocumento,
                    IdRiga = rigaDettaglioMovimentazione.IdRiga,
                    NrDettaglio = rigaDettaglioMovimentazione.NrDettaglio,
                    NrDettaglioMovimentazione = rigaDettaglioMovimentazione.NrDettaglioMovimentazione,
                    NrRiga = rigaDoc.NumeroRiga,
                    NrDettaglioMovimentazioneInScaricoAVideo = rigaDettaglioMovimentazione.NrDettaglioMovimentazioneInScaricoAVideo != 0 ? rigaDettaglioMovimentazione.NrDettaglioMovimentazioneInScaricoAVideo : rigaDettaglioMovimentazione.NrDettaglioMovimentazione,
                    Articolo = rigaDoc.Articolo,
                    Descrizione = rigaDoc.Descrizione,
                    IdMatricola = rigaDettaglioMovimentazione.IdMatricola,
                    Matricola = rigaDettaglioMovimentazione.Matricola

                }).ToList();

            // Di fatto solo le righe di evasione da commessa/ordine a cliente (IdDocumentoCollegato > 0)
            var righeDoc1Doc2Det1Evas = (
                from doc1Doc2Det in righeDoc1Doc2Det
                join det in righeDettaglioEvasione
                on string.Concat(doc1Doc2Det.IdDocumento, '\x0', doc1Doc2Det.IdRiga, '\x0', doc1Doc2Det.NrDettaglio, '\x0', doc1Doc2Det.NrDettaglioMovimentazione) equals
                   string.Concat(det.IdDocumento, '\x0', det.IdRiga, '\x0', det.NrDettaglio, '\x0', det.NrDettaglioMovimentazione)
                select new RigaAttribuzioneMatricole
                {
                    // This second join, on a four-part key, keeps only details that have a
                    // fulfilment entry linked to another document (IdDocumentoCollegato not 0), so
                    // details without such a link are not offered for assignment.
                    TipoDocumento = doc1Doc2Det.TipoDocumento,
                    IdDocumento = doc1Doc2Det.IdDocumento,
                    IdRiga = doc1Doc2Det.IdRiga,
                    NrDettaglio = doc1Doc2Det.NrDettaglio,
                    NrDettaglioMovimentazione = doc1Doc2Det.NrDettaglioMovimentazione,
                    NrRiga = doc1Doc2Det.NrRiga,
                    NrDettaglioMovimentazioneInScaricoAVideo = doc1Doc2Det.NrDettaglioMovimentazioneInScaricoAVideo != 0 ? doc1Doc2Det.NrDettaglioMovimentazioneInScaricoAVideo : doc1Doc2Det.NrDettaglioMovimentazione,
                    Articolo = doc1Doc2Det.Articolo,
                    Descrizione = doc1Doc2Det.Descrizione,
                    IdMatricola = doc1Doc2Det.IdMatricola,
                    Matricola = doc1Doc2Det.Matricola

                }).ToList();

            // Only the joined rows are offered for assignment, but the full movement detail list
            // is also passed to the modal.
            param.RigheDettagliateSenzaMatricola = righeDoc1Doc2Det1Evas;
            param.DettagliMovimentazione = Entity.DettagliMovimentazione;
            param.DataRegistrazione = Entity.DataRegistrazione;
            param.DataDocumento = Entity.DataDocumento;

            // A null result means the modal was cancelled and no detail is changed.
            ResultEntity result = ClientCommand.ShowModal<ResultEntity>("AttribuzioneMatricole", null, null, param, false);

            if (result != null)
            {
                // The modal returns the updated details under the
                // RigheDettagliMovimentazioneAggiornati key.
                List<RigaDettaglioMovimentazioneBase> dettagliAggiornati = result.Data.Get<List<RigaDettaglioMovimentazioneBase>>("RigheDettagliMovimentazioneAggiornati");

                // Aggiorno i dati sulle righe di dettaglio
                foreach (RigaDettaglioMovimentazioneBase rigaAttribuzioneMatricole in dettagliAggiornati)
                {
                    // Matching ignores NrDettaglio, so every detail level sharing the document,
                    // row and movement number receives the same serial data.
                    foreach (RigaDettaglioMovimentazioneBase dettaglioMovimentazione in Entity.DettagliMovimentazione.Where(
                        a => a.IdDocumento == rigaAttribuzioneMatricole.IdDocumento &&
                        a.IdRiga == rigaAttribuzioneMatricole.IdRiga &&
                        a.NrDettaglioMovimentazione == rigaAttribuzioneMatricole.NrDettaglioMovimentazione).ToList())
                    {
                        if (dettaglioMovimentazione != null)
                        {
                            dettaglioMovimentazione.IdMatricola = rigaAttribuzioneMatricole.IdMatricola;
                            dettaglioMovimentazione.Matricola = rigaAttribuzioneMatricole.Matricola;
                            dettaglioMovimentazione.MatricolaEsterna = rigaAttribuzioneMatricole.MatricolaEsterna;
                            dettaglioMovimentazione.Anno = rigaAttribuzioneMatricole.Anno;
                            dettaglioMovimentazione.DettaglioFittizioDaImportazione = rigaAttribuzioneMatricole.DettaglioFittizioDaImportazione;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first reason that prevents opening the row's details, or null when they may
        /// be opened. Documents produced by conversion are always blocked; a null row yields null.
        /// Deposit-to-deposit rows also need the second reason code and deposit besides the checks
        /// common to all rows.
        /// </summary>
        private MessageItem GetMessaggioAbilitazioneDettagli(RigaDocumentoPianoMPS riga)
        {
            if (Entity.DaConversione)
                return new MessageItem("Impossibile visualizzare i dettagli: documento derivante da conversione.", -1);

            if (riga != null)
            {
                if (riga.Causale1_MovimentoDaDepositoADeposito)
                {
                    if (string.IsNullOrWhiteSpace(riga.Articolo))
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non presente.", -1);

                    if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.", -1);

                    if (string.IsNullOrWhiteSpace(riga.Causale1))
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 1 non presente.", -1);
                    if (string.IsNullOrWhiteSpace(riga.Deposito1))
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 1 non presente.", -1);
                    if (string.IsNullOrWhiteSpace(riga.Causale2))
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 2 non presente.", -1);
                    if (string.IsNullOrWhiteSpace(riga.Deposito2))
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 2 non presente.", -1);
     
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(riga.Articolo))
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non presente.", -1);

                    if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.", -1);

                    if (string.IsNullOrWhiteSpace(riga.Causale1))
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 1 non presente.", -1);
                    if (string.IsNullOrWhiteSpace(riga.Deposito1))
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 1 non presente.", -1);
                }
            }

            return null;
        }

        /// <summary>
        /// Only informs: for each detail that replaces another (DettaglioSostituzione not 0), if
        /// the replaced detail is still Unchanged in the list a message is added naming its number.
        /// </summary>
        private void CheckSostituzione(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, MessageList messageList)
        {
            foreach (RigaDettaglioMovimentazioneBase riga in dettagliInseriti.Where(a => a.DettaglioSostituzione != 0))
            {
                if (dettagliInseriti.Where(a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.State == EntityState.Unchanged).Count() > 0)
                {
                    messageList.Add(new MessageItem("Il dettaglio Nr {0} è stato sostituito ma non è stata modificata la quantità", -1, MessageType.Info, new string[] { riga.DettaglioSostituzione.ToString() }));
                }
            }
        }

        /// <summary>
        /// When variable conversion factors are disabled the factor and base quantity columns are
        /// hidden; the revision column is shown only when revision management is on.
        /// </summary>
        private void ImpostaVisibilitaColonne()
        {
            if (!Entity.Impostazioni.AbilitaFattoreConversioneVariabile)
            {
                RigheDocumento.HiddenColumns.Add("FattoreConversione");
                RigheDocumento.HiddenColumns.Add("QuantitaBase");
            }

            if (Entity.GestioneRevisioni)
                RigheDocumento.HiddenColumns.Remove("IdRevisioneSemilavorato");
            else
                RigheDocumento.HiddenColumns.Add("IdRevisioneSemilavorato");
        }

        /// <summary>
        /// The provenance combo hides these three values so they cannot be picked by hand.
        /// </summary>
        private void ImpostaTipoProvenienza()
        {
            RigheDocumento_TipoProvenienza.HiddenValues.Add((int)TipoProvenienza.ClienteCommittente);
            RigheDocumento_TipoProvenienza.HiddenValues.Add((int)TipoProvenienza.Configuratore);
            RigheDocumento_TipoProvenienza.HiddenValues.Add((int)TipoProvenienza.MRP);
        }

        /// <summary>
        /// Keeps the sub-order consistent with the Commessa: a new Commessa sets its default
        /// sub-order, or clears the field when it has none, and an empty Commessa clears it and
        /// makes it read-only.
        /// </summary>
        private void OnDataChanged_Commessa()
        {
            SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                var vCommessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);

                if (!string.IsNullOrWhiteSpace(vCommessa.SottoCommessaDefault))
                    Entity.SottoCommessa = vCommessa.SottoCommessaDefault;
                else
                    Entity.SottoCommessa = string.Empty;
            }
            else
            {
                Entity.SottoCommessa = string.Empty;
            }
        }

        /// <summary>
        /// A number is generated only for a card still being inserted and only once a class is
        /// chosen.
        /// </summary>
        private void OnDataChanged_CodClasse()
        {
            if (!string.IsNullOrWhiteSpace(Entity.ClasseMPS) && Entity.EntityState == CardEntityState.Added)
                Entity.NumeroDocumento = GetNumeroDocumento();
        }

        /// <summary>
        /// Asks the server for the numbering matching document type, registration date, family,
        /// register and numbering code, stores it on the entity and returns the full number.
        /// </summary>
        protected string GetNumeroDocumento()
        {
            NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(
                mServerCommand.AlbeTor, Entity.TipoDocumento, Entity.DataRegistrazione, 
                Entity.TipoFamiglia, Entity.TipoRegistro, Entity.CodiceNumerazione);

            Entity.SetNumerazioneDocumento(numerazioneDocumento, true, false);
            return numerazioneDocumento.NumeroCompleto;
        }

        /// <summary>
        /// A row counts as generated from a base variant when its article contains the generation
        /// separator. The empty-separator guard matters because string.Contains("") is true for any
        /// string.
        /// </summary>
        private bool IsGeneratoDaBaseVariante(RigaDocumentoPianoMPS riga)
        {
            return !string.IsNullOrWhiteSpace(riga.Articolo) &&
                !string.IsNullOrWhiteSpace(Entity.GenerazioneArticoliSeparatore1) && 
                riga.Articolo.Contains(Entity.GenerazioneArticoliSeparatore1);
        }

        /// <summary>
        /// Rebuilds the full formatted number from the bare progressive, marks the number as edited
        /// by hand, and aligns the numbering object's last number and the protocol with it.
        /// </summary>
        private void NumeroModificato(string numeroDocumento)
        {
            string numeroDoc = Entity.NumerazioneDocumentoEDI.FormattaNumeroDocumento(numeroDocumento);

            Entity.NumeroDocumento = numeroDoc;
            Entity.NumeroDocumentoModificato = true;
            Entity.NumerazioneDocumentoEDI.NumeroCompleto = numeroDoc;
            Entity.NumerazioneDocumentoEDI.UltimoNumero = Entity.NumerazioneDocumentoEDI.GetUltimoNumero();
            Entity.Protocollo = Entity.NumerazioneDocumentoEDI.GetUltimoNumero();
        }

        /// <summary>
        /// Closing production is offered only when the card is not being edited, the analytic job
        /// costing module is licensed, and the row is a standard or neutral bill-of-materials
        /// article with no linked non-note rows. It also needs a detail-1 fulfilment entry not
        /// fully fulfilled, e.g. QtaDettaglioBase 10 with QtaEvasaBase 6 qualifies, 10 with 10 does
        /// not.
        /// </summary>
        private bool AbilitaChiudiProduzione(RigaDocumentoPianoMPS riga)
        {
            if (Entity.EntityState != CardEntityState.None)
                return false;

            if (riga != null)
            {
                List<RigaDocumentoPianoMPS> righeArticolo = Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Where(a => a.RigaCollegata == riga.IdRiga && 
                a.TipoRiga != TipoRigaDocumento.Nota).ToList();

                if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse) &&
                    !string.IsNullOrWhiteSpace(riga.Articolo) &&
                    riga.IsDistintaBase)
                {
                    if (riga.TipoDistinta == TipoDistintaBase.DistintaBase ||
                        riga.TipoDistinta == TipoDistintaBase.DistintaBaseNeutra)
                    {
                        if (righeArticolo.Count == 0)
                        {
                            return Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga &&
                                a.NrDettaglio == 1 && a.QtaEvasaBase < a.QtaDettaglioBase).Count() > 0;
                        }
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Setting CancelMessage stops the detail from opening. Otherwise the detail view is chosen
        /// by the deposit-to-deposit flag, and the second argument of GeneraParametriDettagli is
        /// true only for an imported row that already has detail 1 entries.
        /// </summary>
        private void RigheDocumento_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaDocumentoPianoMPS riga = RigheDocumento.CurrentItem as RigaDocumentoPianoMPS;
            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(riga);

            if (arg.CancelMessage == null)
            {
                if (riga.Causale1_MovimentoDaDepositoADeposito)
                {
                    RigheDocumento.DetailItemName = "DettagliMovimentazioneDepADep";
                }
                else
                {
                    RigheDocumento.DetailItemName = "DettagliMovimentazione";
                }

                var param = Entity.GeneraParametriDettagli(riga, riga.RigaImportata &&
                    Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).Count() > 0);

                // Linked document info is copied from the row's first fulfilment entry, if the row
                // has any.
                if (Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).Count() > 0)
                {
                    param.IdDocumentoCollegato = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault().IdDocumentoCollegato;
                    param.IdRigaDocumentoCollegata = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault().IdRigaDocumentoCollegato;
                    param.TipoDocumentoCollegato = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault().TipoDocumentoCollegato;
                }

                // The modal's input entity is built on the server, and its variant category codes
                // are passed to the client as well.
                var inputModal = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", param);
                
                arg.InputEntity = inputModal;
                arg.ClientParam = inputModal.CodiciCategorieVarianti;
                    
            }
        }

        /// <summary>
        /// Deletion is blocked for rows already taken into a production order when the setting
        /// forbids it, and for rows locked by a forced production closure of their origin; when
        /// both hold, the second message is the one kept.
        /// </summary>
        protected virtual void RigheDocumento_BeforeDelete(BeforeDeleteArg arg)
        {
            RigaDocumentoPianoMPS riga = arg.CurrentItem as RigaDocumentoPianoMPS;

            if (riga.QuantitaEvasa > decimal.Zero && Entity.Impostazioni.BloccaModificaRigaOrdineProdotta)
            {
                arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è stata importata in un Ordine di Produzione",
                    -1, new string[] { riga.NumeroRiga.ToString() });
            }
            
            if (riga.BloccataDaChiusuraProduzioneOrigine)
            {
                arg.CancelMessage = new TextItem("Impossibile cancellare, alla riga del documento di origine è stata forzata la chiusura in produzione",
                    -1);
            }
        }

        /// <summary>
        /// Each check below may overwrite a CancelMessage set by an earlier one, so when several
        /// apply the last one wins; only the first check and the configuration check return
        /// immediately.
        /// </summary>
        protected virtual void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args)
        {
            RigaDocumentoPianoMPS riga = args.CurrentItem as RigaDocumentoPianoMPS;

            if (riga.QuantitaEvasa > decimal.Zero && Entity.Impostazioni.BloccaModificaRigaOrdineProdotta)
            {
                args.CancelMessage = new TextItem("Impossibile modificare, la riga {0} è stata importata in un Ordine di Produzione",
                    -1, new string[] { riga.NumeroRiga.ToString() });
                return;
            }

            #region BEFOREEDITRIGADOC

            if (args.Property == "FattoreConversione" || args.Property == "QuantitaBase")
            {
                // Conversion fields are editable only when the row's unit differs from the base
                // unit and the article allows a variable factor.
                if (riga.UnitaMisura == riga.UnitaMisuraBase)
                    args.CancelMessage = new TextItem("Campo non editabile: articolo in unità di misura base", -1);

                else if (!riga.FattoreConversioneVariabile)
                    args.CancelMessage = new TextItem("Campo non editabile: fattore di conversione non variabile per l'articolo", -1);
            }

            // Units cannot change on serial-managed articles.
            if(args.Property == "UnitaMisura" || args.Property == "UnitaMisuraBase")
            {
                if (riga.GestitoMatricole)
                    args.CancelMessage = new TextItem("Campo non editabile: articolo gestito a matricole", -1);
            }
            
            if(args.Property == "IdRevisioneSemilavorato")
            {
                if (riga.TipoDistinta == TipoDistintaBase.DistintaBaseNeutra)
                    args.CancelMessage = new TextItem("Campo non editabile", -1);
            }
            #endregion

            #region UPDATERIGACONFIGURATORECHIAVEINMANO
            // The configuration id may be edited only on rows generated from a base variant.
            if (args.Property == "IdConfigurazione")
            {
                if (!IsGeneratoDaBaseVariante(riga))
                {
                    args.CancelMessage = new TextItem("Campo non editabile", -1);
                    return;
                }
            }
            #endregion

            if (args.Property == "BloccataDaChiusuraProduzioneOrigine")
                args.CancelMessage = new TextItem("Campo non editabile", -1);

            // Rows locked by origin closure, or fully fulfilled (e.g. QuantitaEvasa 5 with
            // QuantitaBase 5), lock article, unit and quantity fields; a row with QuantitaEvasa 0
            // is not affected by this check.
            if (riga.BloccataDaChiusuraProduzioneOrigine || 
                (riga.QuantitaEvasa > decimal.Zero && riga.QuantitaEvasa == riga.QuantitaBase))
            {
                if (args.Property == "Articolo" ||
                    args.Property == "FattoreConversione" ||
                    args.Property == "Quantita" ||
                    args.Property == "QuantitaBase" ||
                    args.Property == "UnitaMisuraBase" ||
                    args.Property == "UnitaMisura")
                        args.CancelMessage = new TextItem(
                            "Campo non editabile: alla riga del documento di origine è stata forzata la chiusura in produzione",
                            -1);
            }
        }

        /// <summary>
        /// Removes the movement details belonging to a deleted row.
        /// </summary>
        protected void RigheDocumento_AfterDelete(AfterDeleteArg arg)
        {
            if (arg.CurrentItem != null)
            {
                RigaDocumentoPianoMPS riga = arg.CurrentItem as RigaDocumentoPianoMPS;
                Entity.CancellaDettagliMovimentazione(riga);
            }
        }

        /// <summary>
        /// Receives the list returned by the detail modal; any other result, null included, is
        /// ignored. Row quantities are saved before AggiornaDettagli, which runs inside
        /// RunWithoutNotification. If details changed and the document lets details drive the row
        /// quantity, the new quantity stays and the user is informed; otherwise the saved
        /// quantities are restored and a message is added only when the quantity had changed.
        /// </summary>
        private void RigheDocumento_OnDetailClose(object result)
        {
            RigaDocumentoPianoMPS riga = RigheDocumento.CurrentItem as RigaDocumentoPianoMPS;
            var dettagliInseriti = result as List<RigaDettaglioMovimentazioneBase>;

            if (dettagliInseriti != null)
            {
                decimal qtaRiga = riga.Quantita;
                decimal qtaBRiga = riga.QuantitaBase;
                MessageList msgList = new MessageList();

                CheckSostituzione(dettagliInseriti, msgList);

                bool aggiornaDettagli = false;
                RunWithoutNotification(() => { aggiornaDettagli = Entity.AggiornaDettagli(riga, dettagliInseriti, true); });

                if (aggiornaDettagli)
                {
                    if (Entity.ModificaQtaRigaQtaDettagli)
                    {
                        msgList.Add(new MessageItem("La quantità di riga è stata modificata in base alle quantità dei dettagli",
                            -1, MessageType.Info));
                    }
                    else
                    {
                        bool isDifferenza = false;

                        if (riga.Quantita != qtaRiga)
                            isDifferenza = true;

                        riga.Quantita = qtaRiga;
                        riga.QuantitaBase = qtaBRiga;

                        if (isDifferenza)
                            msgList.Add(new MessageItem(string.Format("La quantità della riga {0} è diversa dalla quantità dei dettagli", riga.NumeroRiga),
                                -1, MessageType.Info));
                    }
                }

                if (msgList.Count > 0)
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), msgList);
            }
        }

        /// <summary>
        /// Builds the product lookup filter: the pattern refers by name to the parameters added
        /// below. With validity dates enabled, products whose end of validity is on or after the
        /// registration date or is empty are allowed; then only revision 1 and non-base-variant
        /// articles are kept, joined with AND to any existing pattern.
        /// </summary>
        private void RigheDocumento_Prodotto_BrowserFilter(BrowserFilterArg arg)
        {
            // Filtro per le date di validità
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND (DataFineValidita OR FineValiditaNulla) ";
                else
                    arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "(DataFineValidita OR FineValiditaNulla) ";


                arg.Filters.Add(
                    new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli",
                        DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));

                arg.Filters.Add(
                    new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli",
                        DataType.Date, Operator.Equal, null));
            }

            if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND IdRevisione AND BaseVariante";
            else
                arg.Filters.ForceWherePattern = "IdRevisione AND BaseVariante";

            // Restricts the join on the bill-of-materials header to revision 1.
            arg.Filters.Add(
                new DataParameter("IdRevisione", "IdRevisione", "PRDDistintaTesta",
                    DataType.Int, Operator.Equal, 1));

            // Filtro sull'articolo base variante
            arg.Filters.Add(
                new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli",
                    DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// Revisions are filtered by the row's article only for standard bills of materials; for
        /// other rows the lookup is unfiltered.
        /// </summary>
        private void RigheDocumento_IdRevisioneSemilavorato_BrowserFilter(BrowserFilterArg arg)
        {
            RigaDocumentoPianoMPS riga = RigheDocumento.CurrentItem as RigaDocumentoPianoMPS;
            if (riga.IsDistintaBase && riga.TipoDistinta == TipoDistintaBase.DistintaBase)
                arg.Filters.Add(
                    new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta",
                        DataType.String, Operator.Equal, riga.Articolo));
        }

        /// <summary>
        /// Configurations are always filtered by the row's article.
        /// </summary>
        private void RigheDocumento_IdConfigurazioneSemilavorato_BrowserFilter(BrowserFilterArg arg)
        {
            RigaDocumentoPianoMPS riga = RigheDocumento.CurrentItem as RigaDocumentoPianoMPS;
            arg.Filters.Add(
                        new DataParameter("CodArt", "CodArt", "MAGConfigurazioniProdottoTeste",
                            DataType.String, Operator.Equal, riga.Articolo));
        }

        /// <summary>
        /// Default deposits are limited to those with quality deposit type 0.
        /// </summary>
        private void RigheDocumento_DepositoDefault_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", "MAGDepositi",
                DataType.Int, Operator.Equal, 
                0));
        }

        /// <summary>
        /// Row sub-orders are limited to the row's own Commessa; with no Commessa no filter is
        /// added.
        /// </summary>
        private void RigheDocumento_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            RigaDocumentoPianoMPS riga = RigheDocumento.CurrentItem as RigaDocumentoPianoMPS;

            if (!string.IsNullOrWhiteSpace(riga.Commessa))
                arg.Filters.Add(
                    new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse",
                        DataType.String, Operator.Equal, riga.Commessa));
        }

        /// <summary>
        /// The filter parameter has no table name, unlike the other filters in this class.
        /// </summary>
        protected void CodClasse_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(
                new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
        }

        /// <summary>
        /// Same rule as the row filter, but based on the header Commessa.
        /// </summary>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
        }

        #endregion
    }
}
