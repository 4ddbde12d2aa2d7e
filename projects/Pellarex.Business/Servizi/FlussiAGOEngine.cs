/*
 * Builds a fixed-width text export of customer and supplier records, invoices, receipts
 * (corrispettivi) and general journal entries, and stops the export when a validation log finds
 * problems. Read loads the company parameters and works out the export date window. Action
 * "Execute" runs the section queries into lists on the entity, checks those lists into a log and,
 * only when nothing was logged, turns each row into 500-character lines and saves the new
 * last-export dates and transfer number. Action "RollBackUpdate" writes back the dates captured
 * during Read. Every phase reads and writes the same entity, so Read has to run on the instance
 * before either action.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Action engine whose state lives in the entity held by the base class. The section flags on
    /// that entity (AnagraficaClienti, AnagraficaFornitori, Fatture, Corrispettivi,
    /// PrimeNoteContabili) decide, with the same conditions in every phase, which sections are
    /// extracted, checked, exported and date-stamped.
    /// </summary>
    public class FlussiAGOEngine : ActionViewEngineBase
    {
        #region COSTRUTTORI
        /// <summary>
        /// Only forwards the item name. All configuration is loaded later, in Read.
        /// </summary>
        protected FlussiAGOEngine(string itemName) 
            : base(itemName)
        {
        }
        #endregion
        
        #region PROPRIETA'
        /// <summary>
        /// Uses "as", so it gives null when the base holds an entity of another type. Every method
        /// below dereferences it without a null check.
        /// </summary>
        protected FlussiAGOEntity Entity { get { return mEntity as FlussiAGOEntity; } }
        #endregion

        #region METODI DELL'ENGINE
        /// <summary>
        /// Metodo di lettura
        /// </summary>
        /// <param name="param">GenericParamEntity</param>
        /// <returns>Restituisce l'entity con i dati letti</returns>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // Order matters here. LeggiParametriAzienda loads the last-export dates, and SetDate
            // then copies them into the Old* properties used by rollback. Swapping these two calls
            // would snapshot values that have not been loaded yet.
            base.Read(param);
            LeggiParametriAzienda();
            SetDate();
            return Entity;
        }

        /// <summary>
        /// Esegue l'azione richiesta
        /// </summary>
        /// <param name="actionName">Nome dell'azione</param>
        /// <returns>Risultato</returns>
        protected override ResultEntity Action(string actionName)
        {
            // A new result is built for each call. An action name that matches no case returns it
            // empty.
            ResultEntity resultAction = new ResultEntity();
            switch (actionName)
            {
                case "Execute":
                    EstraiDati();
                    // ControllaDati always writes the "GeneratoLog" key, so this lookup always
                    // finds it. When it is true, the result carries only "MessageList": no file
                    // content is produced and no stored dates change.
                    ControllaDati(resultAction);
                    if (!resultAction.Data.Get<bool>("GeneratoLog"))
                    {
                        EsportaDati(resultAction);
                        // Runs only after the lines have been built, so a run stopped by the log
                        // never moves the stored dates forward.
                        AggiornaDateUltimaExp();
                    }
                    break;
                case "RollBackUpdate":
                    // Restores the dates for the sections whose flags are set now. The flags
                    // should match those of the Execute call being undone.
                    RollBackDateUltimaExp();
                    break;
            }
            return resultAction;
        }
        #endregion

        #region METODI RELATIVI ALLA QUERY
        /// <summary>
        /// Raccoglie i dati nella query
        /// </summary>
        private void EstraiDati()
        {
            // One connection serves every section query and is closed once at the end.
            DataDB db = DataDBFactory.DBCreate();
            // One combined query covers both flags (see GetQuery_Anagrafica), so a single list
            // holds customers and suppliers.
            if (Entity.AnagraficaClienti || Entity.AnagraficaFornitori)
            {
                EstraiDati_Anagrafica(db);
            }
            if (Entity.Fatture)
            {
                EstraiDati_Fatture(db);
            }
            if (Entity.Corrispettivi)
            {
                EstraiDati_Corrispettivi(db);
            }
            if (Entity.PrimeNoteContabili)
            {
                EstraiDati_PrimeNoteContabili(db);
            }
            db.Close();
        }

        /// <summary>
        /// Each extractor builds its own parameter set and fills the list for its section. A list
        /// for an unflagged section is never loaded, and the later phases never read it because
        /// they test the same flags.
        /// </summary>
        private void EstraiDati_Anagrafica(DataDB db)
        {
            DataParameters pars = new DataParameters();
            string queryAnagrafiche = GetQuery_Anagrafica(pars);
            Entity.AnagraficheAGO = db.ExecuteRead<List<AnagraficheAGO>>(queryAnagrafiche, pars);
        }
        private void EstraiDati_Fatture(DataDB db)
        {
            DataParameters pars = new DataParameters();
            string queryFatture = GetQuery_Fatture(pars);
            Entity.FattureAGO = db.ExecuteRead<List<FattureAGO>>(queryFatture, pars);
        }
        private void EstraiDati_Corrispettivi(DataDB db)
        {
            DataParameters pars = new DataParameters();
            string queryCorrispettivi = GetQuery_Corrispettivi(pars);
            Entity.CorrispettiviAGO = db.ExecuteRead<List<CorrispettiviAGO>>(queryCorrispettivi, pars);
        }
        private void EstraiDati_PrimeNoteContabili(DataDB db)
        {
            DataParameters pars = new DataParameters();
            string queryPNC = GetQuery_PrimeNoteContabili(pars);
            Entity.PrimeNoteContabiliAGO = db.ExecuteRead<List<PrimeNoteContabiliAGO>>(queryPNC, pars);
        }

        /// <summary>
        /// Ritorna la query per i dati anagrafici
        /// </summary>
        /// <param name="pars">Parametri</param>
        /// <returns>Query</returns>
        private string GetQuery_Anagrafica(DataParameters pars)
        {
            // The query has up to two SELECTs, one for customers and one for suppliers. Each tags
            // its rows with a literal TipoAnagrafica that the export later turns into code 001 or
            // 002. The nation falls back to 'IT' when the record has no nation code. The tax code
            // is turned into '' when it is null.
            StringBuilder sb = new StringBuilder();
            if(Entity.AnagraficaClienti)
            {
                // Records whether a WHERE has already been written, so the validity filter is
                // joined with AND instead of opening a second WHERE.
                var aggiunto = false;
                sb.Append(@"
                SELECT A.IdAnagrafica, RagioneSociale, A.Indirizzo, A.Citta, A.CAP, 
	            CASE WHEN ISNULL(A.CodNazione,'') = '' THEN 'IT' ELSE N.CodIso END AS IsoNazione, CASE WHEN ISNULL(CodiceFiscale,'') = '' THEN '' ELSE CodiceFiscale END AS CodiceFiscale, 
	            PartitaIva, PersonaFisica, Nome, Cognome, 'CLIENTE' AS TipoAnagrafica, A.UltimaModifica, A.DataInserimento
                FROM STDAnagrafiche A
                INNER JOIN STDAnagraficaClienti AC ON A.IdAnagrafica = AC.IdAnagrafica
                LEFT JOIN STDNazioni N ON A.CodNazione = N.CodNazione
                LEFT JOIN STDBancheDitta BD  ON AC.IdBancaDitta = BD.IdBanca
                LEFT JOIN STDBancheClienti BC  ON AC.IdBancaDefault = Bc.IdBanca AND AC.IdAnagrafica  = BC.IdAnagrafica ");

                // Incremental mode keeps only records changed strictly after the last customer
                // export date.
                if (Entity.EsportaUltimeModifiche)
                {
                    sb.Append("WHERE A.UltimaModifica > @DataInizioExpAC ");
                    pars.Add(new DataParameter("@DataInizioExpAC", DataType.Date, Entity.DataUltimaEsportazioneAC));
                    aggiunto = true;
                }
                // Keeps customers with no end of validity, or whose end falls on or after
                // DataEsportazione (the day before the application date).
                if (Entity.EsportaValide)
                {
                    if (aggiunto)
                        sb.Append("AND ");
                    else
                        sb.Append("WHERE ");
                    sb.Append("(AC.FineValidita IS NULL OR AC.FineValidita >= @DataFineExpAC)");
                    pars.Add(new DataParameter("@DataFineExpAC", DataType.Date, Entity.DataEsportazione));
                }
            }
            if (Entity.AnagraficaFornitori)
            {
                var aggiunto = false;
                // UNION is written only when the customer part exists. Because the two parts carry
                // different TipoAnagrafica literals, a record that is both customer and supplier
                // still comes back as two rows, one of each type.
                if (sb.Length != 0)
                    sb.Append("UNION ");
                sb.Append(@"
                SELECT A.IdAnagrafica, RagioneSociale, A.Indirizzo, A.Citta, A.CAP, 
	            CASE WHEN ISNULL(A.CodNazione,'') = '' THEN 'IT' ELSE N.CodIso END AS IsoNazione, CASE WHEN ISNULL(CodiceFiscale,'') = '' THEN '' ELSE CodiceFiscale END AS CodiceFiscale, 
	            PartitaIva, PersonaFisica, Nome, Cognome, 'FORNITORE' AS TipoAnagrafica, A.UltimaModifica, A.DataInserimento
                FROM STDAnagrafiche A
                INNER JOIN STDAnagraficaFornitori AF ON A.IdAnagrafica = AF.IdAnagrafica
                LEFT JOIN STDNazioni N ON A.CodNazione = N.CodNazione
                LEFT JOIN STDBancheDitta BD  ON AF.IdBancaDitta = BD.IdBanca
                LEFT JOIN STDBancheFornitori BF  ON AF.IdBancaDefault = BF.IdBanca AND AF.IdAnagrafica = BF.IdAnagrafica ");

                if (Entity.EsportaUltimeModifiche)
                {
                    // Suppliers use their own last-export date and parameter names with the AF
                    // suffix. This keeps them from clashing with the customer parameters in the
                    // shared set when both parts are present.
                    sb.Append("WHERE A.UltimaModifica > @DataInizioExpAF ");
                    pars.Add(new DataParameter("@DataInizioExpAF", DataType.Date, Entity.DataUltimaEsportazioneAF));
                    aggiunto = true;
                }
                if (Entity.EsportaValide)
                {
                    if (aggiunto)
                        sb.Append("AND ");
                    else
                        sb.Append("WHERE ");
                    sb.Append("(AF.FineValidita IS NULL OR AF.FineValidita >= @DataFineExpAF)");
                    pars.Add(new DataParameter("@DataFineExpAF", DataType.Date, Entity.DataEsportazione));

                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Ritorna la query per i dati delle fatture
        /// </summary>
        /// <param name="pars">Parametri</param>
        /// <returns>Query</returns>
        private string GetQuery_Fatture(DataParameters pars)
        {
            // Returns one row per VAT line of each invoice entry, with the header fields repeated
            // on every row. The GROUP BY keeps rows at that level while SUM collects the IRPEF
            // amounts of the linked due dates of document type 21. AltreRitenute is total minus
            // withholding minus amount to pay from the fee data, or 0 when there is none. Entries
            // with NonEsportareAGO set are skipped.
            StringBuilder sb = new StringBuilder();
            sb.Append(@"
            SELECT T.IdPrimaNota, NI.NrAttivitaAGO, NI.SezionaleAGO, CC.CausaleAGO, T.Protocollo, T.DataRegistrazione, T.DataDocumento,
            T.IdAnagrafica, T.Commento, T.RitenutaVB, NI.SplitPayment, T.TotDocumentoVB, 
            T.NumeroDocumento, T.InSospensione, I.CodiceIvaAGO, RI.ImponibileVB, RI.ImpostaVB, I.CodiceNormaAGO, RC.CodConto, PC.ContoAGO,
            T.CodCausale, T.TipoRegIva, SUM(S.importoIrpefVB) AS ImportoIrpefVB, AltreRitenute = ISNULL(DP.TotaleDocumentoVB - DP.RitenutaVB - DP.ImportoDaPagareVB,0)
            FROM COGPrimeNoteTeste T
            INNER JOIN COGNumerazioniIva NI ON (T.SezionaleIva = NI.SezionaleIva AND YEAR(T.DataRegistrazione) = NI.Anno AND T.TipoRegIva = NI.TiporegIva)
            INNER JOIN COGCausaliContabili CC ON T.CodCausale = CC.CodCausale
            INNER JOIN COGPrimeNoteRIva RI ON T.IdPrimaNota = RI.IdPrimaNota
            LEFT JOIN COGPrimeNoteRCont RC ON RI.IdPrimaNota = RC.IdPrimaNota 
                AND ((RI.ImponibileVB = RC.ImportoAvereVB OR RI.ImponibileVB = RC.ImportoDareVB) AND TipoRiga = 3)
            INNER JOIN STDIva I ON RI.CodIva = I.CodIva
            LEFT JOIN STDPianoDeiConti PC ON RC.CodConto = PC.CodConto
            LEFT JOIN COGScadenze S ON T.IdPrimaNota = S.IdDoc AND S.TipoDocumento = 21
            LEFT JOIN PRCDatiParcelle DP ON T.IdPrimaNota = DP.IdPrimaNota
            WHERE (CC.TipoRegIVA = 1 OR CC.TipoRegIVA = 2 OR (CC.TipoRegIVA = 3 AND CC.TipoVentilazione = 0 AND CC.TipoAnagrafica = 1))
            AND T.DataRegistrazione BETWEEN @DataInizioExpFatt AND @DataFIneExpFatt
            AND CC.NonEsportareAGO = 0
            GROUP BY T.IdPrimaNota, S.TipoDocumento, NI.NrAttivitaAGO, NI.SezionaleAGO, CC.CausaleAGO, T.Protocollo, T.DataRegistrazione, T.DataDocumento,
            T.IdAnagrafica, T.Commento, T.RitenutaVB, NI.SplitPayment, T.TotDocumentoVB, 
            T.NumeroDocumento, T.InSospensione, I.CodiceIvaAGO, RI.ImponibileVB, RI.ImpostaVB, I.CodiceNormaAGO, RC.CodConto, PC.ContoAGO,
            T.CodCausale, T.TipoRegIva, DP.TotaleDocumentoVB, DP.RitenutaVB, DP.ImportoDaPagareVB
            ORDER BY DataRegistrazione");

            // BETWEEN includes both ends, so entries dated on DataEsportazione itself are
            // exported.
            pars.Add(new DataParameter("@DataInizioExpFatt", DataType.Date, Entity.DataInizioEsportazioneFatt));
            pars.Add(new DataParameter("@DataFineExpFatt", DataType.Date, Entity.DataEsportazione));
            return sb.ToString();
        }

        /// <summary>
        /// Ritorna la query per i dati dei corrispettivi
        /// </summary>
        /// <param name="pars">Parametri</param>
        /// <returns>Query</returns>
        private string GetQuery_Corrispettivi(DataParameters pars)
        {
            // Returns one row per VAT line of receipts whose accounting reason has TipoRegIVA 3
            // and TipoAnagrafica 3, with ventilation type 0 or 1. RC1, the accounting line of
            // TipoRiga 1, supplies ContoAGOIva. RC2, the TipoRiga 3 line whose give or take amount
            // equals the taxable amount, supplies ContoAGO. Both are LEFT JOINs, so a missing
            // account yields null here and the fallback account is used later.
            StringBuilder sb = new StringBuilder();
            sb.Append(@"
            SELECT T.IdPrimaNota, NI.NrAttivitaAGO, NI.SezionaleAGO, CC.CausaleAGO, T.DataRegistrazione,I.CodiceIvaAGO,
            RI.TotaleVB, I.CodiceNormaAGO, PC1.ContoAGO  AS ContoAGOIva, PC2.ContoAGO, T.Protocollo, NI.TipoCorrispettivoAGO, T.CodCausale, T.NumeroDocumento, CC.TipoVentilazione , RI.NumeroRiga
            FROM COGPrimeNoteTeste T
            INNER JOIN COGNumerazioniIva NI ON (T.SezionaleIva = NI.SezionaleIva AND YEAR(T.DataRegistrazione) = NI.Anno AND T.TipoRegIva = NI.TiporegIva)
            INNER JOIN COGCausaliContabili CC ON T.CodCausale = CC.CodCausale
            INNER JOIN COGPrimeNoteRIva RI ON T.IdPrimaNota = RI.IdPrimaNota
            LEFT JOIN COGPrimeNoteRCont RC1 ON RI.IdPrimaNota = RC1.IdPrimaNota	AND RC1.TipoRiga = 1
            LEFT JOIN COGPrimeNoteRCont RC2 ON RI.IdPrimaNota = RC2.IdPrimaNota 
                AND ((RI.ImponibileVB = RC2.ImportoAvereVB OR RI.ImponibileVB = RC2.ImportoDareVB) AND RC2.TipoRiga = 3)
            INNER JOIN STDIva I ON RI.CodIva = I.CodIva
            LEFT JOIN STDPianoDeiConti PC1 ON RC1.CodConto = PC1.CodConto
            LEFT JOIN STDPianoDeiConti PC2 ON RC2.CodConto = PC2.CodConto
            WHERE (CC.TipoRegIVA = 3 AND CC.TipoAnagrafica = 3 AND (CC.TipoVentilazione = 0 OR CC.TipoVentilazione = 1))
            AND T.DataRegistrazione BETWEEN @DataInizioExpCorr AND @DataFIneExpCorr
            AND CC.NonEsportareAGO = 0
            ORDER BY DataRegistrazione");

            // The same inclusive window as invoices, with a separate start date for receipts.
            pars.Add(new DataParameter("@DataInizioExpCorr", DataType.Date, Entity.DataInizioEsportazioneCorr));
            pars.Add(new DataParameter("@DataFineExpCorr", DataType.Date, Entity.DataEsportazione));

            return sb.ToString();
        }

        /// <summary>
        /// Ritorna la query per i dati delle prime note contabili
        /// </summary>
        /// <param name="pars">Parametri</param>
        /// <returns>Query</returns>
        private string GetQuery_PrimeNoteContabili(DataParameters pars)
        {
            // Returns one row per accounting line of entries whose property has PNDocumento = 0. A
            // LEFT JOIN is used, so an entry with no lines still gives one row with empty line
            // fields. The ORDER BY IdPrimaNota keeps each entry's rows together, and the grouped
            // checks depend on that.
            StringBuilder sb = new StringBuilder();
            sb.Append(@"
            SELECT T.IdPrimaNota, T.DataRegistrazione, CC.CausaleAGO, T.Commento AS CommentoTesta, RC.Commento AS CommentoRiga, 
            RC.ImportoAvereVB, RC.ImportoDareVB, RC.TipoCliFor, PC.ContoAGO, RC.IdCliFor, T.Protocollo, T.NumeroDocumento, T.CodCausale
            FROM COGPrimeNoteTeste T
            INNER JOIN COGPrimeNoteProprieta P ON T.CodProprieta = P.CodProprieta
            INNER JOIN COGCausaliContabili CC ON T.CodCausale = CC.CodCausale
            LEFT JOIN COGPrimeNoteRCont RC ON T.IdPrimaNota = RC.IdPrimaNota
            LEFT JOIN STDPianoDeiConti PC ON RC.CodConto = PC.CodConto
            WHERE P.PNDocumento = 0 
            AND CC.NonEsportareAGO = 0
            AND T.DataRegistrazione BETWEEN @DataInizioExpPNC AND @DataFineExpPNC
            ORDER BY IdPrimaNota");

            pars.Add(new DataParameter("@DataInizioExpPNC", DataType.Date, Entity.DataInizioEsportazionePNC));
            pars.Add(new DataParameter("@DataFineExpPNC", DataType.Date, Entity.DataEsportazione));

            return sb.ToString();
        }

        /// <summary>
        /// Controlla e crea l'elenco delle problematiche
        /// </summary>
        /// <param name="result">Risultato</param>
        private void ControllaDati(ResultEntity result)
        {
            // The log starts with a header line and ends with a footer line. Sections add lines
            // only when they find problems, so Count > 2 means at least one section reported. For
            // example, a clean run gives [header, footer], Count 2, and GeneratoLog false.
            List<string> data = new List<string>();
            data.Add("### Inizio file di Log ### " + DateTime.Now.ToString());
            ControllaDati_RecordInizialeFinale(data);
            if (Entity.AnagraficaClienti || Entity.AnagraficaFornitori)
            {
                ControllaDati_Anagrafiche(data);
            }
            if(Entity.Fatture)
            {
                ControllaDati_Fatture(data);
            }
            if (Entity.Corrispettivi)
            {
                ControllaDati_Corrispettivi(data);
            }
            if (Entity.PrimeNoteContabili)
            {
                ControllaDati_PrimeNoteContabili(data);
            }
            data.Add("\n### Fine file di Log ### " + DateTime.Now.ToString());
            // "MessageList" is added only when there is something to show, so callers must check
            // GeneratoLog before reading it.
            if (data.Count > 2)
            {
                result.Data.Add("MessageList", data);
                result.Data.Add("GeneratoLog", true);
            }
            else
            {
                result.Data.Add("GeneratoLog", false);
            }

        }
        /// <summary>
        /// Each check method follows the same pattern: a temporary list starting with the section
        /// title, merged into the log only if something was added after the title (Count &gt; 1).
        /// </summary>
        private void ControllaDati_RecordInizialeFinale(List<string> messageList)
        {
            List<string> tempMessageList = new List<string>();

            tempMessageList.Add("\n# Campo Iniziale #");
            // Both values are written into the opening and closing records. Empty values would
            // leave those fields blank.
            if(string.IsNullOrEmpty(Entity.CodiceSoggetto))
                tempMessageList.Add("Codice Soggetto vuoto");
            if (string.IsNullOrEmpty(Entity.AppRegistrata))
                tempMessageList.Add("Applicazione Registrata vuoto");
            //Inserisco nell'elenco generale le problematiche legate al record iniziale
            if (tempMessageList.Count > 1)
                messageList.AddRange(tempMessageList);
           
        }
        private void ControllaDati_Anagrafiche(List<string> messageList)
        {
            List<string> tempMessageList = new List<string>();
            tempMessageList.Add("\n# Anagrafiche #");
            //Cicli su ogni anagrafica per trovare le eventuali problematiche
            var listaProblematiche = Entity.AnagraficheAGO.Where(a => a.CodiceFiscale.Length == 16 && (string.IsNullOrEmpty(a.Nome) || string.IsNullOrEmpty(a.Cognome)) || string.IsNullOrEmpty(a.IsoNazione));

            foreach (var problematica in listaProblematiche)
            {
                // A 16-character tax code sends the export down the person layout (surname and
                // name fields, "PER"), so both names are required in that case only.
                if(!string.IsNullOrEmpty(problematica.CodiceFiscale) && problematica.CodiceFiscale.Length == 16)
                {
                    if(string.IsNullOrEmpty(problematica.Nome))
                        tempMessageList.Add(Scrivi_RigaLogAnagrafica(problematica, "Nome vuoto"));
                    if (string.IsNullOrEmpty(problematica.Cognome))
                        tempMessageList.Add(Scrivi_RigaLogAnagrafica(problematica, "Cognome vuoto"));
                }
                if (string.IsNullOrEmpty(problematica.IsoNazione))
                    tempMessageList.Add(Scrivi_RigaLogAnagrafica(problematica, "Codice ISO vuoto all'interno della Nazione"));
            }
            //Se sono state trovate problematiche le inserisco nell'elenco generale
            if (tempMessageList.Count > 1)
                messageList.AddRange(tempMessageList);
        }
        private void ControllaDati_Fatture(List<string> messageList)
        {
            List<string> tempMessageList = new List<string>();
            tempMessageList.Add("\n# Fatture #");
            //Cicli su ogni fattura per trovare le eventuali problematiche
            foreach (FattureAGO fattura in Entity.FattureAGO)
            {
                // A zero activity number means the VAT numbering has none set. The account check
                // fails only if the fallback account is also empty, because the detail export
                // falls back to ContoContabileAppoggio.
                if (fattura.NrAttivitaAGO == 0)
                    tempMessageList.Add(Scrivi_RigaLogDocumento(fattura, "Numero Attivita' vuoto all'interno del Sezionale"));
                if (string.IsNullOrEmpty(fattura.CausaleAGO))
                    tempMessageList.Add(Scrivi_RigaLogDocumento(fattura, "Causale AGO vuota all'interno della Causale Contabile"));
                if (string.IsNullOrEmpty(fattura.CodiceIvaAGO))
                    tempMessageList.Add(Scrivi_RigaLogDocumento(fattura, "Codice Iva AGO vuoto all'interno dell'Aliquota"));
                if (string.IsNullOrEmpty(fattura.ContoAGO) && string.IsNullOrEmpty(Entity.ContoContabileAppoggio))
                    tempMessageList.Add(Scrivi_RigaLogDocumento(fattura, "Codice Conto AGO vuoto all'interno del Piano Dei Conti e dei Parametri Integrazione"));
            }
            //Se sono state trovate problematiche le inserisco nell'elenco generale
            if (tempMessageList.Count > 1)
                messageList.AddRange(tempMessageList);
        }
        private void ControllaDati_Corrispettivi(List<string> messageList)
        {
            List<string> tempMessageList = new List<string>();
            // Header-level checks run once for each run of consecutive rows sharing an
            // IdPrimaNota. Line-level checks run on every row. The starting value 0 treats the
            // first row as a new entry.
            var idPrimaNotaPrecedente = 0;
            tempMessageList.Add("\n# Corrispettivi ventilati o a scorporo #");
            //Cicli su ogni corrispettivo per trovare le eventuali problematiche
            foreach (CorrispettiviAGO corrispettivo in Entity.CorrispettiviAGO)
            {
                if (corrispettivo.IdPrimaNota != idPrimaNotaPrecedente)
                {
                    if (corrispettivo.NrAttivitaAGO == 0)
                        tempMessageList.Add(Scrivi_RigaLogDocumento(corrispettivo, "Numero Attivita' vuoto all'interno del Sezionale"));
                    if (string.IsNullOrEmpty(corrispettivo.CausaleAGO))
                        tempMessageList.Add(Scrivi_RigaLogDocumento(corrispettivo, "Causale AGO vuota all'interno della Causale Contabile"));
                }
                // A VAT code is required only for ventilated receipts. Other types pass with it
                // empty.
                if (corrispettivo.TipoVentilazione == TipoCorrispettivo.Ventilato && string.IsNullOrEmpty(corrispettivo.CodiceIvaAGO))
                    tempMessageList.Add(Scrivi_RigaLogDocumento(corrispettivo, "Codice Iva AGO vuoto all'interno dell'Aliquota"));
                // As with invoices, a missing account is a problem only when no fallback account
                // is configured.
                if (string.IsNullOrEmpty(corrispettivo.ContoAGO) && string.IsNullOrEmpty(Entity.ContoContabileAppoggio))
                    tempMessageList.Add(Scrivi_RigaLogDocumento(corrispettivo, "Codice Conto AGO vuoto all'interno del Piano Dei Conti e dei Parametri Integrazione"));
                idPrimaNotaPrecedente = corrispettivo.IdPrimaNota;
            }
            //Se sono state trovate problematiche le inserisco nell'elenco generale
            if (tempMessageList.Count > 1)
            {
                messageList.AddRange(tempMessageList);
            }
        }
        private void ControllaDati_PrimeNoteContabili(List<string> messageList)
        {
            List<string> tempMessageList = new List<string>();
            var idPrimaNotaPrecedente = 0;
            tempMessageList.Add("\n# Prime Note Contabili #");
            //Cicli su ogni prima nota per trovare le eventuali problematiche 
            foreach (PrimeNoteContabiliAGO primaNota in Entity.PrimeNoteContabiliAGO)
            {
                // The query orders by IdPrimaNota, so the reason and header comment of each entry
                // are checked once, on its first row.
                if (primaNota.IdPrimaNota != idPrimaNotaPrecedente)
                {
                    if (string.IsNullOrEmpty(primaNota.CausaleAGO))
                        tempMessageList.Add(Scrivi_RigaLogDocumento(primaNota, "Causale AGO vuota all'interno della Causale Contabile"));
                    if (string.IsNullOrEmpty(primaNota.CommentoTesta))
                        tempMessageList.Add(Scrivi_RigaLogDocumento(primaNota, "Commento nella testa del documento vuoto"));
                }
                // The account is checked only on lines that carry an amount and are not tied to a
                // customer or supplier (TipoCliFor 0). These are the only lines whose export
                // writes an account.
                if((primaNota.ImportoDareVB != 0 && primaNota.TipoCliFor == 0) || (primaNota.ImportoAvereVB != 0 && primaNota.TipoCliFor == 0))
                    if (string.IsNullOrEmpty(primaNota.ContoAGO) && string.IsNullOrEmpty(Entity.ContoContabileAppoggio))
                        tempMessageList.Add(Scrivi_RigaLogDocumento(primaNota, "Codice Conto AGO vuoto all'interno del Piano Dei Conti e dei Parametri Integrazione"));
                idPrimaNotaPrecedente = primaNota.IdPrimaNota;
            }
            //Se sono state trovate problematiche le inserisco nell'elenco generale
            if (tempMessageList.Count > 1)
            {
                messageList.AddRange(tempMessageList);
            }
        }

        #region Metodi complementari
        /// <summary>
        /// Gives lines such as "CLIENTE ID 42 {RagioneSociale}: Nome vuoto", where the type is the
        /// literal set by the query.
        /// </summary>
        private string Scrivi_RigaLogAnagrafica(AnagraficheAGO anagrafica, string messaggio)
        {
            return string.Format("{0} ID {1} {2}: {3}", anagrafica.TipoAnagrafica, anagrafica.IdAnagrafica, anagrafica.RagioneSociale, messaggio);
        }
        /// <summary>
        /// The three document kinds share DocumentoAGO, so one formatter serves all of them. The "
        /// Numero …" part is left out when the document number is empty. The date follows the
        /// current culture's short date pattern.
        /// </summary>
        private string Scrivi_RigaLogDocumento(DocumentoAGO documento, string messaggio)
        {
            if (string.IsNullOrEmpty(documento.NumeroDocumento))
                return documento.CodCausale + " del " + documento.DataRegistrazione.ToShortDateString() + ": " + messaggio;
            else
                return documento.CodCausale + " Numero " + documento.NumeroDocumento + " del " + documento.DataRegistrazione.ToShortDateString() + ": " + messaggio;

        }
        #endregion

        #endregion

        #region METODI RELATIVI ALL'ESPORTAZIONE

        /// <summary>
        /// Esporta i dati
        /// </summary>
        /// <param name="result">Risultato</param>
        private void EsportaDati(ResultEntity result)
        {
            // File layout: opening record "I", then customers and suppliers, invoices, receipts
            // and journal entries in that fixed order, then closing record "C". The lines go under
            // "ContenutoEsportazione" without line terminators.
            List<string> data = new List<string>();
            EsportaDati_RecordInizialeFinale(data, true);
            if (Entity.AnagraficaClienti || Entity.AnagraficaFornitori)
            {
                EsportaDati_Anagrafiche(data);
            }
            if (Entity.Fatture)
            {
                EsportaDati_Fatture(data);
            }
            if(Entity.Corrispettivi)
            {
                EsportaDati_Corrispettivi(data);
            }
            if(Entity.PrimeNoteContabili)
            {
                EsportaDati_PrimeNoteContabili(data);

            }
            EsportaDati_RecordInizialeFinale(data, false);
            result.Data.Add("ContenutoEsportazione", data);
        }
        #region Record Iniziale e Finale
        /// <summary>
        /// Crea il record iniziale class "I" o finale class "C"
        /// </summary>
        /// <param name="contenutoFile">Contenuto del file</param>
        /// <param name="iniziale">se true crea il record iniziale, se false crea il record finale</param>
        private void EsportaDati_RecordInizialeFinale(List<string> contenutoFile, bool iniziale)
        {
            // Field widths 1+15+1+6+10+8+5+454 add up to 500, the length shared by every record
            // type in this file. The date is the application date, not DataEsportazione. The
            // transfer number is the stored last number plus one.
            StringBuilder riga = new StringBuilder();
            riga.Clear();
            //Class
            riga.Append(iniziale == true ? "I" : "C");
            //Codice Soggetto
            riga.Append(FormatField(Entity.CodiceSoggetto, 15));
            //BitID
            riga.Append("1");
            //Filler
            riga.Append(Filler(6));
            //Numero Transm
            riga.Append(FormatFieldWithPadLeft(Entity.NrTrasferimento.ToString(), 10));
            //Data di trasferimento
            riga.Append(FormatDateToString(UserContext.Current.DataApplicazione));
            //Applicazione Registrata
            riga.Append(FormatField(Entity.AppRegistrata, 5));
            //Filler
            riga.Append(Filler(454));

            contenutoFile.Add(riga.ToString());
        }
        #endregion
        #region Anagrafica
        /// <summary>
        /// Crea il record per l'anagrafica
        /// </summary>
        /// <param name="contenutoFile">Contenuto del file</param>
        private void EsportaDati_Anagrafiche(List<string> contenutoFile)
        {
            StringBuilder riga = new StringBuilder();
            // Records are sorted by company name. Each produces a D10 line followed by a D11
            // detail line.
            foreach (AnagraficheAGO anagrafica in Entity.AnagraficheAGO.OrderBy(f => f.RagioneSociale))
            {
                //Riga anagrafica
                Scrivi_RigaAnagrafica(riga, contenutoFile, anagrafica);
                //Riga Dettaglio
                Scrivi_RigaAnagraficaDettaglio(riga, contenutoFile, anagrafica);
            }
        }
        /// <summary>
        /// Widths 1+2+3+60+2+16+1+3+3+3+3+12+15+3+373 add up to 500. The name layout follows the
        /// tax code length: 11 characters or any other non-empty length gives the company name in
        /// 60 characters, 16 characters gives surname and name in 30 each, and an empty code gives
        /// the company name.
        /// </summary>
        private void Scrivi_RigaAnagrafica(StringBuilder riga, List<string> contenutoFile, AnagraficheAGO anagrafica)
        {
            riga.Clear();
            riga.Append("D");
            riga.Append("10");
            // Any type other than the literal "CLIENTE" is written as supplier 002.
            riga.Append(anagrafica.TipoAnagrafica == "CLIENTE" ? "001" : "002");
            if (!string.IsNullOrEmpty(anagrafica.CodiceFiscale))
            {
                if (anagrafica.CodiceFiscale.Length == 11)
                    riga.Append(FormatField(anagrafica.RagioneSociale, 60));
                else if (anagrafica.CodiceFiscale.Length == 16)
                {
                    riga.Append(FormatField(anagrafica.Cognome, 30));
                    riga.Append(FormatField(anagrafica.Nome, 30));
                }
                else
                {
                    riga.Append(FormatField(anagrafica.RagioneSociale, 60));
                }
            }
            else
                riga.Append(FormatField(anagrafica.RagioneSociale, 60));
            riga.Append(Filler(2));
            riga.Append(FormatField(anagrafica.CodiceFiscale, 16));
            riga.Append(Filler(1));
            riga.Append(Filler(3));
            // Italy, or a missing ISO code, gives 001. Every other nation gives 003.
            if (anagrafica.IsoNazione == "IT" || string.IsNullOrEmpty(anagrafica.IsoNazione))
                riga.Append("001");
            else
                riga.Append("003");
            riga.Append(Filler(3));
            // Uses the same length rule as the name layout: only a 16-character tax code gives
            // "PER", everything else "SOC".
            if (!string.IsNullOrEmpty(anagrafica.CodiceFiscale))
            {
                if (anagrafica.CodiceFiscale.Length == 11)
                    riga.Append("SOC");
                else if (anagrafica.CodiceFiscale.Length == 16)
                    riga.Append("PER");
                else
                    riga.Append("SOC");
            }
            else
                riga.Append("SOC");
            riga.Append(Filler(12));
            // The record id is right-aligned in 15 characters. FormatFieldWithPadLeft needs the
            // text to fit, because a negative filler length makes the string constructor throw.
            riga.Append(FormatFieldWithPadLeft(anagrafica.IdAnagrafica.ToString(), 15));
            riga.Append(Filler(3));
            riga.Append(Filler(373));

            contenutoFile.Add(riga.ToString());
        }
        /// <summary>
        /// Widths 1+2+100+8+4+7+11+12+20+20+5+1+1+60+248 add up to 500. Postcodes longer than 7
        /// characters are blanked, not truncated.
        /// </summary>
        private void Scrivi_RigaAnagraficaDettaglio(StringBuilder riga, List<string> contenutoFile, AnagraficheAGO anagrafica)
        {
            riga.Clear();
            riga.Append("D");
            riga.Append("11");
            riga.Append(FormatField(anagrafica.Indirizzo, 100));
            riga.Append(Filler(8));
            riga.Append(Filler(4));
            if (anagrafica.CAP != null)
                if (anagrafica.CAP.Length <= 7)
                    riga.Append(FormatField(anagrafica.CAP, 7));
                else
                    riga.Append(Filler(7));
            else
                riga.Append(Filler(7));           
            // The 11-character VAT field holds Italian numbers only. A non-Italian number goes to
            // the 20-character field below and is truncated by FormatField if longer.
            if (anagrafica.PartitaIva != null)
                if(anagrafica.IsoNazione == "IT" && anagrafica.PartitaIva.Length <= 11)
                    riga.Append(FormatField(anagrafica.PartitaIva,11));
                else
                    riga.Append(Filler(11));
            else
                riga.Append(Filler(11));
            riga.Append(Filler(12));
            if (anagrafica.IsoNazione != "IT")
                riga.Append(FormatField(anagrafica.PartitaIva, 20));
            else
                riga.Append(Filler(20));
            riga.Append(Filler(20));
            riga.Append(FormatField(anagrafica.IsoNazione, 5));
            riga.Append("0");
            riga.Append("0");
            riga.Append(FormatField(anagrafica.Citta, 60));
            riga.Append(Filler(248));

            contenutoFile.Add(riga.ToString());
        }
        #endregion
        #region Fatture
        /// <summary>
        /// Esporta i dati delle fatture
        /// </summary>
        /// <param name="contenutoFile">Contenuto del file</param>
        private void EsportaDati_Fatture(List<string> contenutoFile)
        {
            // Rows are sorted by IdPrimaNota so that all VAT lines of one entry are adjacent. A
            // D30 header is written on the first row of each entry, and a D31 detail follows for
            // every row. For example, rows with ids 7, 7, 9 give D30, D31, D31, D30, D31.
            var ctrlNrProtocollo = 0;
            StringBuilder riga = new StringBuilder();
            foreach (FattureAGO fattura in Entity.FattureAGO.OrderBy(f => f.IdPrimaNota))
            {
                if(fattura.IdPrimaNota != ctrlNrProtocollo)
                {
                    //Riga fattura
                    Scrivi_RigaFattura(riga, contenutoFile, fattura);
                }
                //Riga Dettaglio
                Scrivi_RigaFatturaDettaglio(riga, contenutoFile, fattura);
                ctrlNrProtocollo = fattura.IdPrimaNota;
            }

        }
        /// <summary>
        /// Widths add up to 500. Amounts take 16 characters each (14 integer digits plus 2
        /// decimals) and are unsigned. The suspended flag writes "002" and split payment writes
        /// "001", otherwise the field is blank.
        /// </summary>
        private void Scrivi_RigaFattura(StringBuilder riga, List<string> contenutoFile, FattureAGO fattura)
        {
            riga.Clear();
            riga.Append("D");
            riga.Append("30");
            riga.Append(FormatFieldWithPadLeft(fattura.NrAttivitaAGO.ToString(), 2));
            riga.Append(FormatFieldWithPadLeft(fattura.SezionaleAGO.ToString(), 2));
            riga.Append(Filler(8));
            riga.Append(FormatField(fattura.CausaleAGO, 10));
            riga.Append(Filler(3));
            riga.Append(FormatFieldWithPadLeft(fattura.Protocollo.ToString(),10));
            riga.Append(Filler(20));
            riga.Append(FormatDateToString(fattura.DataRegistrazione));
            riga.Append(FormatDateToString(fattura.DataDocumento));
            riga.Append(Filler(30));
            riga.Append(FormatFieldWithPadLeft(fattura.IdAnagrafica.ToString(),15));
            riga.Append(Filler(21));
            riga.Append(FormatField(fattura.Commento, 30));
            riga.Append(Filler(14));
            riga.Append(FormatImporto(fattura.AltreRitenute, 14, 2));
            riga.Append(Filler(4));
            riga.Append(FormatImporto(fattura.ImportoIrpefVB, 14, 2));
            riga.Append(fattura.InSospensione == true ? "002": Filler(3));
            riga.Append(Filler(19));
            riga.Append(fattura.SplitPayment == true ? "001" : Filler(3));
            riga.Append(FormatImporto(fattura.TotDocumentoVB, 14, 2));
            riga.Append(Filler(18));
            riga.Append(FormatFieldWithPadLeft(fattura.IdPrimaNota.ToString(), 15));
            riga.Append(Filler(5));
            Scrivi_NumeroDocFattura(riga, fattura);
            riga.Append(Filler(181));

            contenutoFile.Add(riga.ToString());
        }
        /// <summary>
        /// Builds "number activity regchar sezionale" right-aligned in 20 characters, cutting the
        /// number so the whole fits. For example, a 19-character number with activity 1, 'V' and
        /// sezionale 2 gives the suffix " 1V2" (4 characters). The total is 23, so the number is
        /// cut to 16 characters. This writes the shortened number back into the row.
        /// </summary>
        private void Scrivi_NumeroDocFattura(StringBuilder riga, FattureAGO fattura)
        {
            if ((fattura.NumeroDocumento + " " + fattura.NrAttivitaAGO.ToString() + DecodificaRegIva(fattura) + fattura.SezionaleAGO.ToString()).Length > 20)
            {
                var quantita = (" " + fattura.NrAttivitaAGO.ToString() + DecodificaRegIva(fattura) + fattura.SezionaleAGO.ToString()).Length;
                fattura.NumeroDocumento = fattura.NumeroDocumento.Substring(0, 20 - quantita);
            }
            riga.Append(FormatFieldWithPadLeft((fattura.NumeroDocumento + " " + fattura.NrAttivitaAGO.ToString() + DecodificaRegIva(fattura) +  fattura.SezionaleAGO.ToString()),20));
        }
        /// <summary>
        /// A suspended invoice always gets 'S'. Otherwise register type 1 gives 'F', type 2 gives
        /// 'V', and anything else gives a space.
        /// </summary>
        private char DecodificaRegIva(FattureAGO fattura)
        {
            if (!fattura.InSospensione)
            {
                switch (fattura.TipoRegIva)
                {
                    case 1: return 'F';
                    case 2: return 'V';
                    default: return ' ';
                }
            }
            else
                return 'S';
        }
        /// <summary>
        /// Widths 1+2+2+4+16+1+4+16+1+2+3+9+439 add up to 500. FormatImporto drops the sign, so a
        /// negative amount is shown by a '-' in the character after its field.
        /// </summary>
        private void Scrivi_RigaFatturaDettaglio(StringBuilder riga, List<string> contenutoFile, FattureAGO fattura)
        {
            riga.Clear();
            riga.Append("D");
            riga.Append("31");
            riga.Append(FormatField(fattura.CodiceIvaAGO, 2));
            riga.Append(Filler(4));
            riga.Append(FormatImporto(Math.Abs(fattura.ImponibileVB), 14, 2));
            riga.Append(fattura.ImponibileVB < 0 ? "-" : Filler(1));
            riga.Append(Filler(4));
            riga.Append(FormatImporto(Math.Abs(fattura.ImpostaVB), 14, 2));
            riga.Append(fattura.ImpostaVB < 0 ? "-" : Filler(1));
            riga.Append(FormatField(fattura.CodiceNormaAGO, 2));
            riga.Append(Filler(3));
            if (!string.IsNullOrEmpty(fattura.ContoAGO))
                riga.Append(FormatField(fattura.ContoAGO, 9));
            else
                riga.Append(FormatField(Entity.ContoContabileAppoggio, 9));
            riga.Append(Filler(439));

            contenutoFile.Add(riga.ToString());
        }
        #endregion
        #region Corrispettivi
        /// <summary>
        /// One D40 line per VAT row, with no header record. Sorting by IdPrimaNota groups rows of
        /// the same entry.
        /// </summary>
        private void EsportaDati_Corrispettivi(List<string> contenutoFile)
        {
            StringBuilder riga = new StringBuilder();
            foreach (CorrispettiviAGO corrispettivo in Entity.CorrispettiviAGO.OrderBy(f => f.IdPrimaNota))
            {
                Scrivi_RigaCorrispettivo(riga, contenutoFile, corrispettivo);
            }
        }
        /// <summary>
        /// Widths add up to 500 only when TipoCorrispettivoAGO is one character, because "00" plus
        /// that value fills a 3-character slot. Unlike invoice detail, the sign sits before the
        /// amount. Each missing account falls back to ContoContabileAppoggio.
        /// </summary>
        private void Scrivi_RigaCorrispettivo(StringBuilder riga, List<string> contenutoFile, CorrispettiviAGO corrispettivo)
        {
            riga.Clear();
            riga.Append("D");
            riga.Append("40");
            riga.Append(FormatFieldWithPadLeft(corrispettivo.NrAttivitaAGO.ToString(), 2));
            riga.Append(Filler(8));
            riga.Append(FormatFieldWithPadLeft(corrispettivo.SezionaleAGO.ToString(), 2));
            riga.Append(FormatField(corrispettivo.CausaleAGO, 10));
            riga.Append(Filler(1));
            riga.Append(FormatDateToString(corrispettivo.DataRegistrazione));
            riga.Append(Filler(1));
            riga.Append(FormatField(corrispettivo.CodiceIvaAGO, 2));
            riga.Append(Filler(3));
            if (corrispettivo.TotaleVB < 0)
                riga.Append("-");
            else
                riga.Append(Filler(1));
            riga.Append(FormatImporto(corrispettivo.TotaleVB, 14, 2));
            riga.Append(Filler(20));
            riga.Append(FormatField(corrispettivo.CodiceNormaAGO, 2));
            riga.Append(Filler(3));
            if (!string.IsNullOrEmpty(corrispettivo.ContoAGO))
                riga.Append(FormatField(corrispettivo.ContoAGO, 9));
            else
                riga.Append(FormatField(Entity.ContoContabileAppoggio, 9));
            if (!string.IsNullOrEmpty(corrispettivo.ContoAGOIva))
                riga.Append(FormatField(corrispettivo.ContoAGOIva, 9));
            else
                riga.Append(FormatField(Entity.ContoContabileAppoggio, 9));
            riga.Append(Filler(79));
            riga.Append(FormatFieldWithPadLeft(corrispettivo.Protocollo.ToString(), 15));
            riga.Append("00" + corrispettivo.TipoCorrispettivoAGO);
            riga.Append(Filler(303));

            contenutoFile.Add(riga.ToString());
        }
        #endregion
        #region PrimeNoteContabili
        /// <summary>
        /// One D50 line per accounting row, sorted by IdPrimaNota.
        /// </summary>
        private void EsportaDati_PrimeNoteContabili(List<string> contenutoFile)
        {
            StringBuilder riga = new StringBuilder();
            foreach (PrimeNoteContabiliAGO primaNota in Entity.PrimeNoteContabiliAGO.OrderBy(f => f.IdPrimaNota))
            {
                Scrivi_RigaPrimaNotaContabile(riga, contenutoFile, primaNota);
            }
        }
        /// <summary>
        /// Widths add up to 500. A single amount field holds the take (avere) amount when it is
        /// non-zero, otherwise the give (dare) amount. Which side it belongs to shows from which
        /// account or customer and supplier column is filled.
        /// </summary>
        private void Scrivi_RigaPrimaNotaContabile(StringBuilder riga, List<string> contenutoFile, PrimeNoteContabiliAGO primaNota)
        {
            riga.Clear();
            riga.Append("D");
            riga.Append("50");
            riga.Append(FormatDateToString(primaNota.DataRegistrazione));
            riga.Append(FormatField(primaNota.CausaleAGO, 10));
            riga.Append(FormatField(primaNota.CommentoTesta, 30));
            riga.Append(Filler(1));
            riga.Append(FormatField(primaNota.CommentoRiga, 30));
            riga.Append(Filler(4));
            if (primaNota.ImportoAvereVB != 0)
                riga.Append(FormatImporto(primaNota.ImportoAvereVB, 14, 2));
            else
                riga.Append(FormatImporto(primaNota.ImportoDareVB, 14, 2));
            riga.Append(Filler(3));
            // The give-side account column is filled only for a give amount on a general line
            // (TipoCliFor 0). The take side below mirrors this.
            if((primaNota.ImportoDareVB != 0 && primaNota.TipoCliFor == 0))
                if (!string.IsNullOrEmpty(primaNota.ContoAGO) ) 
                    riga.Append(FormatField(primaNota.ContoAGO, 9));
                else
                    riga.Append(FormatField(Entity.ContoContabileAppoggio, 9));
            else
                riga.Append(Filler(9));
            riga.Append(Filler(2));
            if ((primaNota.ImportoAvereVB != 0 && primaNota.TipoCliFor == 0))
                if (!string.IsNullOrEmpty(primaNota.ContoAGO) )
                    riga.Append(FormatField(primaNota.ContoAGO, 9));
                else
                    riga.Append(FormatField(Entity.ContoContabileAppoggio, 9));
            else
                riga.Append(Filler(9));
            // TipoCliFor 1 is written as 001 and 2 as 002, matching the customer and supplier
            // codes of the D10 record. Other values leave the field blank.
            if (primaNota.TipoCliFor == 1)
                riga.Append("001");
            else if(primaNota.TipoCliFor == 2)
                riga.Append("002");
            else
                riga.Append(Filler(3));
            // For customer or supplier lines, the id goes in the give-side or take-side column
            // depending on which amount is non-zero. A line with both amounts non-zero fills both.
            if((primaNota.TipoCliFor == 1 || primaNota.TipoCliFor == 2) && primaNota.ImportoDareVB != 0)
                riga.Append(FormatFieldWithPadLeft(primaNota.IdAnagrafica.ToString(), 15));
            else
                riga.Append(Filler(15));

            riga.Append(Filler(21));
            if ((primaNota.TipoCliFor == 1 || primaNota.TipoCliFor == 2) && primaNota.ImportoAvereVB != 0)
                riga.Append(FormatFieldWithPadLeft(primaNota.IdAnagrafica.ToString(), 15));
            else
                riga.Append(Filler(15));
            riga.Append(Filler(66));
            riga.Append("00");
            riga.Append(Filler(19));
            riga.Append(FormatFieldWithPadLeft(primaNota.Protocollo.ToString(),15));
            riga.Append(Filler(219));
            contenutoFile.Add(riga.ToString());
        }
        #endregion
        #endregion

        #region METODI SULLE DATE E PARAMETRI
        /// <summary>
        /// Imposta le proprietà Date
        /// </summary>
        private void SetDate()
        {
            // The export window always ends the day before the application date. This same value
            // becomes the new stored last-export date after a successful run.
            Entity.DataEsportazione = UserContext.Current.DataApplicazione.AddDays(-1);
            // These snapshots are the only source RollBackDateUltimaExp uses, so they must be
            // taken after the stored dates are loaded and before any update changes them.
            Entity.OldDataUltimaEsportazioneAC = Entity.DataUltimaEsportazioneAC;
            Entity.OldDataUltimaEsportazioneAF = Entity.DataUltimaEsportazioneAF;
            Entity.OldDataUltimaEsportazioneFatt = Entity.DataUltimaEsportazioneFatt;
            Entity.OldDataUltimaEsportazioneCorr = Entity.DataUltimaEsportazioneCorr;
            Entity.OldDataUltimaEsportazionePNC = Entity.DataUltimaEsportazionePNC;
        }

        /// <summary>
        /// Imposta le proprietà Contabili
        /// </summary>
        private void LeggiParametriAzienda()
        {
            // Both parameter sets are read through the AlbeTor helpers. The integration set
            // supplies the identifiers, the fallback account and all stored last-export dates.
            ParametriAziendaContabili parAzienda = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            ParametriAziendaIntegrazioni parIntegraAzienda = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);

            Entity.AbilitaDateFineValidita = parAzienda.AbilitaGestioneDateValidita;
            Entity.NomeFile = parIntegraAzienda.NomeFileAGO;
            Entity.CodiceSoggetto = parIntegraAzienda.CodiceSoggettoAGO;
            Entity.AppRegistrata = parIntegraAzienda.AppRegistrataAGO;
            Entity.ContoContabileAppoggio = parIntegraAzienda.ContoContabileAGO;
            Entity.NrTrasferimento = parIntegraAzienda.NrUltimoTrasfAGO + 1;

            //Date
            Entity.DataUltimaEsportazioneAC = parIntegraAzienda.DataUltimaExpClientiAGO;
            Entity.DataUltimaEsportazioneAF = parIntegraAzienda.DataUltimaExpFornitoriAGO;
            Entity.DataUltimaEsportazioneFatt = parIntegraAzienda.DataUltimaExpFattureAGO;
            Entity.DataUltimaEsportazioneCorr = parIntegraAzienda.DataUltimaExpCorrispettiviAGO;
            Entity.DataUltimaEsportazionePNC = parIntegraAzienda.DataUltimaExpPrimeNoteAGO;
        }
        #endregion
        #region METODI SULLO UPDATE
        /// <summary>
        /// Aggioran le date relative all'ultima esportazione
        /// </summary>
        private void AggiornaDateUltimaExp()
        {
            // Builds one UPDATE of the parameters table. The transfer number is always included,
            // so the SET list is never empty. Each flagged section adds its date set to
            // DataEsportazione and updates the matching entity property so memory agrees with the
            // database.
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            List<string> query = new List<string>();
            DataParameters pars = new DataParameters();

            pars.Add(new DataParameter("@dataExp", DataType.Date, Entity.DataEsportazione));

            sb.Clear();
            sb.Append("UPDATE STDParametriAziendaExt SET ");
            //Assegno la query che mi darà il risultato
            query.Add(string.Format("NrUltimoTrasfAGO = {0}", Entity.NrTrasferimento));
            
            if (Entity.AnagraficaClienti)
            {
                query.Add("DataUltimaExpClientiAGO = @dataExp ");
                Entity.DataUltimaEsportazioneAC = Entity.DataEsportazione;
            }
            if (Entity.AnagraficaFornitori)
            {
                query.Add("DataUltimaExpFornitoriAGO = @dataExp ");
                Entity.DataUltimaEsportazioneAF = Entity.DataEsportazione;
            }
            if (Entity.Fatture)
            {
                query.Add("DataUltimaExpFattureAGO = @dataExp ");
                Entity.DataUltimaEsportazioneFatt = Entity.DataEsportazione;
            }
            if (Entity.Corrispettivi)
            {
                query.Add("DataUltimaExpCorrispettiviAGO = @dataExp ");
                Entity.DataUltimaEsportazioneCorr = Entity.DataEsportazione;
            }
            if (Entity.PrimeNoteContabili)
            {
                query.Add("DataUltimaExpPrimeNoteAGO = @dataExp ");
                Entity.DataUltimaEsportazionePNC = Entity.DataEsportazione;
            }
            //Appendo la query
            if (query.Count == 1)
                sb.Append(query[0]);
            else
                sb.Append(string.Join(", ", query));

            //Lancio l'update
            db.ExecuteCommand(sb.ToString(), pars);

            //elimino la cache per i parametri
            ClearEDICache("ParametriAziendaExt");
        }
        /// <summary>
        /// elimina gli aggiornamenti nelle date se il file o la trasmissione non andava a buon fine
        /// </summary>
        private void RollBackDateUltimaExp()
        {
            // Builds an UPDATE that puts back, for each flagged section, the date captured by
            // SetDate, each through its own parameter. NrUltimoTrasfAGO is not restored, so the
            // transfer number written by AggiornaDateUltimaExp stays.
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            List<string> query = new List<string>();
            DataParameters pars = new DataParameters();

            sb.Clear();
            sb.Append("UPDATE STDParametriAziendaExt SET ");

            if (Entity.AnagraficaClienti)
            {
                query.Add("DataUltimaExpClientiAGO = @dataExpClienti");
                pars.Add(new DataParameter("@dataExpClienti", DataType.Date, Entity.OldDataUltimaEsportazioneAC));
            }
            if (Entity.AnagraficaFornitori)
            {
                query.Add("DataUltimaExpFornitoriAGO = @dataExpFornitori");
                pars.Add(new DataParameter("@dataExpFornitori", DataType.Date, Entity.OldDataUltimaEsportazioneAF));
            }
            if (Entity.Fatture)
            {
                query.Add("DataUltimaExpFattureAGO = @dataExpFatt");
                pars.Add(new DataParameter("@dataExpFatt", DataType.Date, Entity.OldDataUltimaEsportazioneFatt));
            }
            if (Entity.Corrispettivi)
            {
                query.Add("DataUltimaExpCorrispettiviAGO = @dataExpCorr");
                pars.Add(new DataParameter("@dataExpCorr", DataType.Date, Entity.OldDataUltimaEsportazioneCorr));
            }
            if (Entity.PrimeNoteContabili)
            {
                query.Add("DataUltimaExpPrimeNoteAGO = @dataExpPrimeNote");
                pars.Add(new DataParameter("@dataExpPrimeNote", DataType.Date, Entity.OldDataUltimaEsportazionePNC));
            }
            //Appendo la query
            if (query.Count == 1)
                sb.Append(query[0]);
            else
                sb.Append(string.Join(", ", query));

            //Lancio l'update
            db.ExecuteCommand(sb.ToString(), pars);
            //elimino la cache per i parametri
            ClearEDICache("ParametriAziendaExt");
        }
        #endregion

        #region METODI SULLA FORMATTAZIONE
        /// <summary>
        /// Formatta l'importo
        /// </summary>
        /// <param name="importo">Importo</param>
        /// <param name="numeroInteri">Numero di interi</param>
        /// <param name="numeroDecimali">Numero di decimali</param>
        /// <returns>Importo formattato</returns>
        private string FormatImporto(decimal importo, int numeroInteri, int numeroDecimali)
        {
            // Produces numeroInteri + numeroDecimali digits with no sign or separator. For
            // example, 123.45 with (14, 2): intero is 123 and dec is 0.45, whose text "0.45" loses
            // its first two characters to leave "45". The result is "00000000000123" + "45". For
            // 0.5, dec gives "5", which is padded right to "50". Zero gives all zeros.
            string interi = string.Empty;
            string decimali = string.Empty;
            if(importo == decimal.Zero)
            {
                interi = FormatFieldWithPadLeft("0", numeroInteri, '0');
                decimali = FormatFieldWithPadRight("0", numeroDecimali, '0');
            }
            else
            {
                // Rounds to two places and drops the sign. Callers that need a sign write it in a
                // separate character.
                importo = Math.Abs(Math.Round(importo, 2));
                decimal intero = Math.Truncate(importo);
                decimal dec = Math.Round(importo - intero, 3);
                string decimale = dec.ToString().Substring(2, dec.ToString().Length - 2);
                interi = FormatFieldWithPadLeft(intero.ToString(), numeroInteri, '0');
                decimali = FormatFieldWithPadRight(decimale, numeroDecimali, '0');
            }
            return (interi + decimali);
        }

        /// <summary>
        /// Ritorna la data in formattazione yyyymmdd come stringa
        /// </summary>
        /// <param name="data">Data che bisogna formattare</param>
        /// <returns>Data formattata</returns>
        private string FormatDateToString(DateTime data)
        {
            // Builds yyyyMMdd by hand, zero-padding day and month so that day 5 becomes "05". The
            // result is 8 characters only for four-digit years.
            var giorno = data.Day.ToString().Length == 2 ? data.Day.ToString() : "0" + data.Day.ToString();
            var mese = data.Month.ToString().Length == 2 ? data.Month.ToString() : "0" + data.Month.ToString();
            return data.Year.ToString() + mese + giorno;
        }

        /// <summary>
        /// Formatta il testo
        /// </summary>
        /// <param name="value">Valore</param>
        /// <param name="size">Dimensione</param>
        /// <returns>Testo formattato</returns>
        private string FormatField(string value, int size)
        {
            // Null or empty gives all spaces, a value at least as long as size is truncated, and a
            // shorter value is padded right. The result is always exactly size characters.
            if (string.IsNullOrEmpty(value))
                return FormatFieldWithPadRight(" ", size);
            else
            {
                if (value.Length >= size)
                    return value.Substring(0, size);
                else
                    return FormatFieldWithPadRight(value, size);
            }
        }
        /// <summary>
        /// Formatta il testo aggiungendo spazi a destra fino alla dimensione indicata
        /// </summary>
        /// <param name="text">Testo</param>
        /// <param name="size">Dimensione</param>
        /// <returns>Testo formattato</returns>
        private string FormatFieldWithPadRight(string text, int size)
        {
            return string.Format("{0}{1}", text, Filler(size - text.Length));
        }
        /// <summary>
        /// Formatta il testo aggiungendo spazi a sinistra fino alla dimensione indicata
        /// </summary>
        /// <param name="text">Testo</param>
        /// <param name="size">Dimensione</param>
        /// <returns>Testo formattato</returns>
        private string FormatFieldWithPadLeft(string text, int size)
        {
            // Right-aligns text with spaces. The text must be no longer than size, because a
            // negative count makes the string constructor throw.
            return string.Format("{0}{1}", Filler(size - text.Length), text);
        }
        /// <summary>
        /// Riempe con spazi
        /// </summary>
        /// <param name="size">Dimensione</param>
        /// <returns>Spazi</returns>
        private string Filler(int size)
        {
            return new string(' ', size);
        }
        /// <summary>
        /// Formatta il testo aggiungendo a sinistra il carattere indicato fino alla dimensione indicata
        /// </summary>
        /// <param name="text">Testo</param>
        /// <param name="size">Dimensione</param>
        /// <returns>Testo formattato</returns>
        private string FormatFieldWithPadLeft(string text, int size, char character)
        {
            // Same as the space version but with a chosen pad character. FormatImporto uses it
            // with '0' for the integer digits.
            return string.Format("{0}{1}", Filler(size - text.Length, character), text);

        }
        /// <summary>
        /// Formatta il testo aggiungendo a destra il carattere indicato fino alla dimensione indicata
        /// </summary>
        /// <param name="text">Testo</param>
        /// <param name="size">Dimensione</param>
        /// <returns>Testo formattato</returns>
        private string FormatFieldWithPadRight(string text, int size, char character)
        {
            // Pads on the right with the given character. FormatImporto uses it to extend
            // decimals, so "5" becomes "50" for two places.
            return string.Format("{0}{1}", text, Filler(size - text.Length, character));
        }
        /// <summary>
        /// Riempe con un carattere specificato
        /// </summary>
        /// <param name="size">Dimensione</param>
        /// <param name="character">Carattere</param>
        /// <returns>Carattere di riempimento</returns>
        private string Filler(int size, char character)
        {
            return new string(character, size);
        }
        #endregion
    }
}
