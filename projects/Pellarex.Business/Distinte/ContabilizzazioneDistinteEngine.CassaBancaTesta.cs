/*
 * Builds a prima nota from a distinta being posted: it fills the head, adds the cash/bank row,
 * sets the amounts on customer/supplier rows and creates the closing scadenze that point back at
 * those rows. The methods that set amounts also update the shared mScostamento and mScostamentoVB
 * totals, which track dare minus avere in the currency and in base currency (VB).
 * CreaTestaPrimaNota has to run before CreaRigaCassaBanca, which reads the exchange rate and the
 * analytic flags set on the head. SistemaScostamentoContabilitaPartite only works on a row whose
 * scadenza was first added by CreaScadenzaUnaRigaPerRata.
 */
using Pellarex.Contabilita;
using System;
using System.Linq;
using Pellarex.EstroAF;
using System.Data;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Scadenziario;

namespace Pellarex.Distinte
{
	public partial class ContabilizzazioneDistinteEngine : WizardEngineBase
	{
		#region private methods

		/// <summary>
		/// Fills the given scadenza from the temporary row and the accounting row, then adds it to
		/// the entry's ScadenzeChiusura.
		/// </summary>
		private void CreaScadenzaUnaRigaPerRata(RigaScadenza riga, PrimaNotaContabileEntity primaNota, Cambio cambio, DataRow row, PrimaNotaRigaContabile rigaContabile, TipologiaDocumento tipo)
		{
			// The negated row id links this scadenza to its accounting row, for example IdRiga 7
			// gives IdScadenza -7. SistemaScostamentoContabilitaPartite uses this link to find the
			// scadenza.
			riga.IdScadenza = -rigaContabile.IdRiga;
			riga.TipoRata = TipoRata.Inizio;
			riga.TipologiaPagamento = row.GetField<short>("IdTipologiaPagamento");
			riga.IdDocumento = rigaContabile.IdPrimaNota;
			riga.NumeroDocumento = primaNota.NumeroDocumento;
			riga.DataDocumento = primaNota.DataDocumento;
			// When the entry has no document date, the registration date is used as the due date.
			if (DBHelper.IsNullDate(primaNota.DataDocumento))
				riga.DataScadenza = primaNota.DataRegistrazione;
			else
				riga.DataScadenza = primaNota.DataDocumento;
			riga.Divisa = row.GetField<string>("CodDivisa");
			riga.ImportoDare = row.GetField<decimal>("ImportoDare");
			riga.ImportoAvere = row.GetField<decimal>("ImportoAvere");
			// Only the two main amounts are converted here with cambio. The rounding and
			// withholding amounts below are read from the row already in base currency.
			riga.ImportoDareVB = cambio.ControvaloreVB(riga.ImportoDare);
			riga.ImportoAvereVB = cambio.ControvaloreVB(riga.ImportoAvere);
			riga.TipoAnagrafica = row.GetField<TipoAnagraficaOperativa>("TipoAnagrafica");
			riga.IdAnagrafica = row.GetField<int>("IdAnagrafica");
			riga.Partita = row.GetField<string>("Partita");
			riga.Annotazioni = row.GetField<string>("Annotazioni");
			riga.LinkApertura = row.GetField<int>("LinkApertura");
			riga.RataApertura = row.GetField<short>("RataApertura");
			riga.IdDistinta = row.GetField<int>("IdDistinta");
			riga.BancaCliente = row.GetField<int>("IdBancaCliente");
			riga.BancaDitta = row.GetField<int>("IdBancaDitta");
			riga.State = EntityState.Modified;
			riga.IdRiga = rigaContabile.IdRiga;
			// The effect flag is set only for effect closings; for other types the value already
			// on riga is kept.
			if (tipo == TipologiaDocumento.ChiusuraEffetto)
				riga.ChiusuraTipologiaEffetto = row.GetField<bool>("Effetto");
			riga.Arrotondamento = row.GetField<decimal>("Arrotondamento");
			riga.ArrotondamentoVB = row.GetField<decimal>("Arrotondamentovb");
			riga.ImportoIrpef = row.GetField<decimal>("ImportoIrpef");
			riga.ImportoIrpefVB = row.GetField<decimal>("ImportoIrpefVB");
			riga.ImportoEnasarco = row.GetField<decimal>("ImportoEnasarco");
			riga.ImportoEnasarcoVB = row.GetField<decimal>("ImportoEnasarcoVB");
			riga.EnasarcoPercipienti = row.GetField<decimal>("EnasarcoPerc");
			riga.EnasarcoPercipientiVB = row.GetField<decimal>("EnasarcoPercVB");
			riga.EnasarcoAzienda = row.GetField<decimal>("EnasarcoAzienda");
			riga.EnasarcoAziendaVB = row.GetField<decimal>("EnasarcoAziendaVB");
			riga.ImportoInps = row.GetField<decimal>("ImportoInps");
			riga.ImportoInpsVB = row.GetField<decimal>("ImportoInpsVB");
			riga.ImportoInail = row.GetField<decimal>("ImportoInail");
			riga.ImportoInailVB = row.GetField<decimal>("ImportoInailVB");
			// The edited flags start cleared because every value here comes from the distinta, not
			// from user input.
			riga.ImportoModificato = false;
			riga.DataDocumentoModificata = false;
			riga.NumeroDocumentoModificato = false;
			riga.CodiceContoRigaContabile = row.GetField<string>("CodConto");
			primaNota.ScadenzeChiusura.Add(riga);
		}

