/*
 * Card engine for the company's bank records. It fills in defaults when a bank is created, opened,
 * loaded from a template or copied from another entity, and it validates the record before saving.
 * CheckUpdate runs only for added or modified records. It calls its checks in a fixed order:
 * currency of the linked accounts, IBAN completeness and database validation, treasury fields,
 * advance settings, credit line and portfolio account. The checks do not throw. They add errors
 * and warnings to the shared MessageList, and CheckIban reads that list's count to decide whether
 * to call the stored procedures. When a new record is saved, Update replaces the provisional
 * IdBanca set while reading with one obtained through the save's own DataDB.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;
using System.Data;

namespace Pellarex.Tabelle
{
    public class BancheDittaEngine : Pellarex.EstroAF.Engines.CardEngineBase
    {
        /// <summary>
        /// The constructor is protected, so only derived types can create the engine directly; the
        /// item string goes to the base unchanged.
        /// </summary>
        protected BancheDittaEngine(string item)
            :base(item)
        {
            
        }

        #region proprietà specifiche della ExCardEngineBase
        /// <summary>
        /// Typed view over the base field mBusinessEntity; the explicit cast throws
        /// InvalidCastException if the stored entity is not a BancheDittaEntity.
        /// </summary>
        protected BancheDittaEntity Entity
        {
            get
            {
                return (BancheDittaEntity)this.mBusinessEntity;
            }
        }
        #endregion proprietà specifiche della ExCardEngineBase

        /// <summary>
        /// Verifica i campi relativi alla divisa della banca e dei conti contabili ad essa associati
        /// </summary>
        /// <param name="messageList"></param>
        private void CheckDivisa(MessageList messageList)
        {
            // Each of the four linked ledger accounts is looked up. contoRID is the portfolio
            // account (ContoPortafoglioEffetti), the same account CheckUpdate later passes to the
            // advance and portfolio checks.
            var contoContabile = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, Entity.ContoContabile);
            var contoSpese = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, Entity.ContoSpese);
            var contoRID = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, Entity.ContoPortafoglioEffetti);
            var contoEffettiAttivi = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, Entity.ContoEffettiAttivi);

            // An account with a blank currency is accepted for any bank; only a set, different
            // code is an error. Example: an account in USD on a EUR bank gives the error, while an
            // account with blank CodDivisa gives nothing.
            if (!string.IsNullOrWhiteSpace(contoContabile.CodDivisa) && contoContabile.CodDivisa != Entity.Divisa)
                messageList.Add(new MessageItem("Impossibile salvare: La divisa del conto contabile è diversa da quella della banca.", -1, MessageType.Error));

            if (!string.IsNullOrWhiteSpace(contoSpese.CodDivisa) && contoSpese.CodDivisa != Entity.Divisa)
                messageList.Add(new MessageItem("Impossibile salvare: La divisa del conto commissioni è diversa da quella della banca.", -1, MessageType.Error));

            if (!string.IsNullOrWhiteSpace(contoRID.CodDivisa) && contoRID.CodDivisa != Entity.Divisa)
                messageList.Add(new MessageItem("Impossibile salvare: La divisa del conto portafoglio è diversa da quella della banca.", -1, MessageType.Error));

            if (!string.IsNullOrWhiteSpace(contoEffettiAttivi.CodDivisa) && contoEffettiAttivi.CodDivisa != Entity.Divisa)
                messageList.Add(new MessageItem("Impossibile salvare: La divisa del conto effetti attivi è diversa da quella della banca.", -1, MessageType.Error));
        }


        #region CheckUpdate e funzioni di check

        /// <summary>
        /// Base checks run first, so their messages are already in the list. Records in any state
        /// other than Added or Modified skip every bank-specific check below.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            var state = this.Entity.EntityState;
            if (state == CardEntityState.Added || state == CardEntityState.Modified)
            {
                // This runs before the IBAN step, so a currency error also stops the
                // stored-procedure validation in CheckIban, which needs an empty message list.
                CheckDivisa(messageList);

                var tabelleDAL = this.CreateDataLayer<TabelleDataLayer>("TabelleDataLayer");
                // All six IBAN parts must be non-blank. A single blank part, for example a CIN of
                // spaces, adds only this warning and skips CheckIban entirely.
                if (CheckIfNullOrWhiteSpace(new string[] { Entity.Paese, Entity.CheckDigit, Entity.CIN, Entity.Abi, Entity.Cab, Entity.NumeroContoCorrente}))
                {
                    messageList.Add(new MessageItem("Codice IBAN non completo", -1, MessageType.Warning));
                }
                else
                {
                    CheckIban(tabelleDAL, messageList);
                }

                // Looked up once and shared by CheckDatiAnticipi and CheckContoPortafoglio.
                var pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, Entity.ContoPortafoglioEffetti);
                CheckDatiDocFinance(tabelleDAL, messageList);
                CheckDatiAnticipi(messageList, pianoDeiConti);
                CheckLineaCredito(messageList);
                CheckContoPortafoglio(messageList, pianoDeiConti);
                
            }
        }

        /// <summary>
        /// Verifica che le specifiche del conto portafoglio effetti non siano incongruenti in funzione delle altre impostazioni
        /// </summary>
        /// <param name="messageList"></param>
        /// <param name="pdc"></param>
        private void CheckContoPortafoglio(MessageList messageList, PianoDeiConti pdc)
        {
            // Nothing is reported when pdc.IsValid is false.
            if (pdc.IsValid)
            {
                // A portfolio account that generates due dates is reported when treasury data is
                // also present, which here means a non-blank NomeBancaDF.
                if (pdc.GeneraScadenze && !string.IsNullOrWhiteSpace(Entity.NomeBancaDF))
                    messageList.Add(new MessageItem("Il Conto Portafoglio indicato gestisce le scadenze, ma sono stati inseriti anche i campi per la Tesoreria. Questa configurazione non è supportata", -1, "ContoPortafoglioEffetti"));

                // A due-date account whose operative registry type is anything other than Cliente
                // gets a warning.
                if (pdc.GeneraScadenze && pdc.TipoAnagrafica != TipoAnagraficaOperativa.Cliente)
                {
                    messageList.Add(new MessageItem("Il Conto Portafoglio indicato gestisce le scadenze, ma non è stato indicato come tipo cliente. Non sarà possibile utilizzare la contabilizzazione delle distinte effetti", -1, "ContoPortafoglioEffetti", MessageType.Warning));
                }
            }
            
        }

        /// <summary>
        /// Verifica che la tipologia di rapporto selezionata non risulti incosistente con quanto indicato nella linea di credito selezionata
        /// </summary>
        /// <param name="messageList"></param>
        private void CheckLineaCredito(MessageList messageList)
        {
            // The comparison is made only when the bank has a relationship type other than Nessuno
            // and a linked credit line. A line typed Altro matches any bank type.
            if (Entity.TipoRapporto != TipoRapporto.Nessuno && Entity.IdLineaCredito != 0)
            {
                var lineaCredito = AlbeTorTabelle.GetLineaCredito(this.AlbeTor, Entity.IdLineaCredito);
                if (lineaCredito.TipoRapporto != TipoRapporto.Altro && lineaCredito.TipoRapporto != Entity.TipoRapporto)
                    messageList.Add(new MessageItem("La Linea di credito indicata ha un Tipo Rapporto incongruente con quello della banca", -1));
            }
            // Sezione relativa al campo castelletto effetti, ormai non più utilizzato, si invita ad utilizzare il castelletto della linea di credito
            if (Entity.CastellettoEffetti != 0)
            {
                //se diverso da zero messaggio di avviso
                messageList.Add(new MessageItem("Il campo Castelletto Effetti non viene più utilizzato. Si consiglia di azzerarlo, inserire la Tipologia Rapporto RIBA e indicare l'importo nel castelletto della linea di credito associata", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Verifica i dati di configurazione degli anticipi
        /// </summary>
        /// <param name="messageList"></param>
        private void CheckDatiAnticipi(MessageList messageList, PianoDeiConti pdc)
        {
            // A collection mandate with an advance percentage of exactly zero is only a warning.
            if (Entity.PercentualeAnticipo == decimal.Zero && Entity.TipoPresentazione == TipoPresentazioneAnticipi.Incasso)
                messageList.Add(new MessageItem("Il Tipo Presentazione è impostato su Mandato all'Incasso, ma la Percentuale Anticipo è pari a zero.", -1, MessageType.Warning));

            // pdc.IsValid is tested before TipoAnagrafica, so an account that did not resolve
            // never triggers this warning.
            if (Entity.TipoPresentazione == TipoPresentazioneAnticipi.Incasso && Entity.UsaContoTransitorio && pdc.IsValid &&(pdc.TipoAnagrafica == TipoAnagraficaOperativa.Cliente))
                messageList.Add(new MessageItem("La configurazione di Mandato all’Incasso, utilizzo di un Conto Transitorio e di un Conto Portafoglio gestito a Clienti in fase di estinzione della distinta non permette la chiusura delle scadenze aperte in presentazione.", -1, MessageType.Warning));

            // The two sub-checks run unconditionally after the warnings above.
            CheckTipoPresentazioneAnticipi(messageList);

            CheckCondizionePagamentoAnticipi(messageList);
        }

        private void CheckCondizionePagamentoAnticipi(MessageList messageList)
        {
            // The check is skipped only when the code equals string.Empty. Otherwise only the
            // first row of the payment condition (Righe[0]) is examined, and an Effetto payment
            // type there is an error.
            if (Entity.CodPagamentoAnticipi != string.Empty)
            {
                CondizionePagamento condizionePagamento = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, Entity.CodPagamentoAnticipi);

                if (condizionePagamento.Righe[0].Effetto)
                    messageList.Add(new MessageItem("La Tipologia Pagamento associata alla rata della Condizione di Pagamento per il Ricalcolo delle Scadenze in Fattura è di tipo Effetto. Tale gestione non è consentita.", -1, MessageType.Error));
            }

                
        }

        /// <summary>
        /// Verifica che la possagina essere chiusa correttamente la distinta precedente, se già esistente, con la cambio impostazione del tipo presentazione
        /// </summary>
        /// <param name="messageList"></param>
        private void CheckTipoPresentazioneAnticipi(MessageList messageList)
        {
            // Triggers only when the presentation type differs from the value captured on load
            // (OldTipoPresentazione) and that captured value was not Nessuno. Moving from Nessuno
            // to a type is never checked against existing lists.
            if (Entity.TipoPresentazione != Entity.OldTipoPresentazione && Entity.OldTipoPresentazione != TipoPresentazioneAnticipi.Nessuno)
            {
                DataDB db = DataDBFactory.DBCreate();

                DataTable dt = new DataTable();

                DataParameters parms = new DataParameters();
                parms.Add(new DataParameter("@IdBanca", DataType.Int, Entity.IdBanca));

                // One advance list row referencing this bank is enough to block the change; only
                // the row count is used.
                string query = "SELECT IdDistinta FROM COGDistinteAnticipiTeste WHERE IdBancaDitta = @IdBanca";

                db.ExecuteRead(dt, query, parms);

                if (dt.Rows.Count > 0)
                {
                    messageList.Add(new MessageItem("Non è possibile cambiare il Tipo Presentazione poiché esistono delle Distinte Anticipi registrate con la banca corrente. Si consiglia di creare una nuova banca con il Tipo Presentazione desiderato, al fine di non generare incongruenze.", -1, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Verifica che i dati inseriti relativi alla valorizzazione di Nome Banca, Codice Rapporto Bancario/Rapporto Bancario Eeffetti si essere coerenti e non ridondanti
        /// </summary>
        /// <param name="tabelleDAL"></param>
        /// <param name="messageList"></param>
        private void CheckDatiDocFinance(TabelleDataLayer tabelleDAL, MessageList messageList)
        {
            // A name with both relationship codes empty is an error; filling either RbnDF or
            // RbnEffettiDF satisfies it.
            if (!string.IsNullOrEmpty(Entity.NomeBancaDF) && string.IsNullOrEmpty(Entity.RbnDF) && string.IsNullOrEmpty(Entity.RbnEffettiDF))
                messageList.Add(new MessageItem("Compilare il codice rapporto bancario/rapporto bancario Effetti oltre che il Nome Banca", -1, MessageType.Error, Entity.RbnDF));

            // The converse rule: either code without the name is an error.
            if (string.IsNullOrEmpty(Entity.NomeBancaDF))
            {
                if (!string.IsNullOrEmpty(Entity.RbnDF) || !string.IsNullOrEmpty(Entity.RbnEffettiDF))
                    messageList.Add(new MessageItem("Compilare il Nome Banca oltre che il codice Rbn/Rbn Effetti", -1, MessageType.Error, Entity.NomeBancaDF));
            }

            // The duplicate test runs only when both the name and RbnDF are set. RbnEffettiDF
            // plays no part in it, and a duplicate is only a warning.
            if (!string.IsNullOrEmpty(Entity.NomeBancaDF) && !string.IsNullOrEmpty(Entity.RbnDF) && tabelleDAL.EsisteBancaDittaNomeBancaRbn(Entity.NomeBancaDF, Entity.RbnDF, Entity.IdBanca))
            {
                messageList.Add(new MessageItem("Esiste già una banca con la stessa combinazione di Nome Banca e Codice Rapporto Bancario", -1, MessageType.Warning, "RbnDF"));
            }
            // With the default flag set, an error is added whenever the data layer reports another
            // default bank for the given IdBanca.
            if (Entity.BancaDittaDefaultDF && tabelleDAL.EsisteAltraBancaDefaultDF(Entity.IdBanca))
            {
                messageList.Add(new MessageItem("Esiste già una banca impostata come Banca Ditta di Default ", -1, MessageType.Error, "BancaDittaDefaultDF"));
            }
        }

        /// <summary>
        /// Verifica l'esistenza della banca che risulta incosistente ed esegue la funzione ControllaIban
        /// </summary>
        /// <param name="tabelleDAL"></param>
        /// <param name="messageList"></param>
        private void CheckIban(TabelleDataLayer tabelleDAL, MessageList messageList)
        {
            // A duplicate IBAN is only a warning, but once it is in the list it also stops the
            // database checks below.
            if (tabelleDAL.EsisteBancaDittaDaIban(Entity.CheckDigit, Entity.CIN, Entity.Abi, Entity.Cab, Entity.NumeroContoCorrente, Entity.Paese, Entity.IdBanca))
            {
                messageList.Add(new MessageItem("Esiste già una banca con lo stesso codice IBAN", -1, MessageType.Warning, "Descrizione"));
            }

            // The stored procedures run only if no message at all has been added in this pass.
            // That includes warnings from base.CheckUpdate, from CheckDivisa and from the
            // duplicate test above.
            if (messageList.Count == 0)
            {
                DataDB db = DataDBFactory.DBCreate();

                DataParameters bbanParams = new DataParameters();
                bbanParams.Add(new DataParameter("@Abi", DataType.String, Entity.Abi));
                bbanParams.Add(new DataParameter("@Cab", DataType.String, Entity.Cab));
                bbanParams.Add(new DataParameter("@CC", DataType.String, Entity.NumeroContoCorrente));
                // @Cin is InputOutput so the procedure can send back a CIN value, which the code-5
                // message shows.
                bbanParams.Add(new DataParameter("@Cin", DataType.String, Entity.CIN, StoredProcedureDirection.InputOutput));
                bbanParams.Add(new DataParameter("@Messaggio", DataType.Int, 0, StoredProcedureDirection.InputOutput));

                db.ExecuteStoredProc("ControllaBBan", bbanParams);

                // Index 4 is @Messaggio, the fifth parameter added, and index 3 is @Cin.
                // Reordering the Add calls would break these positional reads.
                var errore = (int)bbanParams[4].Value;

                switch (errore)
                {
                    // Each recognised BBAN code returns at once, so ControllaIban is never called
                    // after a BBAN failure. Any other value, including 0, falls through.
                    case 1:
                        messageList.Add(new MessageItem("La lunghezza del codice BBAN è diversa da 23.", -1));
                        return;
                    case 2:
                        messageList.Add(new MessageItem("Il codice BBAN deve contenere numeri e lettere maiuscole.", -1));
                        return;
                    case 3:
                        messageList.Add(new MessageItem("Il codice CIN non può essere un numerico", -1));
                        return;
                    case 4:
                        messageList.Add(new MessageItem("Il codice ABI e CAB non possono contenere un numerico", -1));
                        return;
                    case 5:
                        messageList.Add(new MessageItem("Il codice CIN è errato, dovrebbe essere {0}", -1, MessageType.Error, bbanParams[3].Value.ToString()));
                        return;
                    default:
                        break;
                }


                DataParameters ibanParams = new DataParameters();
                ibanParams.Add(new DataParameter("@Paese", DataType.String, Entity.Paese));
                ibanParams.Add(new DataParameter("@CheckDigit", DataType.String, Entity.CheckDigit, StoredProcedureDirection.InputOutput));
                // The BBAN sent to the procedure is CIN, ABI, CAB and account number concatenated
                // in that order.
                ibanParams.Add(new DataParameter("@BBan", DataType.String, (Entity.CIN + Entity.Abi + Entity.Cab + Entity.NumeroContoCorrente)));
                ibanParams.Add(new DataParameter("@Messaggio", DataType.Int, 0, StoredProcedureDirection.InputOutput));

                db.ExecuteStoredProc("ControllaIban", ibanParams);

                // Index 3 is @Messaggio and index 1 is @CheckDigit, which the code-9 message
                // shows.
                var errors = (int)ibanParams[3].Value;

                // Unrecognised codes, including 0, add no message.
                switch (errors)
                {
                    case 6:
                        messageList.Add(new MessageItem("Il codice Paese deve essere valorizzato", -1));
                        break;
                    case 7:
                        messageList.Add(new MessageItem("La lunghezza del codice IBAN è diversa da 27.", -1));
                        break;
                    case 8:
                        messageList.Add(new MessageItem("Il codice Paese deve essere un numerico.", -1));
                        break;
                    case 9:
                        messageList.Add(new MessageItem("Il check digit è errato, dovrebbe essere {0}", -1, MessageType.Error, ibanParams[1].Value.ToString()));
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion


        /// <summary>
        /// Defaults for a new record. IdBanca is the last existing id plus one (for example, 41
        /// gives 42), and Update replaces it with ProssimoIdBanca when the record is saved as
        /// Added.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            Entity.IdBanca = LeggiUltimoIdAnagrafica() + 1;

            // The currency defaults to the user's base currency, and the exchange rate comes from
            // the GetCambio overload that takes no currency or date.
            Entity.Divisa = Common.CurrentUserContext.DivisaBase(UserContext.Current);
            Entity.CambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor);
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            // An empty LineaCredito is set rather than none, the same as the unlinked case in the
            // overload that reads by key.
            Entity.SetLineaCredito(new LineaCredito());
            Entity.ModificaTipologiaRapporto = true;
            Entity.ContoPortafoglioAScadenze = false;

            return this.Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // The exchange rate is taken for the bank's own currency at its insertion date.
            Entity.CambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor, Entity.Divisa, Entity.DataInserimento);
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;

            // An IdLineaCredito of 0 means no linked line and gets an empty LineaCredito.
            if (Entity.IdLineaCredito != 0)
            {
                 LineaCredito lineaCredito = AlbeTorTabelle.GetLineaCredito(this.AlbeTor, Entity.IdLineaCredito);
                Entity.SetLineaCredito(lineaCredito);
            }
            else
            {
                Entity.SetLineaCredito(new LineaCredito());
            }

            // The full IBAN is built only for Italian banks. ToUpper makes the comparison
            // case-insensitive, so "it" also qualifies; for other countries Iban keeps its loaded
            // value.
            if (!string.IsNullOrWhiteSpace(Entity.Paese) && Entity.Paese.ToUpper() == "IT")
            {
                Entity.Iban = UtilityGestionale.CreaCodiceIban(Entity.CheckDigit, Entity.CIN, Entity.Abi, Entity.Cab, Entity.NumeroContoCorrente, Entity.Paese);
            }

            // Captured here so CheckTipoPresentazioneAnticipi can detect a change at save time.
            this.Entity.OldTipoPresentazione = Entity.TipoPresentazione;

            this.CheckBancaPrincipale();

            // Re-read from the bank table by IdBanca, whereas Read() for a new record sets this to
            // false.
            Entity.ContoPortafoglioAScadenze = AlbeTorCommon.GetBancheDitta(this.AlbeTor, Entity.IdBanca).ContoPortafoglioGeneraScadenze;
            return this.Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {

            base.ReadFromTemplate(templateName);

            // Loading from a template derives a provisional id the same way as a new record.
            Entity.IdBanca = LeggiUltimoIdAnagrafica() + 1;

            // A template without a currency gets the default exchange rate; otherwise the rate is
            // taken for its currency and insertion date.
            if (String.IsNullOrEmpty(this.Entity.Divisa))
            {
                this.Entity.CambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor);
            }
            else
            {
                this.Entity.CambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor, Entity.Divisa, Entity.DataInserimento);
            }

            Entity.OldTipoPresentazione = Entity.TipoPresentazione;

            return this.Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            // A copy of another entity keeps that entity's data but gets a fresh provisional id.
            Entity.IdBanca = LeggiUltimoIdAnagrafica() + 1;

            return this.Entity;
        }

        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);
        }

        /// <summary>
        /// The id is assigned through the same db passed to base.Update, and PropagatePrimaryKey
        /// runs before base.Update, so the new key is in place before the base writes.
        /// </summary>
        protected override void Update(DataDB db)
        {
            if (this.Entity.EntityState == CardEntityState.Added)
            {
                Entity.IdBanca = ProssimoIdBanca(db);
                this.PropagatePrimaryKey();
            }

            base.Update(db);

        }

        /// <summary>
        /// Virtual so derived engines can change the id source; the result is used only as the
        /// basis of the provisional id.
        /// </summary>
        protected virtual int LeggiUltimoIdAnagrafica()
        {
            TabelleDataLayer dataLayer = this.CreateDataLayer<TabelleDataLayer>("TabelleDataLayer");

            return dataLayer.LeggiUltimoIdBanca();
        }

        /// <summary>
        /// Uses the caller's DataDB, unlike LeggiUltimoIdAnagrafica, which lets the data layer
        /// choose its own.
        /// </summary>
        protected virtual int ProssimoIdBanca(DataDB db)
        {
            TabelleDataLayer dataLayer = this.CreateDataLayer<TabelleDataLayer>("TabelleDataLayer");

            return dataLayer.ProssimoIdBanca(db);
        }

        /// <summary>
        /// Oggetto di verifica dati tramite la propriet Entity, per lo specifico caso
        /// di quelle che si vanno a tratare per popolare la bbena
        /// </summary>
        /// <param name="properties"></param>
        /// <returns>True se almeno una delle proprieties è NullOrEmpty</returns>
        private bool CheckIfNullOrWhiteSpace(params string[] properties)
        {
            // Returns true at the first null, empty or whitespace value; an empty array returns
            // false.
            foreach (var property in properties)
            {
                if (string.IsNullOrWhiteSpace(property))
                    return true;
            }
            return false;
        }

        /// <summary>
        ///     Utilizzato in fase di inserimento/modifica di una banca per stabilire se quella corrente fosse o meno impostata come principale e conseguentemente verificare se
        ///     attuare o meno un controllo sul fatto che la Tipologia Rapporto può essere impostata
        /// </summary>
        private void CheckBancaPrincipale()
        {
            DataDB db = DataDBFactory.DBCreate();

            DataTable dt = new DataTable();

            DataParameter parm1 = new DataParameter("IdBanca", DataType.Int, Entity.IdBanca);

            string query = string.Empty;
            query = "SELECT IdBancaPrincipale FROM STDBancheDitta WHERE IdBancaPrincipale = @IdBanca";
            db.ExecuteRead(dt, query, parm1);

            // The flag is true only when no row in STDBancheDitta has this bank as its
            // IdBancaPrincipale; a single such row sets it to false.
            Entity.ModificaTipologiaRapporto = (dt.Rows.Count == 0);
        }

    }
}
