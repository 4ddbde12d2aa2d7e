/*
 * Backs a counterparty dashboard that reads documents, accounting entries, due dates and revenue
 * charts for one customer, supplier or other registry type over the current fiscal year. Read
 * fills the entity with the fiscal-year range, the purchase and sales discount counts, default
 * chart settings and per-item visibility flags. The "Refresh" action then calls LeggiDocumenti,
 * which registers named lazy grids according to the licensed modules and, when charts are on, runs
 * the revenue stored procedure four times. The names registered there are the keys that
 * OnLoadLazyPagedData and OnLoadLazyPagedData1N switch on to build each grid's parameters and
 * query. mResult is shared state: Action creates it and LeggiDocumenti appends to it, so
 * LeggiDocumenti needs Action to run first.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.CRM
{
    /// <summary>
    /// The constructor is protected, so only derived types can create this engine.
    /// </summary>
    public class CruscottoControparteEngine : DataViewEngineBase
    {
        /// <summary>
        /// Result of the action in progress. Action replaces it with a new ResultEntity on every
        /// call, and LeggiDocumenti adds to it without creating one, so calling LeggiDocumenti
        /// before Action would work on a null or stale result.
        /// </summary>
        protected ResultEntity mResult;
        #region Constructor and Destructor
        /// <summary>
        /// Passes the item name to the base engine unchanged.
        /// </summary>
        protected CruscottoControparteEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Typed view over the base mEntity field. The cast throws InvalidCastException if the base
        /// holds an entity of any other type.
        /// </summary>
        protected CruscottoControparteEntity Entity
        {
            // No copy is made, so writes through this property change mEntity itself.
            get { return (CruscottoControparteEntity)mEntity; }
        }
        #endregion

        #region DataViewEngine Method
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            // The base read runs first. The assignments below then overwrite the dates, discount
            // counts and chart settings on the entity.
            base.Read(param);

            // The fiscal year supplies the date range. It reaches every document query and the
            // chart procedure as @DataInizio and @DataFine, with both bounds inclusive in the SQL
            // shown here.
            Common.Esercizio e = AlbeTorCommon.GetEsercizio(AlbeTor);
            Entity.DataInizio = e.DataInizio;
            Entity.DataFine = e.DataFine;

            ParametriAziendaAcquisti paAcquisti = AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor);
            // Number of discount columns configured for purchases, taken from the company
            // purchasing parameters.
            Entity.NumeroScontiAcquisti = paAcquisti.NumeroScontiAcquisto;

            ParametriAziendaVendite paVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            // The same for sales, from the company sales parameters.
            Entity.NumeroScontiVendite = paVendite.NumeroScontiVendita;

            // Charts start off. Until VisualizzaGrafici is set true, a Refresh skips all four
            // stored-procedure calls in LeggiDocumenti.
            Entity.VisualizzaGrafici = false;
            // Only the chart type is set here. The data for these charts comes from
            // LeggiDocumenti.
            Entity.TipoGraficoFatturato = ChartType.Bar;
            Entity.TipoGraficoFatturatoArticoliServizi = ChartType.Pie;

            // Visualizzazioni voci
            LeggiVisibilitaVoci();

            // Returns the same entity instance that was just filled.
            return Entity;
        }

        /// <summary>
        /// Only delegates to the base and adds no checks of its own.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        /// <summary>
        /// Each call starts from a new, empty result. Only the exact, case-sensitive name "Refresh"
        /// does any work; any other name returns that empty result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            mResult = new ResultEntity();

            //Esecuzione action
            if (actionName == "Refresh")
                mResult = LeggiDocumenti();
            
            return mResult;
        }
        #endregion

        #region Protected virtual method

        /// <summary>
        /// Registers grids by name only: LazyPagedData1N for header/row pairs and LazyPagedData for
        /// flat lists. Their rows are loaded later through OnLoadLazyPagedData1N or
        /// OnLoadLazyPagedData, which receive the same names. For an Agente nothing is added, and
        /// mResult comes back as Action created it.
        /// </summary>
        protected virtual ResultEntity LeggiDocumenti()
        {
            //Popolamento LazyPagedData
            if (Entity.TipoAnagrafica != TipoAnagrafica.Agente)
            {
                // Warehouse movements are registered only when the Magazzino module is licensed,
                // as a header/row pair plus a flat row list.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
                {
                    //Lettura Cartelle documento
                    mResult.Data.Add(new LazyPagedData1N("DettaglioMovimentiMagazzino"));

                    //Lettura Cartelle righe
                    mResult.Data.Add(new LazyPagedData("DettaglioMovimentiMagazzinoRighe"));
                }

                // Accounting grids need the Contabilita license. The provisional set below is
                // nested inside this block, so it needs both Contabilita and PrimeNoteProvvisorie.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                {
                    //Lettura Cartelle documento
                    mResult.Data.Add(new LazyPagedData1N("DettaglioPNDocumentoFatture"));

                    // Credit notes use the same header/row queries as invoices.
                    // OnLoadLazyPagedData1N tells them apart with @SegnoIva -1.
                    mResult.Data.Add(new LazyPagedData1N("DettaglioPNDocumentoNoteCredito"));

                    // Entries without an IVA register, loaded with @TipoRegIva 0.
                    mResult.Data.Add(new LazyPagedData1N("DettaglioPNContabili"));

                    //Lettura Cartelle generiche
                    mResult.Data.Add(new LazyPagedData("DettaglioScadenze"));

                    //Lettura Cartelle provvisorie
                    if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
                    {
                        //Lettura Cartelle documento provvisorie
                        mResult.Data.Add(new LazyPagedData1N("DettaglioPNDocumentoFattureProvvisorie"));

                        // Provisional counterparts of the grids above. Their loaders differ only
                        // by passing @Provvisoria true.
                        mResult.Data.Add(new LazyPagedData1N("DettaglioPNDocumentoNoteCreditoProvvisorie"));

                        mResult.Data.Add(new LazyPagedData1N("DettaglioPNContabiliProvvisorie"));

                        //Lettura cartelle generiche provvisorie
                        mResult.Data.Add(new LazyPagedData("DettaglioScadenzeProvvisorie"));                        
                    }

                    mResult.Data.Add(new LazyPagedData("DettaglioArticoliClientiFornitori"));
                }

                // All four chart queries use the same procedure, Entity.StoredProcedureFatturato,
                // the same DataDB instance and one shared parameter set. Only @Tipo changes
                // between calls.
                if (Entity.VisualizzaGrafici)
                {
                    // Same filter set as CreaParametriDocumenti plus @Tipo, but without
                    // @TipoAnagrafica.
                    DataParameters parameters = new DataParameters();
                    parameters.Add(new DataParameter("@DataInizio", DataType.Date, Entity.DataInizio));
                    parameters.Add(new DataParameter("@DataFine", DataType.Date, Entity.DataFine));
                    parameters.Add(new DataParameter("@Tipo", DataType.Int, TipoGrafico.FatturatoTotaleAnno));
                    parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
                    parameters.Add(new DataParameter("@CodDivisa", DataType.String, Entity.Divisa));

                    DataDB dataDB = DataDBFactory.DBCreate();
                    // The first call asks for yearly totals. Each row carries the current,
                    // previous and historical amounts in Attuale, Precedente and Storico.
                    List<DatiGraficoCruscottoControparteCRM> datiFatturato = dataDB.ExecuteStoredProc<List<DatiGraficoCruscottoControparteCRM>>(Entity.StoredProcedureFatturato, parameters);
                    List<DatiGraficoCruscottoControparteCRM> datiGraficoFatturato = new List<DatiGraficoCruscottoControparteCRM>();

                    // Each returned row is split into three bars labelled by year. If DataFine
                    // falls in year N, the labels are N for Attuale, N-1 for Precedente and N-2
                    // for Storico, and the other two numeric values are 0. An empty result gives
                    // an empty series, and several rows give three bars per row.
                    foreach (DatiGraficoCruscottoControparteCRM d in datiFatturato)
                    {
                        datiGraficoFatturato.Add(new DatiGraficoCruscottoControparteCRM(Entity.DataFine.Year.ToString(), d.Attuale, 0, 0));
                        datiGraficoFatturato.Add(new DatiGraficoCruscottoControparteCRM(Entity.DataFine.AddYears(-1).Year.ToString(), d.Precedente, 0, 0));
                        datiGraficoFatturato.Add(new DatiGraficoCruscottoControparteCRM(Entity.DataFine.AddYears(-2).Year.ToString(), d.Storico, 0, 0));
                    }

                    mResult.Data.Add("GraficoFatturatoControparte", datiGraficoFatturato);

                    // The parameter is changed in place on the shared set, so each following call
                    // sees only the @Tipo value set just before it. The remaining three series are
                    // stored exactly as the procedure returns them.
                    parameters.FindByName("Tipo").Value = (short)TipoGrafico.FatturatoArticoliServizi;
                    List<DatiGraficoCruscottoControparteCRM> datiFatturatoArticoliServizi = dataDB.ExecuteStoredProc<List<DatiGraficoCruscottoControparteCRM>>(Entity.StoredProcedureFatturato, parameters);
                    mResult.Data.Add("GraficoFatturatoArticoliServizi", datiFatturatoArticoliServizi);

                    parameters.FindByName("Tipo").Value = (short)TipoGrafico.FatturatoCategoriaMerceologica;
                    List<DatiGraficoCruscottoControparteCRM> datiFatturatoCategoriaMerceologica = dataDB.ExecuteStoredProc<List<DatiGraficoCruscottoControparteCRM>>(Entity.StoredProcedureFatturato, parameters);
                    mResult.Data.Add("GraficoFatturatoCategoriaMerceologica", datiFatturatoCategoriaMerceologica);

                    parameters.FindByName("Tipo").Value = (short)TipoGrafico.CategorieStatisticheVenditaAcquisto;
                    List<DatiGraficoCruscottoControparteCRM> datiFatturatoCategoriaStatistiche = dataDB.ExecuteStoredProc<List<DatiGraficoCruscottoControparteCRM>>(Entity.StoredProcedureFatturato, parameters);
                    mResult.Data.Add("GraficoFatturatoCategoriaStatistica", datiFatturatoCategoriaStatistiche);

                }
            }
            return mResult;
        }
        #endregion

        #region Protected override and method

        /// <summary>
        /// Builds the due-date parameter set for every name, including the warehouse rows case,
        /// which uses its own set. This means the customer or supplier lookup in
        /// ParametriComuniScadenze runs on each call. Any name without a case returns null.
        /// </summary>
        protected override AbstractPagedData OnLoadLazyPagedData(string name)
        {
            DataParameters parameters = ParametriComuniScadenze();

            switch (name)
            {
                case "DettaglioScadenze":
                    // Both due-date grids call CRMEstrattoCruscotto with the same base parameters.
                    // They differ only in the @Provvisorie flag and in which of the two TT
                    // parameters is passed as an empty string.
                    parameters.Add(new DataParameter("@Provvisorie", DataType.Boolean, false));
                    parameters.Add(new DataParameter("@TTDettaglioScadenzeProvvisorie", DataType.String, string.Empty));
                    return CreateTempTableSP<Scadenziario.RigaScadenza>(name, "CRMEstrattoCruscotto", parameters);

                case "DettaglioScadenzeProvvisorie":
                    parameters.Add(new DataParameter("@Provvisorie", DataType.Boolean, true));
                    parameters.Add(new DataParameter("@TTDettaglioScadenze", DataType.String, string.Empty));
                    return CreateTempTableSP<Scadenziario.RigaScadenza>(name, "CRMEstrattoCruscotto", parameters);

                case "DettaglioMovimentiMagazzinoRighe":
                    // This case ignores the due-date parameters and uses the document filter set,
                    // which supplies @IdAnagrafica, @TipoAnagrafica and the two dates used in the
                    // SQL below.
                    DataParameters parametersDocumento = CreaParametriDocumenti();

                    // Selects the row view INTO the TBL_NAME token, which is left in the text for
                    // CreateTempTable. The date filter is on DataReg and includes both ends.
                    // @CodDivisa is passed but not used in this query.
                    string select = @"SELECT *
                                    INTO TBL_NAME
                                    FROM CRMViewRigheDocumentiMagazzino
                                    WHERE idAnagrafica = @IdAnagrafica AND TipoCliFor = @TipoAnagrafica AND DataReg >= @DataInizio
	                                        AND DataReg <= @DataFine ";

                    return CreateTempTable<TestaRigaDocumentoMagazzinoCruscottoControparte>(name, select, parametersDocumento);

                default: return null;
            }
        }

        /// <summary>
        /// Every case starts from a new CreaParametriDocumenti set and adds its own filters. The
        /// same parameter instance goes to both the header query and the row query, and the
        /// PropertyRelation pairs each header with its rows by an equal key.
        /// </summary>
        protected override AbstractPagedData1N OnLoadLazyPagedData1N(string name)
        {
            DataParameters parameters = CreaParametriDocumenti();
            string dataKey;

            switch (name)
            {
                case "DettaglioMovimentiMagazzino":
                    // Warehouse headers and rows are joined on IdMovMag. @TipoDocumento restricts
                    // them to warehouse movements.
                    parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.MovimentoDiMagazzino));

                    return CreatePagedData1N<TestaDocumentoMagazzinoCruscottoControparte, RigaDocumentoMagazzinoCruscottoControparte>(name,
                        "TesteDocumentiCruscottoControparteMagazzino", parameters,
                        "RigheDocumentiCruscottoControparteMagazzino", parameters,
                        new PropertyRelation("IdMovMag", "IdMovMag", DataType.Int));

                // The six accounting cases form a grid of three kinds by two states. Invoices use
                // @SegnoIva 1 and credit notes use -1, both with the entity's register type.
                // Accounting-only entries use @TipoRegIva 0 and pass no @SegnoIva. @Provvisoria
                // selects final (false) or provisional (true) entries.
                case "DettaglioPNDocumentoFatture":
                    dataKey = "RigheDocumentiCruscottoContropartePNDocumento";

                    // TipoRegistro is cast to short before it is wrapped as an Int parameter.
                    parameters.Add(new DataParameter("@TipoRegIva", DataType.Int, (short)Entity.TipoRegistro));
                    parameters.Add(new DataParameter("@SegnoIva", DataType.Int, 1));
                    parameters.Add(new DataParameter("@Provvisoria", DataType.Boolean, false));

                    return CreatePagedData1N<TestaPNDocumentoCruscottoControparte,RigaPNDocumentoCruscottoControparte>(name,
                        "TesteDocumentiCruscottoContropartePNDocumento", parameters,
                        dataKey, parameters,
                        new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int));

                // Same queries and relation as the invoice case. Only the sign value differs.
                case "DettaglioPNDocumentoNoteCredito":
                    dataKey = "RigheDocumentiCruscottoContropartePNDocumento";

                    parameters.Add(new DataParameter("@TipoRegIva", DataType.Int, (short)Entity.TipoRegistro));
                    parameters.Add(new DataParameter("@SegnoIva", DataType.Int, -1));
                    parameters.Add(new DataParameter("@Provvisoria", DataType.Boolean, false));

                    return CreatePagedData1N<TestaPNDocumentoCruscottoControparte, RigaPNDocumentoCruscottoControparte>(name,
                        "TesteDocumentiCruscottoContropartePNDocumento", parameters,
                        dataKey, parameters,
                        new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int));

                // Uses the separate accounting header and row queries, still joined on
                // IdPrimaNota.
                case "DettaglioPNContabili":
                    dataKey = "RigheDocumentiCruscottoContropartePNContabili";                    

                    parameters.Add(new DataParameter("@TipoRegIva", DataType.Int, 0));
                    parameters.Add(new DataParameter("@Provvisoria", DataType.Boolean, false));

                    return CreatePagedData1N<TestaPNDocumentoCruscottoControparte, RigaPNDocumentoCruscottoControparte>(name,
                        "TesteDocumentiCruscottoContropartePNContabili", parameters,
                        dataKey, parameters,
                        new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int));

                // Same as DettaglioPNDocumentoFatture except that @Provvisoria is true.
                case "DettaglioPNDocumentoFattureProvvisorie":
                    dataKey = "RigheDocumentiCruscottoContropartePNDocumento";                    

                    parameters.Add(new DataParameter("@TipoRegIva", DataType.Int, (short)Entity.TipoRegistro));
                    parameters.Add(new DataParameter("@SegnoIva", DataType.Int, 1));
                    parameters.Add(new DataParameter("@Provvisoria", DataType.Boolean, true));

                    return CreatePagedData1N<TestaPNDocumentoCruscottoControparte, RigaPNDocumentoCruscottoControparte>(name,
                        "TesteDocumentiCruscottoContropartePNDocumento", parameters,
                        dataKey, parameters,
                        new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int));

                // Same as DettaglioPNDocumentoNoteCredito except that @Provvisoria is true.
                case "DettaglioPNDocumentoNoteCreditoProvvisorie":
                    dataKey = "RigheDocumentiCruscottoContropartePNDocumento";

                    parameters.Add(new DataParameter("@TipoRegIva", DataType.Int, (short)Entity.TipoRegistro));
                    parameters.Add(new DataParameter("@SegnoIva", DataType.Int, -1));
                    parameters.Add(new DataParameter("@Provvisoria", DataType.Boolean, true));

                    return CreatePagedData1N<TestaPNDocumentoCruscottoControparte, RigaPNDocumentoCruscottoControparte>(name,
                        "TesteDocumentiCruscottoContropartePNDocumento", parameters,
                        dataKey, parameters,
                        new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int));

                // Same as DettaglioPNContabili except that @Provvisoria is true.
                case "DettaglioPNContabiliProvvisorie":
                    dataKey = "RigheDocumentiCruscottoContropartePNContabili";

                    parameters.Add(new DataParameter("@TipoRegIva", DataType.Int, 0));
                    parameters.Add(new DataParameter("@Provvisoria", DataType.Boolean, true));

                    return CreatePagedData1N<TestaPNDocumentoCruscottoControparte, RigaPNDocumentoCruscottoControparte>(name,
                        "TesteDocumentiCruscottoContropartePNContabili", parameters,
                        dataKey, parameters,
                        new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int));            

                default: return null;
            }
        }

        /// <summary>
        /// Builds a new parameter set for the due-date procedure on each call. The account code is
        /// looked up only for Cliente and Fornitore. Any other registry type, or a lookup that
        /// returns null, leaves it as an empty string.
        /// </summary>
        protected DataParameters ParametriComuniScadenze()
        {
            DataParameters parameters = new DataParameters();

            string conto = string.Empty;

            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    AnagraficaCliente cliente = (AnagraficaCliente)AlbeTorCommon.GetAnagraficaCliente(AlbeTor, Entity.IdAnagrafica);
                    if (cliente != null) conto = cliente.Conto;
                    break;
                case TipoAnagrafica.Fornitore:
                    AnagraficaFornitore fornitore = (AnagraficaFornitore)AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, Entity.IdAnagrafica);
                    if (fornitore != null) conto = fornitore.Conto;
                    break;
            }

            // The document, document-type, due-date and instalment ids are fixed at 0. Currency
            // and registry come from the entity.
            parameters.Add(new DataParameter("@TipoInterrogazione", DataType.Int, TipoInterrogazioneScadenzari.Estratto));
            parameters.Add(new DataParameter("@IdAna", DataType.Int, Entity.IdAnagrafica));
            parameters.Add(new DataParameter("@TipoAna", DataType.Int, (int)Entity.TipoAnagrafica));
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, 0));
            parameters.Add(new DataParameter("@DivisaDocumento", DataType.String, Entity.Divisa));
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, 0));
            parameters.Add(new DataParameter("@IdScadenza", DataType.Int, 0));
            parameters.Add(new DataParameter("@NrRata", DataType.Int, 0));

            //Controllo Licenza Scadenzario
            if (LicenseHelper.IsEnabled(ModuliGestionali.Scadenze))
                parameters.Add(new DataParameter("@CodiceConto", DataType.String, conto));
            else
                parameters.Add(new DataParameter("@CodiceConto", DataType.String, string.Empty));

            //Controllo Licenza Gestione Distinte Transfert
            if ((LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze)) && (Entity.TipoAnagrafica == TipoAnagrafica.Fornitore))
                parameters.Add(new DataParameter("@StatoAutorizzScad", DataType.Int, (short)1));
            else
                parameters.Add(new DataParameter("@StatoAutorizzScad", DataType.Int, (short)0));

            return parameters;
        }

        /// <summary>
        /// Returns a new instance on every call, so each caller can add case-specific parameters
        /// without affecting other grids. It carries the registry, the fiscal-year dates and the
        /// currency.
        /// </summary>
        protected DataParameters CreaParametriDocumenti()
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, Entity.TipoAnagrafica));
            parameters.Add(new DataParameter("@DataInizio", DataType.Date, Entity.DataInizio));
            parameters.Add(new DataParameter("@DataFine", DataType.Date, Entity.DataFine));
            parameters.Add(new DataParameter("@CodDivisa", DataType.String, Entity.Divisa));

            return parameters;
        }

        protected virtual string ComponiSqlPrezziArticoli(bool isCicloAttivo)
        {
            // DESC applies only to the document number. The earlier sort keys are ascending.
            string select = @"SELECT r.TipoRiga, art.CodArt, art.Descrizione, t.DataDocumento, t.NumeroDocumento,r.CodUnMis, r.Qta, r.QtaBase, 
	                            r.ValoreUnitario,r.PercSconto1, r.PercSconto2, r.PercSconto3, r.PercSconto4, t.CodDivisa, t.TipoDocumento, t.IdDoc 
                            INTO TBL_NAME
                            FROM {NomeTabellaTeste} t 
	                            INNER JOIN {NomeTabellaRighe} r ON t.idDOC = r.idDoc
	                            INNER JOIN MagAnagraficaArticoli art ON r.CodArt = art.CodArt
                            WHERE t.idAnagrafica = @IdAnagrafica AND t.TipoAnagrafica = @TipoAnagrafica 
	                            AND t.DataRegistrazione >= @DataInizio
                                AND t.CodDivisa = @CodDivisa
	                            AND t.DataRegistrazione <= @DataFine AND t.TipoDocumento = @TipoDocumento
	                            AND isnull(t.StatoChiusura,0) <> 2 AND Chiusa = 0
                            ORDER BY r.TipoRiga, art.codart, art.descrizione,t.datadocumento, t.numerodocumento DESC";

            // String.Replace substitutes every occurrence of each placeholder.
            if (isCicloAttivo)
            {
                select = select.Replace("{NomeTabellaTeste}", "ATTDocTeste");
                select = select.Replace("{NomeTabellaRighe}", "ATTDocRighe");
            }
            else
            {
                select = select.Replace("{NomeTabellaTeste}", "PASDocTeste");
                select = select.Replace("{NomeTabellaRighe}", "PASDocRighe");
            }

            return select;
        }

        protected virtual string ComponiSqlArticoliClientiFornitori(bool isCliente)
        {
            string tmp = string.Empty;

            if (isCliente)
            {
                tmp = @"SELECT ArtCliFor.artCliente, ArtCliFor.CostoSped, ArtCliFor.QtaMin,
	                        ArtCliFor.QtaUltVen, ArtCliFor.CodUnMis, ArtCliFor.ImpUltVen, ArtCliFor.DataUltVen, ArtCliFor.UltCodPag, ArtCliFor.UltSconto, ArtCliFor.PercUltimoSconto1, 
	                        ArtCliFor.PercUltimoSconto2, ArtCliFor.PercUltimoSconto3, ArtCliFor.PercUltimoSconto4, 
                            ArtCliFor.UltScontoAValore, AL.CodLotto, AM.CodMatricola, 
                            AV1.CodVariante as Variante1, AV2.CodVariante as Variante2, AV3.CodVariante as Variante3, AV4.CodVariante as Variante4, AV5.CodVariante as Variante5, ";
            }
            else
            {
                tmp = @"SELECT ArtCliFor.artFornitore, ArtCliFor.CostoSped, ArtCliFor.QtaMin, 
                            ArtCliFor.QtaUltAcq, ArtCliFor.CodUnMis, ArtCliFor.ImpUltAcq, ArtCliFor.DataUltAcq, ArtCliFor.UltCodPag, ArtCliFor.UltSconto, ArtCliFor.PercUltimoSconto1, 
                            ArtCliFor.PercUltimoSconto2, ArtCliFor.PercUltimoSconto3, ArtCliFor.PercUltimoSconto4, 
                            ArtCliFor.UltScontoAValore, AL.CodLotto, AM.CodMatricola, 
                            AV1.CodVariante as Variante1, AV2.CodVariante as Variante2, AV3.CodVariante as Varienate3, AV4.CodVariante as Variante4, AV5.CodVariante as Variante5, ";
            }

            // The LEFT JOINs keep articles that have no last lot, serial number or variant; those
            // columns come back null. Only article types 0, 1 and 4 are selected.
            tmp += @" art.TipoArticolo, art.CodArt, art.Descrizione, ArtCliFor.TipoDocumento, ArtCliFor.IdDocumento 
                           INTO TBL_NAME
                           FROM {NomeTabellaArticoli} ArtCliFor
                            INNER JOIN MagAnagraficaArticoli Art ON ArtCliFor.CodArt = Art.CodArt
                            LEFT JOIN MagAnagraficaLotti AL ON ArtCliFor.UltLotto = AL.IdLotto
                            LEFT JOIN MagAnagraficaMatricole AM ON ArtCliFor.UltMatricola = AM.IdMatricola
                            LEFT JOIN MAGVariantiRighe AV1 ON ArtCliFor.UltVariante1 = AV1.IdVariante
                            LEFT JOIN MAGVariantiRighe AV2 ON ArtCliFor.UltVariante2 = AV2.IdVariante
                            LEFT JOIN MAGVariantiRighe AV3 ON ArtCliFor.UltVariante3 = AV3.IdVariante
                            LEFT JOIN MAGVariantiRighe AV4 ON ArtCliFor.UltVariante4 = AV4.IdVariante
                            LEFT JOIN MAGVariantiRighe AV5 ON ArtCliFor.UltVariante5 = AV5.IdVariante
                           WHERE ArtCliFor.idAnagrafica = @IdAnagrafica AND CodUltDivisa = @CodDivisa 
                                AND (art.TipoArticolo = 0 OR art.TipoArticolo = 1 OR art.TipoArticolo = 4)
                           ORDER BY art.TipoArticolo, art.codart";

            // isCliente picks the customer or the supplier article table for the FROM placeholder.
            if (isCliente)
            {
                tmp = tmp.Replace("{NomeTabellaArticoli}", "MagArticoliClienti");
            }
            else
            {
                tmp = tmp.Replace("{NomeTabellaArticoli}", "MagArticoliFornitori");
            }

            return tmp;
        }

        /// <summary>
        /// Query per comporre la maschera Cruscotto
        /// </summary>
        protected virtual string ComponiSql(string name)
        {
            // Stays empty when the name matches none of the cases below, and that empty string is
            // then put in place of the table placeholder.
            string parameterValue = string.Empty;
            // Generic template for the document row grids. Its filters need @IdAnagrafica,
            // @TipoAnagrafica, both dates and @TipoDocumento.
            string sql = @"SELECT R.*
                            INTO TBL_NAME
                            FROM {NomeTabella} R
                            WHERE idAnagrafica = @IdAnagrafica AND TipoAnagrafica = @TipoAnagrafica AND DataRegistrazione >= @DataInizio
	                            AND DataRegistrazione <= @DataFine AND TipoDocumento = @TipoDocumento";

            switch (name)
            {
                // Seven row-grid names read the active-cycle view. The supplier-side
                // DDTEmessiFornitore is among them, because the view is chosen by document cycle
                // and not by registry type.
                case "DettaglioDDTEmessiRighe":
                case "DettaglioOfferteVenditaRighe":
                case "DettaglioOrdiniClienteRighe":
                case "DettaglioFattureEmesseRighe":
                case "DettaglioRicevuteFiscaliRighe":
                case "DettaglioNoteCreditoEmesseRighe":
                case "DettaglioDDTEmessiFornitoreRighe":
                    parameterValue = "CRMViewRigheDocumentiCicloAttivo";
                    break;
                // Seven names read the passive-cycle view, including DDTRicevutiCliente.
                case "DettaglioOrdiniFornitoreRighe":
                case "DettaglioFattureRicevuteRighe":
                case "DettaglioOrdiniLavorazioneRighe":
                case "DettaglioDDTRicevutiClienteRighe":
                case "DettaglioRichiesteOffertaFornitoreRighe":
                case "DettaglioDDTRicevutiRighe":
                case "DettaglioNoteCreditoRicevuteRighe":
                    parameterValue = "CRMViewRigheDocumentiCicloPassivo";
                    break;
            }

            return sql.Replace("{NomeTabella}", parameterValue);
        }

        /// <summary>
        /// Fills the entity's visibility map from one data layer, one entry per dashboard item.
        /// Each key mirrors the item it checks, except DistintaEffetti, which is true when any of
        /// DistintaEffetti, GestioneIncassi or GestionePagamenti is visible.
        /// </summary>
        protected virtual void LeggiVisibilitaVoci()
        {
            UtilityGestionaleDataLayer dalCORE = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            Entity.DictItemVisibility.Add("PrimeNoteDocumenti", dalCORE.IsItemVisible("PrimeNoteDocumenti"));
            Entity.DictItemVisibility.Add("PrimeNoteContabili", dalCORE.IsItemVisible("PrimeNoteContabili"));
            Entity.DictItemVisibility.Add("PrimeNoteDocumentiProvv", dalCORE.IsItemVisible("PrimeNoteDocumentiProvv"));
            Entity.DictItemVisibility.Add("PrimeNoteContabiliProvv", dalCORE.IsItemVisible("PrimeNoteContabiliProvv"));
            // The || operator stops at the first item that is visible, so the later IsItemVisible
            // calls run only when the earlier ones return false.
            Entity.DictItemVisibility.Add("DistintaEffetti", dalCORE.IsItemVisible("DistintaEffetti") || dalCORE.IsItemVisible("GestioneIncassi") || dalCORE.IsItemVisible("GestionePagamenti"));
            Entity.DictItemVisibility.Add("GenerazioneSolleciti", dalCORE.IsItemVisible("GenerazioneSolleciti"));
            Entity.DictItemVisibility.Add("OfferteVendita", dalCORE.IsItemVisible("OfferteVendita"));
            Entity.DictItemVisibility.Add("OrdiniCliente", dalCORE.IsItemVisible("OrdiniCliente"));
            Entity.DictItemVisibility.Add("DdtEmessi", dalCORE.IsItemVisible("DdtEmessi"));
            Entity.DictItemVisibility.Add("FattureEmesse", dalCORE.IsItemVisible("FattureEmesse"));
            Entity.DictItemVisibility.Add("NoteAccreditoEmesse", dalCORE.IsItemVisible("NoteAccreditoEmesse"));
            Entity.DictItemVisibility.Add("RicevuteFiscali", dalCORE.IsItemVisible("RicevuteFiscali"));
            Entity.DictItemVisibility.Add("DdtRicevutiDaCliente", dalCORE.IsItemVisible("DdtRicevutiDaCliente"));
            Entity.DictItemVisibility.Add("MovimentiMagazzino", dalCORE.IsItemVisible("MovimentiMagazzino"));
        }
        #endregion    
    }
}
