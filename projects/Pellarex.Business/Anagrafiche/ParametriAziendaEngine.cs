/*
 * Loads, validates and saves the company-parameters card on top of CardEngineBase. Read lets the
 * base load the entity, then queries the database to decide which fields stay editable, keeps
 * copies of some loaded values, and marks the rows matching the stored default addresses.
 * CheckUpdate adds warnings and errors to a MessageList by comparing the edited entity with the
 * database. PrepareUpdate turns the marked address rows back into stored IDs, and Update runs
 * extra SQL on the same DataDB after the base write. All members share the entity held in
 * mBusinessEntity, and the base field mItemName decides whether the address handling runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Contabilita;
using Pellarex.Cespiti;
using Pellarex.Consolidati;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Card engine whose entity is read and written through the typed Entity property, so every
    /// method below works on the same object loaded by the base class.
    /// </summary>
    public class ParametriAziendaEngine : CardEngineBase
    {
        #region Costruttori

        /// <summary>
        /// Protected, so only derived types can construct it; the item string goes straight to
        /// CardEngineBase.
        /// </summary>
        protected ParametriAziendaEngine(string item)
            : base(item) { }

        #endregion
        #region Property

        protected ParametriAziendaEntity Entity
        {
            // Direct cast of the base-held entity: it throws if mBusinessEntity holds an unrelated
            // type, and a derived entity type still passes, which CheckUpdate tests for through
            // GetType.
            get { return (ParametriAziendaEntity)this.mBusinessEntity; }
        }

        #endregion

        #region Metodi protected

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // Must run first: every step below reads values the base load has just put into
            // Entity.
            base.Read(pkValue, onlyBrowsing);

            // One data layer instance serves all the existence queries of the accounting block.
            ContabilitaDataLayer contabilitaDatalayer = this.CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
            // The account mask stays editable only while the chart of accounts has no records;
            // CheckUpdate reuses this flag to decide whether to check the mask.
            Entity.AbilitaMaskConto = !contabilitaDatalayer.EsisteRecordPianoDeiConti();
            // Keeps the split payment settings as loaded, so the stored value is still known after
            // the user edits the current one.
            Entity.AltriDatiParametriAzienda.OldGestioneSplitPayment = Entity.AltriDatiParametriAzienda.GestioneSplitPayment;
            Entity.AltriDatiParametriAzienda.OldGestioneSplitPaymentPAS = Entity.AltriDatiParametriAzienda.GestioneSplitPaymentPassivo;

            // Any existing accounting, active-cycle, passive-cycle or warehouse registration locks
            // the base currency; the chain stops at the first hit. Example: no accounting, active
            // or passive entries but one warehouse movement gives three false queries, then true,
            // so AbilitaDivisaBase becomes false.
            if (contabilitaDatalayer.EsisteRegistrazioneContabile())
            {
                Entity.AbilitaDivisaBase = false;
            }
            else if (contabilitaDatalayer.EsisteRegistrazioneCicloAttivo())
            {
                Entity.AbilitaDivisaBase = false;
            }
            else if (contabilitaDatalayer.EsisteRegistrazioneCicloPassivo())
            {
                Entity.AbilitaDivisaBase = false;
            }
            else if (contabilitaDatalayer.EsisteRegistrazioneMagazzino())
            {
                Entity.AbilitaDivisaBase = false;
            }
            else
            {
                // Only reached when all four queries return false.
                Entity.AbilitaDivisaBase = true;
            }

            // Sets the radio index from Sesso before the card is shown.
            SetSessoComboFromObject();

            AnagraficheDataLayer anagraficheDatalayer = this.CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            
            Entity.EsistonoStoricizzazioni = anagraficheDatalayer.EsistonoStoricizzazioni();
            
            Entity.MostraEsempioCodiceMatricolaCespiti();
            
            // Copies of both numbering values as loaded, so the stored values remain known after
            // edits.
            Entity.OldNumerazioneMatricoleCespitiGenerale = Entity.NumerazioneMatricoleCespitiGenerale;
            Entity.OldUltimoNumeroSerieCespiti = Entity.UltimoNumeroSerieCespiti;
            // With general numbering the shown serial mirrors the stored one; PrepareUpdate copies
            // it back under the same condition. Without it the shown value is not touched here.
            if (Entity.NumerazioneMatricoleCespitiGenerale)
                Entity.UltimoNumeroSerieCespitiVisualizzato = Entity.UltimoNumeroSerieCespiti;

            // The fixed-asset data layer is queried only when that module is licensed; otherwise
            // EsisteMatricolaCespiti keeps the value it had after base.Read.
            if(LicenseHelper.IsEnabled(ModuliGestionali.Cespiti))
            {
                CespitiDataLayer cespitiDatalayer = this.CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
                
                Entity.EsisteMatricolaCespiti = cespitiDatalayer.EsistonoMatricoleCespiti();
            }

            // Takes CodiceEsercizio from the current accounting year that AlbeTorCommon returns.
            ImpostaEsercizio();
            // Computed from the separator as loaded, so it tells whether the stored separator
            // already occurs in an article variant code.
            Entity.AltriDatiParametriAzienda.GenerazioneArticoliSeparatore1Utilizzato = GetGenerazioneArticoliSeparatore1Utilizzato();

            // Any other item name skips the default-address marking here and the ID rebuild in
            // PrepareUpdate.
            if (mItemName == "ParametriAzienda")
            {
                //ripulisco se mi dovessero esserci indirizzi non esistenti
                IEnumerable<RigaIndirizziAlternativi> listaIndSelezionati = Entity.RigheIndirizziAlternativi.Cast<RigaIndirizziAlternativi>().Where(
                    (riga) => ((riga.TipoIndirizzo == TipoIndirizzo.SpedizioneMerce && riga.IdIndirizzo == Entity.AltriDatiParametriAzienda.IdIndSpedMerceDefault) || (riga.TipoIndirizzo == TipoIndirizzo.SpedizioneFatturato && riga.IdIndirizzo == Entity.AltriDatiParametriAzienda.IdIndSpedFatturaDefault)));

                // A row is marked only when both its type and its ID match the stored default for
                // that type. Example: IdIndSpedMerceDefault 7 marks a SpedizioneMerce row with
                // IdIndirizzo 7 but not a SpedizioneFatturato row with the same ID. Where is lazy,
                // so Count and the foreach each run the filter again.
                if (listaIndSelezionati.Count() != 0)
                {
                    foreach (RigaIndirizziAlternativi indirizzo in listaIndSelezionati)
                    {
                        // These flags are what PrepareUpdate reads back to rebuild the two default
                        // IDs.
                        indirizzo.IndirizzoDefault = true;
                    }
                }
            }

            // Returns the same instance held by the base, now with the derived flags set.
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            // Base checks run first. Nothing below returns early, so one call can report several
            // problems together.
            base.CheckUpdate(messageList);

            //Skippo la validità del cf e della pi se l'entità è un ParametriAziendaConsolidatiEntity
            if (Entity.GetType() != typeof(ParametriAziendaConsolidatiEntity))
            {
                // A blank tax code and an invalid one give different warnings; neither is an
                // error.
                if (string.IsNullOrWhiteSpace(Entity.CodiceFiscale))
                    messageList.Add(new MessageItem("Codice Fiscale non impostato", -1, MessageType.Warning));
                else if (!UtilityGestionale.IsCodiceFiscaleOk(Entity.CodiceFiscale))
                    messageList.Add(new MessageItem("Codice Fiscale Errato", -1, MessageType.Warning));

                // Same pattern as the tax code: blank gives one warning, a failed check gives the
                // other.
                if (string.IsNullOrWhiteSpace(Entity.PartitaIva))
                    messageList.Add(new MessageItem("Partita Iva non impostata", -1, MessageType.Warning));
                else if (!UtilityGestionale.IsPartitaIVAOk(Entity.PartitaIva))
                    messageList.Add(new MessageItem("Partita Iva Errata", -1, MessageType.Warning));
            }

            // Counts pieces split on '\n': more than 4 means at least four line breaks. Example:
            // "a\nb\nc\nd\ne" gives 5 pieces and a warning, while four lines give 4 and none; a
            // trailing newline adds an empty piece.
            if (!string.IsNullOrWhiteSpace(Entity.AltriDatiParametriAzienda.CondizioniGenerali) && Entity.AltriDatiParametriAzienda.CondizioniGenerali.Split('\n').Length > 4)
                messageList.Add(new MessageItem("Le Condizioni Generali dei Peldero potrebbero essere troppo lunghe rispetto allo spazio consentito nel report", -1, MessageType.Warning));
            // The mask is checked only on a new card or while it is still editable, that is, while
            // no chart-of-accounts records exist.
            if (Entity.EntityState == CardEntityState.Added || Entity.AbilitaMaskConto)
            {
                // Only a first character "A" triggers the warning, which is bound to the MaskConto
                // field.
                if (Entity.MaskConto.StartsWith("A"))
                {
                    messageList.Add(new MessageItem("Il primo gruppo del codice conto è alfanumerico: non sarà possibile effettuare alcuna ricerca e i conti potranno essere selezionati solo tramite browser", -1, "MaskConto", MessageType.Warning));
                }
            }

            // Info only; the flag comes from the entity.
            if (Entity.UserContextModificato)
                messageList.Add(new MessageItem("Sono state modificate impostazioni fondamentali dell'azienda. Occorre riavviare il Gestionale per poter utilizzare le modifiche apportate.", -1, MessageType.Info));

            //il check viene fatto solo in modifica quando soggetto a ritenuta cambia da true a false
            if ((Entity.EntityState == CardEntityState.Modified) && (!Entity.AltriDatiParametriAzienda.SoggettoARitenutaAccontoAttiva))
            {
                // Errors when any client, article or document still has ritenuta active, checked
                // by RienutaGiaUtilizzata in that order.
                if (RienutaGiaUtilizzata())
                    messageList.Add(new MessageItem("Impossibile disattivare la gestione della ritenuta d'acconto esistono già dei Clienti, degli Articoli, dei Servizi o dei Documenti con valori inseriti.", -1, MessageType.Error));
            }

            //CONTROLLO PER CONTI VINCOLATI (DEVONO ESSERE SENZA DIVISA)
            ControllaConti(messageList);
            // Returns at once unless AssociaFidoCliente is set.
            ControlloAssociaFidoCliente(messageList);
            // Both split-payment flags come from the entity and only warn; they do not block.
            if (Entity.AltriDatiParametriAzienda.TipoSplitModificato)
                messageList.Add(new MessageItem("E' stato modificata la Gestione dello Split Payment. Potrebbero verificarsi incongruenze.", -1, MessageType.Warning));
            if (Entity.AltriDatiParametriAzienda.TipoSplitPassivoModificato)
                messageList.Add(new MessageItem("E' stato modificata la Gestione dello Split Payment Passivo. Potrebbero verificarsi incongruenze.", -1, MessageType.Warning));
            if (Entity.AltriDatiParametriAzienda.NuovaAttivazioneDF)
                messageList.Add(new MessageItem("In caso si provenga da un altro gestionale si ricorda che è necessario procedere di nuovo all'esportazione completa di piano dei conti, anagrafiche e scadenze prima di importare i file di DocFinance.", -1, MessageType.Info));
            // Runs last; it reads the stored separator from the database before the save.
            ControllaGenerazioneArticoliSeparatore1Utilizzato(messageList);
        }

        /// <summary>
        /// Looks up each of the twelve purchase and sales expense accounts (six each) in the
        /// simplified chart through AlbeTorCommon, one call per account, and adds an Error for any
        /// account whose CodDivisa is not blank. The third MessageItem argument is the entity
        /// property name, so the message points at that field.
        /// </summary>
        private void ControllaConti(MessageList messageList)
        {
            //CONTO BOLLI ACQ
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoBolliAcquisti).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: Il conto spese bolli acquisti presenta una divisa specifica.", -1, "ContoBolliAcquisti", MessageType.Error));
            }
            //CONTO INCASSI ACQ
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoIncassoAcquisti).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: il conto spese incasso acquisti presenta una divisa specifica.", -1, "ContoIncassoAcquisti", MessageType.Error));
            }
            //CONTO SPESE SPED ACQ
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoSpeseSpedizioneAcquisti).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: il conto spese spedizione acquisti presenta una divisa specifica.", -1, "ContoSpeseSpedizioneAcquisti", MessageType.Error));
            }
            //CONTO SPESE IMBALLO ACQ
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoImballoAcquisti).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: il conto spese imballo acquisti presenta una divisa specifica.", -1, "ContoImballoAcquisti", MessageType.Error));
            }
            //CONTO ACCONTI ACQ
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoAccontoAcquisti).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: il conto spese accessorie acquisti presenta una divisa specifica.", -1, "ContoAccontoAcquisti", MessageType.Error));
            }
            //CONTO VARIE ACQ
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoVarieAcquisti).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: il conto spese varie acquisti presenta una divisa specifica.", -1, "ContoVarieAcquisti", MessageType.Error));
            }

            //CONTO BOLLI VEN
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoBolliVendite).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: il conto spese bolli vendite presenta una divisa specifica.", -1, "ContoBolliVendite", MessageType.Error));
            }
            //CONTO INCASSI VEN
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoIncassoVendite).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: il conto spese incasso vendite presenta una divisa specifica.", -1, "ContoIncassoVendite", MessageType.Error));
            }
            //CONTO SPESE SPED VEN
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoSpeseSpedizioneVendite).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: il conto spese spedizione vendite presenta una divisa specifica.", -1, "ContoSpeseSpedizioneVendite", MessageType.Error));
            }
            //CONTO SPESE IMBALLO VEN
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoImballoVendite).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: il conto spese imballo vendite presenta una divisa specifica.", -1, "ContoImballoVendite", MessageType.Error));
            }
            //CONTO ACCONTI VEN
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoAccontoVendite).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: il conto spese accessorie vendite presenta una divisa specifica.", -1, "ContoAccontoVendite", MessageType.Error));
            }
            //CONTO VARIE VEN
            if (!string.IsNullOrWhiteSpace(AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, Entity.ContoVarieVendite).CodDivisa))
            {
                messageList.Add(new MessageItem("Impossibile salvare: il conto spese varie vendite presenta una divisa specifica.", -1, "ContoVarieVendite", MessageType.Error));
            }
            //CONTO IVA A CREDITO (da un controllo puramente burocratico)
            if (!string.IsNullOrWhiteSpace(Entity.ContoIvaCredito) && !string.IsNullOrWhiteSpace(Entity.ContoIvaDebito) && Entity.ContoIvaCredito == Entity.ContoIvaDebito)
            {
                // Fires only when both IVA accounts are set and equal; if either is blank, no
                // message.
                messageList.Add(new MessageItem("Il conto iva credito indicato è uguale al conto iva a debito.\nSi potrebbero generare problemi nelle registrazioni contabili Reverse Charge o Intracomunitarie.", -1, "ContoIvaCredito", MessageType.Error));
            }
        }

        protected override void PrepareUpdate()
        {
            // The base runs first; the steps below then adjust the entity before it is written.
            base.PrepareUpdate();

            // Mirror of Read: with general numbering, the serial the user edited in the shown
            // field is what gets stored.
            if(Entity.NumerazioneMatricoleCespitiGenerale)
                Entity.UltimoNumeroSerieCespiti = Entity.UltimoNumeroSerieCespitiVisualizzato;

            if (mItemName == "ParametriAzienda")
            {
                //Pulisco gli indirizzi prima di passarli all'entity
                Entity.AltriDatiParametriAzienda.IdIndSpedMerceDefault = 0;
                // Both IDs are reset first, so with no marked row the stored defaults become 0.
                // Each marked row then sets the ID for its type. If two rows of one type are
                // marked, the later one wins. Example: marked Merce 3 and Fatturato 5 give 3 and
                // 5.
                Entity.AltriDatiParametriAzienda.IdIndSpedFatturaDefault = 0;

                foreach (RigaIndirizziAlternativi indirizzo in Entity.RigheIndirizziAlternativi.Where((a) => a.IndirizzoDefault))
                {
                    if (indirizzo.TipoIndirizzo == TipoIndirizzo.SpedizioneMerce)
                        Entity.AltriDatiParametriAzienda.IdIndSpedMerceDefault = indirizzo.IdIndirizzo;

                    if (indirizzo.TipoIndirizzo == TipoIndirizzo.SpedizioneFatturato)
                        Entity.AltriDatiParametriAzienda.IdIndSpedFatturaDefault = indirizzo.IdIndirizzo;
                }
            }
        }

        protected override void Update(DataDB db)
        {
            // The base write comes first; the extra statements below run on the same DataDB passed
            // in.
            base.Update(db);

            // The analytic mask is updated only when the account mask changed.
            if (Entity.MaskContoModificato == true)
            {
                AggiornaMaskContoAnalitico(db);
            }

            // A blank VAT number also clears the token, not only a changed one.
            if (Entity.PartitaIvaCambiata || string.IsNullOrEmpty(Entity.PartitaIva))
            {
                CancellaVecchioTokenRicercaDigitalHub(db);
            }
        }

        /// <summary>
        /// Sets MaskContoAnalitica to the new mask on TipoContoAnalitica = 1 rows whose mask
        /// differs; rows already equal and rows of other types are left as they are.
        /// </summary>
        private void AggiornaMaskContoAnalitico(DataDB db)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("UPDATE ANAParametriAnalitica ");
            sb.Append("SET MaskContoAnalitica = @MaskConto ");
            sb.Append("WHERE TipoContoAnalitica = 1 AND MaskContoAnalitica <> @MaskConto ");

            db.ExecuteCommand(sb.ToString(), new DataParameter("@MaskConto", DataType.String, Entity.MaskConto));
        }

        /// <summary>
        /// Has no WHERE clause, so every row of STDParametriAziendaExt gets an empty token. It then
        /// drops the ParametriAzienda entry through ClearEDICache.
        /// </summary>
        private void CancellaVecchioTokenRicercaDigitalHub(DataDB db)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("UPDATE STDParametriAziendaExt ");
            sb.Append("SET TokenRicercaPartitaIVA = @TokenVuoto");

            db.ExecuteCommand(sb.ToString(), new DataParameter("@TokenVuoto", DataType.String, string.Empty));

            ClearEDICache("ParametriAzienda");
        }

        /// <summary>
        /// Maps true to 1 and false to 0.
        /// </summary>
        private int ConvertToBit(bool value)
        {
            if (value)
                return 1;
            else
                return 0;
        }
        private void ImpostaEsercizio()
        {
            // Only CodiceEsercizio is taken from the returned year object.
            Esercizio esercizioContabile = AlbeTorCommon.GetEsercizio(this.AlbeTor);
            Entity.CodiceEsercizio = esercizioContabile.CodiceEsercizio;
        }

        private void CheckEsisteAnagraficaCliFor()
        {
            AnagraficheDataLayer anagraficheDatalayer = this.CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");

            // True when the data layer reports that the client/supplier table is not empty.
            Entity.EsisteAnagraficaCliFor = !anagraficheDatalayer.IsAnagraficaCliForVuota();
        }

        private void SetSessoComboFromObject()
        {
            // Blank maps to 0, "M" to 1 and "F" to 2. The comparisons are case-sensitive, so "m"
            // or any other value leaves SessoRadio as it was.
            if (string.IsNullOrWhiteSpace(Entity.Sesso))
                Entity.SessoRadio = 0;

            if (Entity.Sesso == "M")
                Entity.SessoRadio = 1;

            if (Entity.Sesso == "F")
                Entity.SessoRadio = 2;
        }

        private bool RienutaGiaUtilizzata()
        {
            StringBuilder sb = new StringBuilder();
            // Opens its own DataDB from the factory instead of using one passed in.
            DataDB db = DataDBFactory.DBCreate();
            DataTable tabella = new DataTable();

            // Three TOP 1 probes run in order: clients, articles, then the document queue
            // ATTDocCoda. Each returns true at the first table with a flagged row; false only if
            // all three are empty.
            sb.Append("SELECT TOP 1 IdAnagrafica FROM STDAnagraficaClienti ");
            sb.Append("WHERE SoggettoARitenutaAccontoAttiva = 1 ");

            db.ExecuteRead(tabella, sb.ToString());

            // The DataTable is reused, and a later query runs only when this one found no rows.
            if (tabella.Rows.Count != 0)
                return true;

            // Clearing is needed, otherwise the next SELECT would be appended to the previous
            // text.
            sb.Clear();

            sb.Append("SELECT TOP 1 Codart FROM MagAnagraficaArticoli ");
            sb.Append("WHERE SoggettoARitenutaAccontoAttiva = 1 ");

            db.ExecuteRead(tabella, sb.ToString());

            if (tabella.Rows.Count != 0)
                return true;

            sb.Clear();

            sb.Append("SELECT TOP 1 IdDoc FROM ATTDocCoda ");
            sb.Append("WHERE SoggettoARitenutaAccontoAttiva = 1 ");

            db.ExecuteRead(tabella, sb.ToString());

            if (tabella.Rows.Count != 0)
                return true;

            return false;
        }

        private bool GetGenerazioneArticoliSeparatore1Utilizzato()
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable tabella = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("Separatore1", DataType.String, Entity.AltriDatiParametriAzienda.GenerazioneArticoliSeparatore1));
            sb.Append("SELECT TOP 1 CodArt ");
            sb.Append("FROM MAGArticoliDefinizioneVariante ");
            // CHARINDEX returns a 1-based position, or 0 when the text is not found. Example:
            // separator "-" in "ABC-01" gives 4, so a row comes back and the method returns true.
            sb.Append("WHERE CHARINDEX(@Separatore1, CodArt) <> 0 ");

            db.ExecuteRead(tabella, sb.ToString(), parameters);

            return tabella.Rows.Count != 0;
        }

        private string GetOldGenerazioneArticoliSeparatore1()
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable tabella = new DataTable();

            // No WHERE clause; the scalar read returns the column from the first row, which is the
            // value stored before this save.
            sb.Append("Select GenerazioneArticoliSeparatore1 From STDParametriAziendaExt  ");

            return db.ExecuteScalar<string>(sb.ToString(), (DataParameters)null);
        }

        private void ControllaGenerazioneArticoliSeparatore1Utilizzato(MessageList messageList)
        {
            GetOldGenerazioneArticoliSeparatore1();

            // Errors only when all four hold: the new separator is not blank, it differs from the
            // stored one, it occurs in a variant article code, and Magazzino is licensed. Example:
            // stored "-", new "/", article "A/1" exists, gives the error. An unchanged separator
            // never blocks.
            if (!string.IsNullOrWhiteSpace(Entity.AltriDatiParametriAzienda.GenerazioneArticoliSeparatore1) && Entity.AltriDatiParametriAzienda.GenerazioneArticoliSeparatore1 != GetOldGenerazioneArticoliSeparatore1() && GetGenerazioneArticoliSeparatore1Utilizzato() && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
                messageList.Add(new MessageItem("Impossibile salvare: Il Primo Separatore contiene un carattere già utilizzato almeno in un Codice Articolo.", -1, MessageType.Error));

        }

        private void ControlloAssociaFidoCliente(MessageList messageList)
        {
            if (Entity.AltriDatiParametriAzienda.AssociaFidoCliente == false)
                return;

            // Warns only when all sixteen credit-limit fields are zero or false; any single set
            // value stops the warning.
            if (Entity.ImportoMassimoFido == 0 && Entity.ImportoMassimoOrdiniFido == 0 &&
                Entity.ImportoMassimoFattureFido == 0 && Entity.FidoBloccante == false &&
                Entity.ConsideraDataPresuntaConsegnaFido == false && Entity.GiorniDataPresuntaConsegnaFido == 0 &&
                Entity.IncludiOrdiniDaEvadereFido == false && Entity.AltriDatiParametriAzienda.IncludiOrdiniSoloSegueFattura == false &&
                Entity.IncludiDdtDaFatturareFido == false && Entity.IncludiDTTSoloSegueFattura == false &&
                Entity.IncludiFattureDaRegistrareFido == false && Entity.IncludiScopertoRateFido == false &&
                Entity.IncludiEffettiDaEmettereFido == false && Entity.IncludiEffettiEmessiFido == false &&
                Entity.IncludiEffettiScadutiFido == false && Entity.IncludiEffettiIncassatiARischioFido == false)
            {
                messageList.Add(new MessageItem("Attenzione: tutti i campi riguardanti il Fido sono vuoti. Alla crezione di un nuovo cliente gli verrà associato un Fido vuoto.", -1, MessageType.Warning));
            }
        }

        #endregion
    }
}