		/// <summary>
		/// Copies dare and avere exactly as the row holds them, without netting them, and adds the
		/// row's difference to the running totals.
		/// </summary>
		private void AggiornaImportiRigaContabileCliFor(Cambio cambio, DataRow row, PrimaNotaRigaContabile rigaContabile)
		{
			rigaContabile.ImportoDare = row.GetField<decimal>("ImportoDare");
			rigaContabile.ImportoAvere = row.GetField<decimal>("ImportoAvere");
			rigaContabile.ImportoDareVB = cambio.ControvaloreVB(row.GetField<decimal>("ImportoDare"));
			rigaContabile.ImportoAvereVB = cambio.ControvaloreVB(row.GetField<decimal>("ImportoAvere"));

			// Keeps the entry's running dare minus avere difference. The base-currency amounts keep
			// the sign of the currency amounts.
			mScostamentoVB += rigaContabile.ImportoDareVB - rigaContabile.ImportoAvereVB;
			mScostamento += rigaContabile.ImportoDare - rigaContabile.ImportoAvere;
		}

		/// <summary>
		/// Nets the row down to one side. For example, dare 100 and avere 30 give dare 70 and avere
		/// 0, and both running totals go up by 70. The base-currency figure is converted from the
		/// net amount, not from each side.
		/// </summary>
		private void AggiornaImportiRigaContabileSaldoCliFor(Cambio cambio, DataRow row, PrimaNotaRigaContabile rigaContabile)
		{
			decimal importo = default(decimal);

			// When dare equals avere the else branch runs, and the row ends up with zero on both
			// sides.
			if (row.GetField<decimal>("ImportoDare") > row.GetField<decimal>("ImportoAvere"))
			{
				importo = row.GetField<decimal>("ImportoDare") - row.GetField<decimal>("ImportoAvere");
				rigaContabile.ImportoDare = importo;
				rigaContabile.ImportoDareVB = cambio.ControvaloreVB(importo);
				rigaContabile.ImportoAvere = decimal.Zero;
				rigaContabile.ImportoAvereVB = decimal.Zero;
				mScostamentoVB += cambio.ControvaloreVB(importo);
				mScostamento += importo;
			}
			else
			{
				importo = row.GetField<decimal>("ImportoAvere") - row.GetField<decimal>("ImportoDare");
				rigaContabile.ImportoAvere = importo;
				rigaContabile.ImportoAvereVB = cambio.ControvaloreVB(importo);
				rigaContabile.ImportoDare = decimal.Zero;
				rigaContabile.ImportoDareVB = decimal.Zero;
				mScostamento -= importo;
				mScostamentoVB -= cambio.ControvaloreVB(importo);
			}
		}

