/*
 * Builds the general-ledger postings for presented bills, recalls and unpaid bills, and records
 * the VAT-on-receipt links that go with them. Derived wizard engines call its helpers in a fixed
 * order. CreaTestaPrimaNota fills the entry header. Then the row builders add bank, charges,
 * customer, portfolio and withholding rows, together with the opening and closing installments
 * attached to them. SQL helpers define the temp tables that hold errors and posted entries, and
 * AggiornaEsitoNegativoSlave and AggiornaEsito append to them. CheckEntity routes the wizard's
 * Selezione and Simulazione checks to virtual hooks. The protected counters and amounts are shared
 * state for the derived engines.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Scadenziario;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;


namespace Pellarex.Distinte
{
    /// <summary>
    /// Abstract-in-practice wizard engine: it has only a protected constructor, and its posting
    /// hooks (EseguiCont, PreparaCont, ControllaDati, ControllaSelezionati) are empty virtual
    /// methods for derived engines to fill.
    /// </summary>
    public class ContabilizzazioneDistinteEffettiBaseEngine : WizardEngineBase
    {
        #region Campi

        protected bool mConsentiSpese;
        /// <summary>
        /// Counters updated by AggiornaNrEffettiRichiamoInsoluto. Each call adds one to the first
        /// and one to exactly one of the next two, so while only that method changes them, the
        /// first equals the sum of the other two. Being short, they wrap past 32767 in the default
        /// unchecked context.
        /// </summary>
        protected short mNrEffettiRichiamatiEsitati;
        protected short mNrEffettiAttesaEsitoDaStornare;
        protected short mNrEffettiIncassatiDaStornare;
        /// <summary>
        /// Amount totals kept next to the counters. No method in this class writes them, so any
        /// value they hold is set by a derived engine.
        /// </summary>
        protected decimal mImportoEffettiInsolutiVB;
        protected decimal mImportoEffettiAttesaEsitoDaStornareVB;
        protected decimal mImportoEffettiIncassatiDaStornareVB;
        protected decimal mImportoEffettiRichiamatiVB;
        protected decimal mImportoEffettiPagatiVB;

        #endregion

        #region Costruttori

        /// <summary>
        /// Only derived engines can build this class; itemName is handed unchanged to
        /// WizardEngineBase.
        /// </summary>
        protected ContabilizzazioneDistinteEffettiBaseEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Typed view of the base entity. A different runtime type throws InvalidCastException,
        /// while a null mEntity simply yields null.
        /// </summary>
        protected ContabilizzazioneDistinteEffettiBaseEntity Entity => (ContabilizzazioneDistinteEffettiBaseEntity)mEntity;

        #endregion

        #region Metodi protetti e privati

        /// <summary>
        /// Appends one error row (distinta id, message, error type) to the error temp table, whose
        /// columns are the ones GetSqlErrori creates. It opens its own DataDB from the factory
        /// instead of taking the caller's. Values go in as parameters and only the table name is
        /// concatenated.
        /// </summary>
        protected void AggiornaEsitoNegativoSlave(TempTable tabellaEsitoNegativoSlave, int idDistinta, string messaggio, MessageType tipoErrore)
        {
            StringBuilder builder = new StringBuilder();

            builder.Clear();
            builder.AppendFormat("INSERT INTO {0} (idDistinta, Messaggio, TipoErrore) ", tabellaEsitoNegativoSlave.TableName);
            builder.Append("VALUES (@idDistinta, @messaggio, @tipoErrore) ");

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@messaggio", DataType.String, messaggio));
            parameters.Add(new DataParameter("@idDistinta", DataType.Int, idDistinta));
            parameters.Add(new DataParameter("@tipoErrore", DataType.Int, tipoErrore));

            DataDBFactory.DBCreate().ExecuteCommand(builder.ToString(), parameters);
        }

        /// <summary>
        /// Appends one row describing a posted entry to the temp table shaped by
        /// GetSqlPrimeNoteContabilizzate. It runs on the caller's DataDB, so the insert shares that
        /// connection with the caller's other commands.
        /// </summary>
        protected void AggiornaEsito(TempTable tblContabilizzate, PrimaNotaContabileEntity primaNota, int idDistinta, string numeroDistinta, DateTime dataPresentazione, DataDB db)
        {
            #region Helptext

            ///////////////////////////////////////////////////////////////////////////////////////////////////////
            ////////////           TableName                      TableAlias                        //////////////
            /// VIRTUAL COGDistinteEsitiContabilizzati              COGDEC (non utilizzo dell'alias)  /////////////
            ///                                                                                       /////////////
            /// CodCausale
            /// SezionaleIva
            /// DataRegistrazione 
            /// DataDocumento
            /// Riferimento
            /// Partita
            /// IdPrimaNota
            /// Protocollo
            /// IdDistinta
            /// Commento
            /// Infragruppo
            /// NumeroDistinta
            /// DataPresentazione
            //////////////////////////////////////////////////////////////////////////////////////////////////////



            #endregion

            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@CodCausale", DataType.String, primaNota.CausaleContabile));
            // The parameter is named @CodSezionale but fills column SezionaleIva. The pairing
            // works only because the VALUES list keeps the same order as the column list below.
            parameters.Add(new DataParameter("@CodSezionale", DataType.String, primaNota.SezionaleIva));
            parameters.Add(new DataParameter("@DataRegistrazione", DataType.Date, primaNota.DataRegistrazione));
            parameters.Add(new DataParameter("@DataDocumento", DataType.Date, primaNota.DataDocumento));
            parameters.Add(new DataParameter("@Riferimento", DataType.String, primaNota.Riferimento));
            parameters.Add(new DataParameter("@Partita", DataType.String, primaNota.Partita));
            parameters.Add(new DataParameter("@IdPrimaNota", DataType.Int, primaNota.IdPrimaNota));
            parameters.Add(new DataParameter("@Protocollo", DataType.String, primaNota.Protocollo));
            parameters.Add(new DataParameter("@IdDistinta", DataType.Int, idDistinta));
            parameters.Add(new DataParameter("@Commento", DataType.String, primaNota.Commento));
            parameters.Add(new DataParameter("@Infragruppo", DataType.Boolean, primaNota.Infragruppo));
            parameters.Add(new DataParameter("@NumeroDistinta", DataType.String, numeroDistinta));
            parameters.Add(new DataParameter("@DataPresentazione", DataType.Date, dataPresentazione));

            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("INSERT INTO " + tblContabilizzate.TableName, new object[0]);
            builder.Append(" (CodCausale, SezionaleIva, DataRegistrazione, DataDocumento, Riferimento, Partita, IdPrimaNota, Protocollo, IdDistinta, Commento, Infragruppo, NumeroDistinta, DataPresentazione) ");
            builder.Append("VALUES (@CodCausale, @CodSezionale, @DataRegistrazione, @DataDocumento, @Riferimento, @Partita, @IdPrimaNota, @Protocollo, @IdDistinta, @Commento, @Infragruppo, @NumeroDistinta, @DataPresentazione)");

            db.ExecuteCommand(builder.ToString(), parameters);
        }

        protected string sqlScadenzeSelezionate(DataRow row, bool temporaneo, TipoOperazione tipoOperazione, bool selezione = false)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("SELECT D.*, S.ImportoIrpef, S.ImportoIrpefVB ");

            if (temporaneo)
            {
                // With temporaneo true the result is SELECTed INTO the base TempTablePlaceHolder,
                // so the same text can create a temp table instead of returning rows.
                builder.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            }

            builder.AppendFormat(" FROM {0} D ", Entity.DocumentiDaContabilizzare.TableName);
            // An installment is identified by the pair IdScadenza and NrRata, so the join has to
            // match both columns.
            builder.AppendFormat(" INNER JOIN COGScadenze S ON D.IdScadenza = S.IdScadenza AND D.NrRata = S.NrRata ");
            builder.Append("WHERE D.IdBancaDitta = @idBanca AND D.TipoPresentazione = @tipoPresentazione AND D.StatoDistinta = @statoDistinta ");

            if (selezione)
            {
                // IsSelected is unqualified here, and rows are kept only when it differs from
                // @TipoSelezione.
                builder.Append("And IsSelected <> @TipoSelezione ");
            }

            builder.Append("AND D.IdDistinta = @idDistinta ");

            // Only the unpaid-bill operation narrows the rows to a given bill state; recalls and
            // other operations take every state.
            if (tipoOperazione == TipoOperazione.Insoluto)
            {
                builder.Append("AND D.StatoEffetto = @statoEffetto ");
            }

            // The ordering keeps each distinta's rows contiguous and sorted by due date, customer,
            // customer bank and account, which matters to callers that walk the rows in sequence.
            builder.Append("ORDER BY D.IdDistinta, D.DataScadenza, D.IdAnagrafica, D.IdBancaCliente, D.CodConto ");

            return builder.ToString();
        }

        /// <summary>
        /// Warns when a selected installment whose source entry is in VAT suspension falls due in a
        /// period whose VAT settlement is already confirmed. It reads one row per due date in
        /// ascending order and checks each date. It adds at most one warning and stops at the first
        /// hit. An empty selection or no suspended entries adds nothing.
        /// </summary>
        protected void VerificaScadenzeIvaChiusa(string tabellaSelezionati, MessageList messageList)
        {
            base.AddFeedback("Verifica esistenza scadenze in definitivo");

            DataDB db = DataDBFactory.DBCreate();
            DataTable tabella = new DataTable();
            StringBuilder builder = new StringBuilder();

            // ISNULL prefers the flag of the entry that opened the original installment, when the
            // selected one was regenerated from an unpaid bill, and falls back to the entry that
            // opened the selected installment itself.
            builder.Append("SELECT ISNULL(TestaAperturaInsoluto.Insospensione, TestaApertura.InSospensione) AS InSospensione, LinkAp.DataScadenza ");
            builder.AppendFormat("FROM {0} T ", tabellaSelezionati);
            builder.Append("INNER JOIN COGScadenze LinkAp ON T.IdScadenza = LinkAp.IdScadenza AND T.NrRata = LinkAp.NrRata ");
            builder.Append("INNER JOIN COGPrimeNoteTeste TestaApertura ON LinkAp.IdDoc = TestaApertura.IdPrimaNota ");
            // Left joins keep installments that have no original link; for those the
            // TestaAperturaInsoluto columns are NULL and ISNULL picks TestaApertura.
            builder.Append("LEFT OUTER JOIN COGScadenze LinkApInsoluto ON LinkAp.LinkScadenzaOriginale = LinkApInsoluto.IdScadenza AND LinkAp.LinkRataOriginale =LinkApInsoluto.NrRata ");
            builder.Append("LEFT OUTER JOIN COGPrimeNoteTeste TestaAperturaInsoluto ON LinkApInsoluto.IdDoc = TestaAperturaInsoluto.IdPrimaNota ");
            builder.Append("WHERE ISNULL(TestaAperturaInsoluto.Insospensione, TestaApertura.Insospensione) <> 0 ");
            builder.Append("GROUP BY TestaApertura.InSospensione, TestaAperturaInsoluto.Insospensione, LinkAp.DataScadenza ");
            builder.Append("ORDER BY LinkAp.DataScadenza ");

            db.ExecuteRead(tabella, builder.ToString());

            if (tabella.Rows.Count > 0)
            {
                foreach (DataRow row in tabella.Rows)
                {
                    // The check uses the day after the due date. For example, a due date of 31
                    // March checks whether the settlement covering 1 April is closed.
                    if (VerificaInsolutiIvaChiusa(row.GetField<DateTime>("DataScadenza").AddDays(1)))
                    {
                        messageList.Add(new MessageItem("Uno o più effetti selezionati hanno una data di scadenza in periodo per il quale è stata già confermata in definitivo la liquidazione iva. L'iva non verrà stornata e il nuovo effetto non verrà generato come soggetto ad Iva per Cassa", -1, MessageType.Warning));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Blocks the case in which several selected installments derive from the same original
        /// installment through an unpaid bill, when the original entry is in VAT suspension and the
        /// installment is not flagged InsolutoNoSosp. It adds one error at the first original
        /// installment that is counted more than once, and otherwise adds nothing.
        /// </summary>
        protected void VerificaScadenzeInsoluti(string tabellaSelezionati, MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataTable tabella = new DataTable();
            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT Count(I.LinkScadenzaOriginale) as NrScadenze ");
            builder.AppendFormat("FROM {0} Originali ", tabellaSelezionati);
            builder.Append("INNER JOIN COGScadenze as I  ON (I.IdScadenza = Originali.IdScadenza AND I.NrRata = Originali.NrRata) ");
            builder.Append("INNER JOIN COGScadenze ON (I.LinkScadenzaOriginale = COGScadenze.IdScadenza AND I.LinkRataOriginale = COGScadenze.NrRata) ");
            builder.Append("INNER JOIN COGPrimeNoteTeste ON (COGScadenze.IdDoc = COGPrimeNoteTeste.IdPrimaNota)  ");
            // Only installments that still follow the suspension (InsolutoNoSosp = 0), and whose
            // original entry is suspended, are counted.
            builder.Append("WHERE (I.InsolutoNoSosp = 0 AND COGPrimeNoteTeste.InSospensione <> 0) ");
            builder.Append("GROUP BY I.LinkScadenzaOriginale, I.LinkRataOriginale ");
            db.ExecuteRead(tabella, builder.ToString());

            if (tabella.Rows.Count > 0)
            {
                foreach (DataRow row in tabella.Rows)
                {
                    // For example, two selected installments that both point back to the same
                    // original IdScadenza and rata give NrScadenze 2, which triggers the error.
                    if (row.GetField<int>("NrScadenze") > 1)
                    {
                        messageList.Add(new MessageItem("Sono state selezionate scadenze in sospensione derivanti da insoluto con data scadenza diversa. La procedura non è in grado di gestire correttamente la liquidazione iva. Selezionarle una alla volta e fare registrazioni contabili separate", -1, MessageType.Error));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a copy of the opening installment into a closing installment that credits the
        /// absolute value of importo. It links the copy back to the opening through LinkApertura
        /// and RataApertura and adds it to primaNota.ScadenzeChiusura. The accounting row is also
        /// marked as carrying a partita-type installment.
        /// </summary>
        protected void CreaScadenzaChiusura(decimal importo, RigaScadenza rigaApertura, PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile)
        {
            rigaContabile.TipoScadenzaCollegata = TipoRata.RataPartita;

            RigaScadenza rigaScadenzeChiusura = rigaApertura.Clone() as RigaScadenza;
            rigaScadenzeChiusura.ImportoDare = decimal.Zero;
            rigaScadenzeChiusura.ImportoDareVB = decimal.Zero;

            // Math.Abs makes the sign of importo irrelevant. For example, -150 and 150 both
            // produce ImportoAvere 150 and ImportoChiusura 150, with both Dare fields at zero. The
            // same figure goes into the VB fields, matching the fixed exchange rate of 1 used
            // throughout.
            rigaScadenzeChiusura.ImportoAvere = Math.Abs(importo);
            rigaScadenzeChiusura.ImportoAvereVB = Math.Abs(importo);

            rigaScadenzeChiusura.ImportoChiusura = rigaScadenzeChiusura.ImportoAvere;
            rigaScadenzeChiusura.ImportoChiusuraVB = rigaScadenzeChiusura.ImportoAvereVB;

            // The negative row id ties this installment to its accounting row. For example, IdRiga
            // 3 gives IdScadenza -3, the same convention CreaRigaClienteApertura uses for
            // openings.
            rigaScadenzeChiusura.IdScadenza = -rigaContabile.IdRiga;
            rigaScadenzeChiusura.NumeroRata = rigaApertura.NumeroRata;
            rigaScadenzeChiusura.TipoRata = TipoRata.RataPartita;

            rigaScadenzeChiusura.Partita = rigaApertura.Partita;

            rigaScadenzeChiusura.LinkApertura = rigaApertura.IdScadenza;
            rigaScadenzeChiusura.RataApertura = rigaApertura.NumeroRata;

            rigaScadenzeChiusura.IdDocumento = 0;
            rigaScadenzeChiusura.IdRiga = rigaContabile.IdRiga;

            // The payment type is forced to the fixed code 5 whatever the opening installment
            // carried.
            rigaScadenzeChiusura.TipologiaPagamento = 5;
            // The closing falls due on the entry's document date, so CreaTestaPrimaNota must have
            // set DataDocumento first.
            rigaScadenzeChiusura.DataScadenza = primaNota.DataDocumento;

            rigaScadenzeChiusura.TipoDocumento = TipologiaDocumento.AperturaChiusura;
            rigaScadenzeChiusura.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);

            // Closings are flagged as manually modified, the opposite of the flags
            // CreaRigaClienteApertura clears on reopened installments.
            rigaScadenzeChiusura.DataModificata = true;
            rigaScadenzeChiusura.ImportoModificato = true;
            rigaScadenzeChiusura.AnnotazioneModificata = true;
            rigaScadenzeChiusura.RataDaInsoluto = false;
            rigaScadenzeChiusura.BancaCliente = 0;
            rigaScadenzeChiusura.InsolutoNoSopensione = false;

            primaNota.ScadenzeChiusura.Add(rigaScadenzeChiusura);
        }

        /// <summary>
        /// Fills a row the caller has already created as a credit of importoScadenza to the
        /// portfolio account, tagged to the customer. The account settings mirror the out values of
        /// GetDatiContoTransitorio, except GeneraScadenze, which is always forced to true here.
        /// </summary>
        protected void CreaRigaChiusuraPortafoglioCliente(
                PrimaNotaRigaContabile rigaContabile,
                PrimaNotaContabileEntity primaNota,
                decimal importoScadenza,
                int idAnagrafica,
                string contoPortafoglio,
                bool contoPortafoglioGeneraCdc,
                bool contoPortafoglioGeneraCom,
                SezioneBilancio contoPortafoglioSezioneBilancio,
                string contoPortafoglioModelloRiparto)
        {
            // The row is added to the entry's collection before its fields are set, so it is
            // already in the entry when the fields are filled in.
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);

            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaContabile.ImportoDare = decimal.Zero;
            rigaContabile.ImportoDareVB = decimal.Zero;
            rigaContabile.ImportoAvere = importoScadenza;
            rigaContabile.ImportoAvereVB = importoScadenza;
            rigaContabile.CodiceConto = contoPortafoglio;
            rigaContabile.Fixing = 1;
            rigaContabile.GeneraScadenze = true;
            rigaContabile.GeneraMovimentoAnaliticoCDC = contoPortafoglioGeneraCdc;
            rigaContabile.GeneraMovimentoAnaliticoCom = contoPortafoglioGeneraCom;
            rigaContabile.SezioneBilancio = contoPortafoglioSezioneBilancio;
            rigaContabile.CodModelloRiparto = contoPortafoglioModelloRiparto;
            rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
            rigaContabile.IdAnagrafica = idAnagrafica;
            // The account result is looked up by account alone (Nessuna, 0), even though the row
            // itself is tagged with the customer a few lines above.
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, rigaContabile.CodiceConto, TipoAnagraficaOperativa.Nessuna, 0, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
        }

        /// <summary>
        /// Counts one recalled or unpaid bill and sorts it into the awaiting-outcome or
        /// already-collected counter.
        /// </summary>
        protected void AggiornaNrEffettiRichiamoInsoluto(StatoEffetto statoEffetto)
        {
            mNrEffettiRichiamatiEsitati++;
            // Only Emesso counts as awaiting outcome; every other state, Incassato for example, is
            // counted as collected.
            if (statoEffetto == StatoEffetto.Emesso) mNrEffettiAttesaEsitoDaStornare++;
            else mNrEffettiIncassatiDaStornare++;
        }

        /// <summary>
        /// Credits the bank account with the head row's Spese amount. CreaRigaSpeseBancarieSpese
        /// debits the charges account by the same value, so calling both keeps the entry balanced.
        /// </summary>
        protected void CreaRigaSpeseBancarieBanca(PrimaNotaContabileEntity primaNota, DataRow testaPrimaNota, string contoBanca, bool generaCdc, bool generaCom, SezioneBilancio sezioneBilanico, string modelloRiparto, DateTime dataBlocco)
        {
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();

            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);

            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;

            rigaContabile.CodiceConto = contoBanca;
            
            rigaContabile.GeneraMovimentoAnaliticoCDC = generaCdc;
            rigaContabile.GeneraMovimentoAnaliticoCom = generaCom;
            rigaContabile.SezioneBilancio = sezioneBilanico;
            rigaContabile.CodModelloRiparto = modelloRiparto;
            rigaContabile.DataBlocco = dataBlocco;
            rigaContabile.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
            rigaContabile.Fixing = 1;
            rigaContabile.Commento = testaPrimaNota.GetField<string>("CommentoSpese");

            // The same Spese figure is written to the plain and VB fields, consistent with Fixing
            // 1 and the base currency.
            rigaContabile.ImportoAvere = testaPrimaNota.GetField<decimal>("Spese");
            rigaContabile.ImportoAvereVB = testaPrimaNota.GetField<decimal>("Spese");

            // The intercompany account is copied from the chart of accounts only when the entity
            // manages intercompany; otherwise the row keeps its default.
            if (Entity.GestioneInfragruppo())
            {
                PianoDeiContiSemplificato pianoDeiConti = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, contoBanca);

                rigaContabile.ContoInfragruppo = pianoDeiConti.Infragruppo;
            }
        }

        /// <summary>
        /// Debits the charges account for the head row's Spese. Unlike the bank side, every account
        /// setting (conto, analytics, balance section, allocation model, lock date) is read from
        /// columns of the head row rather than passed in.
        /// </summary>
        protected void CreaRigaSpeseBancarieSpese (PrimaNotaContabileEntity primaNota, DataRow testaPrimaNota)
        {
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);

            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaContabile.CodiceConto = testaPrimaNota.GetField<string>("CodContoSpese");
            rigaContabile.GeneraMovimentoAnaliticoCDC = testaPrimaNota.GetField<Boolean>("GeneraMovCdc");
            rigaContabile.GeneraMovimentoAnaliticoCom = testaPrimaNota.GetField<Boolean>("GeneraMovCom");
            rigaContabile.SezioneBilancio = testaPrimaNota.GetField<SezioneBilancio>("SezioneBilancio");
            rigaContabile.CodModelloRiparto = testaPrimaNota.GetField<string>("CodRipartoAna");
            rigaContabile.DataBlocco = testaPrimaNota.GetField<DateTime>("DataBlocco");
            rigaContabile.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
            rigaContabile.Fixing = 1;
            rigaContabile.Commento = testaPrimaNota.GetField<string>("CommentoSpese");
            rigaContabile.ImportoDare = testaPrimaNota.GetField<decimal>("Spese");
            rigaContabile.ImportoDareVB = testaPrimaNota.GetField<decimal>("Spese");

            if (Entity.GestioneInfragruppo())
            {
                PianoDeiContiSemplificato pianoDeiConti = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, rigaContabile.CodiceConto);

                rigaContabile.ContoInfragruppo = pianoDeiConti.Infragruppo;
            }
        }

        /// <summary>
        /// Adds a customer debit row for the installment's Dare amount and reopens the partita with
        /// a fresh opening installment, so the bill can be presented again. It sets the row comment
        /// for recalls and unpaid bills, chains the new installment to the first original one, and
        /// decides whether the new installment leaves VAT suspension. It also copies the original
        /// analytics when the Commesse module is licensed.
        /// </summary>
        protected virtual void CreaRigaClienteApertura(PrimaNotaContabileEntity primaNota, RigaScadenza rigaScadenza, int bancaDitta, string numeroDistinta, string contoCliente, TipoOperazione tipoOperazione, TipoAccreditoEffetti tipoPresentazione = TipoAccreditoEffetti.Nessuno)
        {
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);

            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;

            // The customer's operational record supplies the balance section, allocation model and
            // intercompany account used below.
            AnagraficaOperativa anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Cliente, rigaScadenza.IdAnagrafica);
            rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
            rigaContabile.IdAnagrafica = rigaScadenza.IdAnagrafica;
            rigaContabile.CodiceConto = contoCliente;
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));

            rigaContabile.SetInfoAnalitica(
                AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, rigaContabile.CodiceConto),
                        primaNota.GeneraMovimentoCommessa,
                        primaNota.GeneraMovimentoCentroDiCosto);

            rigaContabile.SezioneBilancio = anagraficaOperativa.SezioneBilancio;
            rigaContabile.CodModelloRiparto = anagraficaOperativa.ModelloRiparto;

            rigaContabile.Partita = rigaScadenza.Partita;

            rigaContabile.GeneraScadenze = true;

            rigaContabile.Fixing = 1;

            // Only Richiamo and Insoluto set a comment; any other operation leaves Commento as the
            // new row holds it.
            switch (tipoOperazione)
            {
                case TipoOperazione.Richiamo:
                    rigaContabile.Commento = new TextItem("Richiamo effetto distinta {0}", -1, new string[] { numeroDistinta }).ToString();
                    break;
                case TipoOperazione.Insoluto:
                    rigaContabile.Commento = new TextItem("Insoluto effetto distinta {0}", -1, new string[] { numeroDistinta }).ToString();
                    break;
            }

            // The debit equals the original installment's Dare amount, both in document and VB
            // values.
            rigaContabile.ImportoDare = rigaScadenza.ImportoDare;
            rigaContabile.ImportoDareVB = rigaScadenza.ImportoDareVB;

            rigaContabile.TipoScadenzaCollegata = TipoRata.Normale;

            if (Entity.GestioneInfragruppo())
            {
                rigaContabile.ContoInfragruppo = anagraficaOperativa.Infragruppo;
            }

            // The clone starts Unchanged and is then rewritten field by field. TipoRata Normale is
            // what allows the partita to be reopened.
            RigaScadenza rigaScadenzeApertura = rigaScadenza.Clone() as RigaScadenza;
            rigaScadenzeApertura.State = EntityState.Unchanged;
            rigaScadenzeApertura.TipoRata = TipoRata.Normale; // Rendo riapribile la partita

            ParametriAziendaContabili parametri = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            // For example, Insoluto with a configured unpaid payment type of 7 gives 7. Richiamo,
            // or a configured value of 0, keeps the payment type copied from the original
            // installment.
            rigaScadenzeApertura.TipologiaPagamento = tipoOperazione == TipoOperazione.Insoluto && parametri.TipologiaPagamentoInsoluto != 0 ? (short)parametri.TipologiaPagamentoInsoluto : rigaScadenzeApertura.TipologiaPagamento;

            // The manual-modification flags are cleared so the new installment does not look
            // hand-edited.
            rigaScadenzeApertura.DataModificata = false;
            rigaScadenzeApertura.AnnotazioneModificata = false;
            rigaScadenzeApertura.ImportoModificato = false;
            rigaScadenzeApertura.DataDocumentoModificata = false;
            rigaScadenzeApertura.NumeroDocumentoModificato = false;

            // The unpaid-bill marker is set only for Insoluto.
            rigaScadenzeApertura.RataDaInsoluto = tipoOperazione == TipoOperazione.Insoluto;
            rigaScadenzeApertura.BancaDitta = bancaDitta;
            // The same negative-IdRiga convention as in CreaScadenzaChiusura links the new
            // installment to this accounting row.
            rigaScadenzeApertura.IdScadenza = -rigaContabile.IdRiga;
            rigaScadenzeApertura.IdRiga = rigaContabile.IdRiga;
            // Every reopened installment is a single rata 1, whatever rata it came from.
            rigaScadenzeApertura.NumeroRata = 1;
            rigaScadenzeApertura.TipoDocumento = TipologiaDocumento.AperturaChiusura;
            rigaScadenzeApertura.IdDocumento = rigaContabile.IdPrimaNota;
            // Unpaid bills use the partita as the document number, while other operations take the
            // entry's number, which CreaTestaPrimaNota sets from NumeroDistinta.
            rigaScadenzeApertura.NumeroDocumento = tipoOperazione == TipoOperazione.Insoluto ? rigaScadenza.Partita : primaNota.NumeroDocumento;
            rigaScadenzeApertura.DataDocumento = primaNota.DataDocumento;
            rigaScadenzeApertura.DataScadenza = rigaScadenzeApertura.DataScadenza;
            // Clearing the distinta and resetting the state to Da_Emettere detaches the
            // installment from its distinta, so it can be issued again.
            rigaScadenzeApertura.IdDistinta = 0;

            rigaScadenzeApertura.Partita = rigaScadenza.Partita;
            rigaScadenzeApertura.StatoEffetto = StatoEffetto.Da_Emettere;
            // The amounts are copied from the accounting row, so the debit set above is the
            // installment's Dare. ImportoAvere is whatever the new row holds, since this method
            // never sets it.
            rigaScadenzeApertura.ImportoDare = rigaContabile.ImportoDare;
            rigaScadenzeApertura.ImportoDareVB = rigaContabile.ImportoDareVB;
            rigaScadenzeApertura.ImportoAvere = rigaContabile.ImportoAvere;
            rigaScadenzeApertura.ImportoAvereVB = rigaContabile.ImportoAvereVB;

            // The link always points to the first installment in the chain. For example,
            // installment 200 rata 2 with no link points to 200/2, while one already linked to
            // 150/1 keeps 150/1. The chain therefore never grows past one step.
            int linkScadenzaOriginale = rigaScadenza.LinkScadenzaOriginale != 0 ? rigaScadenza.LinkScadenzaOriginale : rigaScadenza.IdScadenza;
            short linkRataOriginale = rigaScadenza.LinkRataOriginale != 0 ? rigaScadenza.LinkRataOriginale : rigaScadenza.NumeroRata;

            rigaScadenzeApertura.LinkScadenzaOriginale = linkScadenzaOriginale;
            rigaScadenzeApertura.LinkRataOriginale = linkRataOriginale;
            // Suspension is decided from the original installment and the due date copied into the
            // clone; see AggiornaSospensioneInsoluto.
            rigaScadenzeApertura.InsolutoNoSopensione = AggiornaSospensioneInsoluto(tipoOperazione, linkScadenzaOriginale, linkRataOriginale, rigaScadenzeApertura.DataScadenza, tipoPresentazione);

            primaNota.ScadenzeApertura.Add(rigaScadenzeApertura);

            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                GeneraAnaliticaChiusuraRiaperturaCliente(primaNota, rigaContabile, rigaScadenza);
            }

            // The row gets the same negative id as its opening installment, so row and installment
            // stay paired.
            rigaContabile.IdScadenza = -rigaContabile.IdRiga;
        }

        /// <summary>
        /// Copies the analytic dimensions of the original opening document onto this row, for cost
        /// centres and for job orders. Each part is skipped when the setting is off, no analytic
        /// data is found, or the row does not generate that kind of movement.
        /// </summary>
        protected void GeneraAnaliticaChiusuraRiaperturaCliente(PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile, RigaScadenza rigaScadenza)
        {
            // The row has either Dare or Avere set, so the sum is that amount. It is negated for
            // an Attivo row with Dare or a Passivo row with Avere. For example, Attivo with Dare
            // 100 gives -100, and Passivo with Dare 100 gives +100.
            decimal importo = rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB;

            if ((rigaContabile.SezioneBilancio == SezioneBilancio.Attivo && rigaContabile.ImportoDareVB != decimal.Zero) || (rigaContabile.SezioneBilancio == SezioneBilancio.Passivo && rigaContabile.ImportoAvereVB != decimal.Zero))
            {
                importo *= -1;
            }

            // Cost-centre analytics need both the ANASegueCOGE and RecuperaAnaCdcAperture
            // settings, and they receive the raw Dare and Avere values rather than the signed
            // importo.
            if (primaNota.Impostazioni.ANASegueCOGE && primaNota.Impostazioni.RecuperaAnaCdcAperture)
            {
                MovimentiAnaliticiCDCDettagliDataLayer dataLayerMovAnaliticoCDC = base.CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
                RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovAna = dataLayerMovAnaliticoCDC.GetInfoAnaliticaRigaApertura(rigaScadenza.IdDocumento, rigaScadenza.TipoAnagrafica, rigaScadenza.IdAnagrafica);
                if (rigaMovAna != null && rigaContabile.GeneraMovimentoAnaliticoCDC)
                {
                    dataLayerMovAnaliticoCDC.AddMovimentoAnaliticoCDCDettagli(primaNota,
                                rigaContabile.ImportoDareVB,
                                rigaContabile.ImportoAvereVB,
                                rigaContabile.CodiceConto,
                                rigaMovAna.CodiceCDC,
                                rigaMovAna.CodSottoCdc,
                                rigaMovAna.ContoAnalitico,
                                rigaMovAna.CausaleAnalitica,
                                rigaMovAna.CodLineaProdotto,
                                rigaMovAna.CodUnitaBusiness,
                                rigaContabile.IdRiga,
                                rigaContabile.SezioneBilancio,
                                0);
                }
            }

            // Job-order analytics need only RecuperaAnaComAperture, and they receive the signed
            // importo computed above.
            if (primaNota.Impostazioni.RecuperaAnaComAperture)
            {
                MovimentiAnaliticiComDataLayer dataLayerMovAnaliticoCom = base.CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                RigaMovimentoAnaliticoComCollegatoEntity rigaMovAna = dataLayerMovAnaliticoCom.GetInfoAnaliticaRigaApertura(rigaScadenza.IdDocumento, rigaScadenza.TipoAnagrafica, rigaScadenza.IdAnagrafica);
                if (rigaMovAna != null && rigaContabile.GeneraMovimentoAnaliticoCom)
                {
                    dataLayerMovAnaliticoCom.AddMovimentoAnaliticoCom(primaNota,
                        importo,
                        rigaContabile.CodiceConto,
                        rigaMovAna.CodCommessa,
                        rigaMovAna.CodSottoCommessa,
                        rigaMovAna.ContoAnalitico,
                        rigaMovAna.CausaleAnalitica,
                        rigaMovAna.CodLineaProdotto,
                        rigaMovAna.CodUnitaBusiness,
                        rigaContabile.IdRiga,
                        rigaContabile.SezioneBilancio,
                        0,
                        rigaMovAna.TipoMovimento);
                }
            }
        }

        /// <summary>
        /// Writes a pair of transfer rows between the to-be-assessed and the assessed active
        /// withholding accounts taken from the sales parameters. The two rows cancel each other. If
        /// either amount is non-zero the rows are created; only when both are zero does nothing
        /// happen.
        /// </summary>
        protected void ImpostaRigheRitenutaAccontoAttiva(PrimaNotaContabileEntity primaNota, decimal importoIrfep, decimal importoIrfepVB, bool insoluto)
        {
            if (importoIrfep == decimal.Zero && importoIrfepVB == decimal.Zero)
                return;

            string contoRitenutaAccontoDaAccertare = String.Empty;
            string contoRitenutaAccontoAccertata = String.Empty;

            ParametriAziendaVendite parAzVend = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor);
            contoRitenutaAccontoDaAccertare = parAzVend.CodRitenutaAccontoAttivaDaAccertare;
            contoRitenutaAccontoAccertata = parAzVend.CodRitenutaAccontoAttivaAccertata;

            // RITENUTA ACCONTO DA ACCERTARE
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;

            rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            rigaContabile.IdAnagrafica = 0;
            rigaContabile.CodiceConto = contoRitenutaAccontoDaAccertare;
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            rigaContabile.SetInfoAnalitica(
                AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, rigaContabile.CodiceConto),
                        primaNota.GeneraMovimentoCommessa,
                        primaNota.GeneraMovimentoCentroDiCosto);

            //Addebitato l’insoluto, l’erario è automaticamente rimborsato 
            if (insoluto)
            {
                rigaContabile.ImportoDare = importoIrfep;
                rigaContabile.ImportoDareVB = importoIrfepVB;
                rigaContabile.ImportoAvere = decimal.Zero;
                rigaContabile.ImportoAvereVB = decimal.Zero; 
            }
            else
            {
                rigaContabile.ImportoDare = decimal.Zero;
                rigaContabile.ImportoDareVB = decimal.Zero;
                rigaContabile.ImportoAvere = importoIrfep;
                rigaContabile.ImportoAvereVB = importoIrfepVB; 
            }
            rigaContabile.Commento = "Giroconto Ritenuta d'Acconto da Accertare";
            // The transfer rows carry an empty partita, so they are not tied to any customer
            // partita.
            rigaContabile.Partita = "";

            // RITENUTA ACCONTO ACCERTATA
            PrimaNotaRigaContabile rigaContabileDue = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabileDue);
            rigaContabileDue.TipoRiga = TipoRigaPrimaNota.Contropartita;

            rigaContabileDue.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            rigaContabileDue.IdAnagrafica = 0;
            rigaContabileDue.CodiceConto = contoRitenutaAccontoAccertata;
            rigaContabileDue.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(this.AlbeTor, rigaContabileDue.CodiceConto, rigaContabileDue.TipoAnagrafica, rigaContabileDue.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            rigaContabileDue.SetInfoAnalitica(
               AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, rigaContabileDue.CodiceConto),
                       primaNota.GeneraMovimentoCommessa,
                       primaNota.GeneraMovimentoCentroDiCosto);


            //Addebitato l’insoluto, l’erario è automaticamente rimborsato 
            if (insoluto)
            {
                rigaContabileDue.ImportoDare = decimal.Zero;
                rigaContabileDue.ImportoDareVB = decimal.Zero;
                rigaContabileDue.ImportoAvere = importoIrfep;
                rigaContabileDue.ImportoAvereVB = importoIrfepVB;
            }
            else
            {
                rigaContabileDue.ImportoDare = importoIrfep;
                rigaContabileDue.ImportoDareVB = importoIrfepVB;
                rigaContabileDue.ImportoAvere = decimal.Zero;
                rigaContabileDue.ImportoAvereVB = decimal.Zero;
            }
            rigaContabileDue.Commento = "Giroconto Ritenuta d'Acconto Accertata";
            rigaContabileDue.Partita = "";
        }

        /// <summary>
        /// Returns true only when the original document is in VAT suspension and the settlement for
        /// the day after the due date is already closed. A recall also needs PagamentoSolventi
        /// presentation. Any other operation returns false. The enum test runs first, so no
        /// data-layer query is made for cases that fail it.
        /// </summary>
        protected bool AggiornaSospensioneInsoluto(TipoOperazione tipoOperazione, int idScadenzaoriginale, short rataOriginale, DateTime dataScadenza, TipoAccreditoEffetti tipoPresentazione = TipoAccreditoEffetti.Nessuno)
        {
            switch (tipoOperazione)
            {
                case TipoOperazione.Richiamo:
                    if (tipoPresentazione == TipoAccreditoEffetti.PagamentoSolventi && VerificaDocumentoInSospensione(idScadenzaoriginale, rataOriginale) && VerificaInsolutiIvaChiusa(dataScadenza.AddDays(1)))
                        return true;
                    break;
                case TipoOperazione.Insoluto:
                    if (VerificaDocumentoInSospensione(idScadenzaoriginale, rataOriginale) && VerificaInsolutiIvaChiusa(dataScadenza.AddDays(1)))
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Adds a bank row with caller-supplied Dare and Avere amounts, copied unchanged into the
        /// VB fields, with its comment taken from the head row's CommentoRigaBanca column.
        /// </summary>
        protected void CreaRigaBanca(PrimaNotaContabileEntity primaNota, DataRow rowTestaPrimaNota, string contoBanca, bool generaCdc, bool generaCom, SezioneBilancio sezioneBilancio, string modelloRiparto, DateTime dataBlocco, decimal importoDare, decimal importoAvere)
        {
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);

            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;

            rigaContabile.CodiceConto = contoBanca;
            rigaContabile.DataBlocco = dataBlocco;
            rigaContabile.GeneraMovimentoAnaliticoCDC = generaCdc;
            rigaContabile.GeneraMovimentoAnaliticoCom = generaCom;
            rigaContabile.SezioneBilancio = sezioneBilancio;
            rigaContabile.CodModelloRiparto = modelloRiparto;

            rigaContabile.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
            rigaContabile.Fixing = 1;
            rigaContabile.Commento = rowTestaPrimaNota.GetField<string>("CommentoRigaBanca");

            rigaContabile.ImportoDare = importoDare;
            rigaContabile.ImportoDareVB = importoDare;
            rigaContabile.ImportoAvere = importoAvere;
            rigaContabile.ImportoAvereVB = importoAvere;

            // As in the charges rows, the intercompany account comes from the chart of accounts
            // only when intercompany management is on.
            if (Entity.GestioneInfragruppo())
            {
                PianoDeiContiSemplificato pianoDeiConti = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, contoBanca);
                rigaContabile.ContoInfragruppo = pianoDeiConti.Infragruppo;
            }
        }

        /// <summary>
        /// Fills the entry header from the head row. It must run before the row builders, because
        /// those read DataCompetenzaContabile, DataRegistrazione, DataDocumento and NumeroDocumento
        /// from the entry.
        /// </summary>
        protected virtual void CreaTestaPrimaNota(decimal importo, PrimaNotaContabileEntity primaNota, DataRow rowTestaPrimaNota, string proprieta)
        {
            primaNota.CausaleContabile = rowTestaPrimaNota.GetField<string>("CodCausale");
            primaNota.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, rowTestaPrimaNota.GetField<string>("CodCausale")), true);
            primaNota.Proprieta = proprieta;

            primaNota.DataRegistrazione = rowTestaPrimaNota.GetField<DateTime>("DataRegistrazione");
            primaNota.DataDocumento = rowTestaPrimaNota.GetField<DateTime>("DataDocumento");
            primaNota.DataCompetenzaContabile = rowTestaPrimaNota.GetField<DateTime>("DataCompetenza");

            primaNota.TipoDocumentoCollegato = TipologiaDocumento.AperturaChiusura;
            primaNota.SezionaleIva = rowTestaPrimaNota.GetField<string>("CodSezionale");
            primaNota.NumeroDocumento = rowTestaPrimaNota.GetField<string>("NumeroDistinta");
            // Installments are supplied by hand, through the ScadenzeApertura and ScadenzeChiusura
            // lists that the methods above fill.
            primaNota.ScadenzeManuali = true;

            primaNota.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            primaNota.Fixing = 1;

            // The total is written to both the plain and VB fields, in line with the base currency
            // and Fixing 1.
            primaNota.TotaleDocumento = importo;
            primaNota.TotaleDocumentoVB = importo;

            primaNota.Commento = rowTestaPrimaNota.GetField<string>("CommentoTesta");
            // The company parameters are loaded into Impostazioni before the Commesse block below
            // reads CodCausaleCommessa from them.
            primaNota.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor));
            primaNota.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, primaNota.Proprieta), false);

            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                primaNota.CodCausaleCommessa = primaNota.Impostazioni.CodCausaleCommessa;
                primaNota.SetDatiDefaultAnalitica();
            }

            // The fiscal years are taken from the competence date and the registration date
            // separately, so the two can fall in different years.
            primaNota.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(this.AlbeTor, primaNota.DataCompetenzaContabile));
            primaNota.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(this.AlbeTor, primaNota.DataRegistrazione));
            primaNota.SetCambio(AlbeTorCommon.GetCambio(this.AlbeTor));
        }

        /// <summary>
        /// Reads the transit account for unpaid bills from the company parameters, together with
        /// its chart-of-accounts settings. When no account is configured, every flag is false, the
        /// section is Attivo, the model is empty, and contoPortafoglio keeps the null or empty
        /// value.
        /// </summary>
        protected void GetDatiContoTransitorio(out string contoPortafoglio, out bool contoPortafoglioGeneraScadenze, out bool contoPortafoglioGeneraCdc, out bool contoPortafoglioGeneraCom, out SezioneBilancio contoPortafoglioSezioneBilancio, out string contoPortafoglioModelloRiparto)
        {
            ParametriAziendaContabili parametri = AlbeTorCommon.GetParametriAziendaContabili(base.AlbeTor);

            contoPortafoglio = parametri.ContoTransitorioInsolutiDF;
            if (!String.IsNullOrEmpty(contoPortafoglio))
            {
                PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, contoPortafoglio);
                contoPortafoglioGeneraScadenze = pianoDeiConti.GeneraScadenze;
                contoPortafoglioGeneraCdc = pianoDeiConti.GeneraMovimentoAnaliticoCDC;
                contoPortafoglioGeneraCom = pianoDeiConti.GeneraMovimentoAnaliticoCom;
                contoPortafoglioSezioneBilancio = pianoDeiConti.SezioneBilancio;
                contoPortafoglioModelloRiparto = pianoDeiConti.ModelloRiparto;
            }
            else
            {
                contoPortafoglioGeneraScadenze = false;
                contoPortafoglioGeneraCdc = false;
                contoPortafoglioGeneraCom = false;
                contoPortafoglioSezioneBilancio = SezioneBilancio.Attivo;
                contoPortafoglioModelloRiparto = String.Empty;
            }
        }

        /// <summary>
        /// Defines the error temp table with SELECT INTO and WHERE 0 = 1, which creates the columns
        /// without copying any rows. The columns (IdDistinta, Messaggio, TipoErrore) are the ones
        /// AggiornaEsitoNegativoSlave inserts into.
        /// </summary>
        protected virtual string GetSqlErrori()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("SELECT IdDistinta, REPLICATE(100, '') AS Messaggio, CAST(0 As INT) As TipoErrore ");

            builder.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            builder.AppendFormat("FROM COGDistinte WHERE 0 = 1 ", new object[0]);

            return builder.ToString();
        }

        /// <summary>
        /// Defines the posted-entries temp table with no rows. IdDoc, NumeroDocumento and DataIva
        /// are renamed to IdDistinta, NumeroDistinta and DataPresentazione to match the columns
        /// AggiornaEsito inserts.
        /// </summary>
        protected virtual string GetSqlPrimeNoteContabilizzate()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("SELECT CodCausale, SezionaleIva, DataRegistrazione, DataDocumento, Riferimento, Partita, IdPrimaNota, Protocollo, IdDoc as IdDistinta, ");
            builder.Append("Commento, Infragruppo, NumeroDocumento as NumeroDistinta, DataIva as DataPresentazione ");

            builder.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            builder.AppendFormat("FROM COGPrimeNoteTeste WHERE 0 = 1 ", new object[0]);

            return builder.ToString();
        }

        /// <summary>
        /// Posting hook; empty here, so a derived engine that does not override it posts nothing.
        /// </summary>
        protected virtual void EseguiCont(ResultEntity result, bool listaControllo)
        { }

        /// <summary>
        /// Check hook that CheckEntity calls in the Simulazione state; empty here.
        /// </summary>
        protected virtual void ControllaDati(MessageList message)
        { }

        /// <summary>
        /// Check hook that CheckEntity calls in the Selezione state; empty here.
        /// </summary>
        protected virtual void ControllaSelezionati(MessageList messageList)
        { }

        protected virtual void PreparaCont(ResultEntity result, bool aggiornaEntita)
        { }

        /// <summary>
        /// Returns the amounts already paid and the VAT already linked for a suspended entry. It
        /// passes false to the data layer, while GetTotaliNC passes true to the same method.
        /// </summary>
        protected void GetTotaliIncassiInSosp(int idLinkPN, out decimal totalePagato, out decimal totaleImposta)
        {
            base.CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer").GetTotaliIncassiInSosp(idLinkPN, false, out totalePagato, out totaleImposta);
        }

        /// <summary>
        /// Delegates to the overload above, whose newly created data layer does the read.
        /// </summary>
        protected void GetTotaliIncassiInSosp(DataDB db, int idLinkPN, out decimal totalePagato, out decimal totaleImposta)       
        {
            GetTotaliIncassiInSosp(idLinkPN, out totalePagato, out totaleImposta);
        }

        /// <summary>
        /// WHERE clause for GeneraIncassoInSospensione. It selects installments whose original
        /// entry is in suspension and that are not flagged InsolutoNoSosp. Overrides must keep the
        /// aliases used there and end with a space, because further conditions are appended
        /// directly after it.
        /// </summary>
        protected virtual StringBuilder SqlWhere()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("WHERE ISNULL(TestaAperturaInsoluto.Insospensione, TestaApertura.InSospensione) <> 0 AND LinkAp.InsolutoNoSosp = 0 ");

            return builder;
        }

        /// <summary>
        /// Delegates to the overload below, which does the read.
        /// </summary>
        protected void GetTotaliNC(DataDB db, int idLinkPN, out decimal totDocNCVB, out decimal totImpostaNCVB)
        {
            GetTotaliNC(idLinkPN, out totDocNCVB, out totImpostaNCVB);

        }

        /// <summary>
        /// Credit-note totals for an entry, read through the same data-layer call as
        /// GetTotaliIncassiInSosp with the flag set to true.
        /// </summary>
        protected void GetTotaliNC(int idLinkPN, out decimal totDocNCVB, out decimal totImpostaNCVB)
        {
            base.CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer").GetTotaliIncassiInSosp(idLinkPN, true, out totDocNCVB, out totImpostaNCVB);
        }

        /// <summary>
        /// For each closing installment linked to a selected opening whose source entry is in VAT
        /// suspension, this builds one COGPrimeNoteRiferimenti row. The row holds the closing
        /// entry, a line number, the VAT date, the linked entry, the paid amount and its share of
        /// VAT. All rows are saved together in one ExecuteUpdate at the end.
        /// </summary>
        protected void GeneraIncassoInSospensione(string tabellaSelezionati, TipoOperazione tipoOperazione, DataDB db)
        {
            StringBuilder builder = new StringBuilder("");

            builder.Append("SELECT ");
            builder.Append("SUM(LinkCh.ImportoAvereVB) as ImportoAvereVB, SUM(LinkCh.ImportoDareVB) as ImportoDareVB, TestaChiusura.DataRegistrazione, ");
            // Document type 21 takes the entry total, types 4, 5 and 6 take TotDaPagare plus
            // Acconto from ATTDocTeste, and every other type takes them from PASDocTeste.
            builder.Append("CASE ISNULL(TestaAperturaInsoluto.TipoDocumento,TestaApertura.TipoDocumento) WHEN 21 THEN ISNULL(TestaAperturaInsoluto.TotDocumentoVB , TestaApertura.TotDocumentoVB) ");
            builder.Append("WHEN 4 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB WHEN 5 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB WHEN 6 THEN ATTDocTeste.TotDaPagareVB + ATTDocTeste.AccontoVB ELSE PASDocTeste.TotDaPagareVB + PASDocTeste.AccontoVB END AS TotDocumentoVB, ");
            // As in the other queries, the original entry reached through an unpaid-bill link wins
            // over the installment's own entry.
            builder.Append("ISNULL(TestaAperturaInsoluto.TotImpostaVB,TestaApertura.TotImpostaVB) AS TotImpostaVB , ISNULL(TestaAperturaInsoluto.Insospensione, TestaApertura.InSospensione) AS InSospensione, ISNULL(LinkApInsoluto.IdDoc,LinkAp.IdDoc) AS IdDoc, ");
            builder.Append("IdPrimaNotaChiusura = TestaChiusura.IdPrimaNota, LinkAp.DataScadenza, LinkAp.InsolutoNoSosp ");
            builder.Append("FROM COGScadenze AS LinkCh ");
            builder.AppendFormat("INNER JOIN {0} AS SS ON LinkCh.LinkApertura = SS.IdScadenza AND LinkCh.RataApertura = SS.NrRata ", tabellaSelezionati);
            builder.Append("INNER JOIN COGScadenze AS LinkAp ON (LinkCh.LinkApertura = LinkAp.IdScadenza AND LinkCh.RataApertura = LinkAp.NrRata) ");
            builder.Append("INNER JOIN COGPrimeNoteTeste AS TestaApertura ON LinkAp.IdDoc = TestaApertura.IdPrimaNota ");
            builder.Append("INNER JOIN COGPrimeNoteTeste AS TestaChiusura ON LinkCh.IdDoc = TestaChiusura.IdPrimaNota ");
            builder.Append("LEFT OUTER JOIN ATTDocTeste ON TestaApertura.IdDoc = ATTDocTeste.IdDoc ");
            builder.Append("LEFT OUTER JOIN PASDocTeste ON TestaApertura.IdDoc = PASDocTeste.IdDoc ");
            builder.Append("LEFT OUTER JOIN COGScadenze AS LinkApInsoluto ON (LinkAp.LinkScadenzaOriginale = LinkApInsoluto.IdScadenza AND LinkAp.LinkRataOriginale = LinkApInsoluto.NrRata) ");
            builder.Append("LEFT OUTER JOIN COGPrimeNoteTeste AS TestaAperturaInsoluto ON LinkApInsoluto.IdDoc = TestaAperturaInsoluto.IdPrimaNota ");
            builder.Append(SqlWhere().ToString());
            if (tipoOperazione == TipoOperazione.Insoluto)
            {
                // For unpaid bills, selected rows already in the Incassato state are left out. The
                // enum is written into the SQL as its integer value.
                builder.AppendFormat("AND SS.statoEffetto <> {0} ", (int)StatoEffetto.Incassato);
            }
            builder.Append("GROUP BY LinkCh.LinkApertura, TestaApertura.TipoDocumento, TestaApertura.TotDocumentoVB, ATTDocTeste.TotDaPagareVB, ");
            builder.Append("PASDocTeste.TotDaPagareVB, TestaApertura.TotImpostaVB , TestaChiusura.DataRegistrazione, TestaApertura.InSospensione, LinkAp.IdDoc, ");
            builder.Append("TestaAperturaInsoluto.TipoDocumento,TestaAperturaInsoluto.TotDocumentoVB, ");
            builder.Append("TestaAperturaInsoluto.TotImpostaVB , TestaAperturaInsoluto.Insospensione, LinkApInsoluto.IdDoc, ");
            builder.Append("TestaChiusura.IdPrimaNota, ATTDocTeste.AccontoVB, PASDocTeste.AccontoVB "); 
            builder.Append(", LinkAp.DataScadenza, LinkAp.InsolutoNoSosp ");
            // Sorting by closing entry is what the line numbering below depends on.
            builder.Append("ORDER BY TestaChiusura.IdPrimaNota");

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@selected", DataType.Int, TempTableColumnIsSelected.Selected));

            DataTable ScadenzaSelect = new DataTable();
            db.ExecuteRead(ScadenzaSelect, builder.ToString(), parameters);

            DataTable tblCppRiferimenti = new DataTable();
            // Reads only the schema, so new rows can be added with the right columns and saved
            // through ExecuteUpdate.
            db.ExecuteRead(tblCppRiferimenti, "SELECT * FROM COGPrimeNoteRiferimenti WHERE 0 = 1");

            DataRow rowCppRiferimenti;
            decimal importoPagato = 0;
            decimal importoImposta = 0;
            decimal totaleImportoPagato;
            decimal totaleImposta;
            decimal totaleDocNota;
            decimal totaleImpostaNota;
            int IdPrimaNotaChiusura = 0;
            short ultimoNumeroRiga = 0;
            bool isDocSplitpayment = false;


            foreach (DataRow Iconta in ScadenzaSelect.Rows)
            {
                isDocSplitpayment = CheckIsDocumentoSplitpayment(Iconta.GetField<int>("IdDoc"));
                rowCppRiferimenti = tblCppRiferimenti.NewRow();

                rowCppRiferimenti["IdPrimaNota"] = Iconta.GetField<int>("IdPrimaNotaChiusura");
                // The first row of each closing entry asks the database for its last line number
                // and adds one; the following rows of the same entry keep counting. For example, a
                // stored last line of 4 and three rows for entry 90 give 5, 6 and 7. Because rows
                // are saved only at the end, an entry seen again after another would restart from
                // its stored value, which is why the query is ordered by entry.
                if (Iconta.GetField<int>("IdPrimaNotaChiusura") != IdPrimaNotaChiusura)
                {
                    rowCppRiferimenti["NumeroRiga"] = CercaUltimoNrRiga(Iconta.GetField<int>("IdPrimaNotaChiusura")) + 1;
                    IdPrimaNotaChiusura = Iconta.GetField<int>("IdPrimaNotaChiusura");
                    ultimoNumeroRiga = (short)rowCppRiferimenti["NumeroRiga"];
                }
                else
                {
                    rowCppRiferimenti["NumeroRiga"] = ultimoNumeroRiga = (short)(ultimoNumeroRiga + 1);
                }

                // Choosing the VAT date. ContabilizzazioneEffetti uses the day after the due date
                // when that period is open, and the closing entry's registration date otherwise.
                // Insoluto tries the same two dates in turn and leaves DataIva unset when both
                // periods are closed. Richiamo uses only the day after the due date. Any other
                // operation uses the entity's registration date when it is not a null date.
                switch (tipoOperazione)
                {
                    case TipoOperazione.ContabilizzazioneEffetti:
                        if (!VerificaInsolutiIvaChiusa(Iconta.GetField<DateTime>("DataScadenza").AddDays(1)))
                        {
                            rowCppRiferimenti["DataIva"] = Iconta.GetField<DateTime>("DataScadenza").AddDays(1);
                        }
                        else
                        {
                            rowCppRiferimenti["DataIva"] = Iconta.GetField<DateTime>("DataRegistrazione");
                        }
                        break;
                    case TipoOperazione.Richiamo:
                    case TipoOperazione.Insoluto:
                        if (tipoOperazione == TipoOperazione.Insoluto)
                        {
                            if (!VerificaInsolutiIvaChiusa(Iconta.GetField<DateTime>("DataScadenza").AddDays(1)))
                            {
                                rowCppRiferimenti["DataIva"] = Iconta.GetField<DateTime>("DataScadenza").AddDays(1);
                            }
                            else if (!VerificaInsolutiIvaChiusa(Iconta.GetField<DateTime>("DataRegistrazione")))
                            {
                                rowCppRiferimenti["DataIva"] = Iconta.GetField<DateTime>("DataRegistrazione");
                            }
                        }
                        else
                        {
                            if (!VerificaInsolutiIvaChiusa(Iconta.GetField<DateTime>("DataScadenza").AddDays(1)))
                            {
                                rowCppRiferimenti["DataIva"] = Iconta.GetField<DateTime>("DataScadenza").AddDays(1);
                            }
                        }
                        break;
                    default:
                        if (!DBHelper.IsNullDate(this.Entity.DataRegistrazione))
                        {
                            rowCppRiferimenti["DataIva"] = Entity.DataRegistrazione;
                        }
                        break;
                }

                rowCppRiferimenti["IdLinkPrimaNota"] = Iconta.GetField<int>("IdDoc");

                // Amounts already paid and VAT already linked for the document, used to tell
                // whether this payment settles it.
                GetTotaliIncassiInSosp(Iconta.GetField<int>("IdDoc"), out totaleImportoPagato, out totaleImposta);

                // Importo Pagato
                if (Iconta.GetField<decimal>("ImportoAvereVB") != 0) importoPagato = Iconta.GetField<decimal>("ImportoAvereVB");
                else importoPagato = Iconta.GetField<decimal>("ImportoDareVB");
                rowCppRiferimenti["ImportoPagatoVB"] = importoPagato;


                // When this payment reaches the document total, or with split payment reaches the
                // total net of VAT, the rest of the VAT is assigned. For example, total 122, VAT
                // 22, 100 already paid with 18.03 VAT, and 22 paid now gives 22 - 18.03 = 3.97.
                if ((importoPagato + totaleImportoPagato >= Iconta.GetField<decimal>("TotDocumentoVB")) || (isDocSplitpayment && (importoPagato + totaleImportoPagato == Iconta.GetField<decimal>("TotDocumentoVB") - Iconta.GetField<decimal>("TotImpostaVB"))))
                {
                    importoImposta = Iconta.GetField<decimal>("TotImpostaVB") - totaleImposta;
                }
                else
                {
                    //Su riba, se un errore era abbinato ad una nota di credito, nelle scadenze di saldo il totale della fattura diminuito della nota di credito, sarà minore di 0 ma il totaledocumento non sarà mai in questo caso 0
                    GetTotaliNC(Iconta.GetField<int>("IdDoc"), out totaleDocNota, out totaleImpostaNota);
                    Cambio cambio = AlbeTorCommon.GetCambio(this.AlbeTor);
                    decimal importoNonSplitpayment = Iconta.GetField<decimal>("TotDocumentoVB") - totaleDocNota;
                    if (isDocSplitpayment) importoNonSplitpayment -= Iconta.GetField<decimal>("TotImpostaVB");

                    // A zero base would divide by zero, so in that case the paid amount itself is
                    // used as the VAT.
                    if (importoNonSplitpayment != decimal.Zero)
                        importoImposta = cambio.ValutaBase.Arrotonda(importoPagato * (Iconta.GetField<decimal>("TotImpostaVB") - totaleImpostaNota) / importoNonSplitpayment);
                    else
                        importoImposta = importoPagato;
                }
                rowCppRiferimenti["ImpostaVB"] = importoImposta;
                tblCppRiferimenti.Rows.Add(rowCppRiferimenti);
            }
            // The save runs only when at least one row was built.
            if (tblCppRiferimenti.Rows.Count != 0)
            {
                db.ExecuteUpdate(tblCppRiferimenti, "SELECT * FROM COGPrimeNoteRiferimenti WHERE 0 = 1");
            }
        }

        /// <summary>
        /// Asks the data layer whether the given entry is a split-payment document; this changes
        /// the settlement and proration rules in GeneraIncassoInSospensione.
        /// </summary>
        protected bool CheckIsDocumentoSplitpayment(int idPN)
        {
            return base.CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer").CheckIsDocumentoSplitpayment(idPN);
        }

        /// <summary>
        /// Delegates to the overload below.
        /// </summary>
        protected short CercaUltimoNrRiga(int idPrimaNotaChiusura, DataDB db)
        {
            return CercaUltimoNrRiga(idPrimaNotaChiusura);
        }

        /// <summary>
        /// Returns the highest line number stored in COGPrimeNoteRiferimenti for the closing entry.
        /// GeneraIncassoInSospensione adds one to it for the first new line.
        /// </summary>
        protected short CercaUltimoNrRiga(int idPrimaNotaChiusura)
        {
            return base.CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer").CercaUltimoNrRigaCogPrimeNoteRiferimenti(idPrimaNotaChiusura);
        }

        /// <summary>
        /// Returns whether the VAT settlement covering the given date is closed. The callers here
        /// pass the day after a due date, or a registration date.
        /// </summary>
        protected bool VerificaInsolutiIvaChiusa(DateTime dataScadenza)
        {
            return base.CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer").VerificaLiquidazioneIvaChiusa(dataScadenza);
        }

        /// <summary>
        /// Returns whether the entry behind the original installment (id and rata) is in VAT
        /// suspension.
        /// </summary>
        protected bool VerificaDocumentoInSospensione(int idScadenzaOriginale, Int16 rataOriginale)
        {
            return base.CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer").VerificaDocumentoInSospensione(idScadenzaOriginale, rataOriginale);
        }

        #endregion

        #region Metodi di Engine

        /// <summary>
        /// After the base read, the accounting defaults are applied and warnings are made blocking.
        /// ReadFromTemplate does not set that flag.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();

            //Impostare i parametri standard
            this.ImpostaDefaultContabili();


            this.Entity.WarningBloccanti = true;

            return this.Entity;
        }

        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            this.ImpostaDefaultContabili();
            return this.Entity;
        }

        /// <summary>
        /// Checks run only on forward moves (NextState or LastState). Moving back, or any state
        /// other than Selezione and Simulazione, adds no messages.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            switch (this.Entity.CurrentState)
            {
                case "Selezione":
                    if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
                    {
                        ControllaSelezionati(messageList);
                    }
                    break;
                case "Simulazione":
                    if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
                    {
                        this.ControllaDati(messageList);
                    }
                    break;
            }
        }

        /// <summary>
        /// The four state transitions add no work of their own and return an empty result.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        protected override ResultEntity ToLastState()
        {
            return new ResultEntity();
        }

        protected override ResultEntity ToNextState()
        {
            return new ResultEntity();
        }

        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }
        #endregion

        #region Metodi privati

        /// <summary>
        /// Fills the fiscal year from the registration date (0 when no valid year is found), loads
        /// the company accounting parameters, and takes the default definitive-effects sezionale
        /// when the entity's sezionale is null, empty or whitespace. It relies on DataRegistrazione
        /// being already loaded, which is why Read and ReadFromTemplate call it after the base
        /// read.
        /// </summary>
        protected void ImpostaDefaultContabili()
        {
            Esercizio es = AlbeTorCommon.GetEsercizio(this.AlbeTor, this.Entity.DataRegistrazione);

            if (es.IsValid)
                this.Entity.Esercizio = es.CodiceEsercizio;
            else
                this.Entity.Esercizio = 0;

            ParametriAziendaContabili parametri = AlbeTorCommon.GetParametriAziendaContabili(base.AlbeTor);
            this.Entity.SetParametriAziendaContabili(parametri);

            if (String.IsNullOrWhiteSpace(this.Entity.SezionaleContabile))
            {
                this.Entity.SezionaleContabile = this.Entity.ParametriAziendaEDI.SezionaleEffettiDefinitivo;
            }
        }
        #endregion
    }
}
