/*
 * Builds one LiquidazioneIva entity for a given year and period. It either reads the stored row
 * from COGViewLiquidazioneIva or recalculates the row from the VAT registers and SQL aggregates.
 * CreateEDI first reads the request parameters into fields. It then loads the current row, the
 * previous row and the period-13 row, and derives the previous period. Finally it chooses between
 * a full recalculation and a refresh of only the split-payment amounts. The calculation methods
 * share state through instance fields, so mLiquidazione, mLiqPrecedente, mValutaBase and
 * mPercMaggiorazione must be filled before CalcolaLiquidazione runs.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Enum;

#endregion

namespace Pellarex.Contabilita
{
	public class LiquidazioneIvaDataInfoProvider : EntityDataInfoProviderBase
	{
		#region Costanti

		/// <summary>
		/// Months are numbered 1 to 12. A quarter is identified by its last month, so the code
		/// steps a quarterly period back by 3.
		/// </summary>
		public const short GENNAIO = 1;
		public const short NOVEMBRE = 11;
		public const short DICEMBRE = 12;

		public const short PRIMO_TRIMESTRE = 3;
		public const short TERZO_TRIMESTRE = 9;

		#endregion

		#region Dati

		private short mAnno;
		private short mPeriodo;
		/// <summary>
		/// Set by CalcolaPeriodoPrecedente. The year differs from mAnno only when a periodic
		/// liquidation rolls back to December of the prior year.
		/// </summary>
		private short mAnnoPrecedente;
		private short mPeriodoPrecedente;
		/// <summary>
		/// Optional parameters that stay false when absent. With separate activities, prorata and
		/// global margin VAT are skipped.
		/// </summary>
		private bool mGestioneAttivitaSeparate;
		private bool mForzaMensile;
		private TipoLiquidazioneIva mTipoLiquidazione;
		private TipoCalcoloLiquidazione mTipoCalcolo;
		/// <summary>
		/// Percentage applied to a positive quarterly rounded balance to get Interessi. It stays 0
		/// when the accounting parameters are invalid.
		/// </summary>
		private Decimal mPercMaggiorazione;
		private LiquidazioneIva mLiquidazione;
		private LiquidazioneIva mLiqPrecedente;
		private Valuta mValutaBase;
		/// <summary>
		/// Sums of VariazioneCredito and VariazioneDebito over the deserialized variation rows. The
		/// periodic balance adds the debit sum and subtracts the credit sum.
		/// </summary>
		private Decimal mVariazioniCredito;
		private Decimal mVariazioniDebito;

		/// <summary>
		/// Created at the start of CreateEDI. Every calculation method uses it, so none of them can
		/// run before CreateEDI.
		/// </summary>
		private LiquidazioneIvaDataLayer mLiquidazioneIvaDAL;

		#endregion

		#region Metodi di gestione EDI

		/// <summary>
		/// Every EDI name maps to LiquidazioneIva, and the argument is not read.
		/// </summary>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(LiquidazioneIva);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			// The data layer and the parameter fields must be set first, because every later step
			// reads them.
			mLiquidazioneIvaDAL = CreateDataLayer<LiquidazioneIvaDataLayer>("LiquidazioneIvaDataLayer");
			LeggiValoriDaParameters();

			// In parameter-only mode the method returns a new entity holding only the prior-year
			// carry-over and the definitiveness flags. All stored-row handling below is skipped.
			if (mTipoCalcolo == TipoCalcoloLiquidazione.CalcolaParametriIva)
			{
				ParametriIva parametriIva = AlbeTorCommon.GetParametriIva(AlbeTor, mAnno);
				return GetLiquidazioneParametriIva(parametriIva.IvaTrimestrale);
			}

			mLiquidazione = CreaEDILiquidazioni(mAnno, mPeriodo);
			// True only when the row was found and is marked definitive.
			mLiquidazione.PeriodoDefinitivo = mLiquidazione.IsValid && mLiquidazione.ValoriDefinitivi;
			// Must run after mLiquidazione is loaded and before the previous row is read. It sets
			// Trimestrale, which CalcolaPeriodoPrecedente needs to derive mAnnoPrecedente and
			// mPeriodoPrecedente.
			GetInfoPerCalcoli();
			mLiqPrecedente = CreaEDILiquidazioni(mAnnoPrecedente, mPeriodoPrecedente);
			mLiquidazione.PeriodoPrecedenteDefinitivo = mLiqPrecedente.IsValid && mLiqPrecedente.ValoriDefinitivi;
			// Period 13 of the same year is read as the acconto row, and only its definitiveness
			// is kept here.
			LiquidazioneIva liqAcconto = CreaEDILiquidazioni(mAnno, 13);

			mLiquidazione.AccontoDefinitivo = liqAcconto.IsValid && liqAcconto.ValoriDefinitivi;

			// The Visualizzato fields hold the sign-flipped display value of the carry-over.
			// Outside Totale mode that display value is zeroed.
			if (mTipoCalcolo == TipoCalcoloLiquidazione.Totale)
			{
				if (mTipoLiquidazione == TipoLiquidazioneIva.Annuale)
				{
					// With the analytic acconto, the carry-over moves into the Analitico fields
					// and the standard ones are cleared. Example: a carry-over of 150 gives
					// Analitico 150, VisualizzatoAnalitico -150, and 0 in both standard fields.
					if (mLiquidazione.AccontoMetodoAnalitico)
					{
						mLiquidazione.RiportoPeriodoPrecedenteAnalitico = mLiquidazione.RiportoPeriodoPrecedente;
						mLiquidazione.RiportoPeriodoPrecedenteVisualizzatoAnalitico = -mLiquidazione.RiportoPeriodoPrecedente;
						mLiquidazione.RiportoPeriodoPrecedente = 0;
						mLiquidazione.RiportoPeriodoPrecedenteVisualizzato = 0;
					}
					else
					{
						mLiquidazione.RiportoPeriodoPrecedenteAnalitico = 0;
						mLiquidazione.RiportoPeriodoPrecedenteVisualizzatoAnalitico = 0;
						mLiquidazione.RiportoPeriodoPrecedenteVisualizzato = -mLiquidazione.RiportoPeriodoPrecedente;
					}
				}
				else if (mTipoLiquidazione == TipoLiquidazioneIva.RettificaAnnuale)
				{
					mLiquidazione.RiportoPeriodoPrecedenteVisualizzato = -mLiquidazione.RiportoPeriodoPrecedente;
					// The annual adjustment also shows other credits with their sign flipped.
					mLiquidazione.AltriCreditiVisualizzato = -mLiquidazione.AltriCrediti;
				}
				else
				{
					mLiquidazione.RiportoPeriodoPrecedenteVisualizzato = -mLiquidazione.RiportoPeriodoPrecedente;
				}
			}
			else
			{
				mLiquidazione.RiportoPeriodoPrecedenteVisualizzato = 0;
			}

			// Previous-year credit used in the other periods of this year, minus the 'VP16'
			// variation credits of those same periods.
			mLiquidazione.TotaleCreditoAnnoPrecUsato = GetTotaleCreditoAnnoPrecUsato() - GetTotaleCreditoAnnoPrecedenteUsatoIva();

			ContabilitaDataLayer dal = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
			mLiquidazione.CreditoAnnoPrecedenteUsatoPerMese = dal.CalcolaCreditoAnnoPrecedenteUsatoPerMese(mAnno, mPeriodo);

			// December is linked to period 13, the row read above as the acconto.
			if (mPeriodo == DICEMBRE)
			{
				mLiquidazione.LinkAcconto = 13;
			}

			// Because of how the condition is grouped, ManualeTrimestrale recalculates in every
			// case. ManualeMensile recalculates only when no stored row was valid. Anno and
			// Periodo are set so the rebuilt entity carries the requested year and period.
			if (((!mLiquidazione.IsValid)
				&& mTipoCalcolo == TipoCalcoloLiquidazione.ManualeMensile)
				|| mTipoCalcolo == TipoCalcoloLiquidazione.ManualeTrimestrale)
			{
				mLiquidazione.Anno = mAnno;
				mLiquidazione.Periodo = mPeriodo;
				RicalcolaLiquidazione();
				mLiquidazione.Ricalcolato = true;
				mLiquidazione.IsValid = true;
			}
			else if (mTipoLiquidazione == TipoLiquidazioneIva.Periodica || mTipoLiquidazione == TipoLiquidazioneIva.RettificaAnnuale)
			{
				DateTime inizioPeriodo;
				DateTime finePeriodo;
				// forzaMensile passes false as the quarterly flag to the date setup, in place of
				// the row's Trimestrale value.
				if (mForzaMensile)
				{
					mLiquidazioneIvaDAL.InizializzaDateAnalisi(out inizioPeriodo, out finePeriodo, mTipoLiquidazione, mAnno, mPeriodo, false);
				}
				else
				{
					mLiquidazioneIvaDAL.InizializzaDateAnalisi(out inizioPeriodo, out finePeriodo, mTipoLiquidazione, mAnno, mPeriodo, mLiquidazione.Trimestrale);
				}
				mLiquidazione.IVASplitPayment = mLiquidazioneIvaDAL.GetIvaPeriodo(inizioPeriodo, finePeriodo, Enum.TipoRegistro.Vendite, true, String.Empty);
				mLiquidazione.IVACreditoSplitPayment = mLiquidazioneIvaDAL.GetIvaPeriodo(inizioPeriodo, finePeriodo, Enum.TipoRegistro.Acquisti, true, String.Empty);
			}

			return mLiquidazione;
		}

		private LiquidazioneIva GetLiquidazioneParametriIva(bool ivaTrimestrale)
		{
			Decimal creditoPrecedente = 0;
			Decimal riportoAnnoPrecedente = 0;
			mLiquidazione = new LiquidazioneIva();
			// Looks for any definitive row in years from mAnno onward. The next line checks mAnno
			// alone.
			mLiquidazione.PeriodiDefinitiviSuccessivi = EsistonoPeriodiDefinitiviSuccessivi();
			mLiquidazione.PeriodoDefinitivo = EsistePeriodoDefinitivo();

			// The prior year's December row supplies the rounded balance, refund, compensation and
			// payment flag. The data layer derives the carry-over from these, and only
			// riportoAnnoPrecedente is kept on the entity.
			mLiqPrecedente = CreaEDILiquidazioni((short)(mAnno - 1), DICEMBRE);
			mLiquidazioneIvaDAL.InizializzaCreditoPrecedente(
				ref creditoPrecedente,
				ref riportoAnnoPrecedente,
				mPeriodo,
				ivaTrimestrale,
				mLiqPrecedente.IsValid,
				mLiqPrecedente.IVALiquidazioneArrotondata,
				mLiqPrecedente.ImportoRimborso,
				mLiqPrecedente.ImportoCompensato,
				mLiqPrecedente.Versato);

			mLiquidazione.RiportoAnnoPrecedenteRicalcolato = riportoAnnoPrecedente;
			mLiquidazione.IsValid = true;

			return mLiquidazione;
		}

		private void LeggiValoriDaParameters()
		{
			// The required parameters are anno, periodo, tipoLiquidazione and effettuaCalcoli. The
			// casts expect boxed short and enum values.
			mAnno = (short)Parameters["anno"].Value;
			mPeriodo = (short)Parameters["periodo"].Value;
			mTipoLiquidazione = (TipoLiquidazioneIva)Parameters["tipoLiquidazione"].Value;
			mTipoCalcolo = (TipoCalcoloLiquidazione)Parameters["effettuaCalcoli"].Value;
			// Optional flags are read only when the parameter exists, otherwise they keep false.
			if (Parameters.FindByName("gestioneAttivitaSeparate") != null)
			{
				mGestioneAttivitaSeparate = (Boolean)Parameters["gestioneAttivitaSeparate"].Value;
			}
			if (Parameters.FindByName("forzaMensile") != null)
			{
				mForzaMensile = (Boolean)Parameters["forzaMensile"].Value;
			}

			// righeVariazioni is a data-contract serialized string. When it yields null, both sums
			// stay 0. Example: credit rows of 100 and 20 give mVariazioniCredito 120.
			IEnumerable<VariazioniIvaRiga> righe = (IEnumerable<VariazioniIvaRiga>)SerializeHelper.DataContractDeserialize((String)Parameters["righeVariazioni"].Value);
			if (righe != null)
			{
				mVariazioniCredito = righe.Sum(a => a.VariazioneCredito);
				mVariazioniDebito = righe.Sum(a => a.VariazioneDebito);
			}

		}

		/// <summary>
		/// ExecuteScalar returns null when no row matches, so the result is true when at least one
		/// definitive row exists for mAnno.
		/// </summary>
		private Boolean EsistePeriodoDefinitivo()
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT TOP 1 ValoriDefinitivi ");
			sql.Append("FROM COGViewLiquidazioneIva ");
			sql.Append("WHERE Anno = @anno AND ValoriDefinitivi <> 0 ");

			return (DataDBFactory.DBCreate().ExecuteScalar(sql.ToString(),
				new DataParameter("@anno", DataType.Int, mAnno)) != null);
		}

		private Boolean EsistonoPeriodiDefinitiviSuccessivi()
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT TOP 1 ValoriDefinitivi ");
			sql.Append("FROM COGViewLiquidazioneIva ");
			sql.Append("WHERE Anno >= @anno AND ValoriDefinitivi <> 0 ");

			return (DataDBFactory.DBCreate().ExecuteScalar(sql.ToString(),
				new DataParameter("@anno", DataType.Int, mAnno)) != null);
		}

		/// <summary>
		/// Reads the view row for one year and period into an entity. Callers combine IsValid with
		/// ValoriDefinitivi to judge whether a usable definitive row exists.
		/// </summary>
		private LiquidazioneIva CreaEDILiquidazioni(short anno, short periodo)
		{
			DataParameters parametri = new DataParameters();
			parametri.Add(new DataParameter("@anno", DataType.Int, anno));
			parametri.Add(new DataParameter("@periodo", DataType.Int, periodo));

			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT * ");
			sql.Append("FROM COGViewLiquidazioneIva ");
			sql.Append("WHERE Anno = @anno AND Periodo = @periodo ");

			return DataDBFactory.DBCreate().ExecuteRead<LiquidazioneIva>(sql.ToString(), parametri);
		}

		/// <summary>
		/// Sums CreditoAnnoPrecUsato over every other period of the year, leaving out the current
		/// one. The result is 0 when no rows exist.
		/// </summary>
		private Decimal GetTotaleCreditoAnnoPrecUsato()
		{
			DataParameters parametri = new DataParameters();
			parametri.Add(new DataParameter("@anno", DataType.Int, mAnno));
			parametri.Add(new DataParameter("@periodo", DataType.Int, mPeriodo));

			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT ISNULL(SUM(CreditoAnnoPrecUsato),0) AS TotaleCreditoAnnoPrecUsato ");
			sql.Append("FROM COGIvaLiquidazioni ");
			sql.Append("WHERE Anno = @anno AND Periodo <> @periodo ");

			return DataDBFactory.DBCreate().ExecuteScalar<Decimal>(sql.ToString(), parametri);
		}

		/// <summary>
		/// When a parameter set is invalid, the fields it would set keep the values loaded from the
		/// row. For the accounting parameters that field is mPercMaggiorazione, which then keeps 0.
		/// </summary>
		private void GetInfoPerCalcoli()
		{
			ParametriIva iva = AlbeTorCommon.GetParametriIva(AlbeTor, mAnno);
			if (iva.IsValid)
			{
				mLiquidazione.Trimestrale = iva.IvaTrimestrale;
				mLiquidazione.CreditoAnnoPrecedente = iva.CreditoAnnoPrecedente;
			}

			ParametriAziendaContabili paraCont = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
			if (paraCont.IsValid)
			{
				mPercMaggiorazione = paraCont.PercentualeMaggiorazioneIVATrimestrale;
			}

			mValutaBase = AlbeTorCommon.GetValuta(AlbeTor);

			// Depends on Trimestrale having been set above.
			CalcolaPeriodoPrecedente();
		}

		private void CalcolaPeriodoPrecedente()
		{
			mAnnoPrecedente = mAnno;

			switch (mTipoLiquidazione)
			{
				case TipoLiquidazioneIva.Annuale:
					// Annual type: the previous period stays in the same year. It is 9 for
					// quarterly filers and 11 for monthly ones.
					mPeriodoPrecedente = mLiquidazione.Trimestrale ? TERZO_TRIMESTRE : NOVEMBRE;
					break;
				case TipoLiquidazioneIva.RettificaAnnuale:
					// Annual adjustment: the previous period is December of the same year.
					mPeriodoPrecedente = DICEMBRE;
					break;
				default:
					// Periodic: January, or the first quarter for quarterly filers, rolls back to
					// December of the prior year. Otherwise the period steps back one quarter or
					// one month. Example: quarterly period 6 gives 3, and monthly period 1 of year
					// N gives 12 of year N-1.
					if (mPeriodo == GENNAIO || (mLiquidazione.Trimestrale && mPeriodo == PRIMO_TRIMESTRE))
					{
						mPeriodoPrecedente = DICEMBRE;
						mAnnoPrecedente = (Int16)(mAnno - 1);
					}
					else
					{
						mPeriodoPrecedente = (short)(mLiquidazione.Trimestrale ? (mPeriodo - 3) : (mPeriodo - 1));
					}
					break;
			}
		}

		private void RicalcolaLiquidazione()
		{
			CalcolaLiquidazione();

			// The annual type runs the acconto step after the regular calculation. That step
			// overwrites the carry-over, Liquidazione and the totals just set.
			if (mTipoLiquidazione == TipoLiquidazioneIva.Annuale)
			{
				CalcolaLiquidazioneAcconto();
			}
		}

		private void CalcolaLiquidazioneAcconto()
		{
			Decimal creditoPeriodoPrecedente = 0;
			Decimal importoAcconto;
			Decimal interessi = 0;

			mLiquidazione.DDTEmessiNonFatturati = mLiquidazioneIvaDAL.GetDDTEmessiNonFatturati(mAnno, String.Empty);
			mLiquidazione.DDTEmessiNonFatturatiParzialmenteChiusi = GetDDTEmessiNonFatturatiParzialmenteChiusi();

			// Derives the carry-over from the previous liquidation's rounded balance, refund,
			// compensation and payment flag.
			mLiquidazioneIvaDAL.InizializzaCreditoPeriodoPrecedente(
				ref creditoPeriodoPrecedente,
				mPeriodo,
				mLiquidazione.Trimestrale,
				mLiqPrecedente.IsValid,
				mLiqPrecedente.IVALiquidazioneArrotondata,
				mLiqPrecedente.ImportoRimborso,
				mLiqPrecedente.ImportoCompensato,
				mLiqPrecedente.Versato);

			mLiquidazione.RiportoPeriodoPrecedente = creditoPeriodoPrecedente;
			mLiquidazione.RiportoPeriodoPrecedenteAnalitico = creditoPeriodoPrecedente;
			mLiquidazione.RiportoPeriodoPrecedenteVisualizzato = -creditoPeriodoPrecedente;
			mLiquidazione.RiportoPeriodoPrecedenteVisualizzatoAnalitico = -creditoPeriodoPrecedente;

			importoAcconto = mLiquidazioneIvaDAL.GetImportoAcconto(mLiquidazione.Trimestrale, mAnno, String.Empty);
			mLiquidazione.Acconto = importoAcconto;
			// Example: a carry-over of -200 and an acconto of 500 give a Liquidazione of 300.
			mLiquidazione.Liquidazione = creditoPeriodoPrecedente + importoAcconto;

			// Reads the VAT amounts that CalcolaLiquidazione stored just before. Example:
			// carry-over -200, purchases 1000, prorata 0, sales 1500 and other terms 0 give 300. A
			// non-positive result sets AccontoAnalitico to 0, while LiquidazioneAnalitico keeps
			// the signed value.
			decimal imponibileMetodoAnalitico = creditoPeriodoPrecedente
				- (mLiquidazione.IVAAcquisti - mLiquidazione.IVAProrata)
				+ mLiquidazione.IVAVendite
				+ mLiquidazione.IvaAlMargineDebito
				+ mLiquidazione.IvaAlMargineGlobaleDebito
				+ mLiquidazione.IVAVentilazione
				+ mLiquidazione.DDTEmessiNonFatturati
				+ mLiquidazione.IVACorrispettivi;
			mLiquidazione.AccontoAnalitico = (imponibileMetodoAnalitico <= 0) ? 0 : imponibileMetodoAnalitico;
			mLiquidazione.LiquidazioneAnalitico = imponibileMetodoAnalitico;

			// interessi stays 0 here, so the tax amount, the total and the rounded balance are all
			// zeroed.
			mLiquidazione.ImportoTributo = interessi;
			mLiquidazione.Totale = interessi;
			mLiquidazione.IVALiquidazioneArrotondata = interessi;
		}

		/// <summary>
		/// Virtual, so a subclass can supply its own figure. It sums TotImpostaVB of documents
		/// matching the fixed filters, registered from December 1 through December 20 of mAnno.
		/// </summary>
		protected virtual Decimal GetDDTEmessiNonFatturatiParzialmenteChiusi()
		{
			DataParameters parametri = new DataParameters();
			parametri.Add(new DataParameter("@dataInizio", DataType.Date, DateUtility.PrimoGiornoMese(DICEMBRE, mAnno)));
			parametri.Add(new DataParameter("@dataFine", DataType.Date, new DateTime(mAnno, DICEMBRE, 20)));

			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT ISNULL(SUM(ATTDocTeste.TotImpostaVB),0) as TotImpostaVB ");
			sql.Append("FROM ATTDocTeste ");
			sql.Append("WHERE ATTDocTeste.TipoDocumento = 3 AND ATTDocTeste.SegueFattura = 1 AND ATTDocTeste.StatoChiusura = 1 ");
			sql.Append("AND ATTDocTeste.DataRegistrazione BETWEEN @dataInizio AND @dataFine ");

			return DataDBFactory.DBCreate().ExecuteScalar<Decimal>(sql.ToString(), parametri);
		}

		private void CalcolaLiquidazione()
		{
			DateTime dataInizio;
			DateTime dataFine;
			Decimal iva;
			Decimal ivaVentilazione = 0;
			Decimal ivaCorrispettivi;
			Decimal ivaVenditeNetto = 0;
			Decimal ivaAcquisti = 0;
			Decimal ivaAcquistiNetto;
			Decimal ivaAMargineDebito = 0;
			Decimal ivaAMargineGlobaleDebito = 0;
			Decimal totaleParziale;
			Decimal totaleParzialeArrotondato;
			Decimal versamenti = 0;
			Decimal versamentiF24 = 0;
			Decimal rimborsi = 0;
			Decimal compensazioni = 0;
			Decimal creditoPeriodoPrecedente = 0;
			Decimal acconto = 0;
			Decimal interessi = 0;
			Decimal percentualeProrata = 0;
			Decimal ivaProrata = 0;
			Decimal ivaSplitPayment = 0;
			Decimal ivaSplitPaymentCredito = 0;
			Decimal ivaAMargineGlobaleDebitoEscluso = 0;
			Decimal altriCrediti = 0;

			// The analysis dates depend on the type, year, period and quarterly flag.
			mLiquidazioneIvaDAL.InizializzaDateAnalisi(out dataInizio, out dataFine, mTipoLiquidazione, mAnno, mPeriodo, mLiquidazione.Trimestrale);

			ivaVentilazione = mLiquidazioneIvaDAL.GetIvaVentilazione(dataInizio, dataFine, mTipoLiquidazione, mPeriodo, mAnno, String.Empty);
			ivaCorrispettivi = mLiquidazioneIvaDAL.GetIvaPeriodo(dataInizio, dataFine, Enum.TipoRegistro.Corrispettivi, false, String.Empty);
			// Sales VAT combines register VAT, suspended VAT and margin debit. Rounding is applied
			// once, to the combined sales, fee and ventilation total, not to each part.
			iva = mLiquidazioneIvaDAL.GetIvaPeriodo(dataInizio, dataFine, Enum.TipoRegistro.Vendite, false, String.Empty) +
				mLiquidazioneIvaDAL.GetIvaInSospensione(dataInizio, dataFine, Enum.TipoRegistro.Vendite, String.Empty) +
				mLiquidazioneIvaDAL.GetIvaAlMargineDebito(dataInizio, dataFine);
			ivaVenditeNetto = mValutaBase.Arrotonda(iva + ivaCorrispettivi + ivaVentilazione);

			// Split-payment amounts, requested with the true flag, are stored on the entity but
			// take no part in either balance.
			ivaSplitPayment = mLiquidazioneIvaDAL.GetIvaPeriodo(dataInizio, dataFine, Enum.TipoRegistro.Vendite, true, String.Empty);

			ivaAcquisti = mLiquidazioneIvaDAL.GetIvaPeriodo(dataInizio, dataFine, Enum.TipoRegistro.Acquisti, false, String.Empty) +
				mLiquidazioneIvaDAL.GetIvaInSospensione(dataInizio, dataFine, Enum.TipoRegistro.Acquisti, String.Empty);
			ivaSplitPaymentCredito = mLiquidazioneIvaDAL.GetIvaPeriodo(dataInizio, dataFine, Enum.TipoRegistro.Acquisti, true, String.Empty);

			// Global margin VAT needs the licensed module and no separate activities. The excluded
			// part comes back by ref and is stored as the absolute CreditoMargine.
			if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) && !mGestioneAttivitaSeparate)
			{
				ivaAMargineGlobaleDebito = mLiquidazioneIvaDAL.GetIvaMargineGlobalePeriodo(ref ivaAMargineGlobaleDebitoEscluso, dataInizio, dataFine, mAnno, mPeriodo, mAnnoPrecedente, mPeriodoPrecedente);
			}

			ivaAcquistiNetto = mValutaBase.Arrotonda(ivaAcquisti);

			if (mGestioneAttivitaSeparate)
			{
				percentualeProrata = 0m;
			}
			else
			{
				percentualeProrata = mLiquidazioneIvaDAL.GetPercProRata(mTipoLiquidazione, mAnno);
			}
			// Example: purchase VAT 1000 at 20 percent gives ivaProrata 200, which reduces
			// deductible purchase VAT to 800.
			ivaProrata = mValutaBase.Arrotonda((ivaAcquisti * percentualeProrata) / 100);

			// Two balances are kept: one from the raw amounts and one from the rounded sales and
			// purchase totals. Both use the same rounded ivaProrata and global margin amount.
			totaleParziale = iva + ivaCorrispettivi + ivaVentilazione - (ivaAcquisti - ivaProrata) + ivaAMargineGlobaleDebito;


			totaleParzialeArrotondato = ivaVenditeNetto - (ivaAcquistiNetto - ivaProrata) + ivaAMargineGlobaleDebito;

			// The annual adjustment subtracts payments, adds back compensations and refunds, and
			// adds the negated 'VP16' credits and other credits. Example: 5000 - 300 - 4000 + 100
			// + 0 - 50 gives 750.
			if (mTipoLiquidazione == TipoLiquidazioneIva.RettificaAnnuale)
			{
				versamenti = GetTotaleVersamenti();
				mLiquidazione.TotaleVersati = versamenti;
				versamentiF24 = GetTotaleVersamentiF24();
				mLiquidazione.TotaleVersamentiF24 = versamentiF24;
				rimborsi = GetTotaleRimborsi();
				mLiquidazione.TotaleRimborsi = rimborsi;
				compensazioni = GetTotaleCompensazioni();
				mLiquidazione.TotaleCompensazioni = compensazioni;
				// Compensated and refund amounts on this row are reset to 0.
				mLiquidazione.ImportoCompensato = 0;
				mLiquidazione.ImportoRimborso = 0;
				creditoPeriodoPrecedente = -1 * GetTotaleCreditoAnnoPrecedenteUsatoIva();
				altriCrediti = -1 * GetImportoAltriCrediti();

				mLiquidazione.Liquidazione = totaleParziale + creditoPeriodoPrecedente - versamenti + compensazioni + rimborsi + altriCrediti;
				mLiquidazione.TotaleParzialeAnnuale = totaleParziale + creditoPeriodoPrecedente - versamenti + compensazioni + rimborsi + altriCrediti;
				totaleParzialeArrotondato = totaleParzialeArrotondato + creditoPeriodoPrecedente - versamenti + compensazioni + rimborsi + altriCrediti;

				mLiquidazione.PercProrataProvv = mLiquidazioneIvaDAL.GetPercProRataProvvisoria(mAnno, String.Empty);
				mLiquidazione.SommaIVAProrataProvv = GetSommaIVAProrataProvv(mAnno);
				// ConguaglioProrata is this year's prorata VAT minus the sum already booked in the
				// definitive periods 1 to 12.
				mLiquidazione.ConguaglioProrata = ivaProrata - mLiquidazione.SommaIVAProrataProvv;
			}
			else
			{
				// Periodic types take the carry-over from the previous liquidation. The variation
				// sums add debit and subtract credit, and the rounded balance uses rounded sums.
				mLiquidazioneIvaDAL.InizializzaCreditoPeriodoPrecedente(
					ref creditoPeriodoPrecedente,
					mPeriodo,
					mLiquidazione.Trimestrale,
					mLiqPrecedente.IsValid,
					mLiqPrecedente.IVALiquidazioneArrotondata,
					mLiqPrecedente.ImportoRimborso,
					mLiqPrecedente.ImportoCompensato,
					mLiqPrecedente.Versato);

				mLiquidazione.Liquidazione = totaleParziale + creditoPeriodoPrecedente + mVariazioniDebito - mVariazioniCredito;
				totaleParzialeArrotondato = totaleParzialeArrotondato + creditoPeriodoPrecedente + mValutaBase.Arrotonda(mVariazioniDebito) - mValutaBase.Arrotonda(mVariazioniCredito);

				// In December a positive period-13 balance is deducted from both balances, and a
				// negative one counts as 0.
				if (mPeriodo == DICEMBRE)
				{
					acconto = CreaEDILiquidazioni(mAnno, 13).IVALiquidazioneArrotondata;
					if (acconto < 0)
					{
						acconto = 0;
					}
					mLiquidazione.Liquidazione -= acconto;
					totaleParzialeArrotondato -= acconto;
				}
			}

			mLiquidazione.IVAVentilazione = ivaVentilazione;
			mLiquidazione.IVACorrispettivi = ivaCorrispettivi;
			mLiquidazione.IVAVendite = iva;
			mLiquidazione.IVASplitPayment = ivaSplitPayment;
			mLiquidazione.IVAVenditeArrotondata = ivaVenditeNetto;
			mLiquidazione.IVAAcquisti = ivaAcquisti;
			mLiquidazione.IVACreditoSplitPayment = ivaSplitPaymentCredito;
			mLiquidazione.IVAAcquistiArrotondata = ivaAcquistiNetto;
			mLiquidazione.PercentualeProrata = percentualeProrata;
			mLiquidazione.IVAProrata = ivaProrata;
			mLiquidazione.IvaAlMargineDebito = ivaAMargineDebito;
			// Margin fields are written only under the same condition that computed them.
			// Otherwise they keep the values from the loaded row.
			if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) && !mGestioneAttivitaSeparate)
			{
				mLiquidazione.IvaAlMargineGlobaleDebito = ivaAMargineGlobaleDebito;
				mLiquidazione.CreditoMargine = Math.Abs(ivaAMargineGlobaleDebitoEscluso);
			}
			mLiquidazione.TotaleParziale = totaleParziale;
			mLiquidazione.TotaleParzialeArrotondato = totaleParzialeArrotondato;
			mLiquidazione.RiportoPeriodoPrecedente = creditoPeriodoPrecedente;
			mLiquidazione.AltriCrediti = altriCrediti;
			mLiquidazione.TotaleCreditoAnnoPrecUsato = GetTotaleCreditoAnnoPrecUsato() - GetTotaleCreditoAnnoPrecedenteUsatoIva();
			mLiquidazione.Acconto = acconto;
			mLiquidazione.IVALiquidazioneArrotondata = totaleParzialeArrotondato;

			// Interessi apply only to quarterly, non-adjustment liquidations with a positive
			// rounded balance. Example: 1000 at 1 percent gives 10, so Totale is 1010.
			if (mLiquidazione.Trimestrale && mTipoLiquidazione != Enum.TipoLiquidazioneIva.RettificaAnnuale && totaleParzialeArrotondato > 0)
			{
				interessi = mValutaBase.Arrotonda((totaleParzialeArrotondato * mPercMaggiorazione) / 100);
			}

			mLiquidazione.Interessi = interessi;

			mLiquidazione.InteressiCalcolati = interessi;
			mLiquidazione.ImportoTributo = totaleParzialeArrotondato;
			mLiquidazione.Totale = interessi + totaleParzialeArrotondato;
		}

		/// <summary>
		/// Sums prorata VAT of the definitive periods 1 to 12 of the year, treating nulls as 0.
		/// </summary>
		private decimal GetSommaIVAProrataProvv(int anno)
		{
			DataParameters parametri = new DataParameters();
			parametri.Add(new DataParameter("@anno", DataType.Int, anno));

			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT ISNULL(SUM(ISNULL(IVAProrata,0)),0) AS Importo ");
			sql.Append("FROM COGIVALiquidazioni ");
			sql.Append("WHERE Anno = @anno AND Periodo <= 12 AND ValoriDefinitivi = 1 ");

			return DataDBFactory.DBCreate().ExecuteScalar<Decimal>(sql.ToString(), parametri);
		}

		/// <summary>
		/// Credit from variations coded 'VP16' in the other periods of the year, joined to their
		/// liquidation for Anno and Periodo.
		/// </summary>
		private Decimal GetTotaleCreditoAnnoPrecedenteUsatoIva()
		{
			DataParameters parametri = new DataParameters();
			parametri.Add(new DataParameter("@anno", DataType.Int, mAnno));
			parametri.Add(new DataParameter("@periodo", DataType.Int, mPeriodo));

			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT ISNULL(SUM(VariazioneCredito),0) AS TotCreditoAnnoPrecUsatoIva ");
			sql.Append("FROM COGIvaLiquidazioniVariazioni INNER JOIN COGIvaLiquidazioni ON COGIvaLiquidazioniVariazioni.IdLiquidazione = COGIvaLiquidazioni.IdLiquidazione ");
			sql.Append("WHERE Anno = @anno AND Periodo <> @periodo AND CodVariazione = 'VP16' ");

			return DataDBFactory.DBCreate().ExecuteScalar<Decimal>(sql.ToString(), parametri);
		}

		/// <summary>
		/// Credit minus debit over all variations of the year not coded 'VP16', across every period
		/// including the current one.
		/// </summary>
		private Decimal GetImportoAltriCrediti()
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT ISNULL(SUM(VariazioneCredito),0)  - ISNULL(SUM(VariazioneDebito),0) AS Totale ");
			sql.Append("FROM COGIvaLiquidazioniVariazioni INNER JOIN COGIvaLiquidazioni ON COGIvaLiquidazioniVariazioni.IdLiquidazione = COGIvaLiquidazioni.IdLiquidazione ");
			sql.Append("WHERE Anno = @anno AND CodVariazione <> 'VP16' ");

			return DataDBFactory.DBCreate().ExecuteScalar<Decimal>(sql.ToString(), new DataParameter("@anno", DataType.Int, mAnno));
		}

		#region Gestione Totali

		private Decimal GetTotaleVersamenti()
		{
			return GetTotale("ImportoTributo", true, false, false);
		}

		private Decimal GetTotaleVersamentiF24()
		{
			return GetTotale("ImportoTributo", true, false, true);
		}

		private Decimal GetTotaleRimborsi()
		{
			return GetTotale("ImportoRimborso", false, true, false);
		}

		private Decimal GetTotaleCompensazioni()
		{
			return GetTotale("ImportoCompensato", false, true, false);
		}

		/// <summary>
		/// Builds a yearly SUM over the column named by campo. The F24 variant reads the payment
		/// header and row tables through a left join, and the others read COGIVALiquidazioni.
		/// </summary>
		private Decimal GetTotale(String campo, Boolean versamenti, Boolean escludiAccontoEAnnuale, Boolean daF24)
		{
			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("SELECT ISNULL(SUM({0}),0) AS Totale ", campo);

			if (daF24)
			{
				sql.Append("FROM COGIVAVersamentiTesta LEFT OUTER JOIN COGIVAVersamentiRighe ON COGIVAVersamentiTesta.IdVersamento = COGIVAVersamentiRighe.IdVersamento ");
			}
			else
			{
				sql.Append("FROM COGIVALiquidazioni ");
			}

			sql.Append("WHERE Anno = @anno ");

			// Restricts the sum to periods up to 12, leaving out period 13.
			if (escludiAccontoEAnnuale)
			{
				sql.Append(" AND Periodo <= 12 ");
			}

			// Non-F24 payments count only rows flagged Versato with a positive amount. The F24
			// query has no such filter.
			if (!daF24 && versamenti)
			{
				sql.AppendFormat(" AND Versato = 1 AND {0} > 0", campo);
			}

			return DataDBFactory.DBCreate().ExecuteScalar<Decimal>(sql.ToString(),
				new DataParameter("@anno", DataType.Int, mAnno));
		}

		#endregion

		#endregion

	}
}
