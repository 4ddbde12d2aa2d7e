/*
 * Loads one supplier record for a given IdAnagrafica and returns it as an AnagraficaFornitore. The
 * supplier table is joined to the shared master-data table, and extra columns come from the
 * country and chart-of-accounts tables. The framework base class drives the overrides: GetEDIType
 * reports the entity type, and CreateEDI builds and runs the query with the values already held in
 * the inherited Parameters collection. Each call opens its own DataDB through DataDBFactory, and
 * nothing is kept between calls.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
	public class AnagraficaFornitoreDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Returns the same type whatever EDIName is passed, so this provider produces a single
		/// entity kind.
		/// </summary>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(AnagraficaFornitore);
		}

		/// <summary>
		/// Returns null for every name, so no generic parameter type is declared for this entity.
		/// </summary>
		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		/// <summary>
		/// Builds a single SELECT over STDAnagraficaFornitori (AnagF) and STDAnagrafiche (Anag).
		/// Because of the INNER JOIN, a supplier row with no matching master-data row produces no
		/// result. The LEFT JOINs keep the supplier even when CodNazione or CodConto has no match,
		/// and the columns from those tables are then null. The AS aliases, such as
		/// ContattoInterno, DataDiNascita and CodContoAnaCommesse, set the names the result columns
		/// carry into ExecuteRead. Leads = 0 adds a constant column that is not read from any
		/// table.
		/// </summary>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder sb = new StringBuilder();

            sb.Append("SELECT  Anag.IdAnagrafica, Anag.RagioneSociale, Anag.RagioneSociale2, Anag.Indirizzo, Anag.Citta, Anag.Localita, Anag.Cap, Anag.Provincia, Anag.CodNazione, ");
            sb.Append("Anag.PartitaIva, Anag.CodiceFiscale, Anag.Telefono, Anag.Telefono2, Anag.Portatile, Anag.Fax, Anag.E_mail, Anag.Internet, Anag.CodDivisa, Anag.CodLingua, ");
            sb.Append("Anag.Cliente, Anag.Fornitore, Anag.Agente, Anag.Vettore, Leads = 0, Anag.CassaCorrispettivi, AnagF.CodConto, AnagF.Contatto AS ContattoInterno, ");
            sb.Append("AnagF.RifInterno, AnagF.CodPagamento, AnagF.CodPagNoteCredito, AnagF.IdBancaDefault, AnagF.IdBancaDitta, AnagF.IdVettore1, AnagF.IdVettore2, AnagF.IdVettore3, ");
            sb.Append("AnagF.VecchioCodice, AnagF.PersonaFisica, AnagF.DataNascita AS DataDiNascita, AnagF.LuogoNascita, AnagF.ProvNascita, AnagF.Sesso, AnagF.CodContropartita, ");
            sb.Append("AnagF.FineValidita,AnagF.PercSconto1, AnagF.PercSconto2, AnagF.PercSconto3, AnagF.PercSconto4, AnagF.CodCatFornitore, AnagF.AddSpeseIncasso, AnagF.AddIvaSuOmaggi, ");
            sb.Append("AnagF.AddBolli, AnagF.CodArea, AnagF.CodPorto, AnagF.SezionaleIva, AnagF.PrcSoggRitenuta, AnagF.PrcSoggInps, AnagF.PrcCausale, AnagF.PrcScaglioneInps, ");
            sb.Append("AnagF.CodContoANAAcqComDefault AS CodContoAnaCommesse, AnagF.CodCausaleANAAcqComDefault AS CodCausaleAnaCommesse, AnagF.PrcSoggInail, AnagF.PrcScaglioneInail, Percipiente, ");
            sb.Append("AnagF.Terzista, AnagF.CodDepTerzista, AnagF.CodDepAzienda, AnagF.InSospensione, AnagF.StampaNoteArticolo, AnagF.CodIvaDefault, AnagF.MmDaEscl1, ");
            sb.Append("AnagF.GgDaEscl1, AnagF.MmAEscl1, AnagF.GgAEscl1, AnagF.MmDaEscl2, AnagF.GgDaEscl2, AnagF.MmAEscl2, AnagF.GgAEscl2, AnagF.GgScadenza, AnagF.GgFissoScadenza, ");
            sb.Append("AnagF.ForzaRateInAvanti, AnagF.PosizioneNote, AnagF.IdIndSpedMerceDefault, AnagF.IdIndSpedFatturaDefault, AnagF.InvioMail, AnagF.Infragruppo, AnagF.ControvaloreIntra, ");
            sb.Append("AnagF.CodRegione, AnagF.ReverseCharge, AnagF.Installatore, AnagF.EscludiDaElenco, AnagF.IdIndirizzoCaricoPF, AnagF.NumeroBlocco, ");
            sb.Append("AnagF.IndirizzoResidenza,AnagF.CittaResidenza, AnagF.ProvinciaResidenza, STDNazioni.TipoNazione, AnagF.EsplodiNoteInAutomatico, AnagF.SoggettoBL,  ");
            sb.Append("AnagF.CodCausaleIntra, AnagF.Cognome, Anagf.Nome, AnagF.DataNascita, Anagf.CodiceStatoEstero, AnagF.ProvinciaEstera, ");
            sb.Append("AnagF.LocalitaEstera, AnagF.IndirizzoEstero, AnagF.LuogoNascita, AnagF.ProvNascita,  ");
            // P is the chart-of-accounts row of the supplier's CodConto, so these account flags
            // describe that ledger account rather than the supplier itself.
            sb.Append("P.GeneraMovCdc, P.GeneraMovCom, P.SezioneBilancio, P.CodRipartoAna, ");
            sb.Append("AnagF.ContoAnaCdcDefault, AnagF.ContoAnaComDefault, AnagF.CodAzienda, AnagF.GeneraAutofattura, AnagF.IdTerzistaCaricoPF, AnagF.IdIndirizzoTerzistaCaricoPF, ");
            sb.Append("AnagF.NoSoggettoSplitPayment, AnagF.CodTipologiaReddituale, Anagf.CodClasseQualificazione, STDNazioni.CodISO, AnagF.CodFirmatarioSignBook1, AnagF.CodFirmatarioSignBook2, ");
            sb.Append("AnagF.AddebitaSpeseTrasporto, AnagF.UsaScaglioniCostoTrasporto, AnagF.CodTipoTariffario, AnagF.CodNetwork ");
            sb.Append("FROM STDAnagraficaFornitori AS AnagF INNER JOIN STDAnagrafiche AS Anag ON AnagF.IdAnagrafica = Anag.idAnagrafica ");
            sb.Append("LEFT JOIN STDNazioni ON Anag.CodNazione = STDNazioni.CodNazione ");
			sb.Append("LEFT JOIN STDPianoDeiConti P on AnagF.Codconto = P.CodConto ");
            // The caller must have put @idAnagrafica into Parameters, and the value is passed as a
            // query parameter rather than written into the SQL text.
            sb.Append("WHERE AnagF.IdAnagrafica = @idAnagrafica ");
            
            // Maps the result onto one AnagraficaFornitore, using the same Parameters collection
            // for the query's placeholder.
            return DataDBFactory.DBCreate().ExecuteRead<AnagraficaFornitore>(sb.ToString(), this.Parameters);
		}
	}
}
