/*
 * Loads company bank records from STDBancheDitta. Each bank is joined six times to
 * STDPianoDeiConti, so the posting flags, balance-sheet section, allocation model and block date
 * of every linked ledger account come back on the same row. CreateEDI returns one bank, chosen by
 * id, by full bank coordinates, or as the default bank. CreateEDIArray returns every bank matching
 * the full coordinates. The two methods repeat the same column list and joins, and differ only in
 * the WHERE clause and in reading one entity versus a list.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
	public class BancaDittaDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(BancaDitta);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		/// <summary>
		/// Builds the shared SELECT and joins, appends one of three WHERE clauses depending on
		/// which parameters are present, and maps the result onto a single BancaDitta.
		/// </summary>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder sb = new StringBuilder();
			// Unprefixed column names must be unique across all the joined tables, or the database
			// rejects the query as ambiguous. The columns of P keep their plain names. The columns
			// of P1 to P5 get AS names prefixed by the account role, so the six copies of
			// GeneraMovCdc, SezioneBilancio and the others do not collide.
			sb.Append("SELECT B.IdBanca, B.Descrizione, B.CodDivisa, B.CodConto, B.TipoRapporto, TipoEffetti, DistintaAccorpataDefault, CodSIA, Abi, Cab, NumeroCc, CodiceCIN, CodicePaeseIBAN, ");
			sb.Append("CheckDigitIBAN, Agenzia, Citta, Provincia, Accettazione, CodContoEffettiAttivi, CodContoPortafoglio, CodContoSpese, SpeseBonifico, SpesePresentazione, ");
			sb.Append("SpesePresentazioneFisse, CastellettoEffetti, SpeseInsoluto, NroGiorniRitornoInsoluto, CircuitoBancario, CodCUC, IdentifCreditore, ");
			sb.Append("P.GeneraMovCdc, P.GeneraMovCom, P.SezioneBilancio, P.CodRipartoAna, P.DataBlocco, ");
			sb.Append("P1.GeneraMovCdc AS ContoAccetazioneGeneraCdc, P1.GeneraMovCom AS ContoAccetazioneGeneraCom, P1.SezioneBilancio AS ContoAccetazioneSezBil, P1.CodRipartoAna AS ContoAccetazioneModelloRiparto, P1.DataBlocco AS ContoAccettazioneDataBlocco, ");
			sb.Append("P2.GeneraMovCdc AS ContoPortafolgioGeneraCdc, P2.GeneraMovCom AS ContoPortafolgioGeneraCom, P2.SezioneBilancio AS ContoPortafolgioSezBil, P2.CodRipartoAna AS ContoPortafolgioModelloRiparto, ");
            sb.Append("NomeBancaDF, RbnDF, RbnEffettiDF, Codifica, TipoPresentazioneAnticipi, PercentualeAnticipo, ImportoMinimo, TipoEstinzione, GiorniScadenza, SpeseDistintaAnticipi, PercentualeCommissione, ");
			sb.Append("CodContoCommissioni, RicalcolaScadenzaFatture, CodPagamentoAnticipi, UsaContoTransitorio, CodContoTransitorio, IdTipologiaPagamentoAnticipi, CommissioniMandato, ");
			sb.Append("P3.GeneraMovCdc AS ContoTransitorioGeneraCdc, P3.GeneraMovCom AS ContoTransitorioGeneraCom, P3.SezioneBilancio AS ContoTransitorioSezBil, P3.CodRipartoAna AS ContoTransitorioModelloRiparto, P3.DataBlocco AS ContoTransitorioDataBlocco, ");
			sb.Append("P4.GeneraMovCdc AS ContoSpeseGeneraCdc, P4.GeneraMovCom AS ContoSpeseGeneraCom, P4.SezioneBilancio AS ContoSpeseSezBil, P4.CodRipartoAna AS ContoSpeseModelloRiparto, P4.DataBlocco AS ContoSpeseDataBlocco, ");
			sb.Append("P5.GeneraMovCdc AS ContoCommissioniGeneraCdc, P5.GeneraMovCom AS ContoCommissioniGeneraCom, P5.SezioneBilancio AS ContoCommissioniSezBil, P5.CodRipartoAna AS ContoCommissioniModelloRiparto, P5.DataBlocco AS ContoCommissioniDataBlocco, P2.GeneraScadenze AS ContoPortafoglioGeneraScadenze, P2.DataBlocco AS ContoPortafoglioDataBlocco,  IdTipologiaPagamentoPortafoglio ");

            sb.Append("FROM STDBancheDitta B ");
			// Each LEFT JOIN fetches the chart-of-accounts row for one of the bank's account
			// codes. P is CodConto, P1 is CodContoEffettiAttivi, P2 is CodContoPortafoglio, P3 is
			// CodContoTransitorio, P4 is CodContoSpese and P5 is CodContoCommissioni. A bank whose
			// code has no match is still returned, with that account's columns null.
			sb.Append("LEFT JOIN STDPianoDeiConti P on B.CodConto = P.CodConto ");
			sb.Append("LEFT JOIN STDPianoDeiConti P1 on B.CodContoEffettiAttivi = P1.CodConto ");
			sb.Append("LEFT JOIN STDPianoDeiConti P2 on B.CodContoPortafoglio = P2.CodConto ");
			sb.Append("LEFT JOIN STDPianoDeiConti P3 on B.CodContoTransitorio = P3.CodConto ");
			sb.Append("LEFT JOIN STDPianoDeiConti P4 on B.CodContoSpese = P4.CodConto ");
			sb.Append("LEFT JOIN STDPianoDeiConti P5 on B.CodContoCommissioni = P5.CodConto ");

            // Parameter presence picks the filter, and IdBanca takes priority over Abi. For
            // example, a caller passing both IdBanca and Abi gets the bank by id, and the
            // coordinate parameters go unused.
            if (this.Parameters.FindByName("IdBanca") != null)
            {
                sb.Append("WHERE IdBanca = @idBanca ");
            }
			else if (this.Parameters.FindByName("Abi") != null)
            {
				// Only the presence of Abi is checked, but the clause also references
				// @CodicePaeseIBAN, @CheckDigitIBAN, @CodiceCIN, @Cab and @NumeroCc, so all six
				// values must be supplied.
				sb.Append("WHERE CodicePaeseIBAN = @CodicePaeseIBAN AND CheckDigitIBAN = @CheckDigitIBAN AND CodiceCIN = @CodiceCIN AND Abi = @Abi AND Cab = @Cab AND NumeroCc = @NumeroCc");
            }
            else
            {
                // With neither IdBanca nor Abi present, no parameter is needed, and the bank
                // flagged BancaDittaDefaultDF = 1 is read.
                sb.Append("WHERE BancaDittaDefaultDF = 1");
            }
            // The SQL is finished here, and ExecuteRead maps it onto one BancaDitta using the same
            // Parameters.
            return DataDBFactory.DBCreate().ExecuteRead<BancaDitta>(sb.ToString(), this.Parameters);
		}

        /// <summary>
        /// Always filters by the six-part bank coordinates and never by IdBanca or the default
        /// flag. If several banks share the same coordinates, all of them are returned.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            StringBuilder sb = new StringBuilder();
            // Uses the same columns and joins as CreateEDI, so a column added to one method must
            // also be added here for both results to carry it.
            sb.Append("SELECT B.IdBanca, B.Descrizione, B.CodDivisa, B.CodConto, B.TipoRapporto, TipoEffetti, DistintaAccorpataDefault, CodSIA, Abi, Cab, NumeroCc, CodiceCIN, CodicePaeseIBAN, ");
            sb.Append("CheckDigitIBAN, Agenzia, Citta, Provincia, Accettazione, CodContoEffettiAttivi, CodContoPortafoglio, CodContoSpese, SpeseBonifico, SpesePresentazione, ");
            sb.Append("SpesePresentazioneFisse, CastellettoEffetti, SpeseInsoluto, NroGiorniRitornoInsoluto, CircuitoBancario, CodCUC, IdentifCreditore, ");
            sb.Append("P.GeneraMovCdc, P.GeneraMovCom, P.SezioneBilancio, P.CodRipartoAna, P.DataBlocco, ");
            sb.Append("P1.GeneraMovCdc AS ContoAccetazioneGeneraCdc, P1.GeneraMovCom AS ContoAccetazioneGeneraCom, P1.SezioneBilancio AS ContoAccetazioneSezBil, P1.CodRipartoAna AS ContoAccetazioneModelloRiparto, P1.DataBlocco AS ContoAccettazioneDataBlocco, ");
            sb.Append("P2.GeneraMovCdc AS ContoPortafolgioGeneraCdc, P2.GeneraMovCom AS ContoPortafolgioGeneraCom, P2.SezioneBilancio AS ContoPortafolgioSezBil, P2.CodRipartoAna AS ContoPortafolgioModelloRiparto, ");
            sb.Append("NomeBancaDF, RbnDF, RbnEffettiDF, Codifica, TipoPresentazioneAnticipi, PercentualeAnticipo, ImportoMinimo, TipoEstinzione, GiorniScadenza, SpeseDistintaAnticipi, PercentualeCommissione, ");
            sb.Append("CodContoCommissioni, RicalcolaScadenzaFatture, CodPagamentoAnticipi, UsaContoTransitorio, CodContoTransitorio, IdTipologiaPagamentoAnticipi, CommissioniMandato, ");
            sb.Append("P3.GeneraMovCdc AS ContoTransitorioGeneraCdc, P3.GeneraMovCom AS ContoTransitorioGeneraCom, P3.SezioneBilancio AS ContoTransitorioSezBil, P3.CodRipartoAna AS ContoTransitorioModelloRiparto, P3.DataBlocco AS ContoTransitorioDataBlocco, ");
            sb.Append("P4.GeneraMovCdc AS ContoSpeseGeneraCdc, P4.GeneraMovCom AS ContoSpeseGeneraCom, P4.SezioneBilancio AS ContoSpeseSezBil, P4.CodRipartoAna AS ContoSpeseModelloRiparto, P4.DataBlocco AS ContoSpeseDataBlocco, ");
            sb.Append("P5.GeneraMovCdc AS ContoCommissioniGeneraCdc, P5.GeneraMovCom AS ContoCommissioniGeneraCom, P5.SezioneBilancio AS ContoCommissioniSezBil, P5.CodRipartoAna AS ContoCommissioniModelloRiparto, P5.DataBlocco AS ContoCommissioniDataBlocco, P2.GeneraScadenze AS ContoPortafoglioGeneraScadenze, P2.DataBlocco AS ContoPortafoglioDataBlocco,  IdTipologiaPagamentoPortafoglio ");

            sb.Append("FROM STDBancheDitta B ");
            sb.Append("LEFT JOIN STDPianoDeiConti P on B.CodConto = P.CodConto ");
            sb.Append("LEFT JOIN STDPianoDeiConti P1 on B.CodContoEffettiAttivi = P1.CodConto ");
            sb.Append("LEFT JOIN STDPianoDeiConti P2 on B.CodContoPortafoglio = P2.CodConto ");
            sb.Append("LEFT JOIN STDPianoDeiConti P3 on B.CodContoTransitorio = P3.CodConto ");
            sb.Append("LEFT JOIN STDPianoDeiConti P4 on B.CodContoSpese = P4.CodConto ");
            sb.Append("LEFT JOIN STDPianoDeiConti P5 on B.CodContoCommissioni = P5.CodConto ");

            // All six coordinate parameters must be present in Parameters, since every one is
            // referenced in this clause.
            sb.Append("WHERE CodicePaeseIBAN = @CodicePaeseIBAN AND CheckDigitIBAN = @CheckDigitIBAN AND CodiceCIN = @CodiceCIN AND Abi = @Abi AND Cab = @Cab AND NumeroCc = @NumeroCc");

            // Reads a list of BancaDitta and converts it to the array the override returns.
            return DataDBFactory.DBCreate().ExecuteRead<List<BancaDitta>>(sb.ToString(), this.Parameters).ToArray();
        }
    }
}
