/*
 * Builds the per-bank cash-flow analysis in CRDAnalisiFinanziaria. Its sources are open
 * instalments, extra-accounting entries, advance slips, balance-sheet account deadlines,
 * previsional documents and opening cash and bank balances. GetScadenze gathers open rates from
 * COGScadenze, adds presented effects and linked rows, and CalcolaEstratto reduces them to one
 * residual amount per rate in a temp table. ElaboraDati maps that table and the other sources into
 * typed rows of a second temp table. AggiornaDatiAnalisiFinanziaria applies those rows to the real
 * table by update, insert and delete. Temp tables and shared DataParameters objects pass between
 * methods and gain parameters at each step, so call order matters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;
using Pellarex.Enum;
using Pellarex.Common;
using System.Linq;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Questa classe si occupa di generare i dati per l'analisi finanziaria con le scadenze esistenti sul gestionale.
    /// Schematicamente le fasi dell'estrazione sono:
    /// 1. Preparazione tabelle appoggio:
    ///     - Creazione tabella temporanea in cui vengono inserite tutte le rate non chiuse
    ///       comprendendo in questa rientrano le rate Non scadute, le rate scadute ma non ancora incassate/pagate,
    ///       le rate scadute e parzialmente incassate/pagate.
    ///     - Creazione struttura di tabella temporanea in cui vengono
    ///       calcolate le righe da inserire nell'analisi
    /// 2. Viene eseguita la query di selezione delle scadenze nell'intervallo di date richiesto,
    ///    i dati vengono inseriti nella tabella temporanea
    /// 3. Vengono aggiunte al castelletto le Scadenze delle scritture extracontabili (tabelle CRDScrittureExtra)
    /// 4. Viene aggiunta al castelletto le scadenze Definitive (TipoDocumento = 21)
    /// 5. Vengono aggiunte al castelletto le scadenze Provvisorie (TipoDocumento = 22)
    ///
    /// 
    /// Il dataLayer possiede metodi per :
    /// - Aggiornare i dati dell'analisi finanziaria in un arco di tempo
    /// </summary>
    public class ScadenzeFinanziariaBancheDataLayer : DataLayerBase
    {
        #region Costruttori

        /// <summary>
        /// Protected, so code outside the class hierarchy cannot build it with new; this class
        /// itself obtains sibling layers through CreateDataLayer&lt;T&gt; with a name string. The
        /// item name is passed unchanged to DataLayerBase.
        /// </summary>
        protected ScadenzeFinanziariaBancheDataLayer(string itemName)
            : base(itemName)
        {
        }

        #endregion

		#region Metodi Pubblici
        /// <summary>
        /// Aggiorno la tabella CRDAnalisiFinanziaria con i dati per l'analisi dei flussi finanziari per banca
        /// </summary>
        /// <param name="db">Db su cui effettuare le operazioni</param>
        /// <param name="daDataElaborazione">Data inizio elaborazione</param>
        /// <param name="aDataElaborazione">Data fine elaborazione</param>
        /// <param name="includiDefinitive">Includi registrazioni contabili definitive</param>
        /// <param name="includiProvvisorie">Includi registrazioni contabili provvisorie</param>
        /// <param name="includiPrevisionali">Includi previsionali da ordini, ddt</param>
        /// <param name="includiNonRegistrati">Includi documenti non registrati</param>
        public void AggiornaDatiAnalisiFlussiBanca(DataDB db, DateTime daDataElaborazione, DateTime aDataElaborazione,
            bool includiDefinitive, bool includiProvvisorie, bool includiPrevisionali, bool includiNonRegistrati, bool includiDistinteAnticipi,
            bool includiDatiPowerBI, ResultEntity result)
        {
            // Residual amounts of the open rates between the two dates. When the PowerBI module is
            // licensed and the end date is DBHelper.NullDateValue, GetScadenze replaces that end
            // with one year after the start before selecting.
            var tabella = GetScadenze(db, includiPrevisionali, includiDefinitive, includiProvvisorie,
                    includiNonRegistrati, includiDistinteAnticipi, daDataElaborazione, aDataElaborazione);
            // Assigned in both branches below; the branches differ only in whether the year-back
            // table is built and handed to ElaboraDati.
            TempTable tabellaFinanziaria;
            if (includiDatiPowerBI)
            {
                // Covers the year that ends at daDataElaborazione. Its open rates are selected
                // with only the definitive flag set, and no previsional rows are added.
                var scadenzeUnAnnoIndietroPowerBI = GetScadenzePowerBI(db, daDataElaborazione);
                // The year-back table lets ElaboraDati add its definitive and effect rows under
                // TipoScadenza 26 next to the regular rows.
                tabellaFinanziaria = ElaboraDati(tabella, db, daDataElaborazione, includiDistinteAnticipi, includiDefinitive, includiDatiPowerBI, scadenzeUnAnnoIndietroPowerBI);
            }
            else {
                // Passing null works here because ElaboraDati reads tabellaDatiPowerBI only inside
                // its includiDatiPowerBI branch, which is false on this path.
                tabellaFinanziaria = ElaboraDati(tabella, db, daDataElaborazione, includiDistinteAnticipi, includiDefinitive, includiDatiPowerBI, null);
            }

            // The inclusion flags are forwarded so the delete step only touches the document
            // categories rebuilt in this run; rows of excluded categories stay as stored.
            // daDataElaborazione is passed so the PowerBI day grid can be anchored on its month.
            AggiornaDatiAnalisiFinanziaria(db, tabellaFinanziaria, includiPrevisionali, includiDefinitive,
                    includiProvvisorie,  includiNonRegistrati, includiDistinteAnticipi, includiDatiPowerBI, daDataElaborazione);
            // Reached only when no earlier step threw, since any exception propagates out of this
            // method; the message is added with the code -1.
            result.MessageList.Add(new MessageItem("Aggiornamento terminato", -1));
        }
        /// <summary>
        /// Metodo da chiamare per eseguire il calcolo delle scadenze 
        /// in un determinato orizzonte temporale
        /// </summary>
        /// <param name="db">DataBase</param>
        /// <param name="includiPrevisionali">Stabilisce se elaborare i dati relativi a scadenze di registrazioni previsionali</param>
        /// <param name="includiDefinitive">Stabilisce se elaborare le scadenze definitive</param>
        /// <param name="includiProvvisorie">Stabilisce se elaborare le scadenze provvisorie</param>
        /// <param name="includiNonRegistrati">Stabilisce se elaborare le scadenze di documenti non registrati</param>
        /// <param name="includiDistinteAnticipi">Stabilisce se elaborare le distinte anticipi</param>
        /// <param name="daDataElaborazione">Data inizio elaborazione</param>
        /// <param name="aDataElaborazione">Data fine elaborazione</param>
        /// <returns></returns>
        public TempTable GetScadenze(DataDB db, bool includiPrevisionali, bool includiDefinitive, bool includiProvvisorie, bool includiNonRegistrati, bool includiDistinteAnticipi, DateTime daDataElaborazione, DateTime aDataElaborazione)
        {
            // Only an open end date is widened, and only with the PowerBI module. A run starting
            // on the 15th of a month with no end date gets the 15th of the same month a year
            // later. An end date that was set is kept as it is, even with PowerBI.
            if (LicenseHelper.IsEnabled(ModuliGestionali.PowerBI) && aDataElaborazione == DBHelper.NullDateValue)//dati fissati a mano ad 1 anno avanti per chi ha il modulo PowerBI
                aDataElaborazione = daDataElaborazione.AddYears(1);
            // parametri per la query di elaborazione
            DataParameters parameters = new DataParameters(new DataParameter("@DaData", DataType.Date, daDataElaborazione),
                                                           new DataParameter("@AData", DataType.Date, aDataElaborazione));
            //Si recuperano tutte le scadenze certe (aperture senza chiusure) entro la data di elaborazione
            var scadenzeCerte = RecuperaScadenzeCerte(parameters, includiDefinitive, includiProvvisorie, includiNonRegistrati);
            //si recuperano le scadenze previsionali , se richiesto
            if (includiPrevisionali)
            {
                // Created on demand, so the previsional layer is built only when previsional rows
                // are requested.
                var scadenzeP = CreateDataLayer<ScadenzePrevisionaliDataLayer>("ScadenzePrevisionaliDataLayer");
                // The company accounting parameters supply the cash-flow exclusion date, the
                // cash-flow payment setting and the split-payment settings that are passed
                // positionally below.
                var parametriContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
                if (LicenseHelper.IsEnabled(ModuliGestionali.PowerBI))
                {
                    // The shift changes only the local variable passed as a separate argument
                    // below. parameters still holds the original @DaData, because DateTime is a
                    // value type copied into the DataParameter when it was built. A start on the
                    // 1st of a month thus makes the previsional call start on the 1st of that
                    // month a year earlier.
                    daDataElaborazione = daDataElaborazione.AddYears(-1);
                }

                // Receives the same certain-rates temp table and parameter set as the steps above,
                // together with the possibly shifted start, the end date and the accounting
                // settings. The final argument is a fixed false.
                scadenzeP.RecuperaScadenzePrevisionali(scadenzeCerte,
                                                                 parameters,
                                                                 db,
                                                                 daDataElaborazione,
                                                                 aDataElaborazione,
                                                                 parametriContabili.EscludiDaCashFlowDocPrimaDi,
                                                                 parametriContabili.PagamentoCashFlow,
                                                                 parametriContabili.AziendaSplitPayment,
                                                                 parametriContabili.DataInizioSplitPayment, false);
            }
            // si recuperano gli effeti che sono stati presentati
            RecuperaEffettiPresentati(scadenzeCerte, includiProvvisorie, db);
            // si riaggiungono le eventuali rate di chiusure o di riapertura storiche
            AggiungiChiusureERiaperture(scadenzeCerte, db);
            // Must run after RecuperaEffettiPresentati and AggiungiChiusureERiaperture.
            // CalcolaEstratto pairs each opening with its closures by self-joining this table, so
            // closure rows missing from it would make partially closed rates look untouched.
            return CalcolaEstratto(scadenzeCerte, db);
        }

        /// <summary>
        /// Year-back variant of GetScadenze. The window runs from one year before
        /// daDataElaborazione up to that date, certain rates are taken with the definitive flag
        /// only, and no previsional step runs.
        /// </summary>
        private TempTable GetScadenzePowerBI(DataDB db, DateTime daDataElaborazione)
        {
            // parametri per la query di elaborazione
            DataParameters parameters = new DataParameters(new DataParameter("@DaData", DataType.Date, daDataElaborazione.AddYears(-1)),
                                                           new DataParameter("@AData", DataType.Date, daDataElaborazione));
            //Si recuperano tutte le scadenze certe (aperture senza chiusure) fino alla data di elaborazione
            var scadenzeCerte = RecuperaScadenzeCerte(parameters, true, false, false);
            // includiProvvisorie is false, so presented effects are taken only from document types
            // 21, 4, 5, 6, 13 and 14.
            RecuperaEffettiPresentati(scadenzeCerte, false, db);
            // si riaggiungono le eventuali rate di chiusure o di riapertura storiche
            AggiungiChiusureERiaperture(scadenzeCerte, db);
            // Same reduction as the main path, so both tables have the layout that
            // AggiungiScadenzeDefinitive and AggiungiScadenzeEffetto read from.
            return CalcolaEstratto(scadenzeCerte, db);
        }


        /// <summary>
        /// Metodo che verifica se esistono documenti previsionali attivi rispetto alla data in ingresso
        /// </summary>
        /// <param name="dataEsclusione"></param>
        /// <returns></returns>
        public bool ControlloDocumentiPrevisionali(System.DateTime dataEsclusione)
        {
            // Uses its own connection from DataDBFactory instead of one passed in by the caller.
            var scadenzeP = CreateDataLayer<ScadenzePrevisionaliDataLayer>("ScadenzePrevisionaliDataLayer");
            DataDB db = DataDBFactory.DBCreate();
            scadenzeP.CreaTabellaPrevisionaleVuota();
            // The date travels as @DataEsclusioneCashFLow and is the only parameter the checks
            // receive.
            DataParameters parameters = new DataParameters(new DataParameter("@DataEsclusioneCashFLow", DataType.Date, dataEsclusione));
            var esistonoP = scadenzeP.ControlloPrevisionaliAttiviNoCond(parameters, db);
            var esistonoD = scadenzeP.ControlloPrevisionaliAttiviNoCond(parameters, db);
            // True as soon as either check reported true; both calls receive the same parameters
            // and connection.
            return esistonoP || esistonoD;
        }
		#endregion

		#region Metodi Privati
        /// <summary>
        /// metodi per l'aggiornamenti della tabella CRDAnalisiFinanziaria, viene eseguito il metodo update -> insert ->delete ( in questo ordine )
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tabellaAppoggio"></param>
        /// <param name="includiPrevisionali"></param>
        /// <param name="includiDefinitive"></param>
        /// <param name="includiProvvisorie"></param>
        /// <param name="includiNonRegistrati"></param>
        /// <param name="includiDistinteAnticipi"></param>
        /// <param name="includiDatiPowerBI"></param>
        /// <param name="daDataElaborazione"></param>
        private void AggiornaDatiAnalisiFinanziaria(DataDB db, TempTable tabellaAppoggio,
		  bool includiPrevisionali, bool includiDefinitive, bool includiProvvisorie, bool includiNonRegistrati, bool includiDistinteAnticipi, bool includiDatiPowerBI, DateTime daDataElaborazione)
        {
            // Update comes first so rows already stored are aligned with the temp table. Without
            // it, the column-by-column EXCEPT in InserisciDatiNuovi would see a changed row as new
            // and insert a second copy.
            AggiornaDatiEsistenti(db, tabellaAppoggio.TableName);
            // Insert comes second: with matched rows aligned, only rows without an identical
            // counterpart in CRDAnalisiFinanziaria are left to add.
            InserisciDatiNuovi(db, tabellaAppoggio.TableName);
            // Delete comes last because GetSQLWith compares CRDAnalisiFinanziaria against the temp
            // table column by column, so it must see the table after update and insert have
            // brought it in line.
            EliminaDatiRimossi(db, tabellaAppoggio.TableName, includiPrevisionali, includiDefinitive, includiProvvisorie, includiNonRegistrati, includiDistinteAnticipi);
            if (includiDatiPowerBI)
            {
                // AddDays(1 - Day) moves to the first day of the month: day 15 gives AddDays(-14),
                // and day 1 gives AddDays(0), leaving the date unchanged.
                var dataAssoluta = daDataElaborazione.AddDays(1-daDataElaborazione.Day);
                // Last day of the month twelve months after that first day, so the day grid spans
                // thirteen calendar months, close to four hundred days.
                var dataFine = DateHelper.LastDayOfTheMonth(dataAssoluta.AddMonths(12));

                // One parameter object serves both calls below; each adds its own @TipoScadenza
                // value to it.
                DataParameters parametri = new DataParameters(new DataParameter("@StartDate", DataType.Date, dataAssoluta),
                                                           new DataParameter("@EndDate", DataType.Date, dataFine));
                // Runs before AggiungiRecordFittiziSaldiIniziali, which clears the TipoScadenza
                // entry on the same parameter object before adding its own value.
                AggiungiTotali(db, parametri);

                // Adds one SaldiIniziali row per day and bank over the same thirteen-month range,
                // only on days where none exists yet.
                AggiungiRecordFittiziSaldiIniziali(db, parametri);
            }
        }
        /// <summary>
        /// Metodo che aggiorna i dati se la riga è presente in tutte e due le tabelle (Insieme dell'intersezione)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="nomeTabellaAppoggio"></param>
        private void AggiornaDatiEsistenti(DataDB db, string nomeTabellaAppoggio)
        {
            // One builder is reused and cleared before each statement; every statement targets its
            // own slice of rows by TipoScadenza or TipoDocumento.
            var sbQuery = new StringBuilder();
            
            // Every TipoScadenza 1 row is removed from CRDAnalisiFinanziaria on each run, so rows
            // of that type come back only through InserisciDatiNuovi, in the form they have in the
            // temp table.
            db.ExecuteCommand("DELETE CRDAnalisiFinanziaria WHERE TipoScadenza = 1");

            // Type 1 rows are matched on bank, type and due date only, with no instalment or
            // document key.
            sbQuery.AppendFormat(
                        @" UPDATE AF 
                               SET AF.IdBancaDitta = TT.IdBancaDitta, 
                                   AF.DataScadenza = TT.DataScadenza, 
                                   AF.Importo = TT.Importo, 
                                   AF.DataDoc = TT.DataDoc
                               FROM {0} TT 
                               LEFT JOIN  CRDAnalisiFinanziaria AF ON TT.IdBancaDitta = AF.IDBancaDitta AND TT.TipoScadenza = AF.TipoScadenza AND TT.DataScadenza = AF.DataScadenza
                               WHERE TT.TipoScadenza = 1 ",
                        nomeTabellaAppoggio);
            db.ExecuteCommand(sbQuery.ToString());

            sbQuery.Clear();
            // Rows of TipoScadenza 11 and 20 are matched by IdRiga and rewritten only when the
            // temp row carries a later DataUltimoAggiornamento. A NULL timestamp on either side
            // makes the comparison unknown, so such rows are not updated.
            sbQuery.AppendFormat(
                        @" UPDATE AF 
                               SET AF.IdBancaDitta = TT.IdBancaDitta, 
                                   AF.DataScadenza = TT.DataScadenza, 
                                   AF.Importo = TT.Importo, 
                                   AF.DataDoc = TT.DataDoc, 
                                   AF.DataUltimoAggiornamento = TT.DataUltimoAggiornamento
                               FROM {0} TT 
                               LEFT JOIN  CRDAnalisiFinanziaria AF ON TT.Idriga = AF.IdRiga AND TT.TIpoScadenza = AF.TipoScadenza 
                               WHERE TT.TipoScadenza IN (11,20) 
                                     AND TT.DataUltimoAggiornamento > AF.DataUltimoAggiornamento ",
                        nomeTabellaAppoggio);
            db.ExecuteCommand(sbQuery.ToString());

            sbQuery.Clear();
            // Document types 2, 3, 11, 12 and 17 are matched on document type and IdDoc. They are
            // refreshed only when the source document was modified after the stored row;
            // AggiungiScadenzePrevisionalieNonRegistrate fills that timestamp from UltimaModifica.
            sbQuery.AppendFormat(
                        @" UPDATE AF 
                               SET AF.IdBancaDitta = TT.IdBancaDitta, 
                                   AF.DataScadenza = TT.DataScadenza, 
                                   AF.Importo = TT.Importo, 
                                   AF.Partita = TT.Partita, 
                                   AF.IdTIpologiaPagamento = TT.IdTipologiaPagamento,
                                   AF.NumeroDocumento = TT.NumeroDocumento, 
                                   AF.DataDoc = TT.DataDoc, 
                                   AF.DataUltimoAggiornamento = TT.DataUltimoAggiornamento,
                                   AF.IdAnagrafica = TT.IdAnagrafica
                               FROM {0} TT 
                               LEFT JOIN  CRDAnalisiFinanziaria AF ON TT.TipoDocumento = AF.TipoDocumento AND TT.IdDoc = AF.IdDoc
                               WHERE TT.TipoDocumento IN ( 2, 3, 11, 12, 17) 
                                     AND TT.DataUltimoAggiornamento > AF.DataUltimoAggiornamento ", nomeTabellaAppoggio);
            db.ExecuteCommand(sbQuery.ToString());

            sbQuery.Clear();
            // Types 4, 5, 6, 13 and 14 get no timestamp check: a row is rewritten when bank, due
            // date, amount, partita, payment type or document number differs. A comparison that
            // yields NULL does not trigger the update by itself. TipoScadenza 13 and 25 rows are
            // left out here.
            sbQuery.AppendFormat(
                        @" UPDATE AF 
                               SET AF.IdBancaDitta = TT.IdBancaDitta, 
                                   AF.DataScadenza = TT.DataScadenza, 
                                   AF.Importo = TT.Importo, 
                                   AF.Partita = TT.Partita, 
                                   AF.IdTIpologiaPagamento = TT.IdTipologiaPagamento,
                                   AF.NumeroDocumento = TT.NumeroDocumento, 
                                   AF.DataDoc = TT.DataDoc, 
                                   AF.DataUltimoAggiornamento = TT.DataUltimoAggiornamento,
                                   AF.IdAnagrafica = TT.IdAnagrafica
                               FROM {0} TT 
                               LEFT JOIN  CRDAnalisiFinanziaria AF ON TT.IdScadenza = AF.IdScadenza AND TT.NrRata = AF.NrRata AND TT.TipoDocumento = AF.TipoDocumento AND TT.IdDoc = AF.IdDoc
                               WHERE TT.TipoDocumento IN (4, 5, 6, 13, 14) AND TT.TipoScadenza NOT IN (13,25)
                                     AND (AF.IdBancaDitta <> TT.IdBancaDitta OR AF.DataScadenza <> TT.DataScadenza OR 
                                     AF.Importo <> TT.Importo OR AF.Partita <> TT.Partita OR AF.IdTIpologiaPagamento <> TT.IdTipologiaPagamento OR
                                     AF.NumeroDocumento <> TT.NumeroDocumento ) ", nomeTabellaAppoggio);
            db.ExecuteCommand(sbQuery.ToString());


            sbQuery.Clear();
            // Same change-driven rule for document types 21 and 22, keyed by instalment and
            // document. TipoScadenza 13 and 25 are handled by the two statements below, which also
            // match on TipoScadenza.
            sbQuery.AppendFormat(
                        @" UPDATE AF 
                               SET AF.IdBancaDitta = TT.IdBancaDitta, 
                                   AF.DataScadenza = TT.DataScadenza, 
                                   AF.Importo = TT.Importo, 
                                   AF.Partita = TT.Partita, 
                                   AF.IdTIpologiaPagamento = TT.IdTipologiaPagamento,
                                   AF.NumeroDocumento = TT.NumeroDocumento, 
                                   AF.DataDoc = TT.DataDoc, 
                                   AF.DataUltimoAggiornamento = TT.DataUltimoAggiornamento,
                                   AF.IdAnagrafica = TT.IdAnagrafica
                               FROM {0} TT 
                               LEFT JOIN  CRDAnalisiFinanziaria AF ON TT.IdScadenza = AF.IdScadenza AND TT.NrRata = AF.NrRata AND TT.TipoDocumento = AF.TipoDocumento AND TT.IdDoc = AF.IdDoc
                               WHERE TT.TipoDocumento IN (21, 22) AND TT.TipoScadenza NOT IN (13,25)
                                     AND (AF.IdBancaDitta <> TT.IdBancaDitta OR AF.DataScadenza <> TT.DataScadenza OR 
                                     AF.Importo <> TT.Importo OR AF.Partita <> TT.Partita OR AF.IdTIpologiaPagamento <> TT.IdTipologiaPagamento OR
                                     AF.NumeroDocumento <> TT.NumeroDocumento ) ", nomeTabellaAppoggio);
            db.ExecuteCommand(sbQuery.ToString());


            sbQuery.Clear();
            // For TipoScadenza 13 the join also requires equal TipoScadenza, so a rate stored
            // under another type is not overwritten by this row. DataUltimoAggiornamento and
            // IdAnagrafica are not touched.
            sbQuery.AppendFormat(
                        @" UPDATE AF 
                               SET AF.IdBancaDitta = TT.IdBancaDitta, 
                                   AF.DataScadenza = TT.DataScadenza, 
                                   AF.Importo = TT.Importo, 
                                   AF.Partita = TT.Partita, 
                                   AF.IdTIpologiaPagamento = TT.IdTipologiaPagamento,
                                   AF.NumeroDocumento = TT.NumeroDocumento, 
                                   AF.DataDoc = TT.DataDoc
                               FROM {0} TT 
                               LEFT JOIN  CRDAnalisiFinanziaria AF ON TT.IdScadenza = AF.IdScadenza AND TT.NrRata = AF.NrRata AND TT.TipoDocumento = AF.TipoDocumento AND TT.IdDoc = AF.IdDoc AND TT.TipoScadenza = AF.TipoScadenza
                               WHERE TT.TipoDocumento IN (21, 22) AND TT.TipoScadenza = 13
                                     AND (AF.IdBancaDitta <> TT.IdBancaDitta OR AF.DataScadenza <> TT.DataScadenza OR 
                                     AF.Importo <> TT.Importo OR AF.PArtita <> TT.Partita OR AF.IdTIpologiaPagamento <> TT.IdTipologiaPagamento OR
                                     AF.NumeroDocumento <> TT.NumeroDocumento ) ", nomeTabellaAppoggio);
            db.ExecuteCommand(sbQuery.ToString());

            sbQuery.Clear();
            // Same as the previous statement, applied to TipoScadenza 25.
            sbQuery.AppendFormat(
                        @" UPDATE AF 
                               SET AF.IdBancaDitta = TT.IdBancaDitta, 
                                   AF.DataScadenza = TT.DataScadenza, 
                                   AF.Importo = TT.Importo, 
                                   AF.Partita = TT.Partita, 
                                   AF.IdTIpologiaPagamento = TT.IdTipologiaPagamento,
                                   AF.NumeroDocumento = TT.NumeroDocumento, 
                                   AF.DataDoc = TT.DataDoc
                               FROM {0} TT 
                               LEFT JOIN  CRDAnalisiFinanziaria AF ON TT.IdScadenza = AF.IdScadenza AND TT.NrRata = AF.NrRata AND TT.TipoDocumento = AF.TipoDocumento AND TT.IdDoc = AF.IdDoc AND TT.TipoScadenza = AF.TipoScadenza
                               WHERE TT.TipoDocumento IN (21, 22) AND TT.TipoScadenza = 25
                                     AND (AF.IdBancaDitta <> TT.IdBancaDitta OR AF.DataScadenza <> TT.DataScadenza OR 
                                     AF.Importo <> TT.Importo OR AF.PArtita <> TT.Partita OR AF.IdTIpologiaPagamento <> TT.IdTipologiaPagamento OR
                                     AF.NumeroDocumento <> TT.NumeroDocumento ) ", nomeTabellaAppoggio);
            db.ExecuteCommand(sbQuery.ToString());
        }
        /// <summary>
        ///  Metodo per aggiungere nella tabella gli elementi nuovi ( Usa la EXCEPT )
        /// </summary>
        /// <param name="db"></param>
        /// <param name="nomeTabellaAppoggio"></param>
        private void InserisciDatiNuovi(DataDB db, string nomeTabellaAppoggio)
        {
            // EXCEPT compares all eighteen listed columns and treats NULLs as equal, so a row that
            // differs in any one column counts as new. It also returns distinct rows, so identical
            // duplicates in the temp table produce a single insert.
            StringBuilder sbQuery = new StringBuilder();

            // DataUltimoAggiornamento is not part of the comparison. It is looked up afterwards
            // with TOP 1 and no ORDER BY, from a temp row matching on instalment, document,
            // IdRiga, due date, bank and type. A NULL in any of those columns finds no match and
            // leaves the timestamp NULL.
            sbQuery.AppendFormat(
                        @" ;WITH NUovi AS(
					                            SELECT  TipoScadenza, IdScadenza, NrRata, DataScadenza, 
						                            IdBancaDitta, Importo, Partita, IdTipologiaPagamento, 
						                            Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, 
						                            NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione, 
						                            IdRiga
					                            FROM {0} 
					                            EXCEPT 
					                            (
					                            SELECT  TipoScadenza, IdScadenza, NrRata, DataScadenza, 
						                            IdBancaDitta, Importo, Partita, IdTipologiaPagamento, 
						                            Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, 
						                            NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione, 
						                            IdRiga FROM CRDAnalisiFinanziaria)
			                                 )
                                INSERT INTO CRDAnalisiFinanziaria (TipoScadenza, IdScadenza, NrRata, DataScadenza, 
                                                                   IdBancaDitta, Importo, Partita, IdTipologiaPagamento, 
                                                                   Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, 
                                                                   NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione, 
                                                                   IdRiga, DataUltimoAggiornamento)
                                SELECT  TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, 
		                                Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione, 
		                                IdRiga, DataUltimoAggiornamento = (SELECT TOP 1 DataUltimoAggiornamento FROM {0} X WHERE Nuovi.IdScadenza = X.IdScadenza and Nuovi.NrRata = X.NrRata 
                                                                                    And Nuovi.TipoDOcumento = X.Tipodocumento AND Nuovi.IdDoc = X.IdDoc and Nuovi.IdRiga = X.IdRiga
                                                                                    And Nuovi.DataScadenza = X.DataScadenza And Nuovi.IdBancaDitta = X.IdBancaDitta
                                                                                    And Nuovi.TipoScadenza = X.TipoScadenza)
                                FROM NUovi", nomeTabellaAppoggio);
            db.ExecuteCommand(sbQuery.ToString());
        }
        /// <summary>
        /// Metodo per eliminare dati dalla tabella
        /// </summary>
        /// <param name="db"></param>
        /// <param name="nomeTabellaAppoggio"></param>
        /// <param name="includiPrevisionali"></param>
        /// <param name="includiDefinitive"></param>
        /// <param name="includiProvvisorie"></param>
        /// <param name="includiNonRegistrati"></param>
        /// <param name="includiDistinteAnticipi"></param>
        private void EliminaDatiRimossi(DataDB db, string nomeTabellaAppoggio,
            bool includiPrevisionali, bool includiDefinitive, bool includiProvvisorie, bool includiNonRegistrati, bool includiDistinteAnticipi)
        {
            // Every category below deletes from the same Eliminati set: stored rows with no
            // identical row in the temp table once update and insert have run.
            StringBuilder sbQuery = new StringBuilder();

            // TipoScadenza 11 and 20 are removed on every run, matched by type and IdRiga,
            // whatever the inclusion flags.
            sbQuery.AppendFormat(GetSQLWith() + @" DELETE FROM CRDAnalisiFinanziaria 
                                              WHERE EXISTS (SELECT IdRiga FROM Eliminati 
                                                            WHERE TipoScadenza IN (11,20) AND 
                                                                  CRDAnalisiFinanziaria.TipoScadenza = Eliminati.TipoScadenza AND
                                                                  CRDAnalisiFinanziaria.IdRiga = Eliminati.IdRiga)  ", nomeTabellaAppoggio);
            db.ExecuteCommand(sbQuery.ToString());

            // Document types 2, 3, 11, 12 and 17 are pruned only when previsional rows were
            // rebuilt in this run; otherwise their stored rows stay as they were.
            if (includiPrevisionali)
            {
                sbQuery.Clear();
                sbQuery.AppendFormat(GetSQLWith() + @" DELETE FROM CRDAnalisiFinanziaria  
                                                  WHERE EXISTS(SELECT Tipodocumento FROM Eliminati 
                                                               WHERE TipoDocumento IN (2, 3,11, 12, 17) AND 
                                                                     CRDAnalisiFinanziaria.IdScadenza = Eliminati.IdScadenza AND 
                                                                     CRDAnalisiFinanziaria.NrRata = Eliminati.NrRata AND 
                                                                     CRDAnalisiFinanziaria.TipoDocumento = Eliminati.TipoDocumento AND 
                                                                     CRDAnalisiFinanziaria.IdDoc = Eliminati.IdDoc) ",
                                               nomeTabellaAppoggio);
                db.ExecuteCommand(sbQuery.ToString());
            }

            // Types 4, 5, 6, 13 and 14 are pruned only under includiNonRegistrati.
            if (includiNonRegistrati)
            {
                sbQuery.Clear();
                sbQuery.AppendFormat(GetSQLWith() + @" DELETE FROM CRDAnalisiFinanziaria 
                                                   WHERE EXISTS(SELECT Tipodocumento FROM Eliminati  
                                                                WHERE TipoDocumento IN (4, 5, 6, 13, 14) AND 
                                                                      CRDAnalisiFinanziaria.IdScadenza = Eliminati.IdScadenza AND 
                                                                      CRDAnalisiFinanziaria.NrRata = Eliminati.NrRata AND 
                                                                      CRDAnalisiFinanziaria.TipoDocumento = Eliminati.TipoDocumento AND 
                                                                      CRDAnalisiFinanziaria.IdDoc = Eliminati.IdDoc) ",
                                               nomeTabellaAppoggio);
                db.ExecuteCommand(sbQuery.ToString());
            }
            // Document 21 rows other than TipoScadenza 13 follow includiDefinitive.
            if (includiDefinitive)
            {
                sbQuery.Clear();
                sbQuery.AppendFormat(GetSQLWith() + @" DELETE FROM CRDAnalisiFinanziaria 
                                                  WHERE EXISTS(SELECT Tipodocumento FROM Eliminati  
                                                               WHERE TipoDocumento = 21 AND TipoScadenza <> 13 AND 
                                                                     CRDAnalisiFinanziaria.IdScadenza = Eliminati.IdScadenza AND 
                                                                     CRDAnalisiFinanziaria.NrRata = Eliminati.NrRata AND 
                                                                     CRDAnalisiFinanziaria.TipoDocumento = Eliminati.TipoDocumento AND 
                                                                     CRDAnalisiFinanziaria.IdDoc = Eliminati.IdDoc)",
                                              nomeTabellaAppoggio);
                db.ExecuteCommand(sbQuery.ToString());
            }
            // Document 21 rows of TipoScadenza 13 follow includiDistinteAnticipi instead of
            // includiDefinitive.
            if (includiDistinteAnticipi)
            {
                sbQuery.Clear();
                sbQuery.AppendFormat(GetSQLWith() + @" DELETE FROM CRDAnalisiFinanziaria 
                                                  WHERE EXISTS(SELECT Tipodocumento FROM Eliminati  
                                                               WHERE TipoDocumento = 21 AND TipoScadenza = 13 AND 
                                                                     CRDAnalisiFinanziaria.IdScadenza = Eliminati.IdScadenza AND 
                                                                     CRDAnalisiFinanziaria.NrRata = Eliminati.NrRata AND 
                                                                     CRDAnalisiFinanziaria.TipoDocumento = Eliminati.TipoDocumento AND 
                                                                     CRDAnalisiFinanziaria.IdDoc = Eliminati.IdDoc)",
                                              nomeTabellaAppoggio);
                db.ExecuteCommand(sbQuery.ToString());
            }

            // Document 22 rows are pruned under includiProvvisorie, whatever their TipoScadenza.
            if (includiProvvisorie)
            {
                sbQuery.Clear();
                sbQuery.AppendFormat(GetSQLWith() + @" DELETE FROM CRDAnalisiFinanziaria  
                                                  WHERE EXISTS(SELECT Tipodocumento FROM Eliminati  
                                                               WHERE TipoDocumento IN (22) AND 
                                                                     CRDAnalisiFinanziaria.IdScadenza = Eliminati.IdScadenza AND 
                                                                     CRDAnalisiFinanziaria.NrRata = Eliminati.NrRata AND 
                                                                     CRDAnalisiFinanziaria.TipoDocumento = Eliminati.TipoDocumento AND 
                                                                     CRDAnalisiFinanziaria.IdDoc = Eliminati.IdDoc)",
                                              nomeTabellaAppoggio);
                db.ExecuteCommand(sbQuery.ToString());
            }
        }
        /// <summary>
        /// Metodo per comporre la parte iniziale della clausola Sql con
        /// l'Except dei dati ( Insieme di differenza fra la tabella CRDAnalisiFinanziaria e la tabella appoggio )
        /// </summary>
        /// <returns></returns>
        private string GetSQLWith()
        {
            // The CTE takes the stored rows and subtracts every row of the temp table named by
            // {0}. Callers append a DELETE and pass the whole string through AppendFormat, so {0}
            // must remain the only brace token in the appended text.
            return @";WITH Eliminati As(
					                    SELECT  TipoScadenza, IdScadenza, NrRata, DataScadenza, 
						                    IdBancaDitta, Importo, Partita, IdTipologiaPagamento, 
						                    Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, 
						                    NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione, 
						                    IdRiga
					                    FROM CRDAnalisiFinanziaria 
					                    EXCEPT 
					                    (
					                    SELECT  TipoScadenza, IdScadenza, NrRata, DataScadenza, 
						                    IdBancaDitta, Importo, Partita, IdTipologiaPagamento, 
						                    Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, 
						                    NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione, 
						                    IdRiga FROM {0})
			                             ) ";
        }
        /// <summary>
        /// Metodo per la preparazione delle righe riferite alla tabella di appoggio
        /// </summary>
        /// <param name="tabellaScadenze"></param>
        /// <param name="db"></param>
        /// <returns>La Temp table contenente il castelletto delle Scadenze</returns>
        private TempTable ElaboraDati(TempTable tabellaScadenze, DataDB db, DateTime daDataElaborazione, bool includiDistinteAnticipi, bool includiScadenzeDefinitive, bool includiDatiPowerBI, TempTable tabellaDatiPowerBI)
        {
            //struttura temporanea
            TempTable tabellaAppoggio = CreaStrutturaTabellaAppoggio(db);
            //parametri definiti per le script
            DataParameters parameters = new DataParameters(new DataParameter("@DaData", DataType.Date, daDataElaborazione),
                                                            new DataParameter("@AData", DataType.Date, daDataElaborazione.AddYears(1)));
            // Rebuilds CRDImpegnoCastellettoBanche before anything else, since GetBanchePrincipali
            // later reads it for the PowerBI grid. The script window in parameters is fixed at one
            // year from daDataElaborazione, whatever end date GetScadenze used.
            AggiornaTabellaCastelletto(db, daDataElaborazione);
            if (includiDistinteAnticipi)
            {
                // Anticipi rows go in before the definitive step. AggiungiScadenzeDefinitive skips
                // any IdScadenza already in the temp table, so a rate on an advance slip is not
                // added again as a plain definitive deadline.
                AggiungiScadenzeDistinteAnticipi(db, tabellaAppoggio, parameters);
            }

            //aggiungo le Scadenze relative le scritture extra contabile ( Scad Entras/uscite Extra Contabili
            AggiungiDatiScrittureExtracontabili(db, tabellaAppoggio, parameters);
            if (includiScadenzeDefinitive)
            {
                // Balance-sheet account deadlines are also inserted before the definitive rates,
                // so their IdScadenza values are excluded from AggiungiScadenzeDefinitive as well.
                AggiungiScadenzeContiPatrimoniali(db, tabellaAppoggio, parameters);
            }
            //Scadenze Definitive
            AggiungiScadenzeDefinitive(db, tabellaScadenze, tabellaAppoggio, daDataElaborazione, false);

            if (includiScadenzeDefinitive)
            {
                // Effect rows are taken only together with definitive registrations; they are the
                // rows with Effetto set, which AggiungiScadenzeDefinitive leaves out.
                AggiungiScadenzeEffetto(db, tabellaScadenze, tabellaAppoggio, parameters, false);
            }

            //Scadenze Provvisorie
            AggiungiScadenzeProvvisorie(db, tabellaScadenze, tabellaAppoggio, daDataElaborazione);
            //Scadenze previsionali / effetti non registrati 

            AggiungiScadenzePrevisionalieNonRegistrate(db, tabellaScadenze, tabellaAppoggio, daDataElaborazione);
            // Opening balances come last among the regular sources and carry IdScadenza 0.
            AggiungiSaldiInizialiCasseBanche(db, tabellaAppoggio, daDataElaborazione);

            // The exclusion runs after all regular inserts, so it removes rows of any earlier
            // source whose instalment links to a flagged account; the PowerBI rows added below are
            // not filtered. The existence check skips the delete query when no account is flagged.
            if (LicenseHelper.IsEnabled(ModuliGestionali.CashFlow) && EsistonoContiDaNonConsiderare(db))
            {
                EliminaScadenzeSuContiDaNonConsiderare(db, tabellaAppoggio);
            }

            if (includiDatiPowerBI)
            {
                // Rows from the year-back table are tagged TipoScadenza 26, and those whose
                // IdScadenza is already in the temp table are skipped.
                AggiungiScadenzeDefinitive(db, tabellaDatiPowerBI, tabellaAppoggio, daDataElaborazione, true);
                // Reuses parameters, whose @DaData to @AData window runs from daDataElaborazione
                // to one year later, so only effects of the year-back table due inside that window
                // pass the date filter.
                AggiungiScadenzeEffetto(db, tabellaDatiPowerBI, tabellaAppoggio, parameters, true);
            }
            return tabellaAppoggio;
        }
        /// <summary>
        /// Metodo utilizzato da PowerBI 
        /// Aggiungiamo i record fittizi dei saldi iniziali, uno per ogni giorno dell'intervallo richiesto
        /// e per ogni banca principale, se non già presenti.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="pars"></param>
        private void AggiungiRecordFittiziSaldiIniziali(DataDB db, DataParameters pars)
        {
            // Clears the TipoScadenza entry from the shared parameters before adding @TipoScadenza
            // with the SaldiIniziali value; AggiungiTotali has just put 99 under that name on the
            // same object.
            pars.Remove("TipoScadenza");
            pars.Add(new DataParameter("@TipoScadenza", DataType.Int, TipoScadenzaAnalisiFinanziaria.SaldiIniziali));
            StringBuilder sbQuery = new StringBuilder();
            // Banks come from CRDImpegnoCastellettoBanche as rebuilt by
            // AggiornaTabellaCastelletto, plus the fixed ids -1 and 0.
            List<int> idBancaDitta = GetBanchePrincipali(db);
            foreach (int idBanca in idBancaDitta)
            {
                // The bank id is written into the SQL as text and the condition is an equality on
                // that id, so each pass inserts only the days still missing for that bank.
                ComponiSql(sbQuery, idBanca.ToString(), "= " + idBanca.ToString());
                db.ExecuteCommand(sbQuery.ToString(), pars);
            }
        }

        private List<int> GetBanchePrincipali(DataDB db)
        {
            // The list is seeded with -1 and 0 ahead of the queried banks. A 0 returned by the
            // query appears a second time, and the NOT EXISTS test in ComponiSql makes that
            // repeated pass insert nothing new.
            var idBancaDitta = new List<int>() { -1, 0 };
            StringBuilder sbQuery = new StringBuilder();
            // Each row maps to its main bank when IdBancaPrincipale is set and non-zero, otherwise
            // to its own IdBancaDitta, with NULL read as 0. DISTINCT keeps one entry per resulting
            // id: banks 5 and 7 both pointing to main bank 3 yield a single 3.
            sbQuery.Append(@"SELECT DISTINCT Banca= CASE ISNULL(IdBancaPrincipale, 0) WHEN 0 THEN ISNULL(IdBancaDitta, 0) ELSE IdBancaPrincipale END 
                         FROM CRDImpegnoCastellettoBanche  ");
            var dataTable = new DataTable();
            db.ExecuteRead(dataTable, sbQuery.ToString());
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    idBancaDitta.Add(row.GetField<int>("Banca"));
                }
            }
            return idBancaDitta;
        }

        private static void ComponiSql(StringBuilder sb, string idBanca, string condizione)
        {
            // The recursive CTE yields one row per day from @StartDate to @EndDate inclusive.
            // MAXRECURSION 0 lifts SQL Server's default limit of 100 recursion levels, which the
            // roughly four-hundred-day grid would exceed. NOT EXISTS skips days that already have
            // a row of the same type and bank, so reruns add only missing days.
            sb.Append(@";WITH DateRange AS (
                     SELECT @StartDate AS DateValue
                     UNION ALL
                     SELECT DATEADD(DAY, 1, DateValue)
                     FROM DateRange
                     WHERE DATEADD(DAY, 1, DateValue) <= @EndDate
                 )INSERT INTO dbo.CRDAnalisiFinanziaria ( 
                     TipoScadenza,
					 IdBancaDitta,
                     DataScadenza,
                     DataDoc,
                     DataUltimoAggiornamento
                 )
                 SELECT 
                     @TipoScadenza,
                     {idBancaDitta},
                     DR.DateValue,
                     DR.DateValue,
                     DR.DateValue
                 FROM DateRange DR
                 WHERE NOT EXISTS (
                     SELECT 1 
                     FROM dbo.CRDAnalisiFinanziaria 
                     WHERE DataScadenza = DR.DateValue
                           AND TipoScadenza = @TipoScadenza AND IdBancaDitta {condBanca}
                 )
                 OPTION (MAXRECURSION 0); ");
            // Tokens are replaced as text rather than passed as parameters; callers supply an
            // integer id and an "= id" condition.
            sb.Replace("{idBancaDitta}", idBanca);
            sb.Replace("{condBanca}", condizione);
        }


        /// <summary>
        /// Metodo utilizzato da PowerBI 
        /// Metodo per aggiungere i record di totali PowerBi
        /// </summary>
        /// <param name="db"></param>
        /// <param name="pars"></param>
       private void AggiungiTotali(DataDB db, DataParameters pars)
        {
            StringBuilder sbQuery = new StringBuilder();
            // Adds @TipoScadenza 99 to the shared parameters; AggiungiRecordFittiziSaldiIniziali,
            // called next, clears the TipoScadenza entry before adding its own value.
            pars.Add(new DataParameter("@TipoScadenza", DataType.Int, 99));
            List<int> idBancaDitta = GetBanchePrincipali(db);
            foreach (int idBanca in idBancaDitta)
            {
                ComponiSql(sbQuery, idBanca.ToString(), "= " + idBanca.ToString());
                db.ExecuteCommand(sbQuery.ToString(), pars);
            }

        }

        /// <summary>
        /// Metodo per eliminare le scadenze  sulla base delle scelte fatte da utente nel piano dei conti 
        /// </summary>
        private void EliminaScadenzeSuContiDaNonConsiderare(DataDB db, TempTable tabellaAppoggio)
        {
            StringBuilder sbQuery = new StringBuilder();
            // The CTE lists temp-table instalments whose prime-note rows use an account flagged
            // NonConsiderareInAnalisiFinanziaria; the WHERE on PC makes both LEFT JOINs act as
            // inner joins. Every temp row with the same IdScadenza and NrRata is then deleted,
            // whatever its TipoScadenza.
            sbQuery.AppendFormat(
                        @" ;WITH RecordDaEliminare(IdScadenza, NrRata)
                                AS 
                                (SELECT AF.IdScadenza, AF.NrRata
                                FROM {0} AF 
                                LEFT JOIN COGPrimeNoteRCont PN ON AF.IdScadenza = PN.IdScadenza 
                                LEFT JOIN STDPianoDeiConti PC ON PC.CodConto = PN.CodConto
                                WHERE PC.NonConsiderareInAnalisiFinanziaria = 1
                                )
                                DELETE FROM {0} 
                                WHERE EXISTS (SELECT DISTINCT IdScadenza, NrRata 
								FROM RecordDaEliminare
								WHERE IdScadenza = {0}.IdScadenza AND NrRata = {0}.NrRata) ",
                        tabellaAppoggio.TableName);
            db.ExecuteCommand(sbQuery.ToString());
        }


        /// <summary>
        /// Metodo per vedere se ci sono conti da non considerare 
        /// </summary>
        private bool EsistonoContiDaNonConsiderare(DataDB db)
        {
            // TOP 1 keeps the read to a single row, since only the presence of a flagged account
            // matters.
            DataTable dataTable = new DataTable();
            string query = @"SELECT TOP 1 CodConto FROM STDPianoDeiConti WHERE NonConsiderareInAnalisiFinanziaria = 1 ";
            db.ExecuteRead(dataTable, query);
            return dataTable.Rows.Count > 0;
        }   
        

        /// <summary>
        /// Metodo per aggiornare la tabella CRDImpegnoCastellettoBanche
        /// </summary>
        /// <param name="db"></param>
        /// <param name="dataElaborazione"></param>
        private void AggiornaTabellaCastelletto(DataDB db, DateTime dataElaborazione)
        {
            StringBuilder sbQuery = new StringBuilder();
            // Both stored procedures are asked for the position on the day before the elaboration
            // date, with @InternalCall false.
            var parametri = new DataParameters( new DataParameter("@DataDistinta", DataType.Date, dataElaborazione.AddDays(-1)),
                                                new DataParameter("@InternalCall", DataType.Boolean, false));
            // The whole table is emptied first, so afterwards it holds only the banks written by
            // the insert below.
            db.ExecuteCommand("DELETE FROM CRDImpegnoCastellettoBanche ");
            // Effects portfolio per bank, indexed on the Banca column.
            var tempTableEffetti = this.CreateTempTableSP<RigaCastellettoBanche>("Righe", "COGImpegnoPortafoglioEffetti", parametri, "Banca");
            // The TTRighe entry is removed so that name does not carry over into the anticipi
            // procedure call and the final insert.
            parametri.Remove("TTRighe");
            // Anticipi portfolio per bank, built with the same date and flag as the effects
            // portfolio.
            var tempTableAnticipi = this.CreateTempTableSP<RigaCastellettoBanche>("Righe", "COGImpegnoPortafoglioAnticipi", parametri, "Banca");

            sbQuery.AppendFormat(
                        @"INSERT INTO CRDImpegnoCastellettoBanche (IdBancaDitta, IdBancaPrincipale, IdLineaDiCredito, TipoRapporto, CastellettoLinea, CastellettoBanca, CastellettoUtilizzBancaPrinc, CastellettoUtilizzLineaCredito, MaxCastelletto) 
                        SELECT B.IdBanca, B.IdBancaPrincipale, B.IdLineaDiCredito, ISNULL(LC.TipoRapporto,0),
                        CastellettoLinea = ISNULL(PA.CastellettoLinea, 0) + ISNULL(PE.CastellettoLinea,0), 
                        CastellettoBanca = ISNULL(PA.CastellettoBanca,0) + ISNULL(PE.CastellettoBanca, 0),
                        CastellettoUtilizzBancaPrinc = ISNULL(PA.CastellettoUtilizzBancaPrinc,0) + ISNULL(PE.CastellettoUtilizzBancaPrinc,0), 
                        CastellettoUtilizzLineaCredito = ISNULL(PA.CastellettoUtilizzLineaCredito,0) + ISNULL(PE.CastellettoUtilizzLineaCredito,0),
                        MaxCastelletto = CASE B.TipoRapporto WHEN 3 THEN MaxCastelletto WHEN 5 THEN MaxCastelletto ELSE 0 END
                        FROM STDBancheDitta B
	                    LEFT JOIN {0} PE ON B.IdBanca = PE.IdBanca
	                    LEFT JOIN {1} PA ON B.IDBanca = PA.IdBanca
	                    LEFT JOIN STDLineeCredito LC ON B.IdLineaDiCredito = LC.IdLineaCredito
                        WHERE (B.FineValidita IS Null OR B.FineValidita > @DataDistinta) AND B.NonConsiderareInCashFlow = 0 ",
                        tempTableEffetti.TableName, tempTableAnticipi.TableName);
            // @DataDistinta also drives the bank validity filter: only banks still valid after
            // that day and not excluded from cash flow are written.
            db.ExecuteCommand(sbQuery.ToString(), parametri);
        }
        /// <summary>
        /// Metofo di creazione della temp table con tutte le colonne utili per l'elaborazione successiva
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        private TempTable CreaStrutturaTabellaAppoggio(DataDB db)
        {
            StringBuilder sbQuery = new StringBuilder();
            // SELECT INTO with WHERE 0 = 1 copies the column types of CRDAnalisiFinanziaria
            // without copying rows. Importo is forced to decimal(19,8), and Effetto and
            // StatoEffetto become integer columns.
            sbQuery.Append(@" SELECT TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, cast(0 as decimal(19,8)) as Importo, Partita, IdTipologiaPagamento, 0 As Effetto, 0 as StatoEffetto,  ");
            sbQuery.Append(@"TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc,   TipoDocumento, IdDoc, Descrizione, DataUltimoAggiornamento, IdRiga ");
            sbQuery.AppendFormat(@"INTO {0} ", TempTablePlaceHolder);
            sbQuery.Append(@"FROM CRDAnalisiFinanziaria ");
            sbQuery.Append(@"WHERE 0 = 1 ");

            return CreateTempTable<RigaTemporaneoScadenze>("TemporaneoDati", sbQuery.ToString());
        }
        /// <summary>
        /// Metodo di aggiunta delle righe riferite alle scritture extra contabili
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tabellaAppoggio"></param>
        private void AggiungiDatiScrittureExtracontabili(DataDB db, TempTable tabellaAppoggio, DataParameters parameters)
        {
            var sbQuery = new StringBuilder();
            // The two type codes are added to the caller's parameter object and remain on it for
            // the later steps of ElaboraDati that reuse it.
            parameters.Add(new DataParameter("@EntrateExtraContabili", DataType.Int, TipoScadenzaAnalisiFinanziaria.EntrateExtraContabili));
            parameters.Add(new DataParameter("@UsciteExtraContabili", DataType.Int, TipoScadenzaAnalisiFinanziaria.UsciteExtraContabili));

            sbQuery.AppendFormat(@"INSERT INTO {0} (TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione, DataUltimoAggiornamento, IdRiga) ", tabellaAppoggio.TableName);
            // A non-zero Entrata makes the row an income of amount Entrata; otherwise it is an
            // expense of amount Uscita, both kept positive. Entrata NULL with Uscita 250 gives
            // UsciteExtraContabili 250, and Entrata 300 gives EntrateExtraContabili 300 whatever
            // Uscita holds.
            sbQuery.Append(@"SELECT TipoScadenza = CASE ISNULL(Entrata,0) WHEN 0 THEN @UsciteExtraContabili ELSE @EntrateExtraContabili END , 0 AS IdScadenza, 0 AS NrRata,  DataOperazione as DataScadenza, IdBancaDitta, Importo = CASE ISNULL(Entrata,0) WHEN 0 THEN ISNULL(Uscita,0) ELSE ISNULL(Entrata, 0) END, '' as Partita, 0 as IdTipologiaPagamento, 0 as Effetto, 0 AS StatoEffetto, ");
            // DataOperazione also fills DataDoc by position. Description, UltimaModifica as
            // DataUltimoAggiornamento and IdRiga carry over from the entry.
            sbQuery.Append(@"0 as TipoAnagrafica, 0 as IdAnagrafica, '' AS NumeroDocumento, DataOperazione as DataScadenza, 0 as TipoDocumento, 0 as IdDoc, CRDScrittureExtra.Descrizione, CRDScrittureExtra.UltimaModifica, IdRiga ");
            sbQuery.AppendFormat(@"FROM CRDScrittureExtra LEFT OUTER JOIN STDBancheDitta ON (CRDScrittureExtra.IdBancaDitta = STDBancheDitta.IdBanca) ");
            // Bounded by the @DaData and @AData of ElaboraDati, both inclusive, covering one year
            // from the start.
            sbQuery.Append(@"WHERE (DataOperazione >= @DaData AND DataOperazione <= @AData) ");
            // An entry passes when its bank has no STDBancheDitta row, or when the bank is still
            // valid after @DaData and not excluded from cash flow. The same bank test recurs in
            // the inserts below.
            sbQuery.Append(@"AND (STDBancheDitta.IdBanca IS NULL OR (NOT STDBancheDitta.IdBanca  IS NULL AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) AND STDBancheDitta.NonConsiderareInCashFlow = 0))  ");
            sbQuery.Append(@"ORDER BY DataOperazione ");

            db.ExecuteCommand(sbQuery.ToString(), parameters);
        }
        /// <summary>
        /// Metodo di aggiunta delle righe riferite alle scadenze dei conti patrimoniali
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tabellaAppoggio"></param>
        /// <param name="pars"></param>
        private void AggiungiScadenzeContiPatrimoniali(DataDB db, TempTable tabellaAppoggio, DataParameters pars)
        {
            StringBuilder sbQuery = new StringBuilder();
            // The window is read back from the caller's parameters by name, so DaData and AData
            // must already be on that object.
            DateTime dataDa = (DateTime)pars.FindByName("DaData").Value;
            DateTime dataA = (DateTime)pars.FindByName("AData").Value;
            ParametriAzienda parAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            // The procedure receives the window as DataDal and DataAl, plus the company base
            // currency.
            DataParameters selectpars = new DataParameters(new DataParameter("DataDal", DataType.Date, dataDa),
                                                         new DataParameter("DataAl", DataType.Date, dataA),
                                                         new DataParameter("CodDivisa", DataType.String, parAzienda.DivisaBase));

            // The procedure output lands in its own temp table, indexed on DataScadenza.
            TempTable tabTemp = base.CreateTempTableSP<RigaTemporaneoScadenzeContidaControvalutare>("RigheScadenzeContiPatrimoniali", @"COGScadenzeContiPatrimoniali", selectpars, "DataScadenza");

            // The type codes are added after the procedure call, so the procedure receives only
            // its three parameters.
            selectpars.Add(new DataParameter("@EntrateScadenzeContiPatrimoniali", DataType.Int, TipoScadenzaAnalisiFinanziaria.EntrateScadenzeContiPatrimoniali));
            selectpars.Add(new DataParameter("@UsciteScadenzeContiPatrimoniali", DataType.Int, TipoScadenzaAnalisiFinanziaria.UsciteScadenzeContiPatrimoniali));

            // A positive Dare minus Avere makes an income row, anything else an expense, and
            // Importo keeps the sign. Dare 0 with Avere 500 gives UsciteScadenzeContiPatrimoniali
            // and -500, and a zero balance also lands on the expense type. Annotazioni fills
            // Descrizione.
            sbQuery.AppendFormat(@"INSERT INTO {0} (TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione) 
                              SELECT TipoScadenza = CASE WHEN ISNULL(DareAperturaVB,0) - ISNULL(AvereAperturaVB,0) > 0 THEN @EntrateScadenzeContiPatrimoniali ELSE @UsciteScadenzeContiPatrimoniali END , IdScadenza, NrRata,  DataScadenza, IdBancaDitta, Importo = DareAperturaVB - AvereAperturaVB, Partita, IdTipologiaPagamento, 0 as Effetto, StatoEffetto, 
                                     TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Annotazioni 
                              FROM {1} ", tabellaAppoggio.TableName, tabTemp.TableName);

            db.ExecuteCommand(sbQuery.ToString(), selectpars);
        }
        /// <summary>
        /// Metodo di aggiunta delle righe riferite alle scadenze definitive
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tabellaAppoggio"></param>
        /// <param name="tabellaScadenze"></param>
        /// <param name="daDataElaborazione"></param>
        private void AggiungiScadenzeDefinitive(DataDB db, TempTable tabellaScadenze, TempTable tabellaAppoggio, DateTime daDataElaborazione, bool includiDatiPowerBI)
        {
            StringBuilder sbQuery = new StringBuilder();
            // DaDataUnAnnoPrima is read only by the PowerBI query, where it tests bank validity
            // against the start of the year-back window.
            DataParameters parameters = new DataParameters(new DataParameter("@EntrataScadenzeDefinitive", DataType.Int, TipoScadenzaAnalisiFinanziaria.EntrateDaScadenzeDefinitive),
                                                           new DataParameter("@UscitaScadenzeDefinitive", DataType.Int, TipoScadenzaAnalisiFinanziaria.UsciteDaScadenzeDefinitive),
                                                           new DataParameter("@DaData", DataType.Date, daDataElaborazione),
                                                           new DataParameter("DaDataUnAnnoPrima", DataType.Date, daDataElaborazione.AddYears(-1)));
            if (includiDatiPowerBI)
            {
                // PowerBI variant: every row is tagged TipoScadenza 26 instead of an income or
                // expense type, and bank validity is checked one year earlier.
                sbQuery.AppendFormat(@"INSERT INTO {0} (TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione) 
                              SELECT TipoScadenza = 26, CRD.IdScadenza, CRD.NrRata, 
                                     CRD.DataScadenza, CRD.IdBancaDitta, ISNULL(ImportoApertura,0) as Importo, CRD.Partita, CRD.IdTipologiaPagamento, CRD.Effetto, CRD.StatoEffetto, 
                                     CRD.TipoAnagrafica, CRD.IdAnagrafica, T.NumeroDocumento AS NumeroDocumento, CRD.DataDoc, CRD.TipoDocumento, CRD.IdDoc, T.Commento As Descrizione
                              FROM {1} CRD LEFT OUTER JOIN STDBancheDitta ON (CRD.IdBancaDitta = STDBancheDitta.IdBanca) 
                              LEFT OUTER JOIN COGPrimeNoteTeste T ON CRD.IdDoc = T.IdPrimaNota
                              LEFT OUTER JOIN {0} A ON CRD.IdScadenza = A.IdScadenza
                              WHERE CRD.TipoDocumento = 21 AND CRD.Effetto = 0 AND A.IdScadenza IS NULL
                              AND (STDBancheDitta.IdBanca IS NULL OR (NOT STDBancheDitta.IdBanca  IS NULL AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaDataUnAnnoPrima) 
                              AND STDBancheDitta.NonConsiderareInCashFlow = 0)) ", tabellaAppoggio.TableName,
                                                                                   tabellaScadenze.TableName);
            }
            else
            {
                // Takes document 21 rows with Effetto 0 only; effect rows go through
                // AggiungiScadenzeEffetto. Customers (TipoAnagrafica 1) become income and any
                // other anagrafica becomes an expense. The anti-join skips an IdScadenza already
                // in the temp table. Importo is the ImportoApertura computed by CalcolaEstratto,
                // with NULL read as 0.
                sbQuery.AppendFormat(@"INSERT INTO {0} (TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione) 
                              SELECT TipoScadenza = CASE CRD.TipoAnagrafica WHEN 1 THEN @EntrataScadenzeDefinitive ELSE @UscitaScadenzeDefinitive END, CRD.IdScadenza, CRD.NrRata, 
                                     CRD.DataScadenza, CRD.IdBancaDitta, ISNULL(ImportoApertura,0) as Importo, CRD.Partita, CRD.IdTipologiaPagamento, CRD.Effetto, CRD.StatoEffetto, 
                                     CRD.TipoAnagrafica, CRD.IdAnagrafica, T.NumeroDocumento AS NumeroDocumento, CRD.DataDoc, CRD.TipoDocumento, CRD.IdDoc, T.Commento As Descrizione
                              FROM {1} CRD LEFT OUTER JOIN STDBancheDitta ON (CRD.IdBancaDitta = STDBancheDitta.IdBanca) 
                              LEFT OUTER JOIN COGPrimeNoteTeste T ON CRD.IdDoc = T.IdPrimaNota
                              LEFT OUTER JOIN {0} A ON CRD.IdScadenza = A.IdScadenza
                              WHERE CRD.TipoDocumento = 21 AND CRD.Effetto = 0 AND A.IdScadenza IS NULL
                              AND (STDBancheDitta.IdBanca IS NULL OR (NOT STDBancheDitta.IdBanca  IS NULL AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) 
                              AND STDBancheDitta.NonConsiderareInCashFlow = 0)) ",
                              tabellaAppoggio.TableName, tabellaScadenze.TableName);
            }

            db.ExecuteCommand(sbQuery.ToString(), parameters);
        }
        /// <summary>
        /// Metodo di aggiunta delle righe relative gli effetti attivi
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tabellaScadenze"></param>
        /// <param name="tabellaAppoggio"></param>
        /// <param name="parameters"></param>
        private void AggiungiScadenzeEffetto(DataDB db, TempTable tabellaScadenze, TempTable tabellaAppoggio, DataParameters parameters, bool includiDatiPowerBI)
        {
            StringBuilder sbQuery = new StringBuilder();
            if (includiDatiPowerBI)
            {
                // PowerBI variant: same selection, with every row tagged 26 and no type codes
                // added to the parameters.
                sbQuery.AppendFormat(
                              @"INSERT INTO {0} (TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione) 
                              SELECT TipoScadenza = 26, CRD.IdScadenza, NrRata, DataScadenza, CRD.IdBancaDitta, ISNULL(ImportoApertura,0) as Importo, CRD.Partita, IdTipologiaPagamento, Effetto, StatoEffetto, 
                              CRD.TipoAnagrafica, CRD.IdAnagrafica, NumeroDocumento = T.NumeroDocumento,           
                              DataDoc, CRD.TipoDocumento, CRD.IdDoc, T.Commento As Descrizione 
                              FROM {1} CRD LEFT OUTER JOIN STDBancheDitta ON (CRD.IdBancaDitta = STDBancheDitta.IdBanca)
                              LEFT JOIN COGPrimeNoteTeste T ON T.IdPrimanota = CRD.IdDoc AND CRD.TipoDocumento IN (21) 
                              WHERE CRD.TipoAnagrafica = 1 AND Effetto <> 0  AND CRD.TipoDocumento = 21
                              AND DataScadenza >= @DaData AND DataScadenza <= @AData
                              AND (STDBancheDitta.IdBanca IS NULL OR (NOT STDBancheDitta.IdBanca  IS NULL AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) 
                              AND STDBancheDitta.NonConsiderareInCashFlow = 0))  ",
                              tabellaAppoggio.TableName, tabellaScadenze.TableName);
            }
            else
            {
                // Added to the shared parameters only on this branch; ElaboraDati calls this
                // branch before the PowerBI one, which does not use them.
                parameters.Add(new DataParameter("@EffettiDaEmettere", DataType.Int, TipoScadenzaAnalisiFinanziaria.EntrateDaEffettiDaEmettere));
                parameters.Add(new DataParameter("@EffettiEmessi", DataType.Int, TipoScadenzaAnalisiFinanziaria.EntrateDaEffettiEmessi));

                // Customer effect rows of document 21 due within @DaData to @AData. StatoEffetto 1
                // marks them as issued and any other state as still to issue, so an effect rate
                // with StatoEffetto 0 becomes EntrateDaEffettiDaEmettere.
                sbQuery.AppendFormat(
                               @"INSERT INTO {0} (TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione) 
                              SELECT TipoScadenza = CASE StatoEffetto WHEN 1 THEN @EffettiEmessi ELSE @EffettiDaEmettere END, CRD.IdScadenza, NrRata, DataScadenza, CRD.IdBancaDitta, ISNULL(ImportoApertura,0) as Importo, CRD.Partita, IdTipologiaPagamento, Effetto, StatoEffetto, 
                              CRD.TipoAnagrafica, CRD.IdAnagrafica, NumeroDocumento = T.NumeroDocumento,           
                              DataDoc, CRD.TipoDocumento, CRD.IdDoc, T.Commento As Descrizione 
                              FROM {1} CRD LEFT OUTER JOIN STDBancheDitta ON (CRD.IdBancaDitta = STDBancheDitta.IdBanca)
                              LEFT JOIN COGPrimeNoteTeste T ON T.IdPrimanota = CRD.IdDoc AND CRD.TipoDocumento IN (21) 
                              WHERE CRD.TipoAnagrafica = 1 AND Effetto <> 0  AND CRD.TipoDocumento = 21
                              AND DataScadenza >= @DaData AND DataScadenza <= @AData
                              AND (STDBancheDitta.IdBanca IS NULL OR (NOT STDBancheDitta.IdBanca  IS NULL AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) 
                              AND STDBancheDitta.NonConsiderareInCashFlow = 0))  ",
                              tabellaAppoggio.TableName, tabellaScadenze.TableName);
            }
            db.ExecuteCommand(sbQuery.ToString(), parameters);
        }
        /// <summary>
        /// Metodo di aggiunta delle righe riferite ad scadenze provvisorie
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tabellaScadenze"></param>
        /// <param name="tabellaAppoggio"></param>
        /// <param name="daDataElaborazione"></param>
        private void AggiungiScadenzeProvvisorie(DataDB db, TempTable tabellaScadenze, TempTable tabellaAppoggio, DateTime daDataElaborazione)
        {
            StringBuilder sbQuery = new StringBuilder();
            DataParameters parameters = new DataParameters(new DataParameter("@EntrataDaProvvisorie", DataType.Int, TipoScadenzaAnalisiFinanziaria.EntrateDaProvvisorie),
                                                           new DataParameter("@UscitaDaProvvisorie", DataType.Int, TipoScadenzaAnalisiFinanziaria.UsciteDaProvvisorie),
                                                           new DataParameter("@DaData", DataType.Date, daDataElaborazione));

            // Takes every document 22 row, effect or not, with no date filter here, because the
            // window was applied when the certain rates were selected. Customers become income and
            // others become expenses.
            sbQuery.AppendFormat(
                        @"INSERT INTO {0} (TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione) 
                              SELECT TipoScadenza = CASE CRD.TipoAnagrafica WHEN 1 THEN @EntrataDaProvvisorie ELSE @UscitaDaProvvisorie END, CRD.IdScadenza, NrRata, DataScadenza, CRD.IdBancaDitta, ISNULL(ImportoApertura,0) as Importo, CRD.Partita, IdTipologiaPagamento, Effetto, StatoEffetto, 
                                CRD.TipoAnagrafica, CRD.IdAnagrafica,  T.NumeroDocumento, 
                                DataDoc, CRD.TipoDocumento, CRD.IdDoc, T.COmmento As Descrizione 
                              FROM {1} CRD LEFT OUTER JOIN STDBancheDitta ON (CRD.IdBancaDitta = STDBancheDitta.IdBanca) 
                              LEFT JOIN COGPrimeNoteTeste T ON T.IdPrimanota = CRD.IdDoc AND CRD.TipoDocumento IN (22) 
                              WHERE CRD.TipoDocumento = 22
                                AND (STDBancheDitta.IdBanca IS NULL 
                                OR (NOT STDBancheDitta.IdBanca  IS NULL AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) 
                                AND STDBancheDitta.NonConsiderareInCashFlow = 0))  ",
                              tabellaAppoggio.TableName, tabellaScadenze.TableName);
            db.ExecuteCommand(sbQuery.ToString(), parameters);
        }
        /// <summary>
        /// Metodo di aggiunta delle righe riferite alle scadenze previsionali
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tabellaScadenze"></param>
        /// <param name="tabellaAppoggio"></param>
        /// <param name="daDataElaborazione"></param>
        private void AggiungiScadenzePrevisionalieNonRegistrate(DataDB db, TempTable tabellaScadenze, TempTable tabellaAppoggio, DateTime daDataElaborazione)
        {
            StringBuilder sbQuery = new StringBuilder();
            // The name @NENonRegisrtate must keep the exact spelling used in the query below,
            // because parameters are matched by name.
            DataParameters parameters = new DataParameters(new DataParameter("@PrevisionaliOrdiniCliente", DataType.Int, TipoScadenzaAnalisiFinanziaria.PrevisionaliOrdiniCliente),
                                                           new DataParameter("@PrevisionaliDDtEmessi", DataType.Int, TipoScadenzaAnalisiFinanziaria.PrevisionaliDDtEmessi),
                                                           new DataParameter("@FENonRegistrate", DataType.Int, TipoScadenzaAnalisiFinanziaria.FENonRegistrate),
                                                           new DataParameter("@NENonRegisrtate", DataType.Int, TipoScadenzaAnalisiFinanziaria.NENonRegisrtate),
                                                           new DataParameter("@RICFNonRegistrate", DataType.Int, TipoScadenzaAnalisiFinanziaria.RICFNonRegistrate),
														   new DataParameter("@PrevisionaliOrdiniFornitore", DataType.Int, TipoScadenzaAnalisiFinanziaria.PrevisionaliOrdiniFornitore),
														   new DataParameter("@PrevisionaliDDtRicevuti", DataType.Int, TipoScadenzaAnalisiFinanziaria.PrevisionaliDDTRicevuti),
														   new DataParameter("@FRNonRegistrate", DataType.Int, TipoScadenzaAnalisiFinanziaria.FRNonRegistrate),
														   new DataParameter("@NRNonRegistrate", DataType.Int, TipoScadenzaAnalisiFinanziaria.NRNonRegistrate),
                                                           new DataParameter("@DaData", DataType.Date, daDataElaborazione)
                                                           );
            // Each document type maps to its own TipoScadenza code, with 17 sharing the
            // supplier-order code of 11 and unknown types giving 0. Number and timestamp come from
            // ATTDocTeste for types 2 to 6 and from PASDocTeste for 11 to 17; the type condition
            // in each join keeps the other header table from matching.
            sbQuery.AppendFormat(
                        @"INSERT INTO {0} (TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione, DataUltimoAggiornamento) 
                              SELECT TipoScadenza = CASE CRD.TipoDocumento WHEN 2 THEN @PrevisionaliOrdiniCliente WHEN 3 THEN @PrevisionaliDDtEmessi WHEN 4 THEN @FENonRegistrate 
                              WHEN 5 THEN @NENonRegisrtate WHEN 6 THEN @RICFNonRegistrate WHEN 11 THEN @PrevisionaliOrdiniFornitore WHEN 12 THEN @PrevisionaliDDtRicevuti WHEN 13 THEN @FRNonRegistrate WHEN 14 THEN @NRNonRegistrate WHEN 17 THEN @PrevisionaliOrdiniFornitore ELSE 0 END, 
                              CRD.IdScadenza, NrRata, DataScadenza, CRD.IdBancaDitta, ISNULL(ImportoApertura,0) as Importo, CRD.Partita, IdTipologiaPagamento, Effetto, StatoEffetto,
                              CRD.TipoAnagrafica, CRD.IdAnagrafica, NumeroDocumento = CASE CRD.TipoDocumento WHEN 2 THEN A.NumeroDocumento WHEN 3 THEN A.NumeroDocumento WHEN 4 THEN A.NumeroDocumento WHEN 5 THEN A.NumeroDocumento WHEN 6 THEN A.NumeroDocumento 
                              WHEN 11 THEN P.NumeroDocumento WHEN 12 THEN P.NumeroDocumento WHEN 13 THEN P.NumeroDocumento WHEN 14 THEN P.NumeroDocumento WHEN 17 THEN P.NumeroDocumento ELSE '' END, 
                              DataDoc, CRD.TipoDocumento, CRD.IdDoc, A.Commento As Descrizione, DataUltimoAggiornamento = CASE WHEN CRD.TipoDocumento = 2 OR CRD.TipoDocumento = 3 OR CRD.TipoDocumento = 4 OR CRD.TipoDocumento = 5 OR CRD.TipoDocumento = 6 THEN A.UltimaModifica
                              WHEN CRD.TipoDocumento = 11 OR  CRD.TipoDocumento = 12 OR  CRD.TipoDocumento = 13 OR  CRD.TipoDocumento = 14  OR  CRD.TipoDocumento = 17 THEN P.UltimaModifica ELSE NULL END
                              FROM {1} CRD LEFT OUTER JOIN STDBancheDitta ON (CRD.IdBancaDitta = STDBancheDitta.IdBanca) 
                              LEFT JOIN ATTDocTeste A ON A.Iddoc = CRD.IdDoc AND CRD.TipoDocumento IN (2, 3, 4, 5, 6) 
                              LEFT JOIN PASDocTeste P ON P.Iddoc = CRD.IDDOC AND CRD.TipoDocumento IN (11, 12, 13, 14, 17)
                              WHERE CRD.TipoDocumento IN ( 2, 3, 4, 5, 6, 11, 12, 13, 14, 17)
                              AND (STDBancheDitta.IdBanca IS NULL OR (NOT STDBancheDitta.IdBanca  IS NULL AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) 
                              AND STDBancheDitta.NonConsiderareInCashFlow = 0)) ",
                              tabellaAppoggio.TableName, tabellaScadenze.TableName);
            db.ExecuteCommand(sbQuery.ToString(), parameters);
        }
        /// <summary>
        /// Metodo di aggiunta delle righe riferite alle distinte gli anticipi
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tabellaAppoggio"></param>
        private void AggiungiScadenzeDistinteAnticipi(DataDB db, TempTable tabellaAppoggio, DataParameters parameters)
        {
            StringBuilder sbQuery = new StringBuilder();
            // The three values are added to the caller's parameter object and stay on it for the
            // later steps of ElaboraDati.
            parameters.Add(new DataParameter("@EntrateDistinteAnticipi", DataType.Int, TipoScadenzaAnalisiFinanziaria.DistinteAnticipi));
            parameters.Add(new DataParameter("@ImportoAnticipatoDistinteAnticipi", DataType.Int, TipoScadenzaAnalisiFinanziaria.ImportoAnticipatoDistinte));
            parameters.Add(new DataParameter("@TipoPresentazione", DataType.Int, TipoPresentazioneAnticipi.RIBA));

            // First row per slip line: the part not advanced, Saldo minus ImportoAnticipato. Only
            // RIBA slips in state 3 or 4, with lines not extinguished and due in the window, are
            // read. NrRata is fixed at 1 and TipoDocumento at 21, IdPrimaNota serves as IdDoc, and
            // DataDoc comes from rata 1 of the linked deadline.
            sbQuery.AppendFormat(@"INSERT INTO {0} (TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione) 
                             SELECT @EntrateDistinteAnticipi AS TipoScadenza, R.IdScadenza, 1 AS NrRata, R.DataScadenza, T.IdBancaDitta, Importo = ISNULL(Saldo,0) - ISNULL(ImportoAnticipato,0), R.Partita, IdTipologiaPagamento, 0 as Effetto, 0 AS StatoEffetto, 
                             1 as TipoAnagrafica, R.IdAnagrafica, R.NumeroDocumento, C.DataDoc, 21 as TipoDocumento, IdPrimaNota as IdDoc, '' AS Descrizione 
                             FROM COGDistinteAnticipiTeste T 
                             LEFT OUTER JOIN COGDistinteAnticipiRighe R ON (T.IdDistinta = R.IdDistinta)
                             LEFT OUTER JOIN COGScadenze C  ON (R.IdScadenza = C.IdScadenza AND C.NrRata = 1)
                             LEFT OUTER JOIN STDBancheDitta  ON (T.IdBancaDitta = STDBancheDitta.IdBanca) 
                             WHERE R.DataScadenza >= @DaData AND R.DataScadenza <= @AData 
                             AND R.Estinto = 0 AND T.TipoPresentazione = @TipoPresentazione AND (T.StatoDistinta = 4 OR T.StatoDistinta = 3)  
                             AND (STDBancheDitta.IdBanca IS NULL OR (NOT STDBancheDitta.IdBanca  IS NULL AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) 
                             AND STDBancheDitta.NonConsiderareInCashFlow = 0))  ", tabellaAppoggio.TableName);

            db.ExecuteCommand(sbQuery.ToString(), parameters);
            sbQuery.Clear();
            // Second row for the same lines: the advanced amount under its own type. Saldo 1000
            // with 800 advanced gives one row of 200 and one of 800, both with the same
            // IdScadenza.
            sbQuery.AppendFormat(@"INSERT INTO {0} (TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione) 
                             SELECT @ImportoAnticipatoDistinteAnticipi AS TipoScadenza, R.IdScadenza, 1 AS NrRata, R.DataScadenza, T.IdBancaDitta, Importo = ISNULL(ImportoAnticipato,0), R.Partita, IdTipologiaPagamento, 0 as Effetto, 0 AS StatoEffetto, 
                             1 as TipoAnagrafica, R.IdAnagrafica, R.NumeroDocumento, C.DataDoc, 21 as TipoDocumento, IdPrimaNota as IdDoc, '' AS Descrizione 
                             FROM COGDistinteAnticipiTeste T 
                             LEFT OUTER JOIN COGDistinteAnticipiRighe R ON (T.IdDistinta = R.IdDistinta)
                             LEFT OUTER JOIN COGScadenze C  ON (R.IdScadenza = C.IdScadenza AND C.NrRata = 1)
                             LEFT OUTER JOIN STDBancheDitta  ON (T.IdBancaDitta = STDBancheDitta.IdBanca) 
                             WHERE R.DataScadenza >= @DaData AND R.DataScadenza <= @AData 
                             AND R.Estinto = 0 AND T.TipoPresentazione = @TipoPresentazione AND (T.StatoDistinta = 4 OR T.StatoDistinta = 3)  
                             AND (STDBancheDitta.IdBanca IS NULL OR (NOT STDBancheDitta.IdBanca  IS NULL AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) 
                             AND STDBancheDitta.NonConsiderareInCashFlow = 0))  ", tabellaAppoggio.TableName);

            db.ExecuteCommand(sbQuery.ToString(), parameters);
        }
        /// <summary>
        /// Metodo di aggiunta delle righe riferite ai saldi iniziali delle casse e banche
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tabellaAppoggio"></param>
        /// <param name="daDataElaborazione"></param>
        private void AggiungiSaldiInizialiCasseBanche(DataDB db, TempTable tabellaAppoggio, DateTime daDataElaborazione)
        {
            /* Se è stata richiesta l'elaborazione con data 1 gennaio, bisogna cercare dati con data 31 dicembre dell'anno precedente
             * Con le nuove regole di saldi iniziali non si cercano 1/1/xxxx-1 ma 1/1/xxxx */
            DateTime dataElaborazione = AlbeTorCommon.GetEsercizio(AlbeTor).DataInizio == daDataElaborazione ? daDataElaborazione.AddDays(1) : daDataElaborazione;
            // The account list holds valid bank accounts not excluded from cash flow plus
            // chart-of-accounts cash accounts, joined with commas for the ledger filter.
            string codConti = string.Join(",", GetListaCasseBancheDitta(db, daDataElaborazione));
            SchedaContabileDataLayer schedaContabiledataLayer = CreateDataLayer<SchedaContabileDataLayer>("SchedaContabileDataLayer");
            // The ledger runs from daDataElaborazione to dataElaborazione. That end is one day
            // later when the start equals the fiscal year's DataInizio, and the same day
            // otherwise.
            schedaContabiledataLayer.InizializzaFiltri(false, true, true, string.Empty, false, false, true, true, false, true, codConti, string.Empty,
                string.Empty, null, string.Empty, 0, 0, daDataElaborazione, dataElaborazione.Date, DBHelper.NullDateValue, DBHelper.NullDateValue, true, true, TipoBilancio.CIV, false);
            // Fills the ledger layer's SaldiIniziali table, which the insert below reads.
            schedaContabiledataLayer.EseguiPreparazioneDati();

            StringBuilder sbQuery = new StringBuilder();
            // The balances are dated the day before the start, and that same earlier date drives
            // the bank validity filter.
            DataParameters parameters = new DataParameters(new DataParameter("@SaldiIniziali", DataType.Int, TipoScadenzaAnalisiFinanziaria.SaldiIniziali),
                                                           new DataParameter("@DaData", DataType.Date, daDataElaborazione.AddDays(-1)));
            /*
             * L'idea è quella di impiegare come idBanca di riferimento sia la banca stessa, 
             * che la reference alla banca principale laddove la banca abbia un riferimento non nullo
             */
            sbQuery.Append(@";WITH CTE_Banche AS ( ");
            sbQuery.Append(@"SELECT distinct IdBanca, CodConto ");
            // Each bank account maps to its main bank when one is set, otherwise to itself, and
            // DISTINCT with GROUP BY keeps one pair per bank and account. Accounts of banks 5 and
            // 7 under main bank 3 both map to 3.
            sbQuery.Append(@"FROM  (SELECT IdBanca = CASE ISNULL(IdBancaPrincipale, 0) WHEN 0 THEN ISNULL(IdBanca, 0) ELSE IdBancaPrincipale END, CodConto ");
            sbQuery.Append(@"FROM  STDBancheDitta ");
            sbQuery.Append(@"WHERE (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) AND ISNULL(STDBancheDitta.NonConsiderareInCashFlow,0) = 0 ");
            sbQuery.Append(@") as BanchePrincipali GROUP BY IdBanca, CodConto) ");
            sbQuery.AppendFormat(@"INSERT INTO {0} (TipoScadenza, IdScadenza, NrRata, DataScadenza, IdBancaDitta, Importo, Partita, IdTipologiaPagamento, Effetto, StatoEffetto, TipoAnagrafica, IdAnagrafica, NumeroDocumento, DataDoc, TipoDocumento, IdDoc, Descrizione) ", tabellaAppoggio.TableName);
            // Balances are summed per mapped bank. Accounts with no bank, such as cash accounts
            // from the chart of accounts, fall under bank 0 through the LEFT JOIN and ISNULL.
            sbQuery.Append(@"SELECT @SaldiIniziali AS TipoScadenza, 0 AS IdScadenza, 0 AS NrRata, CONVERT(DATETIME , @DaData, 103) as DataScadenza, IdBancaDitta = ISNULL(CTE_Banche.IdBanca,0), ");
            sbQuery.Append(@"Importo = SUM(ISNULL(Saldo,0)), '' As Partita, 0 As IdTipologiaPagamento, 0 as Effetto, 0 AS StatoEffetto, ");
            sbQuery.Append(@"0 as TipoAnagrafica, 0 As IdAnagrafica, '' as NumeroDocumento, CONVERT(DATETIME , @DaData, 103) as DataDoc, 0 as TipoDocumento, 0 as IdDoc, 'Saldi Iniziali' AS Descrizione ");
            // Saldo per account comes from the ledger layer's SaldiIniziali temp table.
            sbQuery.AppendFormat(@"FROM {0} LEFT JOIN CTE_Banche ON {0}.CodConto =  CTE_Banche.CodConto ", schedaContabiledataLayer.SaldiIniziali.TableName);
            sbQuery.Append(@"GROUP BY ISNULL(CTE_Banche.IdBanca,0) ");
            db.ExecuteCommand(sbQuery.ToString(), parameters);
        }

        private List<string> GetListaCasseBancheDitta(DataDB db, DateTime daData)
        {
            List<string> list = new List<string>();
            
            StringBuilder sbQuery = new StringBuilder();
            // UNION merges the bank accounts and the cash accounts without duplicates; both lists
            // require validity after @DaData.
            sbQuery.Append("SELECT CodConto FROM STDBancheDitta WHERE (FineValidita IS Null OR FineValidita > @DaData) AND NonConsiderareInCashFlow = 0 ");
            sbQuery.Append("UNION ");
            sbQuery.Append("SELECT CodConto FROM STDPianoDeiConti WHERE (FineValidita IS Null OR FineValidita > @DaData) AND CassaPerAnalisiFinanziaria <> 0 ");

            DataTable dataTable = new DataTable();
            db.ExecuteRead(dataTable, sbQuery.ToString(), new DataParameter("@DaData", DataType.Date, daData));
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    list.Add(row.GetField<string>("CodConto"));
                }
            }

            // Empty when no account qualifies, in which case the caller joins it to an empty
            // string.
            return list;
        }

        /// <summary>
        /// Recupero le scadenze che sono state aperte e non sono state chiuse: non chiuse significa non ancora incassate nel caso di un cliente e non ancora pagate per un fornitore
        /// </summary>
        /// <param name="parameters">Parametri passati per la selezione delle scadenze</param>
        /// <returns></returns>
        private TempTable RecuperaScadenzeCerte(DataParameters parameters, bool includiDefinitive, bool includiProvvisorie, bool includiNonRegistrati)
        {
            // The result holds full COGScadenze rows for the selected openings only; closures are
            // added later by AggiungiChiusureERiaperture.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("SELECT COGScadenze.IdScadenza, COGScadenze.NrRata, TipoRata, IdTipologiaPagamento, TipoDocumento, IdDoc, DataDoc, DataScadenza, CodDivisa, ");
            sbQuery.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, TipoAnagrafica, IdAnagrafica, Partita, Annotazioni, LinkApertura, RataApertura, ");
            sbQuery.Append("IdBancaCliente, IdBancaDitta, StatoEffetto, LinkScadenzaOriginale, LinkRataOriginale  ");
            sbQuery.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sbQuery.Append("FROM COGScadenze ");
            // The inner query groups each opening with all its closures to work out what is still
            // open.
            sbQuery.Append("INNER JOIN (SELECT Aperture.IdScadenza, Aperture.NrRata FROM COGScadenze as Aperture ");
            sbQuery.Append("LEFT OUTER JOIN COGScadenze as Chiusure ON (Aperture.IdScadenza = Chiusure.LinkApertura AND Aperture.NrRata = Chiusure.RataApertura) ");
            // Both bounds are inclusive and apply to the opening's due date.
            sbQuery.Append("WHERE Aperture.TipoRata = 0 AND Aperture.DataScadenza >= @DaData AND Aperture.DataScadenza <= @AData ");
            // Document-type filter built from the three flags.
            sbQuery.Append(sqlTipoDocumento(includiDefinitive, includiProvvisorie, includiNonRegistrati));
            // The opening amounts are grouped with the same ISNULL expressions used in HAVING, so
            // they can appear there outside an aggregate.
            sbQuery.Append("GROUP BY Aperture.IdScadenza,Aperture.NrRata, Aperture.DataScadenza, IsNull(Aperture.ImportoDareVb,0),IsNull(Aperture.ImportoAvereVb,0)  ");
            // Keeps openings with a non-zero residual: Dare minus Avere minus the closures' Avere
            // net of their Dare. Dare 1000 with closures of Avere 400 gives 600 and stays, while
            // closures of 1000 give 0 and drop the rate. Without closures the sum is NULL, read as
            // 0.
            sbQuery.Append("HAVING (IsNull(Aperture.ImportoDareVb,0) - IsNull(Aperture.ImportoAvereVb,0) - ISNULL(SUM(IsNull(Chiusure.ImportoAvereVb,0)) - SUM(IsNull(Chiusure.ImportoDareVb,0)),0) <> 0)) AS Rate ");
            sbQuery.Append("ON (COGScadenze.IdScadenza = Rate.IdScadenza AND COGScadenze.NrRata = Rate.NrRata) ");

            // Built with the shared parameters, which must already hold @DaData and @AData.
            return CreateTempTable<RigaTemporaneoScadenze>("TemporaneoScadenzeCerte", sbQuery.ToString(), parameters);
        }

		/// <summary>
        /// Metodo che compone le condizioni sul tipo documento in base ai flag richiesti da ui.
        /// </summary>
        private string sqlTipoDocumento(bool includiDefinitive, bool includiProvvisorie, bool includiNonRegistrati)
        {
            // Returns a fragment starting with AND so it can follow the WHERE of the caller; with
            // any combination of flags some text is appended, so it is never empty.
            StringBuilder sqlTipoDoc = new StringBuilder();
            if (includiDefinitive)
            {
                // The definitive flag opens a parenthesised group that the later flags extend with
                // OR.
                sqlTipoDoc.Append("AND (Aperture.TipoDocumento = 21 ");
            }
            if (includiProvvisorie)
            {
                // Without a group yet, the provisional flag opens one itself.
                if(sqlTipoDoc.Length > 0)
                    sqlTipoDoc.Append("OR Aperture.TipoDocumento IN (22) ");
                else
                    sqlTipoDoc.Append("AND (Aperture.TipoDocumento IN (22) ");
            }
            if (includiNonRegistrati)
            {
                // When the non-registered flag is the only one set, the clause opens no group, and
                // "AND Aperture.TipoDocumento IN ( 4, 5, 6, 13, 14) " is already balanced.
                if(sqlTipoDoc.Length > 0)
                    sqlTipoDoc.Append("OR Aperture.TipoDocumento IN ( 4, 5, 6, 13, 14) ");
                else
                    sqlTipoDoc.Append("AND Aperture.TipoDocumento IN ( 4, 5, 6, 13, 14) ");
            }
            // Counts parentheses to see whether a group is still open. Definitive alone gives one
            // "(" and no ")", so ") " is added. Definitive plus provisional gives two "(" and one
            // ")", so it is added too. Non-registered alone is balanced and left as is.
            if (sqlTipoDoc.ToString().Count(x => x == '(') != sqlTipoDoc.ToString().Count(x => x == ')'))
            {
                sqlTipoDoc.Append(") "); // non uso la stessa if del costrutto else. se necessario chiudere la parentesi aggiungo ")" e non "AND TipoDocumento.... "
            }
            if (!includiDefinitive && !includiProvvisorie && !includiNonRegistrati)
            {
                // With no flag set, document types 21, 22, 4, 5, 6, 13 and 14 are excluded,
                // together with 54, 55, 56, 63 and 64.
                sqlTipoDoc.Append("AND Aperture.TipoDocumento NOT IN (21,22,54,55,56,63,64,4,5,6,13,14) ");
            }
            return sqlTipoDoc.ToString();
        }

        /// <summary>
        /// Recupero le rate che sono stati oggetto di presntazione, per rimuoverle dalla lista delle scadenze non chiuse e riaggiungerle
        /// per avere evidenza dell'impegno che ricade sulle banche da questa presentazione
        /// </summary>
        /// <param name="tabellaScadenze">Tabella temporanea in cui vengono inserite le rate</param>
        /// <param name="db">DB di esecuzione della query</param>
        private void RecuperaEffettiPresentati(TempTable tabellaScadenze, bool includiProvvisorie, DataDB db)
        {
            // Appends to the certain-rates table instead of creating a new one, so these rows are
            // reduced by CalcolaEstratto together with the open rates.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, TipoRata, IdTipologiaPagamento, TipoDocumento, IdDoc, DataDoc, DataScadenza, CodDivisa, ", tabellaScadenze.TableName);
            sbQuery.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, TipoAnagrafica, IdAnagrafica, Partita, Annotazioni, LinkApertura, RataApertura, ");
            sbQuery.Append("IdBancaCliente, IdBancaDitta, StatoEffetto, LinkScadenzaOriginale, LinkRataOriginale)  ");
            sbQuery.Append("SELECT COGScadenze.IdScadenza, COGScadenze.NrRata, TipoRata, IdTipologiaPagamento, ");
            // Without PowerBI the document type is shifted by 200, so 21 becomes 221. The insert
            // queries of ElaboraDati filter on unshifted codes, so these rows do not match them.
            // With PowerBI the original type is kept.
            if(LicenseHelper.IsEnabled(ModuliGestionali.PowerBI))
                sbQuery.Append("TipoDocumento, ");
            else sbQuery.Append("Tipodocumento = 200 + TipoDocumento, ");

            sbQuery.Append("IdDoc, DataDoc, DataScadenza, CodDivisa, ");
            sbQuery.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, TipoAnagrafica, IdAnagrafica, Partita, Annotazioni, LinkApertura, RataApertura, ");
            sbQuery.Append("IdBancaCliente, IdBancaDitta, StatoEffetto, LinkScadenzaOriginale, LinkRataOriginale  ");
            sbQuery.Append("FROM COGScadenze ");
            sbQuery.Append("INNER JOIN (SELECT Aperture.IdScadenza, Aperture.NrRata FROM COGScadenze as Aperture ");
            sbQuery.Append("LEFT OUTER JOIN COGScadenze as Chiusure ON (Aperture.IdScadenza = Chiusure.LinkApertura AND Aperture.NrRata = Chiusure.RataApertura) ");
            // Only openings whose effect is in state 1 are read.
            sbQuery.Append("WHERE (Aperture.TipoRata = 0 AND Aperture.StatoEffetto = 1) ");
            if (includiProvvisorie)
            {
                // Provisional registrations (22) count only under includiProvvisorie.
                sbQuery.Append("AND Aperture.TipoDocumento IN (21,22, 4, 5, 6, 13, 14) ");
            }
            else
            {
                sbQuery.Append("AND Aperture.TipoDocumento IN (21, 4, 5, 6, 13, 14) ");
            }

            sbQuery.Append("GROUP BY Aperture.IdScadenza,Aperture.NrRata, Aperture.DataScadenza, IsNull(Aperture.ImportoDareVb,0),IsNull(Aperture.ImportoAvereVb,0)  ");
            // The opposite test of RecuperaScadenzeCerte: the residual equals zero, so only fully
            // closed presented rates are added and no rate is taken by both queries. No date
            // window applies here.
            sbQuery.Append("HAVING (IsNull(Aperture.ImportoDareVb,0) - IsNull(Aperture.ImportoAvereVb,0) - ISNULL(SUM(IsNull(Chiusure.ImportoAvereVb,0)) - SUM(IsNull(Chiusure.ImportoDareVb,0)),0) = 0)) AS Rate ");
            sbQuery.Append("ON (COGScadenze.IdScadenza = Rate.IdScadenza AND COGScadenze.NrRata = Rate.NrRata) ");

            db.ExecuteCommand(sbQuery.ToString());
        }
        /// <summary>
        /// Verifica le rate che hanno come riferimento rate appartenenti alla tabella delle scadenze certe nel caso di chiusura o aggiunge le rate a cui fanno riferimento queste nella tabella delle scadenze
        /// </summary>
        /// <param name="tabellaScadenzeCerte">Tabella in cui sono state inserite le scadenze aperte e non ancora chiuse</param>
        /// <param name="db">Database di esecuzione della query</param>
        private void AggiungiChiusureERiaperture(TempTable tabellaScadenzeCerte, DataDB db)
        {
            //verifico che non ci siano rotture nella catena di scadenze dovute all'esclusione dell'anno di elaborazione
            StringBuilder sbQuery = new StringBuilder();
            // Rows that point back to a table rate through LinkScadenzaOriginale are copied in
            // first, so the second pass also picks up the closures of those added rows. A row
            // matched by several table rows is inserted once per match.
            sbQuery.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, TIpoRata, IdTipologiaPagamento, TipoDocumento, IdDoc, DataDoc, DataScadenza, CodDivisa, ", tabellaScadenzeCerte.TableName);
            sbQuery.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, TipoAnagrafica, IdAnagrafica, Partita, Annotazioni, LinkApertura, RataApertura, idBancaCliente, IdBancaDitta, StatoEffetto, LinkScadenzaOriginale, LinkRataOriginale) ");
            sbQuery.Append("SELECT COGScadenze.IdScadenza, COGScadenze.NrRata, COGScadenze.TipoRata, COGScadenze.IdTipologiaPagamento, COGScadenze.TipoDocumento, COGScadenze.IdDoc, COGScadenze.DataDoc, COGScadenze.DataScadenza, COGScadenze.CodDivisa, ");
            sbQuery.Append("COGScadenze.ImportoDare, COGScadenze.ImportoAvere, COGScadenze.ImportoDareVB, COGScadenze.ImportoAvereVB, COGScadenze.TipoAnagrafica, COGScadenze.IdAnagrafica, COGScadenze.Partita, COGScadenze.Annotazioni, COGScadenze.LinkApertura, COGScadenze.RataApertura, ");
            sbQuery.Append("COGScadenze.IdBancaCliente, COGScadenze.IdBancaDitta, COGScadenze.StatoEffetto, COGScadenze.LinkScadenzaOriginale, COGScadenze.LinkRataOriginale  ");
            sbQuery.Append("FROM COGScadenze ");
            sbQuery.AppendFormat("INNER JOIN {0} ", tabellaScadenzeCerte.TableName);
            sbQuery.AppendFormat("ON COGScadenze.LinkScadenzaOriginale = {0}.IdScadenza AND COGScadenze.LinkRataOriginale = {0}.NrRata ", tabellaScadenzeCerte.TableName);

            db.ExecuteCommand(sbQuery.ToString());

            sbQuery.Clear();

            // Second pass: closing rows whose LinkApertura and RataApertura point at a table rate.
            // CalcolaEstratto self-joins the table on exactly these columns.
            sbQuery.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, TIpoRata, IdTipologiaPagamento, TipoDocumento, IdDoc, DataDoc, DataScadenza, CodDivisa, ", tabellaScadenzeCerte.TableName);
            sbQuery.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, TipoAnagrafica, IdAnagrafica, Partita, Annotazioni, LinkApertura, RataApertura, idBancaCliente, IdBancaDitta, StatoEffetto, LinkScadenzaOriginale, LinkRataOriginale) ");
            sbQuery.Append("SELECT COGScadenze.IdScadenza, COGScadenze.NrRata, COGScadenze.TipoRata, COGScadenze.IdTipologiaPagamento, COGScadenze.TipoDocumento, COGScadenze.IdDoc, COGScadenze.DataDoc, COGScadenze.DataScadenza, COGScadenze.CodDivisa, ");
            sbQuery.Append("COGScadenze.ImportoDare, COGScadenze.ImportoAvere, COGScadenze.ImportoDareVB, COGScadenze.ImportoAvereVB, COGScadenze.TipoAnagrafica, COGScadenze.IdAnagrafica, COGScadenze.Partita, COGScadenze.Annotazioni, COGScadenze.LinkApertura, COGScadenze.RataApertura, ");
            sbQuery.Append("COGScadenze.IdBancaCliente, COGScadenze.IdBancaDitta, COGScadenze.StatoEffetto, COGScadenze.LinkScadenzaOriginale, COGScadenze.LinkRataOriginale  ");
            sbQuery.Append("FROM COGScadenze ");
            sbQuery.AppendFormat("INNER JOIN {0} ", tabellaScadenzeCerte.TableName);
            sbQuery.AppendFormat("ON COGScadenze.LinkApertura = {0}.IdScadenza AND COGScadenze.RataApertura = {0}.NrRata ", tabellaScadenzeCerte.TableName);

            db.ExecuteCommand(sbQuery.ToString());

        }
        /// <summary>
        /// Calcolo le rate che devono andare nell'estratto sulla base della tabella delle scadenze che sono rimaste aperte nel periodo per cui è richiesta l'analisi
        /// </summary>
        /// <param name="tabellaScadenzeCerte">Tabella in cui sono presenti tutte le rate che sono state aperte e non chiuse nell'anno elaborato</param>
        /// <param name="db">Database di esecuzione delle query</param>
        /// <returns>Tabella con ImportoApertura avente il valore che dovrà avere la rata (Se ad esempio ho una chiusura parziale il valore da scrivere nell'estratto è l'importo non ancora chiuso per la tipologia di documento)</returns>
        private TempTable CalcolaEstratto(TempTable tabellaScadenzeCerte, DataDB db)
        {
            // For customers the three steps write disjoint groups: no closures and no effect
            // payment, closures of TipoRata 1 and no effect payment, and effect payment. Suppliers
            // go through the first two only. Rates of any other TipoAnagrafica are not carried.
            TempTable tabellaDati = CreaTabellaVuota(db);
            AggiungiRateNonScaduteNoEffetti(tabellaScadenzeCerte, db, tabellaDati); //aggiungo tutte le righe delle scadenze che non sono ancora scadute  e non hanno nessun movimento di chiusura
            AggiungiRateParzialmenteChiuseNoEffetto(tabellaScadenzeCerte, db, tabellaDati);//aggiungo tutte le scadenze  che sono già state pagate/incassate parzialmente al momento del calcolo dell'estratto
            AggiungiRateEffetti(tabellaScadenzeCerte, db, tabellaDati);//aggiungo tutte le scadenze di tipologia pagamento di tipo effetto

            return tabellaDati;
        }
        /// <summary>
        /// Metodo che crea la struttura della tabella su cui letere eseguita la query dell'estrato
        /// </summary>
        /// <param name="db">Database di lavoro</param>
        /// <returns></returns>
        private TempTable CreaTabellaVuota(DataDB db)
        {
            // WHERE 0 = 1 copies the column types of COGScadenze without copying rows. The two
            // amounts become decimal(19,8), and Effetto and StatoEffetto become integer columns.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append(@" SELECT IdScadenza, NrRata, cast(0 as decimal(19,8)) as ImportoApertura, cast(0 as decimal(19,8)) as ImportoChiusura, TipoDocumento, IdDoc, TipoAnagrafica, ");
            sbQuery.Append(@"IdAnagrafica, DataDoc, DataScadenza, IdTipologiaPagamento, IdBancaDitta, Annotazioni, Partita, 0 As Effetto, 0 as StatoEffetto ");
            sbQuery.AppendFormat(@"INTO {0} ", TempTablePlaceHolder);
            sbQuery.Append(@"FROM COGScadenze ");
            sbQuery.Append(@"WHERE 0 = 1 ");

            return CreateTempTable<RigaTemporaneoScadenze>("TemporaneoDati", sbQuery.ToString());
        }
        /// <summary>
        /// Metodo che permette di recuperare le rate che non sono ancora scadute e non hanno effetti come tipologia di pagamento
        /// </summary>
        /// <param name="tabellaScadenzeCerte">Tabella delle scadenze certe su cui effettuare l'estrazione</param>
        /// <param name="db">Database di esecuzione delle query</param>
        /// <param name="tabellaDati">Tabella temporanea di output delle estrazioni</param>
        private void AggiungiRateNonScaduteNoEffetti(TempTable tabellaScadenzeCerte, DataDB db, TempTable tabellaDati)
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, ImportoApertura, ImportoChiusura, TipoDocumento, IdDoc, TipoAnagrafica, ", tabellaDati.TableName);
            sbQuery.Append("IdAnagrafica, DataDoc, DataScadenza, IdTipologiaPagamento, IdBancaDitta, Annotazioni, Partita, Effetto, StatoEffetto) ");
            // The customer amount is Dare minus Avere, repeated as ImportoChiusura, so Dare 1200
            // and Avere 0 give 1200 in both.
            sbQuery.Append("SELECT Aperture.IdScadenza, Aperture.NrRata, (Aperture.ImportoDareVb - Aperture.ImportoAvereVB) as ImportoApertura, ");
            sbQuery.Append("(Aperture.ImportoDareVb - Aperture.ImportoAvereVB) as ImportoChiusura, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.DataDoc, Aperture.DataScadenza, Aperture.IdTipologiaPagamento, ");
            sbQuery.Append("IsNull(Aperture.IdBancaDitta, 0), Aperture.Annotazioni, Aperture.Partita, 0 As Effetto, Aperture.StatoEffetto ");
            sbQuery.AppendFormat("FROM {0} As Aperture ", tabellaScadenzeCerte.TableName);
            // The LEFT JOIN with Chiusure.IdScadenza IS NULL keeps openings with no closing row in
            // the table. No due-date test is made here, because the window was applied when the
            // rates were selected.
            sbQuery.AppendFormat("LEFT OUTER JOIN {0} as Chiusure ON Aperture.IdScadenza = Chiusure.LinkApertura AND Aperture.NrRata = Chiusure.RataApertura ", tabellaScadenzeCerte.TableName);
            sbQuery.Append("LEFT OUTER JOIN STDAnagraficaClienti ON Aperture.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            sbQuery.Append("WHERE Aperture.TipoRata = 0 AND Aperture.TipoAnagrafica = 1 AND Chiusure.IdScadenza is Null  ");
            // Effect payment types are left to AggiungiRateEffetti.
            sbQuery.Append("AND Aperture.IdTipologiaPagamento NOT IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento WHERE Effetto = 1) ");
            // Grouping on every selected opening column collapses repeated copies of the same
            // opening into one row.
            sbQuery.Append("GROUP BY Aperture.IdScadenza, Aperture.NrRata, Aperture.DataDoc, Aperture.DataScadenza, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.ImportodareVb, Aperture.ImportoAvereVB, Aperture.IdTipologiaPagamento, Aperture.IdBancaDitta, Aperture.Annotazioni, Aperture.Partita, Aperture.StatoEffetto ");
            db.ExecuteCommand(sbQuery.ToString());


            sbQuery.Clear();
            sbQuery.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, ImportoApertura, ImportoChiusura, TipoDocumento, IdDoc, TipoAnagrafica, ", tabellaDati.TableName);
            sbQuery.Append("IdAnagrafica, DataDoc, DataScadenza, IdTipologiaPagamento, IdBancaDitta, Annotazioni, Partita, Effetto, StatoEffetto) ");
            // Suppliers take Avere minus Dare, so a payable of Avere 800 gives a positive 800; no
            // effect payment-type filter is applied to suppliers.
            sbQuery.Append("SELECT Aperture.IdScadenza, Aperture.NrRata, (Aperture.ImportoAvereVb - Aperture.ImportoDareVB) as ImportoApertura, ");
            sbQuery.Append("(Aperture.ImportoAvereVb - Aperture.ImportoDareVB) as ImportoChiusura, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.DataDoc, Aperture.DataScadenza, Aperture.IdTipologiaPagamento, ");
            sbQuery.Append("IsNull(Aperture.IdBancaDitta, 0), Aperture.Annotazioni, Aperture.Partita, 0 As Effetto, Aperture.StatoEffetto ");
            sbQuery.AppendFormat("FROM {0} AS Aperture ", tabellaScadenzeCerte.TableName);
            sbQuery.AppendFormat("LEFT OUTER JOIN {0} as Chiusure ON Aperture.IdScadenza = Chiusure.LinkApertura AND Aperture.NrRata = Chiusure.RataApertura ", tabellaScadenzeCerte.TableName);
            sbQuery.Append("LEFT OUTER JOIN STDAnagraficaFornitori ON Aperture.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
            sbQuery.Append("WHERE Aperture.TipoRata = 0 AND Chiusure.IdScadenza is Null AND Aperture.TipoAnagrafica = 2 ");
            sbQuery.Append("GROUP BY Aperture.IdScadenza, Aperture.NrRata, Aperture.DataDoc, Aperture.DataScadenza, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.ImportodareVb, Aperture.ImportoAvereVB, Aperture.IdTipologiaPagamento, Aperture.IdBancaDitta, Aperture.Annotazioni, Aperture.Partita, Aperture.StatoEffetto ");
            db.ExecuteCommand(sbQuery.ToString());
        }
        /// <summary>
        /// Metodo che permette di recuperare le rate che sono state parzialmente chiuse prima della data da cui illanciare l'elaborazione e non hanno effetti come tipologia di pagamento
        /// </summary>
        /// <param name="tabellaScadenzeCerte">Tabella delle scadenze certe su cui effettuare l'estrazione</param>
        /// <param name="db">Database di esecuzione delle query</param>
        /// <param name="tabellaDati">Tabella temporanea di output delle estrazioni</param>
        private void AggiungiRateParzialmenteChiuseNoEffetto(TempTable tabellaScadenzeCerte, DataDB db, TempTable tabellaDati)
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, ImportoApertura, ImportoChiusura, TipoDocumento, IdDoc, TipoAnagrafica, ", tabellaDati.TableName);
            sbQuery.Append("IdAnagrafica, DataDoc, DataScadenza, IdTipologiaPagamento, IdBancaDitta, Annotazioni, Partita, Effetto, StatoEffetto) ");
            // The customer residual is Dare minus Avere minus the closures' Avere net of their
            // Dare. Dare 1000 with closures of Avere 400 and 100 gives 1000 minus 500, which is
            // 500.
            sbQuery.Append("SELECT Aperture.IdScadenza, Aperture.NrRata, ((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - (SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb))) as ImportoApertura, ");
            sbQuery.Append("((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - (SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb))) as ImportoChiusura, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.DataDoc, Aperture.DataScadenza, Aperture.IdTipologiaPagamento, ");
            sbQuery.Append("IsNull(Aperture.IdBancaDitta, 0), Aperture.Annotazioni, Aperture.Partita, 0 As Effetto, Aperture.StatoEffetto ");
            sbQuery.AppendFormat("FROM {0} As Aperture ", tabellaScadenzeCerte.TableName);
            sbQuery.AppendFormat("LEFT OUTER JOIN {0} as Chiusure ON Aperture.IdScadenza = Chiusure.LinkApertura AND Aperture.NrRata = Chiusure.RataApertura ", tabellaScadenzeCerte.TableName);
            sbQuery.Append("LEFT OUTER JOIN STDAnagraficaClienti ON Aperture.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            // The test on Chiusure.TipoRata drops openings without a closure row, so the LEFT JOIN
            // acts as an inner join, and only closures of TipoRata 1 enter the sums.
            sbQuery.Append("WHERE Aperture.TipoRata = 0 AND Chiusure.TipoRata = 1  AND Aperture.TipoAnagrafica = 1 ");
            sbQuery.Append("AND Aperture.IdTipologiaPagamento NOT IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento WHERE Effetto = 1) ");
            sbQuery.Append("GROUP BY Aperture.IdScadenza, Aperture.NrRata, Aperture.DataDoc, Aperture.DataScadenza, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.ImportodareVb, Aperture.ImportoAvereVB, Aperture.IdTipologiaPagamento, Aperture.IdBancaDitta, Aperture.Annotazioni, Aperture.Partita, Aperture.StatoEffetto ");
            // Fully closed rates, with a zero residual, are not written.
            sbQuery.Append("HAVING (Aperture.ImportodareVb - Aperture.ImportoAvereVB) - (SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb)) <> 0 ");

            db.ExecuteCommand(sbQuery.ToString());

            sbQuery.Clear();
            sbQuery.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, ImportoApertura, ImportoChiusura, TipoDocumento, IdDoc, TipoAnagrafica, ", tabellaDati.TableName);
            sbQuery.Append("IdAnagrafica, DataDoc, DataScadenza, IdTipologiaPagamento, IdBancaDitta, Annotazioni, Partita, Effetto, StatoEffetto) ");
            // Mirror formula for suppliers: Avere minus Dare, less the closures' Dare net of their
            // Avere. Avere 900 with a payment of Dare 300 gives 600.
            sbQuery.Append("SELECT Aperture.IdScadenza, Aperture.NrRata, ((Aperture.ImportoAvereVb - Aperture.ImportoDareVB) - (SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb))) as ImportoApertura, ");
            sbQuery.Append("((Aperture.ImportoAvereVb - Aperture.ImportoDareVB) - (SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb))) as ImportoChiusura, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica,  ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.DataDoc, Aperture.DataScadenza, Aperture.IdTipologiaPagamento, ");
            sbQuery.Append("IsNull(Aperture.IdBancaDitta, 0), Aperture.Annotazioni, Aperture.Partita, 0 As Effetto, Aperture.StatoEffetto ");
            sbQuery.AppendFormat("FROM {0} As Aperture ", tabellaScadenzeCerte.TableName);
            sbQuery.AppendFormat("LEFT OUTER JOIN {0} as Chiusure ON Aperture.IdScadenza = Chiusure.LinkApertura AND Aperture.NrRata = Chiusure.RataApertura ", tabellaScadenzeCerte.TableName);
            sbQuery.Append("LEFT OUTER JOIN STDAnagraficaFornitori ON Aperture.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
            sbQuery.Append("WHERE Aperture.TipoRata = 0 AND Chiusure.TipoRata = 1  AND Aperture.TipoAnagrafica = 2  ");
            sbQuery.Append("GROUP BY Aperture.IdScadenza, Aperture.NrRata, Aperture.DataDoc, Aperture.DataScadenza, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.ImportodareVb, Aperture.ImportoAvereVB, Aperture.IdTipologiaPagamento, Aperture.IdBancaDitta, Aperture.Annotazioni, Aperture.Partita, Aperture.StatoEffetto ");
            sbQuery.Append("HAVING (Aperture.ImportoAvereVb - Aperture.ImportoDareVB) - (SUM(Chiusure.ImportoDareVB)- SUM(Chiusure.ImportoAvereVb)) <> 0 ");

            db.ExecuteCommand(sbQuery.ToString());
        }
        /// <summary>
        /// Metodo che permette di recuperare le rate dei clienti che hanno effetti come tipologia di pagamento
        /// </summary>
        /// <param name="tabellaScadenzeCerte">Tabella delle scadenze certe su cui effettuare l'estrazione</param>
        /// <param name="db">Database di esecuzione delle query</param>
        /// <param name="tabellaDati">Tabella temporanea di output delle estrazioni</param>
        private void AggiungiRateEffetti(TempTable tabellaScadenzeCerte, DataDB db, TempTable tabellaDati)
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, ImportoApertura, ImportoChiusura, TipoDocumento, IdDoc, TipoAnagrafica, ", tabellaDati.TableName);
            sbQuery.Append("IdAnagrafica, DataDoc, DataScadenza, IdTipologiaPagamento, IdBancaDitta, Annotazioni, Partita, Effetto, StatoEffetto) ");
            sbQuery.Append("SELECT Aperture.IdScadenza, Aperture.NrRata, (Aperture.ImportoDareVb - Aperture.ImportoAvereVB) as ImportoApertura, ");
            // For effects not yet issued, ImportoApertura is the full opening amount rather than a
            // residual. ImportoChiusura holds the closures' Avere net of Dare, and is NULL when no
            // closure is in the table. Effetto is forced to 1, which routes these rows to
            // AggiungiScadenzeEffetto and away from AggiungiScadenzeDefinitive.
            sbQuery.Append("(SUM(Chiusure.ImportoAvereVB)- SUM(Chiusure.ImportodareVb)) as ImportoChiusura, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.DataDoc, Aperture.DataScadenza, Aperture.IdTipologiaPagamento, ");
            sbQuery.Append("IsNull(Aperture.IdBancaDitta, 0), Aperture.Annotazioni, Aperture.Partita, 1 As Effetto, Aperture.StatoEffetto ");
            sbQuery.AppendFormat("FROM {0} As Aperture  ", tabellaScadenzeCerte.TableName);
            sbQuery.AppendFormat("LEFT OUTER JOIN {0} as Chiusure ON Aperture.IdScadenza = Chiusure.LinkApertura AND Aperture.NrRata = Chiusure.RataApertura ", tabellaScadenzeCerte.TableName);
            sbQuery.Append("LEFT OUTER JOIN STDAnagraficaClienti ON Aperture.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            // StatoEffetto 0 here and 1 in the next statement; rates in any other state are not
            // carried.
            sbQuery.Append("WHERE Aperture.TipoRata = 0 AND Aperture.StatoEffetto = 0 AND Aperture.TipoAnagrafica = 1 ");
            sbQuery.Append("AND Aperture.IdTipologiaPagamento IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento WHERE Effetto = 1)  ");
            sbQuery.Append("GROUP BY Aperture.IdScadenza, Aperture.NrRata, Aperture.DataDoc, Aperture.DataScadenza, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.ImportodareVb, Aperture.ImportoAvereVB, Aperture.IdTipologiaPagamento, Aperture.IdBancaDitta, Aperture.Annotazioni, Aperture.Partita, Aperture.StatoEffetto ");
            db.ExecuteCommand(sbQuery.ToString());

            sbQuery.Clear();
            sbQuery.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, ImportoApertura, ImportoChiusura, TipoDocumento, IdDoc, TipoAnagrafica, ", tabellaDati.TableName);
            sbQuery.Append("IdAnagrafica, DataDoc, DataScadenza, IdTipologiaPagamento, IdBancaDitta, Annotazioni, Partita, Effetto, StatoEffetto) ");
            // Issued effects (StatoEffetto 1) carry the full opening amount in both columns. The
            // closures joined in do not change the values, and the GROUP BY collapses the extra
            // join rows to one row per opening.
            sbQuery.Append("SELECT Aperture.IdScadenza, Aperture.NrRata, (Aperture.ImportoDareVb - Aperture.ImportoAvereVB) as ImportoApertura, ");
            sbQuery.Append("(Aperture.ImportoDareVb - Aperture.ImportoAvereVB) as ImportoChiusura, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.DataDoc, Aperture.DataScadenza, Aperture.IdTipologiaPagamento, ");
            sbQuery.Append("IsNull(Aperture.IdBancaDitta, 0), Aperture.Annotazioni, Aperture.Partita, 1 As Effetto, Aperture.StatoEffetto ");
            sbQuery.AppendFormat("FROM {0} As Aperture  ", tabellaScadenzeCerte.TableName);
            sbQuery.AppendFormat("LEFT OUTER JOIN {0} as Chiusure ON Aperture.IdScadenza = Chiusure.LinkApertura AND Aperture.NrRata = Chiusure.RataApertura ", tabellaScadenzeCerte.TableName);
            sbQuery.Append("LEFT OUTER JOIN STDAnagraficaClienti ON Aperture.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            sbQuery.Append("WHERE Aperture.TipoRata = 0 AND Aperture.StatoEffetto = 1 AND Aperture.TipoAnagrafica = 1 ");
            sbQuery.Append("AND Aperture.IdTipologiaPagamento IN (SELECT IdTipologiaPagamento FROM STDTipologiePagamento WHERE Effetto = 1)  ");
            sbQuery.Append("GROUP BY Aperture.IdScadenza, Aperture.NrRata, Aperture.DataDoc, Aperture.DataScadenza, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.TipoAnagrafica, ");
            sbQuery.Append("Aperture.IdAnagrafica, Aperture.ImportodareVb, Aperture.ImportoAvereVB, Aperture.IdTipologiaPagamento, Aperture.IdBancaDitta, Aperture.Annotazioni, Aperture.Partita, Aperture.StatoEffetto ");
            db.ExecuteCommand(sbQuery.ToString());
        }
        #endregion
	}
}