		/// <summary>
		/// Corrects rounding between the accounting row and the scadenze in base currency. If the
		/// net total of all closing scadenze differs from the row's net amount, the difference is
		/// worked out against the row's own linked scadenza only, and that scadenza absorbs it.
		/// </summary>
		private static void SistemaScostamentoContabilitaPartite(PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile)
		{

			if (primaNota.ScadenzeChiusura.Sum(a => a.ImportoDareVB) - primaNota.ScadenzeChiusura.Sum(a => a.ImportoAvereVB) != rigaContabile.ImportoDareVB - rigaContabile.ImportoAvereVB)
			{

				decimal scostamentoContabilitaPartite = rigaContabile.ImportoDareVB - rigaContabile.ImportoAvereVB;
				decimal scostamentoIndividuato = primaNota.ScadenzeChiusura.Where(a => a.IdScadenza == -rigaContabile.IdRiga).Sum(a => a.ImportoDareVB) - primaNota.ScadenzeChiusura.Where(a => a.IdScadenza == -rigaContabile.IdRiga).Sum(a => a.ImportoAvereVB);
				decimal scostamento;

				// The sign depends on which magnitude is larger. Row dare 100 and linked dare
				// 99.98 give +0.02, so dare becomes 100. Row avere 50 (-50) and linked avere 50.01
				// (-50.01) give -0.01, so avere becomes 50.00.
				if (Math.Abs(scostamentoContabilitaPartite) > Math.Abs(scostamentoIndividuato))
				{
					scostamento = Math.Abs(scostamentoContabilitaPartite - scostamentoIndividuato);
				}
				else
				{
					scostamento = -Math.Abs(scostamentoIndividuato - scostamentoContabilitaPartite);
				}

				// The correction goes on the dare side when that side is nonzero, otherwise on the
				// avere side.
				if (primaNota.ScadenzeChiusura.FirstOrDefault(a => a.IdScadenza == -rigaContabile.IdRiga).ImportoDareVB != 0)
                    primaNota.ScadenzeChiusura.FirstOrDefault(a => a.IdScadenza == -rigaContabile.IdRiga).ImportoDareVB += scostamento;
                else
                    primaNota.ScadenzeChiusura.FirstOrDefault(a => a.IdScadenza == -rigaContabile.IdRiga).ImportoAvereVB += scostamento;
			}
		}

		/// <summary>
		/// Crea una riga nella prima nota per Cassa/Banca<br/>
		/// Eventualmente genera l'analitica di tale riga
		/// </summary>
		/// <param name="distintaDaContabilizzare">La distinta da contabilizzare</param>
		/// <param name="primaNota">La prima nota da modificare in cui creare la riga per la cassa/banca</param>
		/// <param name="contoCassaBanca">Il codice del conto corrispondente a cassa o banca</param>
		/// <param name="commento">Il commento della riga di cassa/banca, troncato a 50 caratteri</param>
		private void CreaRigaCassaBanca(DistinteIncassiPagamentiEntity distintaDaContabilizzare, PrimaNotaContabileEntity primaNota, string contoCassaBanca, string commento, decimal importo, decimal importoVB, bool contoCassaBancaGeneraCdc, bool contoCassaBancaGeneraCom, SezioneBilancio contoCassaBancaSezioneBilancio, string contoCassaBancaModelloRiparto, bool spezzaRegistrazione, int linkApertura = 0, short rataApertura = 0, string codDivisa = "", int idDistinta = 0, TipoAnagraficaOperativa tipoAnagrafica = TipoAnagraficaOperativa.Nessuna, int idAnagrafica = 0, string partita = "", string codConto = "")
		{
			// The row is added to the entry before it is filled.
			PrimaNotaRigaContabile rigaPrimaNotaCassaBanca = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
			primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaPrimaNotaCassaBanca);

			PianoDeiConti pianoContiCassBan = AlbeTorCommon.GetPianoDeiConti(AlbeTor, contoCassaBanca);
			rigaPrimaNotaCassaBanca.TipoRiga = TipoRigaPrimaNota.RigaRegolariz;
			rigaPrimaNotaCassaBanca.CodiceConto = contoCassaBanca;
			// Analytic movements are flagged only when both the account and the whole entry allow
			// them.
			rigaPrimaNotaCassaBanca.GeneraMovimentoAnaliticoCDC = contoCassaBancaGeneraCdc && primaNota.GeneraMovimentoCentroDiCosto;
			rigaPrimaNotaCassaBanca.GeneraMovimentoAnaliticoCom = contoCassaBancaGeneraCom && primaNota.GeneraMovimentoCommessa;
			rigaPrimaNotaCassaBanca.SezioneBilancio = contoCassaBancaSezioneBilancio;
			rigaPrimaNotaCassaBanca.CodModelloRiparto = contoCassaBancaModelloRiparto;
			rigaPrimaNotaCassaBanca.CodiceDivisa = distintaDaContabilizzare.Divisa;
			rigaPrimaNotaCassaBanca.Fixing = primaNota.CambioEDI.Fixing;
			// A comment of MAX_LENGTH_COMMENTO characters or more is cut to that length.
			rigaPrimaNotaCassaBanca.Commento = commento.Length < MAX_LENGTH_COMMENTO ? commento : commento.Substring(0, MAX_LENGTH_COMMENTO);
			rigaPrimaNotaCassaBanca.DataBlocco = pianoContiCassBan.DataBlocco;

