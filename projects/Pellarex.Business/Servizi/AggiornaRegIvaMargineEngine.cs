/*
 * Builds and recalculates the margin VAT register (COGRegistroIvaAlMargine) for a month or a
 * quarter, and lists the period's margin documents for display. Read sets the year from the
 * application date and loads whether VAT is settled quarterly. Action then turns Anno and Periodo
 * into a date range. "Refresh" only returns a temp table filled by a stored procedure. "Save"
 * refuses to run if the register for that month or a later one is already printed; otherwise it
 * deletes the range's non-manual rows, re-inserts rows from document lines, computes each sale's
 * margin and finally splits that margin into taxable amount and tax, each step reading columns
 * written by the one before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Servizi 
{
	/// <summary>
	/// Motore dell'entità AggiornaRegIvaMargine.
	/// </summary>
	public class AggiornaRegIvaMargineEngine : ActionViewEngineBase 
    {
		/// <summary>
		/// Costruttore protetto, è una classe EngineBase.
		/// </summary>
		/// <param name="itemName">L'id univoco dell'entità, vedi EngineBase(itemName).</param>
		protected AggiornaRegIvaMargineEngine(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// Entità trattata. Si utilizza un cast per convertire la mEntity in AggiornaRegIvaMargineEntity.
		/// </summary>
		protected AggiornaRegIvaMargineEntity Entity
		{
			get
			{
				// The cast throws InvalidCastException if the base class holds an entity of any
				// other type; every member below reads and writes the entity through this
				// property.
				return (AggiornaRegIvaMargineEntity)mEntity;
			}
		}

		/// <summary>
		/// Prepares the entity for the form: after the base read, the year comes from the
		/// application date, PeriodoTabellato is reset to 0 and the quarterly flag is loaded for
		/// that year.
		/// </summary>
		protected override AbstractActionViewEntity Read(GenericParamEntity param)
		{
			base.Read(param);
			this.Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
			this.Entity.PeriodoTabellato = (short)0;
			// Must run after Anno is set, because the VAT parameters are looked up by that year.
			RiempiIvaTrimestrale();
			return Entity;
		}

        #region Private Members

        /// <summary>
        /// Copies the year's quarterly-VAT flag from the VAT parameters; when none exist for Anno,
        /// Anno is set to 0 and Trimestrale keeps whatever value it already had.
        /// </summary>
        private void RiempiIvaTrimestrale()
        {
            ParametriIva parIva = AlbeTorCommon.GetParametriIva((EDIAbstractFactoryBase)base.AlbeTor, Entity.Anno);
			if (null != parIva)
			{
				Entity.Trimestrale = parIva.IvaTrimestrale;
			}
			else
			{
				Entity.Anno = 0;
			}
        }

        /// <summary>
        /// Runs the requested action over the period derived from Anno and Periodo; an action name
        /// other than "Refresh" or "Save" returns an empty ResultEntity without reading or writing
        /// any table.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity ret = new ResultEntity();
            DateTime dataDa = new DateTime(); 
			// Monthly: the range is the single month Periodo, so Periodo 6 gives day 1 of month 6
			// through the last day of month 6.
			if (!this.Entity.Trimestrale)
			{
				dataDa = DateUtility.PrimoGiornoMese((int)this.Entity.Periodo, (int)this.Entity.Anno);
			}
			else
			{
				// Quarterly: Periodo is taken as the last month of the quarter, so Periodo 6
				// starts the range on day 1 of month 4; Periodo values 3, 6, 9 and 12 give the
				// four quarters.
				dataDa = DateUtility.PrimoGiornoMese(this.Entity.Periodo - 2, (int)this.Entity.Anno);
			}
			// The range ends on the last day of month Periodo in both cases; its Month is the
			// value CheckBollati compares against.
			DateTime dataA = DateUtility.UltimoGiornoMese((int)this.Entity.Periodo, (int)this.Entity.Anno);

            DataDB db = DataDBFactory.DBCreate();
            switch (actionName)
            {
                // Refresh is read-only: it returns the period's margin documents as one temp table
                // in ret.Data.
                case "Refresh":
                    TempTable righe = LeggiDocumentiAlMargine(dataDa, dataA, db);
                    ret.Data.Add(righe);
                    break;
                case "Save":
                    // Saving stops with an error message, before anything is deleted, if the
                    // register for this month or a later one is already marked as printed.
                    if (CheckBollati(db, dataA.Month))
                    {
                        ret.MessageList.Add(new MessageItem("Il registro IVA al margine del periodo o successivo è già stato stampato in definitivo", -1, MessageType.Error));
                        return ret;
                    }
                    // Deleting first lets a repeated Save for the same period rebuild its
                    // automatic rows instead of duplicating them; rows with Manuale set survive.
                    CancellaRegistroIvaMargine(dataDa, dataA, db);
                    RiempiRegistroIvaAlMargine(dataDa, dataA, db);
                    // CalcolaMargine reads the sale rows inserted just before, and ScorporaImposta
                    // then reads the MargineVB values CalcolaMargine has written.
                    CalcolaMargine(dataDa, dataA, db);
                    ScorporaImposta(dataDa, dataA, db);
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Reads the margin documents dated within the range through the stored procedure
        /// COGLeggiDocumentiAlMargine, loading them as RegistroDocumentiAlMargine rows into the
        /// temp table named RigheDocumentiIvaMargine.
        /// </summary>
        private TempTable LeggiDocumentiAlMargine(DateTime dataDa, DateTime dataA, DataDB db)
		{
			DataParameters estremiData = new DataParameters();
			estremiData.Add(new DataParameter("@dallaData", DataType.Date, dataDa));
			estremiData.Add(new DataParameter("@allaData", DataType.Date, dataA));
			return CreateTempTableSP<RegistroDocumentiAlMargine>("RigheDocumentiIvaMargine", "COGLeggiDocumentiAlMargine", estremiData, "CodArt, TipoDocumento, DataRegistrazione, NumeroDocumento");
        }

        /// <summary>
        /// Removes the register rows whose DataRegistrazione falls in the range, both ends included
        /// by BETWEEN, except those flagged Manuale.
        /// </summary>
        private void CancellaRegistroIvaMargine(DateTime dataDa, DateTime dataA, DataDB db)
        {
            DataParameters estremiData = new DataParameters();
            estremiData.Add(new DataParameter("@dallaData", DataType.Date, dataDa));
            estremiData.Add(new DataParameter("@allaData", DataType.Date, dataA));
			StringBuilder strSQL = new StringBuilder();
			strSQL.Clear();
			strSQL.Append("DELETE FROM COGRegistroIvaAlMargine WHERE(DataRegistrazione BETWEEN @dallaData ");
			strSQL.Append("AND @allaData) AND Manuale = 0");
			db.ExecuteCommand(strSQL.ToString(), estremiData);
		}

        /// <summary>
        /// True when at least one COGBollati row has RegIvaMargStampato set for a later year, or
        /// for the entity's year with Mese at or after periodo. With periodo 6, a printed month 9
        /// of the same year blocks the save, while a printed month 5 does not.
        /// </summary>
        private bool CheckBollati(DataDB db, int periodo)
		{
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@anno", DataType.Int, Entity.Anno));
			parameters.Add(new DataParameter("@periodo", DataType.Int, periodo));
			StringBuilder strSql = new StringBuilder();
			strSql.Append("SELECT IdBollato FROM COGBollati WHERE((RegIvaMargStampato <> 0) AND((COGBollati.Anno > @anno) OR(COGBollati.Anno = @anno AND COGBollati.Mese >= @periodo)))");
			return db.ExecuteRead<List<int>>(strSql.ToString(), parameters).Count() > 0;
		}

        /// <summary>
        /// Inserts register rows for six kinds of document line registered in the range, one query
        /// per kind, each handed to ScriviRigaRegistroIvaAlMargine with its operation type. Every
        /// query keeps only articles with IvaAlMargine set, and uses a LEFT OUTER JOIN with an IS
        /// NULL test to skip lines that already have a register row with the same IdDoc, IdRiga and
        /// the TipoOperazione stated in the join, such as manual rows kept by the delete.
        /// </summary>
        private void RiempiRegistroIvaAlMargine(DateTime dataDa, DateTime dataA, DataDB db)
        {
            DataParameters estremiData = new DataParameters();
            estremiData.Add(new DataParameter("@dallaData", DataType.Date, dataDa));
            estremiData.Add(new DataParameter("@allaData", DataType.Date, dataA));
            StringBuilder strSql = new StringBuilder();
            //inserisco gli acquisti fattura esteri
			strSql.Clear();
			// Lines of PASDocTeste document type 13 whose article has SpesaIvaAlMargine off;
			// CodIvaRiga is selected as a literal rather than read from the line.
			strSql.Append("SELECT PASDocRighe.CodArt, PASDocRighe.ImponibileVB, PASDocTeste.DataRegistrazione, PASDocTeste.DataDocumento, PASDocTeste.NumeroDocumento, MAGAnagraficaArticoli.CodIva As CodIvaArt, ");
			strSql.Append("'' As CodIvaRiga, PASDocRighe.IdDoc, PASDocRighe.IdRiga, PASDocRighe.ImpostaVB ");
			strSql.Append("FROM((PASDocRighe INNER JOIN PASDocTeste ON(PASDocTeste.IdDoc = PASDocRighe.IdDoc)) ");
			strSql.Append("INNER JOIN MAGAnagraficaArticoli ON(MAGAnagraficaArticoli.CodArt = PASDocRighe.CodArt)) ");
			strSql.Append("LEFT OUTER JOIN COGRegistroIvaAlMargine ON(COGRegistroIvaAlMargine.IdDoc = PASDocRighe.IdDoc AND COGRegistroIvaAlMargine.IdRiga = PASDocRighe.IdRiga ");
			strSql.Append("AND COGRegistroIvaAlMargine.TipoOperazione = 1) ");
			strSql.Append("WHERE(PASDocTeste.TipoDocumento = 13 AND MAGAnagraficaArticoli.IvaAlMargine <> 0 AND MAGAnagraficaArticoli.SpesaIvaAlMargine = 0 ");
			strSql.Append("AND PASDocTeste.DataRegistrazione BETWEEN @dallaData AND @allaData ");
			strSql.Append("AND COGRegistroIvaAlMargine.IdDoc Is Null AND COGRegistroIvaAlMargine.IdRiga Is Null) ");
			ScriviRigaRegistroIvaAlMargine(db, strSql.ToString(), TipoOperazioneMargine.Acquisto, estremiData);

			//inserisco le note di credito ricevute
			strSql.Clear();
			// Same selection as above for document type 14, written as NotaDiCreditoRicevuta.
			strSql.Append("SELECT PASDocRighe.CodArt, PASDocRighe.ImponibileVB, PASDocTeste.DataRegistrazione, PASDocTeste.DataDocumento, PASDocTeste.NumeroDocumento, MAGAnagraficaArticoli.CodIva As CodIvaArt, ");
			strSql.Append("'' As CodIvaRiga, PASDocRighe.IdDoc, PASDocRighe.IdRiga, PASDocRighe.ImpostaVB ");
			strSql.Append("FROM((PASDocRighe INNER JOIN PASDocTeste ON(PASDocTeste.IdDoc = PASDocRighe.IdDoc)) ");
			strSql.Append("INNER JOIN MAGAnagraficaArticoli ON(MAGAnagraficaArticoli.CodArt = PASDocRighe.CodArt)) ");
			strSql.Append("LEFT OUTER JOIN COGRegistroIvaAlMargine ON(COGRegistroIvaAlMargine.IdDoc = PASDocRighe.IdDoc AND COGRegistroIvaAlMargine.IdRiga = PASDocRighe.IdRiga ");
			strSql.Append("AND COGRegistroIvaAlMargine.TipoOperazione = 1) ");
			strSql.Append("WHERE(PASDocTeste.TipoDocumento = 14 AND MAGAnagraficaArticoli.IvaAlMargine <> 0 AND MAGAnagraficaArticoli.SpesaIvaAlMargine = 0 ");
			strSql.Append("AND PASDocTeste.DataRegistrazione BETWEEN @dallaData AND @allaData ");
			strSql.Append("AND COGRegistroIvaAlMargine.IdDoc Is Null AND COGRegistroIvaAlMargine.IdRiga Is Null) ");
			ScriviRigaRegistroIvaAlMargine(db, strSql.ToString(), TipoOperazioneMargine.NotaDiCreditoRicevuta, estremiData);

            //ho inserito gli acquisti fattura esteri con i gettoni
			strSql.Clear();
			// Lines whose article has SpesaIvaAlMargine set are written as expenses, and the
			// register CodArt is taken from the line's CodArtIvaAlMargine rather than from the
			// line's own article, so CalcolaMargine totals the expense under that code.
			strSql.Append("SELECT PASDocRighe.CodArtIvaAlMargine as CodArt, PASDocRighe.ImponibileVB, PASDocTeste.DataRegistrazione, PASDocTeste.DataDocumento, PASDocTeste.NumeroDocumento, MAGAnagraficaArticoli.CodIva As CodIvaArt, ");
			strSql.Append("'' As CodIvaRiga, PASDocRighe.IdDoc, PASDocRighe.IdRiga, PASDocRighe.ImpostaVB ");
			strSql.Append("FROM((PASDocRighe INNER JOIN PASDocTeste ON(PASDocTeste.IdDoc = PASDocRighe.IdDoc)) ");
			strSql.Append("INNER JOIN MAGAnagraficaArticoli ON(MAGAnagraficaArticoli.CodArt = PASDocRighe.CodArt)) ");
			strSql.Append("LEFT OUTER JOIN COGRegistroIvaAlMargine ON(COGRegistroIvaAlMargine.IdDoc = PASDocRighe.IdDoc AND COGRegistroIvaAlMargine.IdRiga = PASDocRighe.IdRiga ");
			strSql.Append("AND COGRegistroIvaAlMargine.TipoOperazione = 2) ");
			strSql.Append("WHERE(PASDocTeste.TipoDocumento = 13 AND MAGAnagraficaArticoli.IvaAlMargine <> 0 AND MAGAnagraficaArticoli.SpesaIvaAlMargine <> 0 ");
			strSql.Append("AND PASDocTeste.DataRegistrazione BETWEEN @dallaData AND @allaData ");
			strSql.Append("AND COGRegistroIvaAlMargine.IdDoc Is Null AND COGRegistroIvaAlMargine.IdRiga Is Null) ");
			ScriviRigaRegistroIvaAlMargine(db, strSql.ToString(), TipoOperazioneMargine.Spesa, estremiData);

			//ho inserito le note di credito ricevute con i gettoni
			strSql.Clear();
			// Same as the expense query above for document type 14, written as
			// SpesaNotaDiCreditoRicevuta.
			strSql.Append("SELECT PASDocRighe.CodArtIvaAlMargine as CodArt, PASDocRighe.ImponibileVB, PASDocTeste.DataRegistrazione, PASDocTeste.DataDocumento, PASDocTeste.NumeroDocumento, MAGAnagraficaArticoli.CodIva As CodIvaArt, ");
			strSql.Append("'' As CodIvaRiga, PASDocRighe.IdDoc, PASDocRighe.IdRiga, PASDocRighe.ImpostaVB ");
			strSql.Append("FROM((PASDocRighe INNER JOIN PASDocTeste ON(PASDocTeste.IdDoc = PASDocRighe.IdDoc)) ");
			strSql.Append("INNER JOIN MAGAnagraficaArticoli ON(MAGAnagraficaArticoli.CodArt = PASDocRighe.CodArt)) ");
			strSql.Append("LEFT OUTER JOIN COGRegistroIvaAlMargine ON(COGRegistroIvaAlMargine.IdDoc = PASDocRighe.IdDoc AND COGRegistroIvaAlMargine.IdRiga = PASDocRighe.IdRiga ");
			strSql.Append("AND COGRegistroIvaAlMargine.TipoOperazione = 2) ");
			strSql.Append("WHERE(PASDocTeste.TipoDocumento = 14 AND MAGAnagraficaArticoli.IvaAlMargine <> 0 AND MAGAnagraficaArticoli.SpesaIvaAlMargine <> 0 ");
			strSql.Append("AND PASDocTeste.DataRegistrazione BETWEEN @dallaData AND @allaData ");
			strSql.Append("AND COGRegistroIvaAlMargine.IdDoc Is Null AND COGRegistroIvaAlMargine.IdRiga Is Null) ");
			ScriviRigaRegistroIvaAlMargine(db, strSql.ToString(), TipoOperazioneMargine.SpesaNotaDiCreditoRicevuta, estremiData);

            //inserisco le fatture emesse al margine
			strSql.Clear();
			// Lines of ATTDocTeste document type 4, with no SpesaIvaAlMargine filter; STDIva is
			// joined on the line's VAT code to fetch TipoIVA, which decides CodIvaScorporo, and
			// the inner join drops lines whose code has no STDIva entry.
			strSql.Append("SELECT  ATTDocRighe.CodArt, ATTDocRighe.ImponibileVB, ATTDocTeste.DataRegistrazione, ATTDocTeste.DataDocumento, ATTDocTeste.NumeroDocumento, MAGAnagraficaArticoli.CodIva As CodIvaArt, ");
			strSql.Append("ATTDocRighe.CodIva As CodIvaRiga, ATTDocRighe.IdDoc, ATTDocRighe.IdRiga, ATTDocRighe.ImpostaVB, STDIva.TipoIVA ");
			strSql.Append("FROM((ATTDocRighe INNER JOIN ATTDocTeste ON(ATTDocTeste.IdDoc = ATTDocRighe.IdDoc)) ");
			strSql.Append("INNER JOIN STDIva on STDIva.CodIva = ATTDocRighe.CodIva ");
			strSql.Append("INNER JOIN MAGAnagraficaArticoli ON(MAGAnagraficaArticoli.CodArt = ATTDocRighe.CodArt)) ");
			strSql.Append("LEFT OUTER JOIN COGRegistroIvaAlMargine ON(COGRegistroIvaAlMargine.IdDoc = ATTDocRighe.IdDoc AND COGRegistroIvaAlMargine.IdRiga = ATTDocRighe.IdRiga ");
			strSql.Append("AND COGRegistroIvaAlMargine.TipoOperazione = 3) ");
			strSql.Append("WHERE(ATTDocTeste.TipoDocumento = 4 AND MAGAnagraficaArticoli.IvaAlMargine <> 0 ");
			strSql.Append("AND ATTDocTeste.DataRegistrazione BETWEEN @dallaData AND @allaData ");
			strSql.Append("AND COGRegistroIvaAlMargine.IdDoc Is Null AND COGRegistroIvaAlMargine.IdRiga Is Null) ");
			ScriviRigaRegistroIvaAlMargine(db, strSql.ToString(), TipoOperazioneMargine.Vendita, estremiData);

            //inserisco le note di credito emesse al margine
			strSql.Clear();
			// Same as the sales query above for document type 5, written as NotaDiCreditoEmessa.
			strSql.Append("SELECT  ATTDocRighe.CodArt, ATTDocRighe.ImponibileVB, ATTDocTeste.DataRegistrazione, ATTDocTeste.DataDocumento, ATTDocTeste.NumeroDocumento, MAGAnagraficaArticoli.CodIva As CodIvaArt, ");
			strSql.Append("ATTDocRighe.CodIva As CodIvaRiga,ATTDocRighe.IdDoc,ATTDocRighe.IdRiga, ATTDocRighe.ImpostaVB, STDIva.TipoIVA ");
			strSql.Append("FROM((ATTDocRighe INNER JOIN ATTDocTeste ON (ATTDocTeste.IdDoc = ATTDocRighe.IdDoc)) ");
			strSql.Append("INNER JOIN STDIva on STDIva.CodIva = ATTDocRighe.CodIva ");
			strSql.Append("INNER JOIN MAGAnagraficaArticoli ON(MAGAnagraficaArticoli.CodArt = ATTDocRighe.CodArt)) ");
			strSql.Append("LEFT OUTER JOIN COGRegistroIvaAlMargine ON(COGRegistroIvaAlMargine.IdDoc = ATTDocRighe.IdDoc AND COGRegistroIvaAlMargine.IdRiga = ATTDocRighe.IdRiga ");
			strSql.Append("AND COGRegistroIvaAlMargine.TipoOperazione = 4) ");
			strSql.Append("WHERE(ATTDocTeste.TipoDocumento = 5 AND MAGAnagraficaArticoli.IvaAlMargine <> 0 ");
			strSql.Append("AND ATTDocTeste.DataRegistrazione BETWEEN @dallaData AND @allaData ");
			strSql.Append("AND COGRegistroIvaAlMargine.IdDoc Is Null AND COGRegistroIvaAlMargine.IdRiga Is Null) ");
			ScriviRigaRegistroIvaAlMargine(db, strSql.ToString(), TipoOperazioneMargine.NotaDiCreditoEmessa, estremiData);
        }
        
        /// <summary>
        /// Runs the given SELECT and inserts one register row per returned line, with a fresh
        /// IdRegistro, the line's ImponibileVB stored as ImportoVB and a comment built from the
        /// operation type.
        /// </summary>
        private void ScriviRigaRegistroIvaAlMargine(DataDB db, String sql, TipoOperazioneMargine tipoOperazione, DataParameters estremiData)
        {
            List<RigaRegistroIvaMargine> righeRegistro = db.ExecuteRead<List<RigaRegistroIvaMargine>>(sql, estremiData);
            foreach (RigaRegistroIvaMargine rigaRegistro in righeRegistro)
            {
                StringBuilder strSql = new StringBuilder();
				// For sales and issued credit notes the VAT code used later for the split is the
				// line's own code when its TipoIva is 2, otherwise the article's code.
				if (tipoOperazione == TipoOperazioneMargine.NotaDiCreditoEmessa || tipoOperazione == TipoOperazioneMargine.Vendita)
				{
					if (rigaRegistro.TipoIva == 2)
					{
						rigaRegistro.CodIvaScorporo = rigaRegistro.CodIvaRiga;
					}
                    else
                    {
                        rigaRegistro.CodIvaScorporo = rigaRegistro.CodIvaArt;
                    }
				}
                else
                {
                    // Every other operation type takes CodIvaRiga exactly as its query selected
                    // it.
                    rigaRegistro.CodIvaScorporo = rigaRegistro.CodIvaRiga;
                }
                // One counter value is drawn per row, so each inserted row gets its own
                // IdRegistro.
                rigaRegistro.IdRegistro = base.GetNextCounter("COGRegistroIvaAlMargine");
				string commento = string.Empty;
				DataParameters parameters = new DataParameters();
				parameters = new DataParameters();
				parameters.Add(new DataParameter("@IdRegistro", DataType.Int, rigaRegistro.IdRegistro));
				parameters.Add(new DataParameter("@DataRegistrazione", DataType.Date, rigaRegistro.DataRegistrazione));
				parameters.Add(new DataParameter("@CodArt", DataType.String, rigaRegistro.CodArt));
				parameters.Add(new DataParameter("@TipoOperazione", DataType.Int, (int)tipoOperazione));
				parameters.Add(new DataParameter("@DataDocumento", DataType.Date, rigaRegistro.DataDocumento));
				parameters.Add(new DataParameter("@NumeroDocumento", DataType.String, rigaRegistro.NumeroDocumento));
				parameters.Add(new DataParameter("@ImportoVB", DataType.Decimal, rigaRegistro.ImponibileVB));
				parameters.Add(new DataParameter("@CodIvaScorporo", DataType.String, rigaRegistro.CodIvaScorporo));
				// At most one of these tests matches a given operation type; a type not listed
				// leaves the comment empty.
				if (tipoOperazione == TipoOperazioneMargine.Acquisto)
				{
					commento = "Acquisto Articolo " + rigaRegistro.CodArt;
				}
				if (tipoOperazione == TipoOperazioneMargine.Vendita)
				{
					commento = "Vendita Articolo " + rigaRegistro.CodArt;
				}
				if (tipoOperazione == TipoOperazioneMargine.NotaDiCreditoEmessa)
				{
					commento = "Nota Credito Em. Articolo " + rigaRegistro.CodArt;
				}
				if (tipoOperazione == TipoOperazioneMargine.NotaDiCreditoRicevuta)
				{
					commento = "Nota Credito Ric. Articolo " + rigaRegistro.CodArt;
				}
				if (tipoOperazione == TipoOperazioneMargine.Spesa)
				{
					commento = "Spesa Articolo " + rigaRegistro.CodArt;
				}
				if (tipoOperazione == TipoOperazioneMargine.SpesaNotaDiCreditoRicevuta)
				{
					commento = "Spesa Nota Credito Ric. Articolo " + rigaRegistro.CodArt;
				}
				// Comments are cut to 50 characters: the longest prefix, "Spesa Nota Credito Ric.
				// Articolo ", is 33 characters, so an article code longer than 17 characters is
				// truncated there.
				if (commento.Length > 50)
				{
					commento = commento.Substring(0, 50);
				}
				parameters.Add(new DataParameter("@Commento", DataType.String, commento));
				parameters.Add(new DataParameter("@IdDoc", DataType.Int, rigaRegistro.IdDoc));
				parameters.Add(new DataParameter("@IdRiga", DataType.Int, rigaRegistro.IdRiga));
                strSql.Clear();
				strSql.Append("INSERT INTO COGRegistroIvaAlMargine(IdRegistro, DataRegistrazione, CodArt, TipoOperazione, DataDocumento, NumeroDocumento, ImportoVB, Commento, CodIvaScorporo, IdDoc, IdRiga) ");
				strSql.Append("VALUES (@IdRegistro, @DataRegistrazione, @CodArt, @TipoOperazione, @DataDocumento, @NumeroDocumento, @ImportoVB, @Commento, @CodIvaScorporo, @IdDoc, @IdRiga) ");
				db.ExecuteCommand(strSql.ToString(), parameters);
            }
        }

        /// <summary>
        /// Writes MargineVB on each sale row of the range as the sale amount minus the article's
        /// total over the other register types plus the article's total of received credit notes.
        /// Both totals span the whole register, with no date filter, so rows from earlier periods
        /// count too. Example: sale 1000, other types 700, received credit notes 50 give 1000 - 700
        /// + 50 = 350.
        /// </summary>
        private void CalcolaMargine(DateTime dataDa, DateTime dataA, DataDB db)
        {
            Decimal margine = 0;
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@dallaData", DataType.Date, dataDa));
            parameters.Add(new DataParameter("@allaData", DataType.Date, dataA));
            parameters.Add(new DataParameter("@tipoOperazioneVendita", DataType.Int, TipoOperazioneMargine.Vendita));
			parameters.Add(new DataParameter("@tipoOperazioneNotaEmessa", DataType.Int, TipoOperazioneMargine.NotaDiCreditoEmessa));
            StringBuilder strSql = new StringBuilder();
            strSql.Clear();
			strSql.AppendFormat("SELECT IdRegistro, ImportoVB, CodArt FROM COGRegistroIvaAlMargine WHERE((DataRegistrazione BETWEEN @dallaData ");
			strSql.AppendFormat("AND @allaData AND(TipoOperazione = @tipoOperazioneVendita))) ");
			// Only Vendita rows are read, so issued credit notes get no MargineVB written here.
			List<RigaRegistroIvaMargine> righe = db.ExecuteRead<List<RigaRegistroIvaMargine>>(strSql.ToString(), parameters);
            // Both totals are loaded once before the loop; FirstOrDefault yields 0 for an article
            // missing from a list, so that term then drops out of the margin.
            List<RigaAcquistiSpese> acquistiSpese = GetListAcquistiSpese(db);
            List<RigaAcquistiSpese> noteCreditoRicevute = GetListNoteCreditoRicevute(db);
            foreach (RigaRegistroIvaMargine rigaRegistro in righe)
            {
				// Evaluated left to right as ImportoVB - acquisti + note; each article appears at
				// most once per list because both queries group by CodArt.
				margine = rigaRegistro.ImportoVB -
							acquistiSpese.Where(a => a.CodArt == rigaRegistro.CodArt)
										 .Select(b => b.Importo)
										 .FirstOrDefault() +
							noteCreditoRicevute.Where(a => a.CodArt == rigaRegistro.CodArt)
											   .Select(b => b.Importo)
											   .FirstOrDefault();
				parameters = new DataParameters();
				parameters.Add(new DataParameter("@margineVB", DataType.Decimal, margine));
				parameters.Add(new DataParameter("@idRegistro", DataType.Int, rigaRegistro.IdRegistro));
                strSql.Clear();
                strSql.Append("UPDATE COGRegistroIvaAlMargine SET MargineVB = @margineVB WHERE IdRegistro = @idRegistro ");
                db.ExecuteCommand(strSql.ToString(), parameters);
            }
        }

        /// <summary>
        /// Totals ImportoVB per article over every register row whose type is neither Vendita nor
        /// NotaDiCreditoRicevuta; ISNULL counts a missing amount as 0.
        /// </summary>
        private List<RigaAcquistiSpese> GetListAcquistiSpese(DataDB db)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Clear();
			strSql.Append("SELECT CodArt, SUM(ISNULL(ImportoVB,0)) AS Importo FROM COGRegistroIvaAlMargine WHERE(TipoOperazione <> @operazioneVendita and TipoOperazione <> @operazioneNCR) group by CodArt ");
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@operazioneVendita", DataType.Int, TipoOperazioneMargine.Vendita));
			parameters.Add(new DataParameter("@operazioneNCR", DataType.Int, TipoOperazioneMargine.NotaDiCreditoRicevuta));
			return db.ExecuteRead<List<RigaAcquistiSpese>>(strSql.ToString(), parameters);
        }

		/// <summary>
		/// Ritorna note di credito ricevute di tipo margine raggruppate per articolo
		/// </summary>
		/// <param name="db">connessione</param>
		/// <returns>lista</returns>
		private List<RigaAcquistiSpese> GetListNoteCreditoRicevute(DataDB db)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Clear();
			// Per-article totals of NotaDiCreditoRicevuta rows over the whole register, which
			// CalcolaMargine adds back to the margin.
			strSql.Append("SELECT CodArt, SUM(ISNULL(ImportoVB,0)) AS Importo FROM COGRegistroIvaAlMargine WHERE(TipoOperazione = @operazioneNCR) group by CodArt ");
			DataParameter par = new DataParameter("@operazioneNCR", DataType.Int, TipoOperazioneMargine.NotaDiCreditoRicevuta);
			return db.ExecuteRead<List<RigaAcquistiSpese>>(strSql.ToString(), par);
		}

        /// <summary>
        /// Splits the stored margin of each range row with type 3 or 4 into ImponibileVB and
        /// ImpostaVB, using the VAT rate of its CodIvaScorporo and the base currency's
        /// ScorporaImposta, and writes both back by IdRegistro.
        /// </summary>
        private void ScorporaImposta(DateTime dataDa, DateTime dataA, DataDB db)
        {
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@dallaData", DataType.Date, dataDa));
			parameters.Add(new DataParameter("@allaData", DataType.Date, dataA));
            StringBuilder strSql = new StringBuilder();
            strSql.Clear();
            // The LEFT OUTER JOIN keeps rows whose CodIvaScorporo has no STDIva entry.
            strSql.Append("SELECT *, PercIva FROM COGRegistroIvaAlMargine ");
			strSql.Append("LEFT OUTER JOIN STDIva ON (STDIva.CodIva = COGRegistroIvaAlMargine.CodIvaScorporo) ");
			strSql.Append("WHERE ((DataRegistrazione BETWEEN @dallaData AND @allaData AND (TipoOperazione = 3 OR TipoOperazione = 4))) ");
            List<RigaRegistroIvaMargine> righe = db.ExecuteRead<List<RigaRegistroIvaMargine>>(strSql.ToString(), parameters);
			// A Cambio is built only to reach ValutaBase and its ScorporaImposta; its rate
			// argument is 0 and its date is the application date.
			Cambio cambio = new Cambio(new Valuta(), new Valuta(), 0, UserContext.Current.DataApplicazione, false);
			foreach (RigaRegistroIvaMargine rigaRegistro in righe)
            {
				// Only a positive margin is split; ImponibileVB is what remains after the
				// extracted tax, so the two add up to MargineVB.
				if (rigaRegistro.MargineVB > 0)
				{
					rigaRegistro.ImpostaVB = cambio.ValutaBase.ScorporaImposta(rigaRegistro.MargineVB, rigaRegistro.PercIva);
					rigaRegistro.ImponibileVB = rigaRegistro.MargineVB - rigaRegistro.ImpostaVB;
				}
				else
				{
					// A zero or negative margin, such as a sale below cost, gives zero taxable
					// amount and zero tax.
					rigaRegistro.ImpostaVB = 0;
					rigaRegistro.ImponibileVB = 0;
				}
				parameters = new DataParameters();
				parameters.Add(new DataParameter("@IdRegistro", DataType.Int, rigaRegistro.IdRegistro));
				parameters.Add(new DataParameter("@ImponibileVB", DataType.Decimal, rigaRegistro.ImponibileVB));
				parameters.Add(new DataParameter("@ImpostaVB", DataType.Decimal, rigaRegistro.ImpostaVB));
				strSql.Clear();
				strSql.Append("UPDATE COGRegistroIvaAlMargine SET ImponibileVB = @ImponibileVB, ImpostaVB = @ImpostaVB ");
				strSql.AppendFormat("WHERE IdRegistro = @IdRegistro");
				db.ExecuteCommand(strSql.ToString(), parameters);
            }
        }

        #endregion
    }
}
