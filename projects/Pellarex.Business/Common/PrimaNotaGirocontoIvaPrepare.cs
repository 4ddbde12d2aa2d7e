/*
 * Builds a ledger entry (PrimaNotaContabileEntity) from either a periodic VAT settlement, through
 * FillLiquidazione, or a VAT payment, through FillVersamento. Both run the same three steps: fill
 * the header from the source entity and from AlbeTorCommon lookups, add the account rows, then
 * call CalcolaTotali. Every row goes through ScriviRigaContabile, which turns a signed dare/avere
 * pair into one row. The company accounting parameters choose the accounts. GestioneDelta decides
 * whether each posting is paired at once with an opposite row on the erario account, or whether
 * one erario row closing the whole difference is written at the end.
 */
using Pellarex.Analitica;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using System;
using System.Data;
using System.Linq;

namespace Pellarex.Common
{
    public class PrimaNotaGirocontoIvaPrepare : EstroAF.Engines.DataLayerBase
    {
		/// <summary>
		/// Compared with the settlement's Periodo to decide whether the acconto is posted.
		/// </summary>
		private const Int32 PERIODO_DICEMBRE = 12;

		/// <summary>
		/// Compared with the payment's Periodo to switch the counter-account from CodContoErario to
		/// CodContoErarioAcconto.
		/// </summary>
		private const Int32 ACCONTO = 13;

        /// <summary>
        /// Protected, so only derived classes create it; itemName is passed unchanged to
        /// DataLayerBase.
        /// </summary>
        protected PrimaNotaGirocontoIvaPrepare(String itemName)
            : base(itemName)
        {

        }

		/// <summary>
		/// Fills the given entry in place from a settlement. The header goes first, because the row
		/// writer reads header values such as IdPrimaNota and the analytic flags.
		/// </summary>
		public void FillLiquidazione(LiquidazioneIvaPeriodicaEntity liquidazioneIvaEntity,
									 PrimaNotaContabileEntity primaNotaContabileEntity)
		{

			FillTestaLiquidazione(liquidazioneIvaEntity, primaNotaContabileEntity);

			FillRigheLiquidazione(liquidazioneIvaEntity, primaNotaContabileEntity);

			// Runs only after every row has been added, so the totals cover the complete set of
			// rows.
			primaNotaContabileEntity.CalcolaTotali();

		}

		/// <summary>
		/// Copies the settlement's causal, dates, comment, sectional and property onto the entry,
		/// then resolves numbering, causal, fiscal years, parameters and exchange from
		/// AlbeTorCommon.
		/// </summary>
		private void FillTestaLiquidazione(LiquidazioneIvaPeriodicaEntity liquidazioneEntity,
										   PrimaNotaContabileEntity primaNotaContabileEntity) 
		{
			// Set first because SetCausale below looks the causal up by this code.
			primaNotaContabileEntity.CausaleContabile = liquidazioneEntity.CausaleRegAutomatica;



			primaNotaContabileEntity.DataRegistrazione		= liquidazioneEntity.DataRegistrazione;
			// The document date is deliberately the registration date; the settlement supplies no
			// separate document date.
			primaNotaContabileEntity.DataDocumento		= liquidazioneEntity.DataRegistrazione;
			primaNotaContabileEntity.DataCompetenzaContabile = liquidazioneEntity.DataCompetenzaContabile;
			primaNotaContabileEntity.Commento			= liquidazioneEntity.CommentoRegAutomatica;
			primaNotaContabileEntity.SezionaleIva			= liquidazioneEntity.SezionaleRegistrazioni;

			// Fixing 1 with the base currency keeps the VB amounts written by ScriviRigaContabile
			// equal to the plain amounts.
			primaNotaContabileEntity.Fixing = 1M;

			primaNotaContabileEntity.Divisa =  CurrentUserContext.DivisaBase(Pellarex.EstroAF.UserContext.Current);

			// Numbering is always looked up for the sales register, keyed on the registration date
			// and the entry's own CodiceNumerazione.
			NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.RegistroIvaRegistrazione, primaNotaContabileEntity.DataRegistrazione, TipoFamigliaDocumento.Contabile, TipoRegistro.Vendite, primaNotaContabileEntity.CodiceNumerazione);