			if (Entity.GestioneInfragruppo())
				rigaPrimaNotaCassaBanca.ContoInfragruppo = pianoContiCassBan.Infragruppo;

			// For receipts, a positive amount goes to dare; for payments, it goes to avere. Either
			// way the totals receive this row's dare minus avere. For example, a receipt of -50
			// becomes avere 50 and lowers mScostamento by 50. A zero amount takes the else branch
			// and leaves both sides at zero.
			if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
			{
				if(importo > decimal.Zero)
				{
					rigaPrimaNotaCassaBanca.ImportoDare = Math.Abs(importo);
					rigaPrimaNotaCassaBanca.ImportoDareVB = Math.Abs(importoVB);
				}
				else
				{
					rigaPrimaNotaCassaBanca.ImportoAvere = Math.Abs(importo);
					rigaPrimaNotaCassaBanca.ImportoAvereVB = Math.Abs(importoVB);
				}
				mScostamento += importo;
				mScostamentoVB += importoVB;
			}
			else
			{
				if (importo>decimal.Zero)
				{
					rigaPrimaNotaCassaBanca.ImportoAvere = Math.Abs(importo);
					rigaPrimaNotaCassaBanca.ImportoAvereVB = Math.Abs(importoVB);
				}
				else
				{
					rigaPrimaNotaCassaBanca.ImportoDare = Math.Abs(importo);
					rigaPrimaNotaCassaBanca.ImportoDareVB = Math.Abs(importoVB);
				}
				
				mScostamentoVB -= importoVB;
				mScostamento -= importo;
			}

			// Analytic movements are created only when the registration is split. Liquidation by
			// effect makes one movement for the whole row; any other criterion makes one movement
			// per closing scadenza found in the data layer.
			if (spezzaRegistrazione)
			{
				if (Entity.CriterioRigaAnagrafica == TipoCriterioGenerazioneRiga.LiquidazioneEffetto)
				{
					if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
					{
						GeneraAnaliticaChiusuraCliFor(primaNota, rigaPrimaNotaCassaBanca, rigaPrimaNotaCassaBanca.ImportoDareVB, rigaPrimaNotaCassaBanca.ImportoAvereVB, linkApertura, rataApertura, false);
					}
				}
				else
				{
					// Receipt distinte read effect closings and payment distinte read cheque
					// closings, filtered by currency through GetScadenzeFiltrate.
					foreach (RigaScadenza scad in GetScadenzeFiltrate(codDivisa, CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").ReadChiusure(Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi ? TipologiaDocumento.ChiusuraEffetto : TipologiaDocumento.ChiusuraAssegno, idDistinta, tipoAnagrafica, idAnagrafica, partita, codConto)))
					{
						// Each scadenza's two base-currency amounts are added together and placed
						// on the same side as the bank row, with zero on the other side.
						decimal importoDare = rigaPrimaNotaCassaBanca.ImportoDareVB > decimal.Zero ? scad.ImportoDareVB + scad.ImportoAvereVB : decimal.Zero;
						decimal importoAvere = rigaPrimaNotaCassaBanca.ImportoAvereVB > decimal.Zero ? scad.ImportoDareVB + scad.ImportoAvereVB : decimal.Zero;
						if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
						{
							GeneraAnaliticaChiusuraCliFor(primaNota, rigaPrimaNotaCassaBanca, importoDare, importoAvere, scad.LinkApertura, scad.RataApertura, false);
						} 
					}
				}
			}
		}

		/// <summary>
		/// Sets the head of the entry from the temporary head row and the distinta. The exchange
		/// rate is set before the totals are converted, and the company parameters are set before
		/// the analytic causale is read from Impostazioni.
		/// </summary>
		private void CreaTestaPrimaNota(DistinteIncassiPagamentiEntity distintaDaContabilizzare, PrimaNotaContabileEntity primaNota, TipologiaDocumento tipoDocumento, RigaTemporaneoPrimeNoteDaContabilizzare testaPrimaNota, string contoCassaBanca)
		{
			primaNota.CausaleContabile = testaPrimaNota.CodCausale;
			primaNota.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, testaPrimaNota.CodCausale), true);
			primaNota.Proprieta = distintaDaContabilizzare.Proprieta;
			primaNota.DataRegistrazione = testaPrimaNota.DataRegistrazione;
			primaNota.DataDocumento = testaPrimaNota.DataDocumento;
			primaNota.DataCompetenzaContabile = testaPrimaNota.DataCompetenza;
			primaNota.TipoDocumentoCollegato = tipoDocumento;
			primaNota.SezionaleIva = testaPrimaNota.CodSezionale;
			primaNota.NumeroDocumento = distintaDaContabilizzare.NumeroDistinta;
			// Any prima nota type other than Definitiva becomes Provvisoria.
			primaNota.TipoPrimaNotaProvvDefinitiva = Entity.TipoPrimaNota == TipoPrimaNota.Definitiva ? TipoPrimaNota.Definitiva : TipoPrimaNota.Provvisoria;
			primaNota.ScadenzeManuali = false;
			primaNota.Divisa = distintaDaContabilizzare.Divisa;

