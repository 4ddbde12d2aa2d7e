/*
 * Builds one SQL Server query and runs it to return the selected lines of the source documents,
 * enriched for import. A CTE first totals the evasion details of each document line: ordered,
 * evaded, to-evade and cross-area quantities, a closed flag and an already-imported flag. The
 * outer SELECT joins those totals back to the lines and keeps only the lines marked in the
 * caller's selected-lines table. It then adds article, lot, serial, deposit, warehouse-causal,
 * price-list, CONAI, Intrastat and analytic columns. Placeholders such as {T} or {R} become ATT or
 * PAS tables from Entity.TipoFamigliaSource, and Entity.Source and Entity.Destination decide which
 * columns, joins, filters and sort order appear. The filled table goes through
 * ImpostaElementoDiKitOrBundle before it is returned.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;
using System.Data.SqlClient;

namespace Pellarex.Importatore
{
	#region ImportatoreDataLayerBase

	public abstract partial class ImportatoreDataLayerBase : DataLayerBase
	{
		#region GetRigheTesteSelezionate
		/// <summary>
		/// tempTableRighe is pasted into the SQL as a table name, so it must name a table the
		/// connection can see with IdDoc, IdRiga and IsSelected columns. It also needs
		/// QtaDaEvadere, and ValoreEvaso when the source is DDTEmesso.
		/// </summary>
		protected virtual DataTable GetRigheTesteSelezionate(string tempTableTeste, string tempTableRighe, string tempTableRighePregresso)
		{
			StringBuilder select = new StringBuilder();
			// The connection object is created up front but used only once, to run the finished
			// text at the end of the method.
			DataDB db = DataDBFactory.DBCreate();

			// In T-SQL a WITH clause must start a batch or follow a semicolon, so the leading ';'
			// ends any statement that might come before it.
			select.Append("; WITH CTE AS ");
			select.Append("( ");
			select.Append("SELECT ");
			select.Append(	"T.IdDoc, R.IdRiga, T.NumeroDocumento, T.DataDocumento, ");
			// The numbering-code column name is inserted here and again in the GROUP BY; both
			// calls must return the same name, because a non-aggregated column must be grouped.
			select.Append(	"T." + CampoCodiceNumerazione() + " AS ImportatoreCodiceNumerazione, ");
			// For TipoRiga 3 the closed flag is the detail's own Chiusa, which is also a GROUP BY
			// expression, so such a line gives one row per distinct Chiusa value. For other lines
			// the quantity counted as done is QtaDettaglio for closed details and Qta for open
			// ones, and the line is closed when that total reaches the ordered total. Example:
			// details of 10 and 5 with evaded 4 and 0, the second closed, give 4+5=9 < 15, so 0.
			// With the first fully evaded (10), 10+5=15 >= 15, so 1.
			select.Append(	"Chiusa = CASE WHEN TIPORIGA = 3 ");
			select.Append(		"THEN CASE WHEN R.TipoRiga = 3 ");
			select.Append(			"THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");
			select.Append("ELSE CASE WHEN SUM(CASE WHEN de.chiusa = 1 THEN de.qtadettaglio ELSE de.Qta END) >= SUM(de.QtaDettaglio) ");
			select.Append(	" THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END END, ");
			select.Append(	"SUM(DE.QtaDettaglioBase) as QtaDettaglioBase, ");
			select.Append(	"SUM(DE.QtaDettaglio) AS QtaDettaglio, ");
			select.Append(	"SUM(DE.Qta) AS QtaEvasa, ");
			select.Append(	"SUM(DE.QtaBase) AS QtaEvasaBase, ");
			// Summed per detail: details (10, evaded 4) and (5, evaded 0) give 6+5 = 11 still to
			// evade.
			select.Append(	"SUM(DE.QtaDettaglio - DE.Qta) AS QtaDaEvadere, ");
			select.Append(	"SUM(DE.QtaDettaglioBase - DE.QtaBase) AS QtaDaEvadereBase, ");
			select.Append(	"SUM(DE.QtaCrossAreaBase) as QtaCrossAreaBase, ");
			select.Append(	"SUM(DE.QtaCrossArea) AS QtaCrossArea, ");

			// The active family totals produced quantities. Otherwise it totals subcontractor,
			// worked and evaded-value figures plus the header's ChiusuraAValore, which is not
			// aggregated and so is added to the GROUP BY further down.
			if (this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
			{
				select.Append(	"SUM(DE.QtaProdotta) AS QtaProdotta, ");
				select.Append(	"SUM(DE.QtaProdottaBase) AS QtaProdottaBase, ");
			}
			else
			{
				select.Append(	"SUM(DE.QtaTerzista) AS QtaTerzista, ");
				select.Append(	"SUM(DE.QtaTerzistaBase) AS QtaTerzistaBase, ");
				select.Append(	"SUM(DE.QtaLavorata) AS QtaLavorata, ");
				select.Append(	"SUM(DE.QtaLavorata) AS QtaLavorataBase, ");			// Messa QtaLavorata invece di QtaLavorataBase perché il campo è un money e non c'è il campo base
				select.Append(	"SUM(DE.ValoreEvaso) AS ValoreEvaso, ");
				select.Append(	"T.ChiusuraAValore, ");
			}
			
			// The flag is 1 as soon as the TipoDocumentoLink values of the line's details add up
			// to more than zero.
			select.Append(	"RigaImportata = CONVERT(BIT, CASE WHEN SUM(DE.TipoDocumentoLink) > 0 THEN 1 ELSE 0 END), ");
			select.Append(	"T.IdAnagrafica, T.TipoAnagrafica, T.TipoDocumento ");
			// These two columns feed the GeneraMovCom expression of the outer select for
			// subcontractor loads. TipoGenerazioneAnalitica is added to the GROUP BY below to
			// match.
			if (Entity.Source == TipologiaDocumento.TERZISTA_CARICO)
			{
				select.Append(", R.TipoRiga, T.TipoGenerazioneAnalitica ");
			}
			// The goods address comes from the work-queue table joined just below and is grouped
			// to match. The outer select reads it as DE.IdIndirizzoMerce.
			if (Entity.Destination == TipologiaDocumento.CODA_DI_LAVORO)
			{
				select.Append(", C.IdIndirizzoMerce ");
			}
			select.Append("FROM {T} AS T ");
			select.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");
			// The queue table is the passive one for subcontractor loads and the active one
			// otherwise. The join is INNER, so documents with no queue row drop out.
			if (Entity.Destination == TipologiaDocumento.CODA_DI_LAVORO)
			{
				if (this.Entity.Source == TipologiaDocumento.TERZISTA_CARICO)
				{
					select.Append("INNER JOIN PASDocCoda AS C ON T.IdDoc = C.IdDoc ");
				}
				else
				{
					select.Append("INNER JOIN ATTDocCoda AS C ON T.IdDoc = C.IdDoc ");
				}
			}
			// The joins run from detail rows to movements to evasions on composite keys, and only
			// detail number 1 is followed. All three are INNER joins, so a line with no evasion
			// under its first detail is missing from the CTE and from the result.
			select.Append("INNER JOIN {DR} AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1 ");
			select.Append("INNER JOIN {DM} AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
			select.Append("INNER JOIN {DE} AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
			// Every non-aggregated column selected above must be listed here. The conditional
			// additions below mirror the conditional selects, so a column added to one must be
			// added to the other.
			select.Append(	"GROUP BY T.IdDoc, R.IdRiga, R.TipoRiga, T.IdAnagrafica, T.TipoAnagrafica, T.TipoDocumento, T.NumeroDocumento, T.DataDocumento, T." + CampoCodiceNumerazione() + ", CASE WHEN R.TipoRiga = 3 THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");
			if (Entity.Destination == TipologiaDocumento.CODA_DI_LAVORO)
			{
				select.Append(", C.IdIndirizzoMerce ");
			}
			if (Entity.TipoFamigliaSource != TipoFamigliaDocumento.CicloAttivo)
			{
				select.Append(", T.ChiusuraAValore ");
			}
			if (Entity.Source == TipologiaDocumento.TERZISTA_CARICO)
			{
				select.Append(", T.TipoGenerazioneAnalitica ");
			}
			// This closes the CTE. The outer SELECT is appended straight after it in the same
			// command text.
			select.Append(") ");

			// This first placeholder pass covers the CTE text built so far. The outer select gets
			// its own pass just before execution, using the same ATT/PAS choice.
			select.Replace("{T}", this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
			select.Replace("{R}", this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
			select.Replace("{DR}", this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
			select.Replace("{DM}", this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione");
			select.Replace("{DE}", this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");



			// In the outer query DE is the CTE alias, not the evasion table, so DE columns are the
			// per-line totals and header fields computed above. DISTINCT collapses duplicate line
			// rows.
			select.Append("SELECT DISTINCT R.*,DE.Chiusa AS RigaChiusa,DE.QtaEvasa,DE.RigaImportata, DE.NumeroDocumento AS ImportatoreNumeroDocumento, DE.DataDocumento AS ImportatoreDataDocumento, ");
			// When the destination is not the work queue, the same columns are emitted as typed
			// constants, so the DataTable has the same names and types either way.
			if (Entity.Source == TipologiaDocumento.TERZISTA_CARICO)
			{
				select.Append("DE.QtaTerzista, DE.QtaLavorata, DE.QtaCrossArea AS QtaInviata, ");
				if (Entity.Destination == TipologiaDocumento.CODA_DI_LAVORO)
				{
					select.Append("DE.IdAnagrafica AS ImportatoreIdAnagrafica,DE.IdIndirizzoMerce AS ImportatoreIndirizzoMerce, AnagCli.DatiLabel AS ImportatoreLabelIndirizzo, ");
					select.Append("ISNULL(ArtUnMis.VolumeConfezione, Art.VolumeConfezione) AS ImportatoreVolume, ISNULL(ArtUnMis.CodTipologiaConfezione, Art.CodTipologiaConfezione) AS ImportatoreConfezione, ");
					select.Append("Cli.RagioneSociale AS ImportatoreRagioneSociale, ");
				}
				else
				{
					select.Append("convert(int, 0) AS ImportatoreIdAnagrafica,convert(smallint, 0) AS ImportatoreIndirizzoMerce, convert(varchar(143), '') AS ImportatoreLabelIndirizzo, ");
					select.Append("convert(decimal(19,8), 0) AS ImportatoreVolume, convert(varchar(10), '') AS ImportatoreConfezione, convert(varchar(80), '') AS ImportatoreRagioneSociale, ");
				}
			}
			// For issued DDTs the evaded value is read from the selected-lines table, and the VAT
			// percentage comes from the STDIva join on the line's VAT code.
			if (Entity.Source == TipologiaDocumento.DDTEmesso)
			{
				select.Append("TempTableRighe.ValoreEvaso , ");
				select.Append("PercentualeAliquota = STDIva.PercIva, ");
			}
			// The lead anagraphic comes from the document header carried through the CTE. The
			// remaining queue columns are real values or typed constants, chosen as for
			// subcontractor loads.
			if (Entity.Source == TipologiaDocumento.ODP_LAVORAZIONE)
			{
				select.Append("DE.IdAnagrafica AS ImportatoreIdAnagrafica, ");
				if (Entity.Destination == TipologiaDocumento.CODA_DI_LAVORO)
				{
					select.Append("DE.IdIndirizzoMerce AS ImportatoreIndirizzoMerce, AnagCli.DatiLabel AS ImportatoreLabelIndirizzo, ");
					select.Append("ISNULL(ArtUnMis.VolumeConfezione, Art.VolumeConfezione) AS ImportatoreVolume, ISNULL(ArtUnMis.CodTipologiaConfezione, Art.CodTipologiaConfezione) AS ImportatoreConfezione, ");
					select.Append("Cli.RagioneSociale AS ImportatoreRagioneSociale, ");
				}
				else
				{
					select.Append("convert(smallint, 0) AS ImportatoreIndirizzoMerce, convert(varchar(143), '') AS ImportatoreLabelIndirizzo, ");
					select.Append("convert(decimal(19,8), 0) AS ImportatoreVolume, convert(varchar(10), '') AS ImportatoreConfezione, convert(varchar(80), '') AS ImportatoreRagioneSociale, ");
				}
			}
			// Article columns come from a LEFT JOIN, so a line without a matching article still
			// appears. Columns wrapped in ISNULL then default to 0 or '', and the rest stay NULL.
			select.Append("DE.ImportatoreCodiceNumerazione, ");
			select.Append("NrColliImp = MAGAnagraficaArticoli.NrColli, ");
			select.Append("PesoNettoImp = MAGAnagraficaArticoli.PesoNetto, ");
			select.Append("PesoLordoImp = MAGAnagraficaArticoli.PesoLordo, ");
			select.Append("CubaggioImp = MAGAnagraficaArticoli.Cubaggio, ");
			select.Append("MAGAnagraficaArticoli.NrPezziPerCollo, ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) AS FlagSoggettoConai,MAGAnagraficaArticoli.CodMaterialeConai, ");			
			select.Append("MAGAnagraficaArticoli.IdTipologiaConai, ISNULL(MAGAnagraficaArticoli.TipoArticoloProduzione,0) as TipoArticoloProduzione, ");
			select.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ");
			select.Append("ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE, ");
			select.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
			select.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
			select.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
			select.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
			select.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
			select.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
			select.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
			select.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
			select.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
			select.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
			select.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");		
			select.Append("ISNULL(MAGAnagraficaArticoli.GestitoVarianti,0) as GestitoVarianti,   ISNULL(MAGAnagraficaArticoli.NrVarianti,0) as NrVarianti, ");
			select.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
			select.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
			select.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
			select.Append("Deposito1.UbicazioniFacoltative as Deposito1_UbicazioniFacoltative, Deposito2.UbicazioniFacoltative as Deposito2_UbicazioniFacoltative, ");
			select.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
			select.Append("ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti, MAGAnagraficaArticoli.FattoreConversioneVariabile, ");
			select.Append("ISNULL(MAGContributiCONAI.ImportoContributoConaiTONEURO,0) As MAGImportoContributoConaiTONEURO ,");
			select.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
			select.Append("ISNULL(MAGAnagraficaArticoli.CodLineaProdotto,'') as CodLineaProdotto, ");
			// For active documents that are not leads, customer CONAI and business-unit data come
			// from an INNER JOIN on the document's anagraphic. Otherwise typed zeros and an empty
			// code keep those columns present.
			if (this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo && !this.Entity.Leads)
			{
				select.Append("ISNULL(STDAnagraficaClienti.PercEsenzConai,0) AS PercEsenzConai, ISNULL(STDAnagraficaClienti.FlagSoggettoConai,0) As FlagSoggettoConaiAnagrafico, ");
				select.Append("ISNULL(STDAnagraficaClienti.CodUnitaBusiness,'') as CodUnitaBusiness, ");
			}
			else
			{
				select.Append("convert(money,0) As PercEsenzConai, convert(bit,0) AS FlagSoggettoConaiAnagrafico,");
				select.Append("convert(money,0) As ImportoContributoConaiTONEURO, ");
				select.Append("convert(money,0) As ImportoConai, convert(money,0) As ImportoConaiVB, convert(decimal(19,8),0) As qtaConai, ");
				select.Append("MAGAnagraficaArticoli.TipoAcquisizione, ");
				select.Append("'' as CodUnitaBusiness, ");
			}
			select.Append("Causale1.MovDaDepADep As Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile As Causale1_FlagQtaDisponibile, ");
			select.Append("Causale2.MovDaDepADep As Causale2_MovDaDepADep, Causale2.FlagQtaDisponibile As Causale2_FlagQtaDisponibile, ");
			select.Append("Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, ");
			select.Append("Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
			if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo)
			{
				select.Append("Convert(money,0) as percEsenzConai, Convert(money,0) as ImportoContributoConaiTONEURO, ");
				select.Append("Convert(money,0) as ImportoConai, Convert(money,0) as ImportoConaiVB, Convert(decimal(19,8),0) as QtaConai, ");
			}
			// The to-evade quantity is taken from the selected-lines table, not from the CTE total
			// of the same name.
			select.Append("TempTableRighe.QtaDaEvadere, ");
			// NoMagazzino 0 gives 1 and 1 gives 0; a NULL, as with no matching article, also gives
			// 0.
			select.Append("IsRigaDiMagazzino = CONVERT(BIT,CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END), ");
			// This is the last fixed column with no trailing comma, so everything appended after
			// it must start with ", ".
			select.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0) ");
			if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
			{
				select.Append(", STDAnagrafiche.RagioneSociale as RagioneSociale, DescrizioneListinoAcquisto = LF.DescrizioneListino, TipoListinoAcquisto = ISNULL(LF.TipoListino,0) ");
				select.Append(", IsServizioDetratto = CONVERT(BIT,CASE WHEN ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) <> 2 THEN 0 ELSE 1 END) ");
				// Provenienza and QtaProdotta are read only for production orders; both sources
				// also get GestisciMultipli from the customer-article table.
				if (Entity.Source == TipologiaDocumento.ODP_LAVORAZIONE || Entity.Source == TipologiaDocumento.FatturaRicevuta)
				{
					if (Entity.Source == TipologiaDocumento.ODP_LAVORAZIONE)
					{
						select.Append(", ISNULL(PRDDistintaTesta.Provenienza,0) as Provenienza ");
						select.Append(", DE.QtaProdotta ");
					}
					select.Append(", ISNULL(MAGArticoliClienti.GestisciMultipli,0) as GestisciMultipli ");
				}
			}
			// These sources take GestisciMultipli from the supplier-article table. The earlier
			// branch covers other sources, so the column is emitted at most once.
			if (Entity.Source == TipologiaDocumento.DDTEmesso || Entity.Source == TipologiaDocumento.OrdineDaCliente)
			{
				select.Append(", ISNULL(MAGArticoliFornitori.GestisciMultipli,0) as GestisciMultipli ");
			}
			select.Append(", QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata ");
			// With no bill of materials for the article and revision, ISNULL substitutes the very
			// literal the CASE tests for, so the flag is 0. A matched code gives 1.
			select.Append(", IsDistintaBase = CONVERT(BIT, CASE ISNULL(PRDDistintaTesta.CodDistinta,'''') WHEN '''' THEN 0 ELSE 1 END) ");
			select.Append(", TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0) ");
			// Issued invoices take the analytic flags straight from the movement causal. The other
			// branches pass the causal flag on only when the account's own flag is 1, giving 0
			// otherwise, including when the account is missing.
			if (Entity.Source == TipologiaDocumento.FatturaEmessa)
			{
				select.Append(", GeneraMovCdc = ANACausaliMovimenti.GeneraMovCdc ");
				select.Append(", GeneraMovCom = ANACausaliMovimenti.GeneraMovCom ");
			}
			else if (Entity.Source == TipologiaDocumento.TERZISTA_CARICO)
			{
				select.Append(", GeneraMovCdc = CASE  STDPianoDeiConti.GeneraMovCdc WHEN 1 THEN ANACausaliMovimenti.GeneraMovCdc ELSE cast(0 as bit) END ");
				// For subcontractor loads the job-cost flag also depends on the line type and the
				// header's generation mode: type 7 with mode 1, type 8 with any mode other than 0
				// or 1, or type 1 with mode 2, or mode 3 when R.DaFatturare is 1. Example: type 1,
				// mode 3, DaFatturare 0 gives 0. The embedded newlines and tabs are only
				// whitespace to SQL.
				select.Append(", GeneraMovCom = CASE  STDPianoDeiConti.GeneraMovCom WHEN 1 THEN CASE  ANACausaliMovimenti.GeneraMovCom WHEN  1 THEN\n" +
															"					  CASE WHEN  ((DE.TipoRiga = 7 AND DE.TipoGenerazioneAnalitica = 1\n" +
															"					  OR (DE.TipoRiga = 8 AND (DE.TipoGenerazioneAnalitica NOT IN (0, 1))\n" +
															"					  OR (DE.TipoRiga = 1 AND (DE.TipoGenerazioneAnalitica = 2 OR \n" +
															"					  (DE.TipoGenerazioneAnalitica = 3 AND R.DaFatturare = 1))))))\n" +
															"					  THEN cast(1 as bit) ELSE cast(0 as bit)\n" +
															"					  END\n" +
															"				ElSE cast(0 as bit) END\n" +
										                   "			 ELSE cast(0 as bit) END ");
			}
			else
			{
				select.Append(", GeneraMovCdc = CASE  STDPianoDeiConti.GeneraMovCdc WHEN 1 THEN ANACausaliMovimenti.GeneraMovCdc ELSE cast(0 as bit) END ");
				select.Append(", GeneraMovCom = CASE  STDPianoDeiConti.GeneraMovCom WHEN 1 THEN ANACausaliMovimenti.GeneraMovCom ELSE cast(0 as bit) END ");
			}

			select.Append(", CodRipartoAna = STDPianoDeiConti.CodRipartoAna, CategoriaMerceologica = MAGAnagraficaArticoli.CodMerc ");
			// Both kit and bundle flags leave the query as 0. The filled table is then handed to
			// ImpostaElementoDiKitOrBundle.
			select.Append(", ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT) ");
			if (Entity.Source == TipologiaDocumento.FatturaEmessa)
			{
				select.Append(", ISNULL(STDAnagrafiche.RagioneSociale,'') as RagioneSociale ");
			}
			select.Append(", AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata ");
			// Example: Qta 10 and QtaNonFatturata 3 give 7. A NULL in either operand gives NULL.
			select.Append(", QtaNetta = R.Qta- R.QtaNonFatturata ");
			// Only production-order sources get this column: the article's department for
			// maintenance destinations, an empty code otherwise.
			if (Entity.Source == TipologiaDocumento.ODP_LAVORAZIONE)
			{
				if (Entity.Destination == TipologiaDocumento.FLUSSO_MANUTENZIONE)
				{
					select.Append(", ImportatoreReparto = MAGAnagraficaArticoli.CodReparto ");
				}
				else
				{
					select.Append(", ImportatoreReparto = convert(varchar(10), '') ");
				}
			}
			select.Append(", MAGAnagraficaArticoli.IdClasseCollaudo, Deposito1.TipologiaDepositoQualita as Deposito1_TipoDepositoQualita, Deposito2.TipologiaDepositoQualita as Deposito2_TipoDepositoQualita ");
			// Joins below that name DE read the CTE row of the same document and line.
			select.Append("FROM CTE DE ");
			select.Append("INNER JOIN {R} R ON DE.IdDoc = R.IdDoc AND DE.IdRiga = R.IdRiga ");
			// Detail rows 1 and 2 of the line each bring their causal and deposit through LEFT
			// JOINs. When a line has no second detail, the Causale2 and Deposito2 columns are
			// NULL.
			select.Append("LEFT JOIN {D} As Dettaglio1 ON R.IdDoc = Dettaglio1.IdDoc AND R.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1 ");
			select.Append("LEFT JOIN MAGCausaliMagazzino As Causale1 ON Dettaglio1.CodCausale = Causale1.CodCausale ");
			select.Append("LEFT JOIN MAGDepositi As Deposito1 ON Dettaglio1.CodDep = Deposito1.CodDep ");
			select.Append("LEFT JOIN {D} As Dettaglio2 ON R.IdDoc = Dettaglio2.IdDoc AND R.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2 ");
			select.Append("LEFT JOIN MAGCausaliMagazzino As Causale2 ON Dettaglio2.CodCausale = Causale2.CodCausale ");
			select.Append("LEFT JOIN MAGDepositi As Deposito2 ON Dettaglio2.CodDep = Deposito2.CodDep ");
			// This INNER JOIN drops active-source lines whose document anagraphic has no customer
			// record.
			if (this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo && !this.Entity.Leads)
			{
				select.Append("INNER JOIN STDAnagraficaClienti ON DE.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
			}
			if ((this.Entity.Source == TipologiaDocumento.TERZISTA_CARICO) && (this.Entity.Destination == TipologiaDocumento.DDTRicevuto) && (this.Entity.EntrataProdottiTerzista))
			{
				select.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON R.IdDoc = TempTableRighe.IdDoc ");
				select.Append("AND (R.IdRiga = TempTableRighe.IdRiga OR R.LinkCodArtPadre = TempTableRighe.IdRiga) ");
				// The cast renders as 0, so only rows whose IsSelected is nonzero pass the join.
				select.Append("AND TempTableRighe.IsSelected < > " + (int) 0 + " ");
			}
			else
			{
				select.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON R.IdDoc = TempTableRighe.IdDoc AND R.IdRiga = TempTableRighe.IdRiga ");
				select.Append("AND TempTableRighe.IsSelected < > " + (int) 0 + " ");
			}
			// For production-order destinations the INNER JOIN keeps only lines whose article has
			// a production record; production-order sources use a LEFT JOIN and keep them all.
			if (Entity.Destination == TipologiaDocumento.OrdineProduzione)
			{
				select.Append("INNER JOIN MAGArticoliProduzione ON R.CodArt = MAGArticoliProduzione.CodArt ");
			}
			else if (Entity.Source == TipologiaDocumento.ODP_LAVORAZIONE)
			{
				select.Append("LEFT JOIN MAGArticoliProduzione ON R.CodArt = MAGArticoliProduzione.CodArt ");
			}
			select.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
			if (Entity.Destination == TipologiaDocumento.CODA_DI_LAVORO)
			{
				// Art matches only when the line's unit is the article's base unit, and ArtUnMis
				// matches the line's own unit. ISNULL then prefers the per-unit volume and
				// packaging and falls back to the article's. Cli and AnagCli supply the name and
				// address label for the CTE's anagraphic and goods address.
				select.Append("LEFT JOIN MAGAnagraficaArticoli Art ON R.CodArt = Art.CodArt AND R.CodUnMis = Art.CodUnMisBase ");
				select.Append("LEFT JOIN MAGUnitaMisuraArticolo ArtUnMis ON R.CodArt = ArtUnMis.CodArt AND  R.CodUnMis = ArtUnMis.CodUnMis ");
				select.Append("LEFT JOIN STDAnagrafiche Cli ON DE.IdAnagrafica = Cli.IdAnagrafica ");
				select.Append("LEFT JOIN STDAnagIndirizzi AnagCli ON Cli.IdAnagrafica = AnagCli.IdAnagrafica AND DE.IdIndirizzoMerce = AnagCli.IdIndirizzo ");
			}
			select.Append("LEFT JOIN MAGContributiCONAI ON MAGAnagraficaArticoli.CodMaterialeConai = MAGContributiCONAI.CodMateriale ");
			select.Append("LEFT JOIN STDPianoDeiConti on R.CodConto = STDPianoDeiConti.CodConto ");
			select.Append("LEFT JOIN STDListinoTesta Listino ON R.IdListino = Listino.IdListino ");
			// Active documents resolve the line's supplier and purchase price list. Passive ones
			// reach the customer through the line's job order.
			if (this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
			{
				select.Append("LEFT JOIN STDAnagrafiche ON R.IdAnagraficaFornitore = STDAnagrafiche.IdAnagrafica ");
				select.Append("LEFT JOIN STDListinoTesta LF ON R.IdListinoAcquisto = LF.IdListino ");
			}
			else
			{
				select.Append("LEFT JOIN ANACommesse ON R.CodCommessa = ANACommesse.CodCommessa ");
				select.Append("LEFT JOIN STDAnagraficaClienti ON ANACommesse.IdCliente = STDAnagraficaClienti.IdAnagrafica ");
				if (this.Entity.Source == TipologiaDocumento.FatturaEmessa)
				{
					select.Append("LEFT JOIN STDAnagrafiche ON R.IdAnagraficaFornitore = STDAnagrafiche.IdAnagrafica ");
				}
			}
			select.Append("LEFT JOIN STDPromozioneTesta ON R.IdPromozione = STDPromozioneTesta.IdPromozione ");
			select.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
			select.Append("LEFT JOIN MAGParametriMatricole ON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
			select.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
			// The bill of materials is matched on the article code and the line's revision.
			select.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta AND R.IdRevisioneSL = PRDDistintaTesta.IdRevisione ");
			select.Append("LEFT JOIN STDIva ON R.CodIva = STDIva.CodIva ");
			if (Entity.Source == TipologiaDocumento.ODP_LAVORAZIONE || Entity.Source == TipologiaDocumento.FatturaRicevuta)
			{
				select.Append("LEFT JOIN MAGArticoliClienti ON MAGAnagraficaArticoli.CodArt = MAGArticoliClienti.CodArt AND DE.IdAnagrafica = MAGArticoliClienti.IdAnagrafica ");
			}
			if (Entity.Source == TipologiaDocumento.DDTEmesso || Entity.Source == TipologiaDocumento.OrdineDaCliente)
			{
				select.Append("LEFT JOIN MAGArticoliFornitori ON MAGAnagraficaArticoli.CodArt = MAGArticoliFornitori.CodArt AND DE.IdAnagrafica = MAGArticoliFornitori.IdAnagrafica ");
			}
			select.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");
			select.Append("LEFT JOIN ANACausaliMovimenti ON ANACausaliMovimenti.CodCausale = R.CodCausaleAnalitica ");
			// For received DDTs from subcontractor loads, when company settings turn off
			// final-cost valuation, lines of type 8 and lines to be invoiced are left out.
			if (Entity.Source == TipologiaDocumento.TERZISTA_CARICO && Entity.Destination == TipologiaDocumento.DDTRicevuto && !AlbeTorCommon.GetParametriAziendaTerzisti(AlbeTor).ValorizzaAConsuntivo)
			{
				select.Append("WHERE R.TipoRiga <> 8 AND R.DaFatturare = 0 ");
			}
			// The two WHERE clauses need different sources, so at most one is ever appended.
			if (Entity.Source == TipologiaDocumento.COMPONENTI_KIT && Entity.Destination == TipologiaDocumento.ODP_LAVORAZIONE)
			{
				select.Append("WHERE R.TipoRiga <> 9 ");
			}

			// Per-source sorting applies only when rows are not grouped by document and only lines
			// are wanted. Otherwise rows follow document id and line number.
			select.Append("ORDER BY ");
			if (!Entity.OrdinaPerDocumento && Entity.SoloRighe)
			{
				switch (Entity.Source)
				{
					case TipologiaDocumento.FatturaRicevuta:
					case TipologiaDocumento.Preventivo:
					case TipologiaDocumento.Offerta:
					case TipologiaDocumento.FatturaAccompagnatoria:
					case TipologiaDocumento.OffertaFornitore:
					case TipologiaDocumento.OFFERTA_PROSPECT:
					case TipologiaDocumento.OFFERTA_INTERNO:
						select.Append("DE.NumeroDocumento ASC, R.NrRiga ");
						break;
					case TipologiaDocumento.TERZISTA_CARICO:
						// Orders to suppliers sort by delivery date first. The listed DDT,
						// stock-unload and queue destinations sort by document number and line.
						if (Entity.Destination == TipologiaDocumento.OrdineAFornitore)
						{
							select.Append("R.DataPresConsegna ASC, DE.NumeroDocumento, R.NrRiga ASC ");
						}
						if (Entity.Destination == TipologiaDocumento.DDTRicevuto || Entity.Destination == TipologiaDocumento.DDT_DI_RESO || Entity.Destination == TipologiaDocumento.TERZISTA_SCARICO || Entity.Destination == TipologiaDocumento.CODA_DI_LAVORO)
						{
							select.Append("DE.NumeroDocumento ASC, R.NrRiga ASC");
						}
						break;
					case TipologiaDocumento.DDTRicevuto:
					case TipologiaDocumento.DDT_DI_RESO:
					case TipologiaDocumento.FatturaEmessa:
					case TipologiaDocumento.OrdineDaCliente:
					case TipologiaDocumento.TERZISTA_SCARICO:
					case TipologiaDocumento.FLUSSO_TERZISTA_VENDITA:
						select.Append("DE.NumeroDocumento ASC, R.NrRiga ");
						break;
					// Production orders put the highest priority first, then the earliest delivery
					// date.
					case TipologiaDocumento.ODP_LAVORAZIONE:
						select.Append("R.Priorita DESC,  ");
						select.Append("R.DataPresConsegna ASC, DE.NumeroDocumento ASC, R.NrRiga ASC ");
						break;
					case TipologiaDocumento.DDTEmesso:
						select.Append("R.DataPresConsegna ASC, DE.NumeroDocumento ASC, R.NrRiga ASC ");
						break;
					case TipologiaDocumento.COMPONENTI_KIT:
						select.Append("DE.NumeroDocumento ASC, R.NrRiga ASC");
						break;
					default:
						break;
				}
			}
			else
			{
				select.Append("R.IdDoc ASC, R.NrRiga ASC ");
			}
			// This second pass resolves the outer select's placeholders; {D} maps to the same
			// detail-rows table as {DR} in the CTE.
			select.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
			select.Replace("{T}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
			select.Replace("{D}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");

			// The command text is run into a new table, which is passed to
			// ImpostaElementoDiKitOrBundle and then returned.
			DataTable dt = new DataTable();
			db.ExecuteRead(dt, select.ToString());
			ImpostaElementoDiKitOrBundle(dt);
			return dt;
		}
		#endregion
	}
	#endregion
}