			// Protocollo takes UltimoNumero only when the entity state is not Added; a newly added
			// entry keeps its current Protocollo.
			if (primaNotaContabileEntity.EntityState != EstroAF.CardEntityState.Added)
			{
				primaNotaContabileEntity.Protocollo = numerazione.UltimoNumero;
			}


			primaNotaContabileEntity.Proprieta			= liquidazioneEntity.CodProprietaRegistrazioni;
			primaNotaContabileEntity.Riferimento		= numerazione.Riferimento;

			primaNotaContabileEntity.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, primaNotaContabileEntity.CausaleContabile), true);
			// The registration year and the accounting year come from different dates, so they can
			// differ when the two dates fall in different years.
			primaNotaContabileEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, primaNotaContabileEntity.DataRegistrazione));
			primaNotaContabileEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, primaNotaContabileEntity.DataCompetenzaContabile));

			primaNotaContabileEntity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
			primaNotaContabileEntity.SetCambio(AlbeTorCommon.GetCambio(AlbeTor));
		}
		private void FillRigheLiquidazione(LiquidazioneIvaPeriodicaEntity liquidazioneEntity,
										   PrimaNotaContabileEntity primaNotaContabileEntity)

		{
			#region Creazione Sezione Contabile del Journal Monetizzazioni su conto di Riferimento
			CreaSezioneContabileLiquidazione(liquidazioneEntity, primaNotaContabileEntity);
			#endregion
		}


		/// <summary>
		/// Writes the settlement rows section by section in a fixed order. With GestioneDelta
		/// false, every posting is followed by its mirror on CodContoErario. With GestioneDelta
		/// true, those mirrors are skipped and the final section writes one erario row covering the
		/// whole difference.
		/// </summary>
		private void CreaSezioneContabileLiquidazione(LiquidazioneIvaPeriodicaEntity liquidazioneIva,
													  PrimaNotaContabileEntity primaNotaContabileEntity)
		{
			Decimal TotDebiti;
			Decimal TotCrediti;
			// Read once and used for every account code and every GestioneDelta check in this
			// method.
			ParametriAziendaContabili getParametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
			#region Chiusura Conto Credito-Debito
			// Output VAT goes in dare on the debit account(s). The amounts added together depend
			// on which of IVAVendite and IVACorrispettivi are non-zero.
			if (liquidazioneIva.IVAVendite != 0)
			{
				if (liquidazioneIva.IVACorrispettivi != 0)
				{
					// When both kinds use the same account, one dare row carries vendite +
					// corrispettivi + ventilazione + margine. For example, 1000 + 200 + 50 + 30
					// gives dare 1080.
					if (getParametriAziendaContabili.ContoIvaDebito == getParametriAziendaContabili.ContoIvaCorrispettivi)
					{
						//Debito
						ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.ContoIvaDebito, (liquidazioneIva.IVAVendite + liquidazioneIva.IVACorrispettivi 
																																							   + liquidazioneIva.IVAVentilazione + liquidazioneIva.IVAMargineGlobale)
																																							   , 0, String.Empty);
						if (getParametriAziendaContabili.GestioneDelta == false)
						{
							ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, 0, (liquidazioneIva.IVAVendite + liquidazioneIva.IVACorrispettivi 
																																							   + liquidazioneIva.IVAVentilazione + liquidazioneIva.IVAMargineGlobale)
																																							   , String.Empty);
						}
					}
					else
					{
						// With separate accounts, margine goes with vendite and ventilazione goes
						// with corrispettivi. In the example this gives 1030 on ContoIvaDebito and
						// 250 on ContoIvaCorrispettivi.
						ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.ContoIvaDebito, (liquidazioneIva.IVAVendite + liquidazioneIva.IVAMargineGlobale), 0, String.Empty);
						if (getParametriAziendaContabili.GestioneDelta == false)
						{
							ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, 0, (liquidazioneIva.IVAVendite + liquidazioneIva.IVAMargineGlobale), String.Empty);
						}
						ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.ContoIvaCorrispettivi, (liquidazioneIva.IVACorrispettivi + liquidazioneIva.IVAVentilazione), 0, String.Empty);
						if (getParametriAziendaContabili.GestioneDelta == false)
						{
							ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, 0, (liquidazioneIva.IVACorrispettivi + liquidazioneIva.IVAVentilazione), String.Empty);
						}
					}

				}
				else
				{
					//Debito
					ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.ContoIvaDebito, (liquidazioneIva.IVAVendite  + liquidazioneIva.IVAMargineGlobale)
																																			, 0, String.Empty);
					// Without corrispettivi, only vendite + margine are posted. IVAVentilazione is
					// not added in this branch.
					if (getParametriAziendaContabili.GestioneDelta == false)
					{
						ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, 0, (liquidazioneIva.IVAVendite  + liquidazioneIva.IVAMargineGlobale)
																																						, String.Empty);
					}
				}
			}
			else if (liquidazioneIva.IVACorrispettivi != 0)
			{
				// With vendite at zero, only IVACorrispettivi is posted. Ventilazione and margine
				// are not added here.
				ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.ContoIvaCorrispettivi, liquidazioneIva.IVACorrispettivi, 0, String.Empty);
				if (getParametriAziendaContabili.GestioneDelta == false)
				{
					ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, 0, liquidazioneIva.IVACorrispettivi, String.Empty);
				}
			}
			#endregion

			#region Iva Margine Globale
			// Runs whenever IVAMargineGlobale is non-zero, even when vendite is zero. It takes the
			// margin back out of ContoIvaDebito in avere and moves it in dare to
			// CodContoStornoIvaBeniUsati.
			if (liquidazioneIva.IVAMargineGlobale != 0)
			{

				//Debito
				ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.ContoIvaDebito,	0, liquidazioneIva.IVAMargineGlobale
																															 , "Storno quota Iva al Margine - Metodo Globale");

				// Each of the two margin postings has its own erario mirror, so with GestioneDelta
				// false the two mirrors cancel each other.
				if (getParametriAziendaContabili.GestioneDelta == false)
				{
					ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, liquidazioneIva.IVAMargineGlobale, 0, String.Empty);
				}

				ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoStornoIvaBeniUsati, liquidazioneIva.IVAMargineGlobale, 0, String.Empty);
				if (getParametriAziendaContabili.GestioneDelta == false)
				{
					ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, 0, liquidazioneIva.IVAMargineGlobale, String.Empty);
				}

			}
			#endregion

			#region Credito
			// The condition tests IVAAcquisti alone, but the posted amount is net of pro-rata. For
			// example, acquisti 1000 and prorata 200 give avere 800 on ContoIvaCredito.
			if (liquidazioneIva.IVAAcquisti != 0)
			{
				//Credito
				ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.ContoIvaCredito, 0, (liquidazioneIva.IVAAcquisti - liquidazioneIva.IVAProrata), String.Empty);
				if (getParametriAziendaContabili.GestioneDelta == false)
				{
					ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, (liquidazioneIva.IVAAcquisti - liquidazioneIva.IVAProrata), 0, String.Empty);
				}
			}
			#endregion

			#region Compenso
			// Uses > 0, so a zero or negative compensated amount writes nothing.
			if (liquidazioneIva.ImportoCompensato > 0)
			{
				ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoImposteDiverse, liquidazioneIva.ImportoCompensato, 0, String.Empty);
				if (getParametriAziendaContabili.GestioneDelta == false)
				{
					ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, 0, liquidazioneIva.ImportoCompensato, String.Empty);
				}
			}
			#endregion

			#region Rimborso
			// Like the compensation, only a positive refund is posted, in dare on
			// CodContoRimborso.
			if (liquidazioneIva.ImportoRimborso > 0)
			{
				ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoRimborso, liquidazioneIva.ImportoRimborso, 0, String.Empty);
				if (getParametriAziendaContabili.GestioneDelta == false)
				{
					ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, 0, liquidazioneIva.ImportoRimborso, String.Empty);
				}
			}
			#endregion

			#region Versamento ad anni precedenti
			{
				// Sums VariazioneCredito over every variation row whose CodiceVariazione is
				// "VP16". An empty or non-matching set gives 0, and nothing is posted.
				Decimal precedenti = liquidazioneIva.VariazioniIvaRighe.Where(a => a.CodiceVariazione == "VP16").Sum(b => b.VariazioneCredito);

				if (precedenti > 0)
				{
					ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoCreditoAnnoPrec, 0, precedenti, String.Empty);
					if (getParametriAziendaContabili.GestioneDelta == false)
					{
						ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, precedenti, 0, String.Empty);
					}
				}
			}
			#endregion

			#region Versamento ad acconto
			// The acconto is posted only when the settlement period equals PERIODO_DICEMBRE and
			// Acconto is non-zero. It goes in avere on CodContoErarioAcconto.
			if (liquidazioneIva.Periodo == PERIODO_DICEMBRE && liquidazioneIva.Acconto != 0)
			{
				ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErarioAcconto, 0, liquidazioneIva.Acconto, String.Empty);
				if (getParametriAziendaContabili.GestioneDelta == false)
				{
					ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, liquidazioneIva.Acconto, 0, String.Empty);
				}
			}
			#endregion

			#region parametri IVA
			// Closes the entry with a single erario row. For example, dare 1080 and avere 800 give
			// a difference of 280, written in avere. If avere were larger, the absolute difference
			// would go in dare. No row is written when the difference is 0.
			if (getParametriAziendaContabili.GestioneDelta == true)
			{
				TotDebiti = primaNotaContabileEntity.GetRigheContabili().Sum(a => a.ImportoDare);
				TotCrediti = primaNotaContabileEntity.GetRigheContabili().Sum(a => a.ImportoAvere);
				if (TotDebiti - TotCrediti != 0)
				{
					if (TotDebiti - TotCrediti < 0)
						ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, Math.Abs(TotDebiti - TotCrediti), 0, String.Empty);
					else
						ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoErario, 0, Math.Abs(TotDebiti - TotCrediti), String.Empty);

				}
			}
			#endregion
		}


		#region VERSAMENTOn

		/// <summary>
		/// Fills the given entry from a VAT payment, in the same header → rows → totals order as
		/// FillLiquidazione.
		/// </summary>
		public void FillVersamento(VersamentiIvaEntity versamentiIvaEntity, PrimaNotaContabileEntity primaNotaContabileEntity)
		{
			FillTestaVersamento(versamentiIvaEntity, primaNotaContabileEntity);

			FillRigheVersamento(versamentiIvaEntity, primaNotaContabileEntity);

			primaNotaContabileEntity.CalcolaTotali();
        }

		/// <summary>
		/// Mirrors FillTestaLiquidazione, using the payment's fields. The same ordering rules
		/// apply: the causal code comes before SetCausale, and the dates come before the
		/// fiscal-year lookups.
		/// </summary>
		private void FillTestaVersamento(VersamentiIvaEntity versamentiIva, 
				                         PrimaNotaContabileEntity primaNotaContabile)
		{
			primaNotaContabile.CausaleContabile = versamentiIva.CausaleRegAutomatica;
			primaNotaContabile.DataRegistrazione = versamentiIva.DataRegistrazione;
			primaNotaContabile.DataDocumento = versamentiIva.DataRegistrazione;
			primaNotaContabile.DataCompetenzaContabile = versamentiIva.DataCompetenzaContabile;

			primaNotaContabile.Fixing = 1M;

			primaNotaContabile.Divisa = CurrentUserContext.DivisaBase(Pellarex.EstroAF.UserContext.Current);

			primaNotaContabile.Commento = versamentiIva.CommentoRegAutomatica;
			primaNotaContabile.SezionaleIva = versamentiIva.SezionaleRegistrazioni;

			NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.RegistroIvaRegistrazione, primaNotaContabile.DataRegistrazione, TipoFamigliaDocumento.Contabile, TipoRegistro.Vendite, primaNotaContabile.CodiceNumerazione);
			// As with the settlement, an entry in the Added state keeps its current Protocollo.
			if (primaNotaContabile.EntityState != EstroAF.CardEntityState.Added)
			{
				primaNotaContabile.Protocollo = numerazione.UltimoNumero;
			}
			primaNotaContabile.Proprieta = versamentiIva.CodProprietaRegistrazioni;
			primaNotaContabile.Riferimento = numerazione.Riferimento;

			primaNotaContabile.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, primaNotaContabile.CausaleContabile), true);

			primaNotaContabile.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, primaNotaContabile.DataRegistrazione));
			primaNotaContabile.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, primaNotaContabile.DataCompetenzaContabile));

			primaNotaContabile.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
			primaNotaContabile.SetCambio(AlbeTorCommon.GetCambio(AlbeTor));
		}

		private void FillRigheVersamento(VersamentiIvaEntity versamentiIvaEntity,
										   PrimaNotaContabileEntity primaNotaContabileEntity)

		{
			#region Creazione Sezione Contabile su Conti di Riferimento
			CreaSezioneContabileVersamento(versamentiIvaEntity, primaNotaContabileEntity);
			#endregion
		}

		/// <summary>
		/// Credits the bank account(s) for the payment and debits the erario account chosen by
		/// period. It then handles interest and, with GestioneDelta true, one final balancing row.
		/// Master must hold at least one bank row, because Master[0] is read.
		/// </summary>
		private void CreaSezioneContabileVersamento(VersamentiIvaEntity versamentiIva, 
													PrimaNotaContabileEntity primaNotaContabileEntity)
		{
			ParametriAziendaContabili getParametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
			Decimal TotDebiti = 0;
			Decimal TotCrediti = 0;
			Decimal TributiCommessa = 0;
			String contoErario;

			// For each master bank, adds the ImportoTributo of its slave rows. A bank that appears
			// twice in Master has its slaves counted twice.
			foreach (RigaBanche banca in versamentiIva.RigheVersamenti.Master)
			{
				TributiCommessa += versamentiIva.RigheVersamenti.UnfilteredSlave.Where(b=>b.IdBanca == banca.IdBanca).Sum(a => a.ImportoTributo);
			}
				
			// Periodo equal to ACCONTO selects the acconto erario account; any other period uses
			// CodContoErario.
			contoErario = versamentiIva.Periodo == ACCONTO ? getParametriAziendaContabili.CodContoErarioAcconto : getParametriAziendaContabili.CodContoErario;

			// With several banks, the split depends on how the tributes compare with Totale.
			// Example: tributes 300 and 200 with Totale 600 give 500 < 600, so one avere row of
			// 600 goes on the first bank's account. With Totale 500, one avere row per bank is
			// written, for 300 and 200.
			if (versamentiIva.RigheVersamenti.Master.Count > 1)
			{
				if (TributiCommessa < versamentiIva.Totale)
				{
					String contoBanca = AlbeTorCommon.GetBancheDitta(AlbeTor, versamentiIva.RigheVersamenti.Master[0].IdBanca).CodiceContoContabile;
					ScriviRigaContabile(primaNotaContabileEntity, contoBanca, 0, versamentiIva.Totale, String.Empty);
					if (getParametriAziendaContabili.GestioneDelta == false)
					{
						ScriviRigaContabile(primaNotaContabileEntity, contoErario, versamentiIva.Totale, 0, String.Empty);
					}
				}
				else
				{
					foreach (RigaBanche banca in versamentiIva.RigheVersamenti.Master)
					{
						Decimal totaleTributiConBancaMaster = versamentiIva.RigheVersamenti
							.UnfilteredSlave.Where(b => b.IdBanca == banca.IdBanca)
							.Sum(a => a.ImportoTributo);
						String contoBanca = AlbeTorCommon.GetBancheDitta(AlbeTor, banca.IdBanca).CodiceContoContabile;

						ScriviRigaContabile(primaNotaContabileEntity, contoBanca, 0, totaleTributiConBancaMaster, String.Empty);
						if (getParametriAziendaContabili.GestioneDelta == false)
						{
							ScriviRigaContabile(primaNotaContabileEntity, contoErario, totaleTributiConBancaMaster, 0, String.Empty);
						}
					}
				}
			}
			else
			{
				// With a single bank, the whole Totale goes on its account, whatever the tributes
				// add up to.
				String contoBanca = AlbeTorCommon.GetBancheDitta(AlbeTor, versamentiIva.RigheVersamenti.Master[0].IdBanca).CodiceContoContabile;

				ScriviRigaContabile(primaNotaContabileEntity, contoBanca, 0, versamentiIva.Totale, String.Empty);
				if (getParametriAziendaContabili.GestioneDelta == false)
				{
					ScriviRigaContabile(primaNotaContabileEntity, contoErario, versamentiIva.Totale, 0, String.Empty);
				}
			}

			#region Interessi
			// Interest goes in dare on CodContoInteressi. With GestioneDelta false, the earlier
			// rows are already paired, so the difference computed next equals the interest. For
			// example, interest 10 leads to an avere row of 10 on contoErario.
			if (versamentiIva.Interessi != 0)
			{
				//Interessi

				ScriviRigaContabile(primaNotaContabileEntity, getParametriAziendaContabili.CodContoInteressi, versamentiIva.Interessi, 0, String.Empty);
				if (getParametriAziendaContabili.GestioneDelta == false)
				{
					TotDebiti = primaNotaContabileEntity.GetRigheContabili().Sum(a => a.ImportoDare);
					TotCrediti = primaNotaContabileEntity.GetRigheContabili().Sum(a => a.ImportoAvere);
					// Zero takes the else branch, so a difference of 0 still writes an erario row
					// with both amounts 0.
					if (TotDebiti - TotCrediti < 0)
					{
						ScriviRigaContabile(primaNotaContabileEntity, contoErario, Math.Abs(TotDebiti - TotCrediti), 0, String.Empty);
					}
					else
					{
						ScriviRigaContabile(primaNotaContabileEntity, contoErario, 0, Math.Abs(TotDebiti - TotCrediti), String.Empty);
					}
				}
			}
			#endregion

			#region parametri IVA
			// Same balancing as in the settlement but without the zero check, so a zero difference
			// writes an empty-amount row on contoErario.
			if (getParametriAziendaContabili.GestioneDelta == true)
			{
				TotDebiti = primaNotaContabileEntity.GetRigheContabili().Sum(a => a.ImportoDare);
				TotCrediti = primaNotaContabileEntity.GetRigheContabili().Sum(a => a.ImportoAvere);
				if (TotDebiti - TotCrediti < 0)
				{
					ScriviRigaContabile(primaNotaContabileEntity, contoErario, Math.Abs(TotDebiti - TotCrediti), 0, String.Empty);
				}
				else
				{
					ScriviRigaContabile(primaNotaContabileEntity, contoErario, 0, Math.Abs(TotDebiti - TotCrediti), String.Empty);
				}
			}
			#endregion
		}



		#endregion

		/// <summary>
		/// Creates one accounting row for the account and adds it to the entry. It copies the
		/// analytic info and DataBlocco from the chart-of-accounts lookup and turns the signed pair
		/// into exactly one non-zero side.
		/// </summary>
		private void ScriviRigaContabile(PrimaNotaContabileEntity primaNotaContabileEntity, String codiceConto, Decimal importoDare, Decimal importoAvere, String annotazione)
		{
			PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
			rigaContabile.TipoRiga = TipoRigaPrimaNota.rigaContabile;
			rigaContabile.CodiceConto = codiceConto;
			PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(AlbeTor, codiceConto);
			// The entry's cost-centre and job-order flags decide which analytic movements the row
			// carries, so the header must already be filled.
			rigaContabile.SetInfoAnalitica(pianoDeiConti, primaNotaContabileEntity.GeneraMovimentoCentroDiCosto, primaNotaContabileEntity.GeneraMovimentoCommessa);

			rigaContabile.DataBlocco = pianoDeiConti.DataBlocco;

			rigaContabile.Fixing = 1M;
			
			// A non-zero importoAvere wins, and importoDare is then ignored. A negative avere
			// moves to dare: (0, -50) gives dare 50.
			if (importoAvere != 0)
			{
				if (importoAvere > 0)
				{
					rigaContabile.ImportoAvere = importoAvere;
					rigaContabile.ImportoAvereVB = importoAvere;
					rigaContabile.ImportoDare = 0;
					rigaContabile.ImportoDareVB = 0;
				}
				else
				{
					rigaContabile.ImportoDare = Math.Abs(importoAvere);
					rigaContabile.ImportoDareVB = Math.Abs(importoAvere);
					rigaContabile.ImportoAvere = 0;
					rigaContabile.ImportoAvereVB = 0;
				}
			}
			else if (importoDare > 0)
			{
				rigaContabile.ImportoDare = importoDare;
				rigaContabile.ImportoDareVB = importoDare;
				rigaContabile.ImportoAvere = 0;
				rigaContabile.ImportoAvereVB = 0;
			}
			else
			{
				rigaContabile.ImportoAvere = Math.Abs(importoDare);
				rigaContabile.ImportoAvereVB = Math.Abs(importoDare);
				rigaContabile.ImportoDare = 0;
				rigaContabile.ImportoDareVB = 0;
			}

			// IdPrimaNota is copied only when it is positive; otherwise the row keeps its own
			// value.
			if (primaNotaContabileEntity.IdPrimaNota > 0)
			{
				rigaContabile.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;
			}
			rigaContabile.Commento = annotazione;
			// The row is added only after all its fields are set. The balancing sections read
			// these rows back through GetRigheContabili.
			primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
		}
	}


}