			if (Entity.GestioneInfragruppo())
				primaNota.Infragruppo = ImpostaRegistrazioneInfragruppo(testaPrimaNota.Infragruppo, contoCassaBanca);

			// The wizard's fixing date is used unless it is null; then the distinta's date is
			// used.
			DateTime data = DBHelper.IsNullDate(Entity.DataFixing) ? distintaDaContabilizzare.DataFixing : Entity.DataFixing;
			// With manual fixing, the rate typed in the wizard is passed to the lookup instead of
			// the stored one.
			if (Entity.FixingManuale)
				primaNota.SetCambio(AlbeTorCommon.GetCambio(AlbeTor, primaNota.Divisa, data, Entity.Fixing));
			else
				primaNota.SetCambio(AlbeTorCommon.GetCambio(AlbeTor, primaNota.Divisa, data));
			primaNota.Fixing = primaNota.CambioEDI.Fixing;

			// The net balance becomes the document total, converted to base currency with the rate
			// just set.
			primaNota.TotaleDocumento = testaPrimaNota.SaldoNetto;
			primaNota.TotaleDocumentoVB = primaNota.CambioEDI.ControvaloreVB(primaNota.TotaleDocumento);
			primaNota.Commento = testaPrimaNota.Commento;
			primaNota.DistintaIncPagCollegata = true;
			primaNota.IgnoraWarningAnno = true;
			primaNota.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));

			ProprietaDocumentoContabile proprieta = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, primaNota.Proprieta);
			primaNota.SetProprieta(proprieta, false);

			//gestione analitiche
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				// Relies on Impostazioni being filled by SetParametriAzienda above.
				primaNota.CodCausaleCommessa = primaNota.Impostazioni.CodCausaleCommessa;
				primaNota.SetDatiDefaultAnalitica();
			}

			// The competence year and the registration year are looked up separately, so they can
			// differ when the two dates fall in different years.
			primaNota.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, primaNota.DataCompetenzaContabile));
			primaNota.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, primaNota.DataRegistrazione));
		}

		/// <summary>
		/// Indica se la registrazione è infragruppo: lo è se è impostata sulla testa della prima nota
		/// oppure se il conto di cassa/banca è infragruppo
		/// </summary>
		/// <param name="testaPrimaNotaInfragruppo">
		/// La registrazione infragruppo presente sulla testa della prima nota
		/// </param>
		/// <param name="contoCassaBanca">
		/// La cassa o la banca da controllare
		/// </param>
		private bool ImpostaRegistrazioneInfragruppo(bool testaPrimaNotaInfragruppo, string contoCassaBanca)
		{
			if (testaPrimaNotaInfragruppo) return true;
			// The chart of accounts is queried only when the head flag is false.
			if (AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, contoCassaBanca).Infragruppo) return true;

			return false;
		}

		#endregion
	}
}
