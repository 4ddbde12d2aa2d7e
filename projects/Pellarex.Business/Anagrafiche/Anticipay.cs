/*
 * Builds the T-SQL that fills the credit-score grid for customers, suppliers and CRM leads,
 * joining each master record to its Anticipay score row. GetSQLRefresh returns a SELECT ... INTO
 * aimed at the caller's temp table placeholder. AggiungiLeads rewrites a supplied builder into an
 * INSERT ... SELECT over the CRM tables and runs it at once. Both use
 * SqlRefresh_AddCampiAnagrafici for the score columns and SqlRefresh_WhereConditions for the
 * filters, so both produce rows of the same shape. Once the Try&Buy period has ended, the score
 * columns hold placeholder literals instead of ANT values.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
	public class Anticipay
	{
		#region Constater

		private const string CAMPO_NASCOSTO = "'TRY&BUY SCADUTA'";
		private const string IMPORTO_NASCOSTO = "CAST(0 as DECIMAL)";
		private const string DATA_DEFAULT = "CAST('19000101' AS datetime)";

		#endregion

		public StringBuilder GetSQLRefresh(TipoAnagrafica tipoAnagrafica, DateTime dataUltimoAggiornamento, DateTime dataFineTryAndBuy, string categoriaClienti, string categoriaFornitori, string tempTablePlaceHolder, bool fromCruscotto)
		{
			StringBuilder sqlRefresh = new StringBuilder();

			sqlRefresh.Append("SELECT Anag.RagioneSociale, RTRIM(LTRIM(Anag.PartitaIva)) as PartitaIva, RTRIM(LTRIM(Anag.CodiceFiscale)) as CodiceFiscale, Anag.IdAnagrafica, ");
			switch (tipoAnagrafica)
			{
				case TipoAnagrafica.ClientiEFornitori:
					// A record flagged as both customer and supplier gets 1 because the customer
					// test comes first; a record that is only a supplier gets 2.
					sqlRefresh.Append("TipoAnagrafica = CASE WHEN Anag.Cliente = 1 THEN 1 ELSE 2 END, ");
					break;

				case TipoAnagrafica.Cliente:
					sqlRefresh.Append("TipoAnagrafica = 1, ");
					break;

				case TipoAnagrafica.Fornitore:
					sqlRefresh.Append("TipoAnagrafica = 2, ");
					break;

				case TipoAnagrafica.Lead:
					sqlRefresh.Append("TipoAnagrafica = 3, ");
					break;
			}

			// The score columns end without a trailing comma, so INTO can follow directly.
			SqlRefresh_AddCampiAnagrafici(sqlRefresh, dataFineTryAndBuy, fromCruscotto); 

			sqlRefresh.Append("INTO " + tempTablePlaceHolder + " ");
			// Leads are read from the CRM tables with their own score table; every other type
			// reads the STD master data.
			if (tipoAnagrafica == TipoAnagrafica.Lead)
			{
				sqlRefresh.Append("FROM CRMAnagrafiche Anag ");
				sqlRefresh.Append("LEFT OUTER JOIN CRMAnagraficheAnticipay ANT ON Anag.IdAnagrafica = ANT.IdAnagrafica ");
			}
			else
			{
				sqlRefresh.Append("FROM STDAnagrafiche Anag ");
				sqlRefresh.Append("LEFT OUTER JOIN STDAnagraficheAnticipay ANT ON Anag.IdAnagrafica = ANT.IdAnagrafica ");
			}

			sqlRefresh.Append("LEFT OUTER JOIN STDNazioni Naz ON Anag.CodNazione = Naz.CodNazione ");
			// Cli and Forn are joined only for the types that need them, so categoriaClienti must
			// be set only when Cli is joined, and categoriaFornitori only when Forn is joined; the
			// category filters below refer to those aliases.
			switch (tipoAnagrafica)
			{
				case TipoAnagrafica.ClientiEFornitori:
					sqlRefresh.Append("LEFT JOIN STDAnagraficaClienti Cli ON Anag.IdAnagrafica = Cli.IdAnagrafica ");
					sqlRefresh.Append("LEFT JOIN STDAnagraficaFornitori Forn ON Anag.IdAnagrafica = Forn.IdAnagrafica ");
					break;

				case TipoAnagrafica.Cliente:
					sqlRefresh.Append("LEFT JOIN STDAnagraficaClienti Cli ON Anag.IdAnagrafica = Cli.IdAnagrafica ");
					break;

				case TipoAnagrafica.Fornitore:
					sqlRefresh.Append("LEFT JOIN STDAnagraficaFornitori Forn ON Anag.IdAnagrafica = Forn.IdAnagrafica ");
					break;
			}

			SqlRefresh_WhereConditions(sqlRefresh, dataUltimoAggiornamento);
			// Lead has no case here, so every CRM record that passes the common filters is kept.
			switch (tipoAnagrafica)
			{
				case TipoAnagrafica.ClientiEFornitori:
					sqlRefresh.Append("AND (Anag.Cliente = 1 OR Anag.Fornitore = 1) ");
					break;

				case TipoAnagrafica.Cliente:
					sqlRefresh.Append("AND Anag.Cliente = 1 ");
					break;

				case TipoAnagrafica.Fornitore:
					sqlRefresh.Append("AND Anag.Fornitore = 1 ");
					break;
			}

			if (!string.IsNullOrEmpty(categoriaClienti))
			{
				sqlRefresh.Append("AND Cli.CodCatCliente = @CategoriaCli ");
			}
			if (!string.IsNullOrEmpty(categoriaFornitori))
			{
				sqlRefresh.Append("AND Forn.CodCatFornitore = @CategoriaFor ");
			}
			// SeveritaRischio and SeveritaRating are selected only in the cockpit column list, so
			// the severity ordering is used only then.
			if (fromCruscotto)
			{
				sqlRefresh.Append("ORDER BY SeveritaRischio DESC, SeveritaRating DESC, Anag.RagioneSociale ASC ");
			}
			else
			{
				sqlRefresh.Append("ORDER BY Anag.RagioneSociale");
			}
			
			return sqlRefresh;
		}
		public void AggiungiLeads(StringBuilder sqlLeads, string tableName, DateTime dataUltimoAggiornamento, DateTime dataFineTryAndBuy, bool fromCruscotto)
		{
			sqlLeads.Clear();
			sqlLeads.Append("INSERT INTO " + tableName + " ");
			// The column order must follow what SqlRefresh_AddCampiAnagrafici emits: three score
			// columns, then 21 cockpit columns when fromCruscotto is true.
			sqlLeads.Append("(RagioneSociale, PartitaIva, CodiceFiscale, IdAnagrafica, TipoAnagrafica, UltimoAggiornamento, Descrizionepunteggiorischio, Punteggiorischio ");
			if (fromCruscotto)
			{ 
				sqlLeads.Append(", UltimoAnnoBilancio, Appartieneagruppo, Scioglimenti, ");
				sqlLeads.Append("ProcedureConcorsuali, Protesti, Punteggioinrevisione, DescrizioneRating, ValoreRating, NaturaGiuridica, ");
				sqlLeads.Append("Patrimonionetto, Profittonetto, Fatturato, Indirizzoazienda, Nomeazienda, ");
				sqlLeads.Append("Statoazienda, Emailpec, Datainiziosp, Denominazionesp, Fidocommerciale, SeveritaRischio, SeveritaRating) ");
			}
			else
			{
				sqlLeads.Append(")");
			}
			
			sqlLeads.Append("SELECT Anag.RagioneSociale, RTRIM(LTRIM(Anag.PartitaIva)) as PartitaIva, RTRIM(LTRIM(Anag.CodiceFiscale)) as CodiceFiscale, Anag.IdAnagrafica, ");
			sqlLeads.Append("TipoAnagrafica = 3, ");
			SqlRefresh_AddCampiAnagrafici(sqlLeads, dataFineTryAndBuy, fromCruscotto);


			sqlLeads.Append("FROM CRMAnagrafiche Anag ");
			sqlLeads.Append("LEFT OUTER JOIN CRMAnagraficheAnticipay ANT ON Anag.IdAnagrafica = ANT.IdAnagrafica ");
			sqlLeads.Append("LEFT OUTER JOIN STDNazioni Naz ON Anag.CodNazione = Naz.CodNazione ");
			SqlRefresh_WhereConditions(sqlLeads, dataUltimoAggiornamento);
			if (fromCruscotto)
			{
				sqlLeads.Append("ORDER BY SeveritaRischio DESC, SeveritaRating DESC, Anag.RagioneSociale ASC ");
			}
			else
			{
				sqlLeads.Append("ORDER BY Anag.RagioneSociale");
			}
			// Runs the insert at once on a DataDB from DataDBFactory. The date parameter is bound
			// even when the WHERE helper has left it out of the SQL.
			DataDBFactory.DBCreate().ExecuteCommand(sqlLeads.ToString(), new DataParameter("DataUltimoAggiornamento", DataType.Date, dataUltimoAggiornamento));
		}
		/// <summary>
		/// Keeps records that have a tax code or a VAT number and that have either no country or a
		/// country whose TipoNazione is 0.
		/// </summary>
		private void SqlRefresh_WhereConditions(StringBuilder sqlRefresh, DateTime dataUltimoAggiornamento)
		{
			sqlRefresh.Append("WHERE (IsNull(Anag.CodiceFiscale, '') <> '' OR IsNull(Anag.PartitaIva, '') <> '') ");
			sqlRefresh.Append("AND (ISNULL(Anag.CodNazione, '') = '' OR (ISNULL(Anag.CodNazione, '') <> '' AND Naz.TipoNazione = 0)) ");
			// With a null date every record qualifies. Otherwise only records whose score was
			// never updated (null or 0) or was last updated before @DataUltimoAggiornamento
			// qualify.
			if (!DBHelper.IsNullDate(dataUltimoAggiornamento))
			{
				sqlRefresh.Append("AND (IsNull(ANT.UltimoAggiornamento, 0) = 0 OR (IsNull(ANT.UltimoAggiornamento, 0) <> 0 AND ANT.UltimoAggiornamento < @DataUltimoAggiornamento)) ");
			}
		}

		/// <summary>
		/// Both branches emit the same column names in the same order, so the temp table and the
		/// INSERT list in AggiungiLeads line up whichever branch runs.
		/// </summary>
		private void SqlRefresh_AddCampiAnagrafici(StringBuilder sqlRefresh, DateTime dataFineTryAndBuy, bool fromCruscotto)
		{
			if (this.IsTryAndBuyAnticipayScaduta(dataFineTryAndBuy))
			{
				// UltimoAggiornamento stays a real column. Every other score field becomes the
				// 'TRY&BUY SCADUTA' text, zero, or a fixed datetime literal, matching the column's
				// type.
				sqlRefresh.Append("UltimoAggiornamento, DescrizionePunteggioRischio = 'TRY&BUY SCADUTA', PunteggioRischio = 'TRY&BUY SCADUTA' "); 
				if (fromCruscotto)
				{
					sqlRefresh.Append(", UltimoAnnoBilancio = 0, AppartieneAGruppo = 0 , Scioglimenti = 0, ProcedureConcorsuali = 0, Protesti = 0, PunteggioInRevisione = 0, "); 
					sqlRefresh.Append("DescrizioneRating = 'TRY&BUY SCADUTA', ValoreRating = 'TRY&BUY SCADUTA', NaturaGiuridica = 'TRY&BUY SCADUTA', PatrimonioNetto = CAST(0 as DECIMAL), ProfittoNetto = CAST(0 as DECIMAL), "); 
					sqlRefresh.Append("Fatturato = CAST(0 as DECIMAL), IndirizzoAzienda = 'TRY&BUY SCADUTA', "); 
					sqlRefresh.Append("NomeAzienda = 'TRY&BUY SCADUTA', StatoAzienda = 'TRY&BUY SCADUTA', EmailPec = 'TRY&BUY SCADUTA', "); 
					sqlRefresh.Append("DataInizioSP = CAST('19000101' AS datetime), DenominazioneSP = 'TRY&BUY SCADUTA', FidoCommerciale = CAST(0 as DECIMAL), SeveritaRischio = 0, SeveritaRating = 0 ");
				}
			}
			else
			{
				sqlRefresh.Append("ANT.UltimoAggiornamento, ANT.DescrizionePunteggioRischio, ANT.PunteggioRischio "); 
				if (fromCruscotto)
				{
					sqlRefresh.Append(",ANT.UltimoAnnoBilancio, ANT.AppartieneAGruppo, ANT.Scioglimenti, ANT.ProcedureConcorsuali, ANT.Protesti, ANT.PunteggioInRevisione, "); 
					sqlRefresh.Append("ANT.DescrizioneRating, ANT.ValoreRating, ANT.NaturaGiuridica, ANT.PatrimonioNetto, ANT.ProfittoNetto, "); 
					sqlRefresh.Append("ANT.Fatturato, ANT.IndirizzoAzienda, ANT.NomeAzienda, ANT.StatoAzienda, ANT.EmailPec, "); 
					sqlRefresh.Append("ANT.DataInizioSP, ANT.DenominazioneSP, ANT.FidoCommerciale, ANT.SeveritaRischio as SeveritaRischio, ANT.SeveritaRating as SeveritaRating "); 
				}
			}
		}

		/// <summary>
		/// Expired only when an end date is set and it is strictly earlier than the application
		/// date of the current user context; an end date equal to the application date is not
		/// expired.
		/// </summary>
		private bool IsTryAndBuyAnticipayScaduta(DateTime dataFineTryAndBuy)
		{
			return !DBHelper.IsNullDate(dataFineTryAndBuy) && dataFineTryAndBuy < UserContext.Current.DataApplicazione;
		}
	}
}
