/*
 * Finds operational documents (active cycle, passive cycle or offers) that match the user's
 * filters, lists them for email sending, prepares a PDF report entity for each row, and marks sent
 * documents. EseguiRefresh resolves the document-number range, adds it to both parameter sets, and
 * builds a master/detail temp table joined on IdAnagrafica; SqlSlave embeds Filtri, which in turn
 * embeds FiltriPerTipoDocumento. Simulation and send checks go to generic base helpers typed on
 * FincatoDocumentoOperativoEngine/Entity and InvioMailOperativiRiga. Most queries use ATT tables
 * when the family is CicloAttivo or Offerta, and PAS tables otherwise.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Specializzazione di InvioMailEngine (vedere) per i documenti operativi.
    /// </summary>
    public class InvioMailOperativiEngine : InvioMailEngine
    {
        #region CTors...

        /// <summary>
        /// Ctor protetto. 
        /// </summary>
        /// <param name="itemName"></param>
        protected InvioMailOperativiEngine(string itemName) : base(itemName) { }

        #endregion

        #region Properties...

        /// <summary>
        /// Uses an `as` cast, so it yields null when mEntity is not an InvioMailOperativiEntity;
        /// every member below that reads Entity depends on the base having loaded the right type.
        /// </summary>
        protected InvioMailOperativiEntity Entity => mEntity as InvioMailOperativiEntity;

        #endregion

        #region Public Methods...

        /// <summary>
        /// Legge il documento (vedere), trattandosi di un elenco dati restituisce 
        /// la funzione della base.
        /// </summary>
        /// <returns></returns>
        protected override AbstractWizardEntity Read()
        {
            // Stores the base result in mEntity so the Entity property sees the entity just read.
            mEntity = base.Read();
            return mEntity;
        }

        /// <summary>
        /// Requires riga to be an InvioMailOperativiRiga; otherwise the cast on the format line is
        /// null and reading NumeroDocumento throws.
        /// </summary>
        protected override string ComponiDescrizione(InvioMailRiga riga)
        {
            FormatInfo dataFormatInfo = CurrentUserContext.Data(UserContext.Current);
            var sb = new StringBuilder();
            sb.Append(base.ComponiDescrizione(riga));
            // Appends the number and date after the base text, e.g. "… N. 000123 Del " followed by
            // the date in the current user's format.
            sb.AppendFormat("N. {0} Del {1} ", (riga as InvioMailOperativiRiga).NumeroDocumento, riga.DataDocumento.ToString(dataFormatInfo));

            return sb.ToString();
        }
        #endregion

        #region Protected / Virtual Methods...

        protected override ResultEntity EseguiSimulazione()
        {
            mResult = base.EseguiSimulazione();
            // Runs the generic simulation over the base result with the operational report types,
            // so every row is rendered through FincatoDocumentoOperativoEngine.
            Simulazione<FincatoDocumentoOperativoEngine, FincatoDocumentoOperativoEntity, InvioMailOperativiRiga>(mResult);

            return mResult;
        }

        protected override ResultEntity EseguiControlloInvioEMail(bool esito)
        {
            return ControlloInvioEmail<FincatoDocumentoOperativoEngine, FincatoDocumentoOperativoEntity, InvioMailOperativiRiga>(esito);
        }

        /// <summary>
        /// The report entity must be a FincatoDocumentoOperativoEntity, since each assignment below
        /// casts to it.
        /// </summary>
        protected override void CompilaReportEntity(InvioMailBaseReportEntity reportEntity, InvioMailRiga riga)
        {
            base.CompilaReportEntity(reportEntity, riga);
            ((FincatoDocumentoOperativoEntity)reportEntity).IdDocumento = riga.IdDocumento;
            ((FincatoDocumentoOperativoEntity)reportEntity).DaDataDocumento = DBHelper.NullDateValue;
            ((FincatoDocumentoOperativoEntity)reportEntity).ADataDocumento = DBHelper.NullDateValue;
            ((FincatoDocumentoOperativoEntity)reportEntity).OrigineDocumenti = TipoOrigineStampaDocumenti.QueryDaId_Doc;
            // Selects the report layout by key only when a default is configured; otherwise the
            // report source keeps its current selection.
            if (string.IsNullOrWhiteSpace(Entity.FincatoDefault) == false)
                ((FincatoDocumentoOperativoEntity)reportEntity).ReportSources.SelectedItem = ((FincatoDocumentoOperativoEntity)reportEntity).ReportSources[Entity.FincatoDefault];
            // Must run after IdDocumento is set, because it reads it. It replaces the null date
            // bounds with the document's own number and date, and the PDF description is built
            // only after that.
            LeggiInfoDocumento(reportEntity);
            ((FincatoDocumentoOperativoEntity)reportEntity).CompiniDescrizioneFilePdf();           
        }

        protected override ResultEntity EseguiRefresh()
        {
            mResult = base.EseguiRefresh();

            // Links each detail row to its master row by IdAnagrafica, grouping documents under
            // their counterparty.
            PropertyRelation relation = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.String);

            // Master and detail each get their own GetDataParameters call, and the same number
            // bounds are added to both so that both queries filter alike.
            DataParameters masterParam = Entity.GetDataParameters("Filtri");
            DataParameters slaveParams = Entity.GetDataParameters("Filtri");
            // Normalises the entered number range using the declared length of ANumeroDocumento
            // and the family's table name; the two returned values become the lower and upper
            // bounds.
            var codes = CreateDataLayer<Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DaNumeroDocumento, Entity.ANumeroDocumento, Entity.GetStringLenFromAttribute("ANumeroDocumento"), true, GetNomeTabella(), "NumeroDocumento");
            masterParam.Add(new DataParameter("DaNumeroDocumento", DataType.String, codes[0]));
            masterParam.Add(new DataParameter("ANumeroDocumento", DataType.String, codes[1]));
            slaveParams.Add(new DataParameter("DaNumeroDocumento", DataType.String, codes[0]));
            slaveParams.Add(new DataParameter("ANumeroDocumento", DataType.String, codes[1]));

            var tempTable = CreateTempTable1N<Common.InvioMailTestaControparte, InvioMailOperativiRiga>("Selezione", SqlMaster(), masterParam, SqlSlave(), slaveParams, relation);
            // With no matching counterparty, the result holds a warning and a "CurrentState" of
            // "Filtri" instead of the temp table.
            if (tempTable.Master.IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                mResult.Data.Add("CurrentState", "Filtri");
            }
            else
                mResult.Data.Add(tempTable);

            return mResult;
        }

        protected override string SqlSelectSelezioni()
        {
            var sb = new StringBuilder();
            sb.Append(base.SqlSelectSelezioni());
            // Adds NumeroDocumento to the base column list so selections keep the document number.
            sb.Append(", NumeroDocumento ");
            return sb.ToString();
        }

        protected override string Filtri()
        {
            var sb = new StringBuilder();

            // Produces only the INTO/FROM/JOIN/WHERE tail; SqlSlave puts its SELECT list in front
            // of it.
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.AppendFormat("FROM {0} T ", (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || Entity.TipoFamiglia == TipoFamigliaDocumento.Offerta) ? "ATTDocTeste" : "PASDocTeste");
            sb.AppendFormat("INNER JOIN {0} PROP ", (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || Entity.TipoFamiglia == TipoFamigliaDocumento.Offerta) ? "ATTProprieta" : "PASProprieta");
            sb.Append("ON T.CodProprieta = PROP.CodProprieta ");

            // Only offers join the interventions table, exposing alias C for the
            // CodClasse/CodFornitura columns and the offer numbering filter.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.Offerta)
            {
                sb.Append("INNER JOIN ATTDocInterventi C ");
                sb.Append("ON T.IdDoc = C.IdDoc ");
            }

            sb.Append("INNER JOIN STDAnagrafiche ");
            sb.Append("ON T.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");

            // Joining the client or supplier category table limits rows to counterparties of the
            // chosen kind and provides EscludiDaInvioMail.
            sb.AppendFormat("INNER JOIN {0} CAT ", Entity.TipoAnagrafica == TipoAnagrafica.Cliente ? "STDAnagraficaClienti" : "STDAnagraficaFornitori");
            sb.Append("ON STDAnagrafiche.IdAnagrafica = CAT.IdAnagrafica ");

            // Each filter switches itself off when its parameter is NULL or empty. For example, a
            // null @DaData removes the lower date bound, and @IdAnagrafica = 0 keeps every
            // counterparty.
            sb.Append("WHERE (	@DaData IS NULL ");
            sb.Append(  "OR		T.DataDocumento >= @DaData) ");
            sb.Append("AND	(	@AData IS NULL ");
            sb.Append(  "OR		T.DataDocumento <= @AData) ");
            sb.Append("AND	(	LEN(ISNULL(@DaNumeroDocumento,'')) = 0 ");
            sb.Append(  "OR		NumeroDocumento		>= @DaNumeroDocumento) ");
            sb.Append("AND	(	LEN(ISNULL(@ANumeroDocumento, '')) = 0 ");
            sb.Append(  "OR		NumeroDocumento		<= @ANumeroDocumento) ");
            sb.Append("AND	(	LEN(ISNULL(@Area, '')) = 0 ");
            sb.Append(  "OR		ISNULL(T.CodArea, '') = @Area) ");
            sb.Append("AND	(	@IdAnagrafica = 0 ");
            sb.Append(  "OR		STDAnagrafiche.IdAnagrafica = @IdAnagrafica) ");
            sb.Append("AND	(	LEN(ISNULL(@ProprietaDocumento,'')) = 0 ");
            sb.AppendFormat(  "OR		T.CodProprieta = @ProprietaDocumento) ");
            // The per-type numbering conditions are wrapped in brackets so that their internal ORs
            // stay inside this AND.
            sb.Append("AND "); 
            sb.Append("( ");
            sb.Append(   FiltriPerTipoDocumento());
            sb.Append(") ");
            sb.Append("AND	( T.TipoDocumento = @TipoDocumento) ");
            // Works with AggiornaDocumento, which sets Inviato = 1, so that documents already
            // mailed drop out of later refreshes.
            if (Entity.EscludiInviati)
                sb.Append("AND T.Inviato <> 1 ");
            sb.Append("AND CAT.EscludiDaInvioMail = 0 ");
           

            return sb.ToString();
        }

        protected override string SqlSlave()
        {
            var sb = new StringBuilder();
            sb.Append("SELECT ");
            sb.Append(  "Inviato, IdDocumento = T.IdDoc, T.IdAnagrafica, STDAnagrafiche.RagioneSociale, T.DataRegistrazione, DataDocumento, NumeroDocumento, T.SezionaleIva, ");
            sb.Append(  "T.CodBollettario, T.Partita, T.CodDivisa, T.TotImponibile, T.TotImposta, ");
            // Chooses where CodClasse comes from: the interventions row for the offer family,
            // T.CodClasseOfferta renamed to CodClasse for offer document types, and T.CodClasse in
            // all other cases.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.Offerta)
                sb.Append("C.CodClasse, C.CodFornitura, ");
            else if (Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita || Entity.TipoDocumento == TipologiaDocumento.OffertaFornitore)
                sb.Append("T.CodClasseOfferta AS CodClasse, ");
            else 
                sb.Append(  "T.CodClasse, ");
            sb.Append(  "T.TotDocumento, T.CodPagamento, T.Commento ");

            sb.Append(Filtri());
            // Orders the detail rows by date and then by number inside each counterparty.
            sb.Append("ORDER BY T.DataDocumento, T.NumeroDocumento");
            return sb.ToString();
        }
        protected override void AggiornaDocumento(Common.InvioMailSimulazione mail, DataDB db)
        {
            var sb = new StringBuilder();
            // The document id is sent as an integer parameter instead of being written into the
            // SQL text.
            var param = new DataParameter("@IdDoc", DataType.Int, mail.IdDocumento);

            sb.Append(string.Format("UPDATE {0} SET Inviato = 1 ", (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || Entity.TipoFamiglia == TipoFamigliaDocumento.Offerta) ? "ATTDocTeste" : "PASDocTeste"));
            sb.Append("WHERE IdDoc = @IdDoc ");

            // Runs on the caller's DataDB, not on a new connection, so the update shares whatever
            // context the caller set up.
            db.ExecuteCommand(sb.ToString(), param);
        }

        /// <summary>
        /// Torna il nome della tabella a seconda della famiglia impostata 
        /// </summary>
        /// <returns></returns>
        private string GetNomeTabella()
        {
            // Its result is used only as the table name passed to the number-range normaliser in
            // EseguiRefresh.
            switch (Entity.TipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    return "ATTDocTeste";
                case TipoFamigliaDocumento.CicloPassivo:
                    return "PASDocTeste";
                case TipoFamigliaDocumento.Contabile:
                    return "COGPrimeNoteTeste";
                case TipoFamigliaDocumento.Tutti:
                    return "";
                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Torna le info del documento 
        /// </summary>
        /// <param name="reportEntity"></param>
        private void LeggiInfoDocumento(InvioMailBaseReportEntity reportEntity)
        {
            // Opens its own DataDB, unlike AggiornaDocumento, which receives one from the caller.
            DataDB db = DataDBFactory.DBCreate();
            var SqlText = new StringBuilder();
            var param = new DataParameter("@IdDoc", DataType.Int, ((FincatoDocumentoOperativoEntity)reportEntity).IdDocumento);

            SqlText.Append("SELECT NumeroDocumento, DataDocumento, Accompagnatoria ");
            SqlText.AppendFormat("FROM {0} ", (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || Entity.TipoFamiglia == TipoFamigliaDocumento.Offerta) ? "ATTDocTeste" : "PASDocTeste");
            SqlText.Append("WHERE IdDoc = @IdDoc ");

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, SqlText.ToString(), param);

            // Sets both the lower and the upper bound to the same number and date, so the report
            // covers exactly this document. With no row, the bounds keep the null dates set
            // earlier.
            if (dt.Rows.Count > 0)
            {
                ((FincatoDocumentoOperativoEntity)reportEntity).DaNumeroDocumento = dt.Rows[0].GetField<string>("NumeroDocumento");
                ((FincatoDocumentoOperativoEntity)reportEntity).DaDataDocumento = dt.Rows[0].GetField<DateTime>("DataDocumento");
                ((FincatoDocumentoOperativoEntity)reportEntity).ANumeroDocumento = dt.Rows[0].GetField<string>("NumeroDocumento");
                ((FincatoDocumentoOperativoEntity)reportEntity).ADataDocumento = dt.Rows[0].GetField<DateTime>("DataDocumento");
                ((FincatoDocumentoOperativoEntity)reportEntity).Accompagnatoria = dt.Rows[0].GetField<bool>("Accompagnatoria");
            }
        }

        private string FiltriPerTipoDocumento()
        {
            StringBuilder sb = new StringBuilder();

            // For example, when @TipoDocumento is 3 or 7, a non-empty @Numerazione must equal
            // T.CodBollettario.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                sb.Append("(@TipoDocumento = 2 AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sb.Append(    "OR T.CodClasse = @Numerazione) ");
                // Only the first group (code 2 here, 11/17 in the passive cycle) also applies the
                // @StatoOrdine filter, where 0 means any state.
                sb.Append(    "AND (@StatoOrdine = 0 OR T.StatoOrdine = @StatoOrdine)) ");
                sb.Append("OR (@TipoDocumento IN (3,7) AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sb.Append(    "OR T.CodBollettario = @Numerazione)) ");
                sb.Append("OR (@TipoDocumento = 1 AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sb.Append(    "OR T.CodClasseOfferta = @Numerazione)) ");
                sb.Append("OR (@TipoDocumento IN (4,5,6,54,55,56) AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sb.Append(    "OR T.SezionaleIva = @Numerazione)	) ");
            }

            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                sb.Append("(@TipoDocumento IN (11,17) AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sb.Append(	"OR T.CodClasse = @Numerazione) ");
                sb.Append(	"AND (@StatoOrdine = 0 OR T.StatoOrdine = @StatoOrdine)) ");
                sb.Append("OR (@TipoDocumento IN (12,15) AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sb.Append(	"OR T.CodBollettario = @Numerazione)) ");
                sb.Append("OR (@TipoDocumento = 18 AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sb.Append(	"OR T.CodClasseOfferta = @Numerazione)) ");
                sb.Append("OR (@TipoDocumento IN (13,14,63,64) AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sb.Append(	"OR T.SezionaleIva = @Numerazione)	) ");
            }

            // Offers match the numbering on the interventions table alias C, which Filtri joins
            // only for this family.
            if(Entity.TipoFamiglia == TipoFamigliaDocumento.Offerta)		
            {
                sb.Append("(@TipoDocumento = 97 AND ( Len(ISNULL(@Numerazione,'')) = 0 ");
                sb.Append(    "OR C.CodClasse = @Numerazione)) ");
            }

            return sb.ToString();
        }
        #endregion
    }
}
