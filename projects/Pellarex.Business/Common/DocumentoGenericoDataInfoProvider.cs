/*
 * Loads a single `DocumentoGenerico` summary (type, id, number, dates, counterparty, comment) from
 * whichever table holds a document of a given type, or looks for other documents that clash with
 * it. `CreateEDI` is the entry point the base provider calls: it reads the parameter entity and
 * sends control to `LeggiDuplicati` when `Duplicati` is set, otherwise to `LeggiDocumento`. Both
 * methods follow the same pattern. They grow a SQL string in a `StringBuilder` branch by branch
 * and collect named `DataParameters` alongside it. Then they run it on a fresh `DataDB` from
 * `DataDBFactory` and let `ExecuteRead` map the columns by name onto `DocumentoGenerico`.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;


namespace Pellarex.Common
{
    /// <summary>
    /// Provider registered as an `EntityDataInfoProviderBase`; every query it builds aliases its
    /// columns to the same names (TipoDocumento, IdDocumento, NumeroDocumento, DataDocumento,
    /// DataRegistrazione, IdAnagrafica, RagioneSociale, ...) so one result type can hold rows from
    /// any module.
    /// </summary>
    public class DocumentoGenericoDataInfoProvider : EntityDataInfoProviderBase
    {

        #region Overrides

        /// <summary>
        /// Ignores the requested name: whatever EDI name is asked for, the entity type produced is
        /// `DocumentoGenerico`.
        /// </summary>
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(DocumentoGenerico);
        }

        /// <summary>
        /// Likewise ignores the name and always declares `DocumentoGenericoParamEntity` as the
        /// parameter type, which is the type `CreateEDI` casts `EDIParam` to.
        /// </summary>
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return typeof(DocumentoGenericoParamEntity);
        }

        /// <summary>
        /// Chooses between the duplicate search and the plain read on the `Duplicati` flag.
        /// `EDIParam` must be a `DocumentoGenericoParamEntity`: with any other type the `as` cast
        /// yields null and reading `Duplicati` throws a `NullReferenceException`.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DocumentoGenericoParamEntity parametri = EDIParam as DocumentoGenericoParamEntity;

            if (parametri.Duplicati)
            {
                return LeggiDuplicati(parametri);
            }
            else
            {
                return LeggiDocumento(parametri);
            }
        }
        #endregion

        /// <summary>
        /// Runs the built SQL and returns the raw rows as an untyped `DataTable`, for callers that
        /// want columns rather than a mapped `DocumentoGenerico`.
        /// </summary>
        private DataTable EseguiQuery(DataDB db, StringBuilder sb, DataParameters parameters)
        {
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString(), parameters);

            return dt;
        }

        /// <summary>
        /// Builds a query for documents of the same family that share the number of the document in
        /// `parametri` but are not that document itself, as each branch excludes `IdDocumento`.
        /// What else must match depends on the family and type, e.g. year, class, supplier or exact
        /// date. The result is the first match with the full list of matches attached.
        /// </summary>
        private DocumentoGenerico LeggiDuplicati(DocumentoGenericoParamEntity parametri)
        {
            StringBuilder sb = new StringBuilder("");

            // A new connection object per call; nothing is shared between calls of this provider.
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();

            // Only the family cases below append SQL; within each case, only the listed document
            // types produce a query text.
            switch (parametri.TipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    // Sales-side notes: a clash is same type and number within the calendar year
                    // of `parametri.Data`, and in the same class column, read from the document
                    // head joined to its tail (`ATTDocCoda`) for the addresses.
                    if (parametri.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa || parametri.TipoDocumento == TipologiaDocumento.NotaDiDebito)
                    {
                        sb.Append("SELECT TipoDocumento, IdDocumento = T.IdDoc, NumeroDocumento, DataDocumento, DataRegistrazione, T.IdAnagrafica, A.RagioneSociale, ");
                        sb.Append(" C.idIndirizzoFattura, C.IdIndirizzoMerce ");
                        sb.Append(" FROM ATTDocTeste T ");
                        // The join uses both IdAnagrafica and TipoAnagrafica because the view
                        // mixes customers, suppliers and leads, whose ids alone could coincide.
                        sb.Append(" INNER JOIN STDViewAnagraficheClientiFornitoriLeads A ON T.IdAnagrafica = A.IdAnagrafica AND T.TipoAnagrafica = A.TipoAnagrafica ");
                        sb.Append(" INNER JOIN ATTDocCoda C  ON T.IdDoc = C.IdDoc ");
                        sb.Append(" WHERE TipoDocumento = @tipoDocumento ");
                        sb.Append(" AND NumeroDocumento = @numeroDocumento ");
                        sb.Append(" AND T.IdDoc <> @IdDocumento ");
                        // Comparing only `YEAR()` means a document whose date falls in the same
                        // calendar year matches, whatever the month or day.
                        sb.Append(" AND YEAR(DataDocumento) = YEAR(@Data) ");

                        //Per le fatture andiamo a guardare sul codice numerazione...per le offerte guardiamo alla classe
                        if (parametri.TipoDocumento == TipologiaDocumento.NotaDiDebito)
                        {
                            sb.Append("AND CodClasse = @Classe ");
                        }
                        else
                        {
                            sb.Append("AND CodClasseOfferta = @Classe ");
                        }

                        // Parameter names are given without '@' and match the placeholders
                        // regardless of the case differences between them (e.g. `tipoDocumento`
                        // here and `@tipoDocumento` in the SQL).
                        parameters.Add(new DataParameter("IdDocumento", DataType.Int, parametri .IdDocumento));
                        parameters.Add(new DataParameter("tipoDocumento", DataType.Int, parametri.TipoDocumento));
                        parameters.Add(new DataParameter("NumeroDocumento", DataType.String, parametri.NumeroDocumento));
                        parameters.Add(new DataParameter("Data", DataType.Date, parametri.Data));
                        parameters.Add(new DataParameter("Classe", DataType.String, parametri.CodiceNumerazione));
                    }
                    break;
                // Accounting family: bank lists are searched in `COGDistinte`, everything else in
                // the prima nota heads according to the VAT register type.
                case TipoFamigliaDocumento.Contabile:
                    if (parametri.TipoDocumento == TipologiaDocumento.DistintaBancariaOutput ||
                        parametri.TipoDocumento == TipologiaDocumento.DistintaBancariaInput ||
                        parametri.TipoDocumento == TipologiaDocumento.DitintaBancaria)
                    {
                        // The SELECT aliases distinta columns to the common names and fills
                        // IdAnagrafica with 0 and RagioneSociale with an empty string, since a
                        // bank list has no counterparty in this query.
                        sb.Append("SELECT TipoDocumento, idDistinta as IdDocumento, NumeroDistinta as NumeroDocumento, DataDistinta as DataDocumento, ");
                        sb.Append("DataDistinta as DataRegistrazione, 0 as IdAnagrafica, '' as RagioneSociale ");
                        sb.Append("FROM COGDistinte ");
                        // Unlike the calendar-year checks elsewhere, the window here is the fiscal
                        // year (esercizio) that contains `parametri.Data`, passed as its start and
                        // end dates.
                        sb.Append("WHERE TipoDocumento = @tipoDocumento AND NumeroDistinta = @NumeroDocumento AND DataDistinta BETWEEN @dataInizioEsercizio AND @dataFineEsercizio AND CodClasse = @Classe ");

                        parameters.Add(new DataParameter("tipoDocumento", DataType.Int, parametri.TipoDocumento));
                        parameters.Add(new DataParameter("NumeroDocumento", DataType.String, parametri.NumeroDocumento));
                        parameters.Add(new DataParameter("Classe", DataType.String, parametri.CodiceNumerazione));
                        // Looks up the esercizio for the document date; its `DataInizio` and
                        // `DataFine` become the BETWEEN bounds of the query above.
                        Esercizio es = AlbeTorCommon.GetEsercizio(this.AlbeTor, parametri.Data);
                        parameters.Add(new DataParameter("dataInizioEsercizio", DataType.Date, es.DataInizio));
                        parameters.Add(new DataParameter("dataFineEsercizio", DataType.Date, es.DataFine));
                    }


                    else
                    {
                        // Cash-sale register: a clash must have the same counterparty, number,
                        // register type and year, but the sezionale is not compared.
                        if (parametri.TipoRegistro == TipoRegistro.VenditaPerCassa)
                        {
                            sb.Append("SELECT TipoDocumento=TipoDocumentoPrimaNota, IdDocumento = IdPrimanota, NumeroDocumento, DataDocumento, DataRegistrazione, T.IdAnagrafica, A.RagioneSociale ");
                            sb.Append(" FROM COGPrimeNoteTeste T Inner join STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                            sb.Append(" WHERE Year(DataDocumento) = @anno AND ");
                            sb.Append(" T.IdAnagrafica = @idAnagrafica AND NumeroDocumento = @numeroDocumento AND TipoRegIva = @tipoRegistro AND ");
                            // Provisional entries are ignored: only rows with Provvisoria equal to
                            // 0 or NULL count as duplicates.
                            sb.Append(" (Provvisoria = 0 or (Provvisoria Is Null)) ");
                            sb.Append(" AND IdPrimaNota <> @idDocumento ");
                        }

                        // Any other register except `Nessuno`: the counterparty is not compared,
                        // but the sezionale must match, so the same number in another sezionale is
                        // allowed. With `Nessuno` neither query text is appended.
                        if (parametri.TipoRegistro != TipoRegistro.VenditaPerCassa && parametri.TipoRegistro != TipoRegistro.Nessuno)
                        {
                            //Selezioniamo il tipo documento dalla prima nota e non dall'enum. Altrimenti passando i Corrispettivi ad Acquisti la stampa diceva Autofattura 
                            sb.Append("SELECT TipoDocumentoPrimaNota AS TipoDocumento, IdDocumento = IdPrimanota, NumeroDocumento, DataDocumento, DataRegistrazione, T.IdAnagrafica, A.RagioneSociale ");
                            sb.Append(" FROM COGPrimeNoteTeste T Inner join STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                            sb.Append(" WHERE Year(DataDocumento) = @anno AND ");
                            sb.Append(" NumeroDocumento = @numeroDocumento AND TipoRegIva = @tipoRegistro AND SezionaleIva = @Sezionale AND ");
                            sb.Append(" (Provvisoria = 0 or (Provvisoria Is Null)) ");
                            sb.Append(" AND IdPrimaNota <> @idDocumento ");
                        }
                        // The year is passed as an int taken from `parametri.Data`, so the query
                        // compares `Year(DataDocumento)` with a number rather than with a date.
                        parameters.Add(new DataParameter("anno", DataType.Int, parametri.Data.Year));
                        parameters.Add(new DataParameter("idAnagrafica", DataType.Int, parametri.IdAnagrafica));
                        parameters.Add(new DataParameter("numeroDocumento", DataType.String, parametri.NumeroDocumento));
                        parameters.Add(new DataParameter("tipoRegistro", DataType.Int, parametri.TipoRegistro));
                        // The sezionale value comes from `CodiceNumerazione`, the same property
                        // used as class or bollettario in the other families.
                        parameters.Add(new DataParameter("sezionale", DataType.String, parametri.CodiceNumerazione));
                        parameters.Add(new DataParameter("idDocumento", DataType.Int, parametri.IdDocumento));
                    }
                    break;
                // Purchase family: three groups of types, each with its own matching rule on
                // `PASDocTeste` joined to `PASDocCoda`.
                case TipoFamigliaDocumento.CicloPassivo:
                    if (parametri.TipoDocumento == TipologiaDocumento.AcquistoRitenuta || parametri.TipoDocumento == TipologiaDocumento.AcquistoRitenutaPerCassa ||
                        parametri.TipoDocumento == TipologiaDocumento.OrdineAFornitore || parametri.TipoDocumento == TipologiaDocumento.OffertaFornitore)
                    {
                        // Withholding purchases, supplier orders and supplier offers: same type
                        // and number in the calendar year of the registration date (not the
                        // document date), plus a class column check.
                        sb.Append("SELECT TipoDocumento, IdDocumento = T.IdDoc, NumeroDocumento, DataDocumento, DataRegistrazione, T.IdAnagrafica, A.RagioneSociale, ");
                        sb.Append(" C.idIndirizzoFattura, C.IdIndirizzoMerce ");
                        sb.Append(" FROM PASDocTeste T ");
                        //se è offerta fornitori cerchiamo nelle anagrafiche testa, siccome le offerte possono anche arrivare da lead
                        if (parametri.TipoDocumento == TipologiaDocumento.OffertaFornitore)
                        {
                            // LEFT JOIN keeps supplier offers whose IdAnagrafica has no row in
                            // `STDAnagrafiche`, since offers can come from leads; such rows return
                            // a NULL RagioneSociale.
                            sb.Append(" LEFT JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                        }
                        else
                        {
                            sb.Append(" INNER JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                        }

                        sb.Append(" INNER JOIN PASDocCoda C ON T.IdDoc = C.IdDoc ");
                        sb.Append(" WHERE TipoDocumento = @tipoDocumento ");
                        sb.Append(" AND NumeroDocumento = @numeroDocumento ");
                        sb.Append(" AND T.IdDoc <> @IdDocumento ");
                        sb.Append(" AND YEAR(DataRegistrazione) = YEAR(@Data) ");

                        // Offers and withholding purchases compare `CodClasse`; the remaining type
                        // of the group, the supplier order, compares `CodClasseOfferta`.
                        if (parametri.TipoDocumento == TipologiaDocumento.AcquistoRitenuta || parametri.TipoDocumento == TipologiaDocumento.AcquistoRitenutaPerCassa ||
                            parametri.TipoDocumento == TipologiaDocumento.OffertaFornitore)
                        {
                            sb.Append("AND CodClasse = @Classe ");
                        }
                        else
                        {
                            sb.Append("AND CodClasseOfferta = @Classe ");
                        }

                        parameters.Add(new DataParameter("IdDocumento", DataType.Int, parametri.IdDocumento));
                        parameters.Add(new DataParameter("tipoDocumento", DataType.Int, parametri.TipoDocumento));
                        parameters.Add(new DataParameter("NumeroDocumento", DataType.String, parametri.NumeroDocumento));
                        parameters.Add(new DataParameter("Data", DataType.Date, parametri.Data));
                        parameters.Add(new DataParameter("Classe", DataType.String, parametri.CodiceNumerazione));
                    }
                    else if (parametri.TipoDocumento == TipologiaDocumento.AutofatturaAcquisto || parametri.TipoDocumento == TipologiaDocumento.AutofatturaPerCassa)
                    {
                        // Self-invoices: a clash needs the same type, the same counterparty, the
                        // same number and exactly the same document date; no class is compared.
                        sb.Append("SELECT TipoDocumento, IdDocumento = T.IdDoc, NumeroDocumento, DataDocumento, DataRegistrazione, T.IdAnagrafica, A.RagioneSociale, ");
                        sb.Append(" C.idIndirizzoFattura, C.IdIndirizzoMerce ");
                        sb.Append(" FROM PASDocTeste T ");
                        sb.Append(" INNER JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                        sb.Append(" INNER JOIN PASDocCoda C ON T.IdDoc = C.IdDoc ");
                        sb.Append(" WHERE TipoDocumento = @tipoDocumento ");
                        sb.Append(" AND t.IdDoc <> @IdDocumento ");
                        sb.Append(" AND T.IdAnagrafica = @idAnagrafica ");
                        sb.Append(" AND NumeroDocumento = @numeroDocumento ");
                        sb.Append(" AND DataDocumento = @Data ");

                        parameters.Add(new DataParameter("IdDocumento", DataType.Int, parametri.IdDocumento));
                        parameters.Add(new DataParameter("tipoDocumento", DataType.Int, parametri.TipoDocumento));
                        parameters.Add(new DataParameter("NumeroDocumento", DataType.String, parametri.NumeroDocumento));
                        parameters.Add(new DataParameter("Data", DataType.Date, parametri.Data));
                        parameters.Add(new DataParameter("Classe", DataType.String, parametri.CodiceNumerazione));
                        parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, parametri.IdAnagrafica));


                    }
                    else if (parametri.TipoDocumento == TipologiaDocumento.FatturaRicevuta || parametri.TipoDocumento == TipologiaDocumento.FatturaFornitorePerCassa ||
                                parametri.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta || parametri.TipoDocumento == TipologiaDocumento.NoteAccreditoFornitorePerCassa)
                    {
                        // Received invoices and credit notes use the same rule as self-invoices:
                        // same type, supplier, number and exact document date, excluding the
                        // document itself.
                        sb.Append("SELECT TipoDocumento, IdDocumento = T.IdDoc, NumeroDocumento, DataDocumento, DataRegistrazione, T.IdAnagrafica, A.RagioneSociale, ");
                        sb.Append(" C.idIndirizzoFattura, C.IdIndirizzoMerce ");
                        sb.Append(" FROM PASDocTeste T ");
                        sb.Append(" INNER JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                        sb.Append(" INNER JOIN PASDocCoda C ON T.IdDoc = C.IdDoc ");
                        sb.Append(" WHERE TipoDocumento = @tipoDocumento ");
                        sb.Append(" AND T.IdDoc <> @IdDocumento ");
                        sb.Append(" AND T.IdAnagrafica = @idAnagrafica ");
                        sb.Append(" AND NumeroDocumento = @numeroDocumento ");
                        // This fragment has no trailing space, so it must stay the last WHERE
                        // condition of this branch or the next appended text would run into
                        // `@data`.
                        sb.Append(" AND DataDocumento = @data");

                        parameters.Add(new DataParameter("IdDocumento", DataType.Int, parametri.IdDocumento));
                        parameters.Add(new DataParameter("tipoDocumento", DataType.Int, parametri.TipoDocumento));
                        parameters.Add(new DataParameter("NumeroDocumento", DataType.String, parametri.NumeroDocumento));
                        parameters.Add(new DataParameter("Data", DataType.Date, parametri.Data));
                        parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, parametri.IdAnagrafica));
                    }
                    break;

                // Warehouse movements are matched on counterparty, number, exact document date and
                // bollettario, excluding the movement itself; the movement type is not compared.
                case TipoFamigliaDocumento.Magazzino:
                    sb.Append("SELECT TipoDocumentoMagazzino AS TipoDocumento, IdMovMag As IdDocumento, NumDoc AS NumeroDocumento, DataDoc AS DataDocumento, DataReg AS DataRegistrazione, T.IdAnagrafica, A.RagioneSociale ");
                    sb.Append("FROM MAGMovTeste T ");
                    sb.Append(" INNER JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                    sb.Append("WHERE T.IdMovMag <> @IdDocumento ");
                    sb.Append(" AND T.IdAnagrafica = @IdAnagrafica ");  
                    sb.Append(" AND T.Numdoc = @NumeroDocumento ");
                    sb.Append(" AND T.DataDoc = @DataDocumento ");
                    sb.Append(" AND CodBollettario = @Bollettario ");
                    
                    // These parameter names carry the '@' prefix, unlike the names in the other
                    // branches.
                    parameters.Add(new DataParameter("@IdDocumento", DataType.Int, parametri.IdDocumento));
                    parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, parametri .IdAnagrafica));
                    parameters.Add(new DataParameter("@NumeroDocumento", DataType.String, parametri.NumeroDocumento));
                    parameters.Add(new DataParameter("@DataDocumento", DataType.Date, parametri.Data));
                    parameters.Add(new DataParameter("@Bollettario", DataType.String, parametri.CodiceNumerazione));

                    break;
            }

            // First run: every clashing row, mapped into a list that becomes `DettaglioDocumenti`.
            List<DocumentoGenerico> lista = db.ExecuteRead<List<DocumentoGenerico>>(sb.ToString(), parameters);

            // Second run of the same SQL with `TOP 1 ` inserted after SELECT, giving one document
            // as the head of the result. `Replace` changes `sb` itself, so it must come after the
            // list query; each query above holds exactly one uppercase "SELECT", so only that one
            // is rewritten.
            DocumentoGenerico documento = db.ExecuteRead<DocumentoGenerico>(sb.Replace("SELECT", "SELECT TOP 1 ").ToString(), parameters);
            // The list is attached only when the single read is valid; otherwise the returned
            // object is left without `DettaglioDocumenti`.
            if (documento.IsValid)
            {

                documento.DettaglioDocumenti = lista;
            }

            return documento;
        }

        /// <summary>
        /// Legge un documento dal suo id e dal suo tipo.
        /// </summary>
        private DocumentoGenerico LeggiDocumento(DocumentoGenericoParamEntity parametri)
        {

            // Reads one document by id and type. The table, joins and column aliases come from the
            // type, and the result is mapped to a single `DocumentoGenerico`.
            StringBuilder sb = new StringBuilder("");

            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            // Both parameters are added before the switch, so every branch can use `@IdDocumento`
            // and `@tipoDocumento`; some branches reference only the id.
            parameters.Add(new DataParameter("IdDocumento", DataType.Int, parametri.IdDocumento));
            parameters.Add(new DataParameter("tipoDocumento", DataType.Int, parametri.TipoDocumento));

            //Per sapere quali documenti possono essere letto faccio riferimento ad enu_TipoDoc.cs
            switch (parametri.TipoDocumento)
            {
                //Attivo
                case TipologiaDocumento.FatturaEmessa:
                // All sales-side types, including internal transport documents, live in
                // `ATTDocTeste`; the type is checked together with the id, so a right id with the
                // wrong type returns no row.
                case TipologiaDocumento.FatturaElettronicaAttiva:
                case TipologiaDocumento.PromemoriaCliente:
                case TipologiaDocumento.NotaConsegnaCliente:
                case TipologiaDocumento.OffertaDiVendita:
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.NotaDiDebito:
                case TipologiaDocumento.ConfermaOrdineCliente:
                case TipologiaDocumento.DDTInterniCarico:
                case TipologiaDocumento.DDTInterniScarico:
                    sb.Append("SELECT TipoDocumento, IdDocumento = T.IdDoc, NumeroDocumento, DataDocumento, DataRegistrazione, T.IdAnagrafica, A.RagioneSociale, Commento, ");
                    sb.Append(" C.idIndirizzoFattura, C.IdIndirizzoMerce ");
                    sb.Append(" FROM ATTDocTeste T ");
                    // INNER joins: a head without a matching counterparty in the view or without
                    // an `ATTDocCoda` row is not returned.
                    sb.Append(" INNER JOIN STDViewAnagraficheClientiFornitoriLeads A ON T.IdAnagrafica = A.IdAnagrafica AND T.TipoAnagrafica = A.TipoAnagrafica ");
                    sb.Append(" INNER JOIN ATTDocCoda C  ON T.IdDoc = C.IdDoc ");
                    sb.Append(" WHERE TipoDocumento = @tipoDocumento ");
                    sb.Append(" AND T.IdDoc = @IdDocumento ");
                    break;

                //Contabile
                case TipologiaDocumento.EffettiAttivi:
                // Prima nota types read from `COGPrimeNoteTeste` with a LEFT join, so entries
                // without a counterparty still come back, with NULL IdAnagrafica name.
                case TipologiaDocumento.EffettiPassivi:
                case TipologiaDocumento.PrimaNotaSemplice:
                    sb.Append("SELECT TipoDocumento=TipoDocumentoPrimaNota, IdDocumento = IdPrimanota, NumeroDocumento, DataDocumento, DataRegistrazione, T.IdAnagrafica, A.RagioneSociale, Commento ");
                    sb.Append(" FROM COGPrimeNoteTeste T LEFT join STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                    sb.Append(" WHERE IdPrimanota = @IdDocumento ");
                    sb.Append(" AND TipoDocumentoPrimaNota = @tipoDocumento ");
                    break;

                //Passivo
                case TipologiaDocumento.OffertaFornitore:
                // Purchase-side types share one query on `PASDocTeste` plus its tail row for the
                // addresses, filtered by type and id.
                case TipologiaDocumento.OrdineAFornitore:
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                case TipologiaDocumento.NoteAccreditoFornitorePerCassa:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.FatturaFornitorePerCassa:
                case TipologiaDocumento.AutofatturaAcquisto:
                case TipologiaDocumento.AutofatturaPerCassa:
                case TipologiaDocumento.AcquistoRitenuta:
                case TipologiaDocumento.AcquistoRitenutaPerCassa:
                    sb.Append("SELECT TipoDocumento, IdDocumento = T.IdDoc, NumeroDocumento, DataDocumento, DataRegistrazione, T.IdAnagrafica, A.RagioneSociale, Commento, ");
                    sb.Append(" C.idIndirizzoFattura, C.IdIndirizzoMerce ");
                    sb.Append(" FROM PASDocTeste T ");
                    //se è offerta fornitori cerchiamo nelle anagrafiche testa, siccome le offerte possono anche arrivare da lead
                    if (parametri.TipoDocumento == TipologiaDocumento.OffertaFornitore)
                    {
                        // Same lead-friendly LEFT JOIN as in the duplicate search: only supplier
                        // offers tolerate a missing counterparty record.
                        sb.Append(" LEFT JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                    }
                    else
                    {
                        sb.Append(" INNER JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                    }

                    sb.Append(" INNER JOIN PASDocCoda C ON T.IdDoc = C.IdDoc ");
                    sb.Append(" WHERE TipoDocumento = @tipoDocumento ");
                    sb.Append(" AND T.IdDoc = @IdDocumento ");
                    break;

                //Magazzino
                case TipologiaDocumento.MovimentoDiMagazzino:
                    // Warehouse movement: columns renamed to the common aliases, and the movement
                    // type column is compared with the requested type.
                    sb.Append("SELECT TipoDocumento = TipoDocumentoMagazzino, IdMovMag As IdDocumento, NumDoc AS NumeroDocumento, DataDoc AS DataDocumento, DataReg AS DataRegistrazione, T.IdAnagrafica, A.RagioneSociale, Commento ");
                    sb.Append("FROM MAGMovTeste T ");
                    sb.Append(" LEFT JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                    sb.Append("WHERE T.IdMovMag = @IdDocumento ");
                    sb.Append(" AND TipoDocumentoMagazzino = @tipoDocumento ");
                    break;

                //Cespiti
                case TipologiaDocumento.MovimentoStorico:
                    // Fixed-asset movement: the registration number is converted to VARCHAR(16) so
                    // that NumeroDocumento is text here too, as in the other branches.
                    sb.Append("SELECT TipoDocumento = TipoMovimentoCespite, IdDocumento = IdMovCespite, NumeroDocumento=CONVERT(VARCHAR(16),NrReg), DataDocumento=DataDoc, DataRegistrazione=DataReg, T.IdAnagrafica, A.RagioneSociale, Commento ");
                    sb.Append("FROM CSPCespitiMovTesta T ");
                    sb.Append(" LEFT JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                    sb.Append("WHERE T.IdMovCespite = @IdDocumento ");
                    sb.Append(" AND TipoMovimentoCespite = @tipoDocumento ");
                    break;

                case TipologiaDocumento.MovimentoCDC:
                    // Cost-centre movement: filtered by id only, the type parameter is not
                    // referenced. The prima nota and counterparty are joined through `T.IdDoc`.
                    sb.Append("SELECT T.TipoDocumento, IdDocumento = IdMovCDC, NumeroDocumento=CONVERT(VARCHAR(16),NrReg), DataDocumento=DataComp, DataRegistrazione=DataReg, T.Commento, T.TipoRipartizione, T.TipoMovimento ");
                    sb.Append("FROM ANAMovCDCTesta T ");
                    sb.Append("LEFT OUTER JOIN COGPrimeNoteTeste PNT ON PNT.IdPrimaNota = T.IdDoc ");
                    sb.Append("LEFT JOIN STDAnagrafiche A ON PNT.IdAnagrafica = A.IdAnagrafica ");
                    sb.Append("WHERE T.IdMovCDC = @IdDocumento ");
                    break;

                case TipologiaDocumento.MovimentoCommessa:
                    // Project movement: same shape as the cost-centre query, reading
                    // `ANAMovCommessaTeste` by `IdMovCommessa` only.
                    sb.Append("SELECT T.TipoDocumento, IdDocumento = IdMovCommessa, NumeroDocumento = CONVERT(VARCHAR(16), NrReg), DataDocumento=DataComp, DataRegistrazione=DataReg, T.Commento, T.TipoRipartizione, T.TipoMovimento ");
                    sb.Append("FROM ANAMovCommessaTeste T ");
                    sb.Append("LEFT OUTER JOIN COGPrimeNoteTeste PNT ON PNT.IdPrimaNota = T.IdDoc ");
                    sb.Append("LEFT JOIN STDAnagrafiche A ON PNT.IdAnagrafica = A.IdAnagrafica ");
                    sb.Append("WHERE T.IdMovCommessa = @IdDocumento ");
                    break;

                //Produzione-Planning
                case TipologiaDocumento.ScaricoProduzione:
                    // Production unload: there is no separate document date column in the select,
                    // so DataDocumento is filled from DataRegistrazione.
                    sb.Append("SELECT T.TipoDocumento, IdDocumento = T.IdDoc, T.NumeroDocumento, T.DataRegistrazione, DataDocumento = T.DataRegistrazione, T.Commento ");
                    sb.Append(" FROM PRDDocTeste T ");
                    sb.Append(" WHERE TipoDocumento = @tipoDocumento ");
                    sb.Append(" AND T.IdDoc = @IdDocumento ");
                    break;
                                                 
                //Produzione-MPS
                case TipologiaDocumento.Mps:
                    // The type is a literal both in the output column and in the WHERE clause: the
                    // row returns only when the caller passed that same value as `@tipoDocumento`,
                    // and it is then reported with it.
                    sb.Append("SELECT TipoDocumento = 96, IdDocumento = T.IdMPS, NumeroDocumento = T.NumeroMPS, T.DataRegistrazione, DataDocumento = T.DataRegistrazione, T.Descrizione ");
                    sb.Append(" FROM PRDMPSTeste T ");
                    sb.Append(" WHERE @tipoDocumento = 96 ");
                    sb.Append(" AND T.IdMPS = @IdDocumento ");
                    break;
                //Produzione-Avanzamento
                case TipologiaDocumento.AvanzamentoFeedBack:
                    // Progress feedback joins each feedback to its phase row on document and line
                    // id. No NumeroDocumento or DataDocumento is selected, so those properties are
                    // not filled from this query.
                    sb.Append("SELECT TipoDocumento = 94, IdDocumento = AF.IdFeedback, DataRegistrazione = DataReg,  ");
                    sb.Append("AF.CodCausale, F.TipoRiga, F.Descrizione ");
                    sb.Append("FROM PRDDocAvanzamentoFasi AF ");
                    sb.Append("INNER JOIN PRDDocFasi F ");
                    sb.Append("ON AF.IdDocLink = F.IdDoc ");
                    sb.Append("AND AF.IdRigaLink = F.IdRiga ");
                    sb.Append(" WHERE @tipoDocumento = 94 ");
                    sb.Append(" AND AF.IdFeedback = @IdDocumento ");
                    break;

                case TipologiaDocumento.Contratto:
                    // Contract: the number comes from NumeroContratto and both dates from
                    // DataRegistrazione; the counterparty is LEFT joined, so contracts without one
                    // are still read.
                    sb.Append("SELECT TipoDocumento = 98, IdDocumento = T.IdDoc, NumeroDocumento = T.NumeroContratto, T.DataRegistrazione, DataDocumento = T.DataRegistrazione, T.Descrizione, T.IdAnagrafica, A.RagioneSociale ");
                    sb.Append(" FROM CRMContratti T ");
                    sb.Append(" LEFT JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                    sb.Append(" WHERE @tipoDocumento = 98 ");
                    sb.Append(" AND T.IdDoc = @IdDocumento ");
                    break;
                case TipologiaDocumento.PreventivoCommessa:
                    // Project estimate: same literal-type pattern, keyed by `IdPreventivo`, with
                    // Note as the text column.
                    sb.Append("SELECT TipoDocumento = 20, IdDocumento = T.IdPreventivo, NumeroDocumento = T.NumeroPreventivo, T.DataRegistrazione, DataDocumento = T.DataRegistrazione, T.Note, T.IdAnagrafica, A.RagioneSociale ");
                    sb.Append(" FROM ANAPreventiviCommessa T ");
                    sb.Append(" LEFT JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
                    sb.Append(" WHERE @tipoDocumento = 20 ");
                    sb.Append(" AND T.IdPreventivo = @IdDocumento ");
                    break;
                 case TipologiaDocumento.Sollecito:
                    // Reminder: joined to its lines, so the query can return one row per line,
                    // each with that line's counterparty.
                    sb.Append("SELECT TipoDocumento = 34, IdDocumento = T.IdSollecito, R.IdAnagrafica, A.RagioneSociale ");
                    sb.Append("FROM COGSollecitiTeste T  ");
                    sb.Append(" INNER JOIN COGSollecitiRighe R ON T.IdSollecito = R.IdSollecito ");
                    sb.Append(" LEFT JOIN STDAnagrafiche A ON R.IdAnagrafica = A.IdAnagrafica ");
                    sb.Append(" WHERE @tipoDocumento = 34");
                    sb.Append(" AND T.IdSollecito = @IdDocumento ");
                    break;
            }
            // Maps the result of whichever query was built into a single `DocumentoGenerico` and
            // returns it to `CreateEDI`.
            return db.ExecuteRead<DocumentoGenerico>(sb.ToString(), parameters);


        }
    }
}
