/*
 * Builds the customer/supplier and rounding-difference lines of the journal entry created when a
 * distinta is posted, together with the closing installments tied to them. CreaRigaCliFor turns
 * one DataRow of the distinta into a ledger line and adds its rounding to mAbbuoni/mAbbuoniVB. It
 * then reads the matching closures through ScadenzeDataLayer according to
 * Entity.CriterioRigaAnagrafica and, through AddScadenza, appends them to
 * primaNota.ScadenzeChiusura. Along the way it adds split-payment tax to the caller's ref totals
 * and, when the Analitica module is licensed, creates analytic movements. CreaRigaAbbuono posts a
 * rounding amount and moves the shared mScostamento/mScostamentoVB fields in the opposite
 * direction.
 */
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Services;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pellarex.Distinte
{
	public partial class ContabilizzazioneDistinteEngine : WizardEngineBase
	{
		/// <summary>
		/// Posts a rounding difference as its own ledger line, and the sign of arrotondamentoVB
		/// alone picks the side. A positive value goes in credit to ContoAbbuoniAttivo and lowers
		/// both scostamento fields; zero or negative goes in debit to ContoAbbuoniPassivo and
		/// raises them. For example, arrotondamento = arrotondamentoVB = -0.03 gives ImportoDare
		/// 0.03, ImportoDareVB 0.03 and mScostamento += 0.03. Both amounts are written as absolute
		/// values, so the sign of arrotondamento itself never changes the side.
		/// </summary>
		private void CreaRigaAbbuono(PrimaNotaContabileEntity primaNota, string commento, decimal arrotondamento, decimal arrotondamentoVB)
		{
			// The row is created from the entry's own collection and added to it at once, so later
			// code can address it through IdRiga.
			PrimaNotaRigaContabile primaNotaRigaContabile = (PrimaNotaRigaContabile)RigheContabiliExt.CreateRow(primaNota.GetRigheContabili<PrimaNotaRigaContabile>());
			RigheContabiliExt.Add(primaNota.GetRigheContabili<PrimaNotaRigaContabile>(), primaNotaRigaContabile);
			primaNotaRigaContabile.TipoRiga = TipoRigaPrimaNota.NonDefinita;
			primaNotaRigaContabile.CodiceDivisa = primaNota.Divisa;
			// The fixing always comes from the entry's exchange data, whatever the currency of the
			// distinta rows.
			primaNotaRigaContabile.Fixing = primaNota.CambioEDI.Fixing;
			ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(base.AlbeTor);
			// A zero arrotondamentoVB falls into the passive branch and produces a debit line of
			// zero.
			if (arrotondamentoVB > decimal.Zero)
			{
				primaNotaRigaContabile.CodiceConto = parametriAziendaConti.ContoAbbuoniAttivo;
				// An analytic movement is flagged only when both the account parameter and the
				// entry-level setting ask for it.
				primaNotaRigaContabile.GeneraMovimentoAnaliticoCDC = (parametriAziendaConti.ContoAbbuoniAttivoGeneraCdc && primaNota.GeneraMovimentoCentroDiCosto);
				primaNotaRigaContabile.GeneraMovimentoAnaliticoCom = (parametriAziendaConti.ContoAbbuoniAttivoGeneraCom && primaNota.GeneraMovimentoCommessa);
				primaNotaRigaContabile.SezioneBilancio = parametriAziendaConti.ContoAbbuoniAttivoSezioneBilancio;
				primaNotaRigaContabile.CodModelloRiparto = parametriAziendaConti.ContoAbbuoniAttivoModelloRiparto;
				primaNotaRigaContabile.ImportoAvere = Math.Abs(arrotondamento);
				primaNotaRigaContabile.ImportoAvereVB = Math.Abs(arrotondamentoVB);
				mScostamentoVB -= Math.Abs(arrotondamentoVB);
				mScostamento -= Math.Abs(arrotondamento);
			}
			else
			{
				primaNotaRigaContabile.CodiceConto = parametriAziendaConti.ContoAbbuoniPassivo;
				primaNotaRigaContabile.GeneraMovimentoAnaliticoCDC = (parametriAziendaConti.ContoAbbuoniPassivoGeneraCdc && primaNota.GeneraMovimentoCentroDiCosto);
				primaNotaRigaContabile.GeneraMovimentoAnaliticoCom = (parametriAziendaConti.ContoAbbuoniPassivoGeneraCom && primaNota.GeneraMovimentoCommessa);
				primaNotaRigaContabile.SezioneBilancio = parametriAziendaConti.ContoAbbuoniPassivoSezioneBilancio;
				primaNotaRigaContabile.CodModelloRiparto = parametriAziendaConti.ContoAbbuoniPassivoModelloRiparto;
				primaNotaRigaContabile.ImportoDare = Math.Abs(arrotondamento);
				primaNotaRigaContabile.ImportoDareVB = Math.Abs(arrotondamentoVB);
				mScostamentoVB += Math.Abs(arrotondamentoVB);
				mScostamento += Math.Abs(arrotondamento);
			}
			// The account is read only after CodiceConto has been chosen, so DataBlocco and
			// Infragruppo come from the abbuoni account actually used.
			PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, primaNotaRigaContabile.CodiceConto);
			// Truncates to MAX_LENGTH_COMMENTO characters; a string of exactly that length takes
			// the Substring branch and stays unchanged, while a null commento throws here.
			primaNotaRigaContabile.Commento = ((commento.Length < MAX_LENGTH_COMMENTO) ? commento : commento.Substring(0, MAX_LENGTH_COMMENTO));
			primaNotaRigaContabile.DataBlocco = pianoDeiConti.DataBlocco;
			if (Entity.GestioneInfragruppo())
			{
				primaNotaRigaContabile.ContoInfragruppo = pianoDeiConti.Infragruppo;
			}
		}

		/// <summary>
		/// Builds one customer/supplier ledger line from a distinta row and attaches its closing
		/// installments. The row must carry TipoAnagrafica, IdAnagrafica, CodConto, Partita,
		/// DataDoc, NumeroDocumento, ImportoDare, ImportoAvere, Arrotondamento, ArrotondamentoVB,
		/// CodDivisa and, for one row per installment, LinkApertura and RataApertura.
		/// totaleImpostaSP/VB are only added to, so the caller owns their starting value and can
		/// accumulate across rows.
		/// </summary>
		private void CreaRigaCliFor(PrimaNotaContabileEntity primaNota, Cambio cambio, DataRow row, int idDistinta, TipologiaDocumento tipoDocumento, string divisa, DateTime dataFixingDistinta, ref decimal totaleImpostaSP, ref decimal totaleImpostaSPVB)
		{
			PrimaNotaRigaContabile primaNotaRigaContabile = (PrimaNotaRigaContabile)RigheContabiliExt.CreateRow(primaNota.GetRigheContabili<PrimaNotaRigaContabile>());
			RigheContabiliExt.Add(primaNota.GetRigheContabili<PrimaNotaRigaContabile>(), primaNotaRigaContabile);
			primaNotaRigaContabile.TipoRiga = TipoRigaPrimaNota.NonDefinita;
			// The operational registry supplies the balance-sheet section, allocation model and
			// intragroup account used below.
			AnagraficaOperativa anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(base.AlbeTor, DataTableHelper.GetField<TipoAnagraficaOperativa>(row, "TipoAnagrafica"), DataTableHelper.GetField<int>(row, "IdAnagrafica"));
			primaNotaRigaContabile.CodiceConto = DataTableHelper.GetField<string>(row, "CodConto");
			primaNotaRigaContabile.TipoAnagrafica = DataTableHelper.GetField<TipoAnagraficaOperativa>(row, "TipoAnagrafica");
			primaNotaRigaContabile.IdAnagrafica = DataTableHelper.GetField<int>(row, "IdAnagrafica");
			// Account attributes are resolved from account, registry entry and the entry's
			// competence and registration dates.
			primaNotaRigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(base.AlbeTor, primaNotaRigaContabile.CodiceConto, primaNotaRigaContabile.TipoAnagrafica, primaNotaRigaContabile.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
			primaNotaRigaContabile.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, primaNotaRigaContabile.CodiceConto), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
			primaNotaRigaContabile.SezioneBilancio = anagraficaOperativa.SezioneBilancio;
			primaNotaRigaContabile.CodModelloRiparto = anagraficaOperativa.ModelloRiparto;
			primaNotaRigaContabile.Partita = DataTableHelper.GetField<string>(row, "Partita");
			primaNotaRigaContabile.GeneraScadenze = true;
			// The exchange rate is stored on the line only when the entry keeps its currency per
			// row.
			if (primaNota.Impostazioni.DivisaSuRighe)
			{
				primaNotaRigaContabile.SetCambioRiga(cambio);
			}
			if (Entity.GestioneInfragruppo())
			{
				primaNotaRigaContabile.ContoInfragruppo = anagraficaOperativa.Infragruppo;
			}
			DateTime field = DataTableHelper.GetField<DateTime>(row, "DataDoc");
			// With a null DataDoc the line gets no document comment.
			if (!DBHelper.IsNullDate(field))
			{
				primaNotaRigaContabile.Commento = new TextItem("Documento {0} del {1}", -1, DataTableHelper.GetField<string>(row, "NumeroDocumento"), field.ToString(CurrentUserContext.Data(UserContext.Current))).ToString();
			}
			primaNotaRigaContabile.TipoScadenzaCollegata = TipoRata.Scadenza;
			// When a row has both a debit and a credit amount, the balancing variant is used; for
			// example, Dare 100 and Avere 30 goes to AggiornaImportiRigaContabileSaldoCliFor,
			// while Dare 100 and Avere 0 goes to the plain one.
			if (DataTableHelper.GetField<decimal>(row, "ImportoDare") != decimal.Zero && DataTableHelper.GetField<decimal>(row, "ImportoAvere") != decimal.Zero)
			{
				AggiornaImportiRigaContabileSaldoCliFor(cambio, row, primaNotaRigaContabile);
			}
			else
			{
				AggiornaImportiRigaContabileCliFor(cambio, row, primaNotaRigaContabile);
			}
			// Rounding is accumulated across rows in fields shared with the other parts of this
			// class rather than posted on this line.
			mAbbuoni += DataTableHelper.GetField<decimal>(row, "Arrotondamento");
			mAbbuoniVB += DataTableHelper.GetField<decimal>(row, "ArrotondamentoVB");
			ScadenzeDataLayer scadenzeDataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
			Scadenze scadenze = new Scadenze();
			// This type drives the closure query and the Incassi check, while the tipoDocumento
			// parameter is what gets stamped on each installment.
			TipologiaDocumento tipologiaDocumento = (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi) ? TipologiaDocumento.Incassi : TipologiaDocumento.Pagamenti;
			// Per customer reads closures by registry and account, per partita also by Partita,
			// and per installment reads none, leaving scadenze empty.
			switch (Entity.CriterioRigaAnagrafica)
			{
			case TipoCriterioGenerazioneRiga.UnaRigaPerCliente:
				scadenze = scadenzeDataLayer.ReadChiusure(tipologiaDocumento, idDistinta, DataTableHelper.GetField<TipoAnagraficaOperativa>(row, "TipoAnagrafica"), DataTableHelper.GetField<int>(row, "IdAnagrafica"), DataTableHelper.GetField<string>(row, "CodConto"));
				break;
			case TipoCriterioGenerazioneRiga.UnaRigaPerRata:
				DataTableHelper.GetField<short>(row, "NrRata");
				break;
			case TipoCriterioGenerazioneRiga.UnaRigaPerPartita:
				scadenze = scadenzeDataLayer.ReadChiusure(tipologiaDocumento, idDistinta, DataTableHelper.GetField<TipoAnagraficaOperativa>(row, "TipoAnagrafica"), DataTableHelper.GetField<int>(row, "IdAnagrafica"), DataTableHelper.GetField<string>(row, "Partita"), DataTableHelper.GetField<string>(row, "CodConto"));
				break;
			}
			// Installment numbers start at 1 and rise by one for each installment added from this
			// row, in list order.
			short nrRiga = 1;
			if (Entity.CriterioRigaAnagrafica == TipoCriterioGenerazioneRiga.UnaRigaPerRata)
			{
				// In the per-installment mode exactly one installment is created, numbered 1, and
				// analytics use the row's own amounts converted to base currency.
				RigaScadenza rigaScadenza = new RigaScadenza
				{
					NumeroRata = nrRiga++,
					TipoDocumento = tipoDocumento
				};
				CreaScadenzaUnaRigaPerRata(rigaScadenza, primaNota, cambio, row, primaNotaRigaContabile, tipologiaDocumento);
				AggiornaImpostaSplitPayment(rigaScadenza, primaNota, row, ref totaleImpostaSP, ref totaleImpostaSPVB);
				if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
				{
					GeneraAnaliticaChiusuraCliFor(primaNota, primaNotaRigaContabile, cambio.ControvaloreVB(DataTableHelper.GetField<decimal>(row, "ImportoDare")), cambio.ControvaloreVB(DataTableHelper.GetField<decimal>(row, "ImportoAvere")), DataTableHelper.GetField<int>(row, "LinkApertura"), DataTableHelper.GetField<short>(row, "RataApertura"), cliFor: true);
				}
			}
			else
			{
				// Only closures in the row's currency are considered.
				List<RigaScadenza> scadenzeFiltrate = GetScadenzeFiltrate(DataTableHelper.GetField<string>(row, "CodDivisa"), scadenze);
				foreach (RigaScadenza item in scadenzeFiltrate)
				{
					// Per customer every filtered closure is taken; per partita a closure is taken
					// when either document number is empty or both match, e.g. row "F12" accepts
					// closures "F12" or "" but skips "F13".
					if (Entity.CriterioRigaAnagrafica == TipoCriterioGenerazioneRiga.UnaRigaPerCliente)
					{
						AddScadenza(primaNota, cambio, row, tipoDocumento, primaNotaRigaContabile, tipologiaDocumento, item, ref totaleImpostaSP, ref totaleImpostaSPVB, ref nrRiga);
					}
					else if (string.IsNullOrEmpty(item.NumeroDocumento) || string.IsNullOrEmpty(DataTableHelper.GetField<string>(row, "NumeroDocumento")) || item.NumeroDocumento == DataTableHelper.GetField<string>(row, "NumeroDocumento"))
					{
						AddScadenza(primaNota, cambio, row, tipoDocumento, primaNotaRigaContabile, tipologiaDocumento, item, ref totaleImpostaSP, ref totaleImpostaSPVB, ref nrRiga);
					}
				}
			}
			// The line's IdScadenza is the negated IdRiga, the same key written on each
			// installment in CreaScadenzaUnaRigaPerClienteOPartita; IdRiga 7 links through -7.
			primaNotaRigaContabile.IdScadenza = -primaNotaRigaContabile.IdRiga;
			// Runs only after all installments are attached to the line.
			SistemaScostamentoContabilitaPartite(primaNota, primaNotaRigaContabile);
		}

		/// <summary>
		/// Marks the closure as new, gives it the next number and builds it before the
		/// split-payment and analytic steps, because both read the base-currency amounts that
		/// CreaScadenzaUnaRigaPerClienteOPartita computes.
		/// </summary>
		private void AddScadenza(PrimaNotaContabileEntity primaNota, Cambio cambio, DataRow row, TipologiaDocumento tipoDocumento, PrimaNotaRigaContabile rigaContabile, TipologiaDocumento tipo, RigaScadenza rigaScadenza, ref decimal totaleImpostaSP, ref decimal totaleImpostaSPVB, ref short nrRiga)
		{
			rigaScadenza.State = EntityState.Added;
			rigaScadenza.NumeroRata = nrRiga++;
			rigaScadenza.TipoDocumento = tipoDocumento;
			CreaScadenzaUnaRigaPerClienteOPartita(rigaScadenza, primaNota, cambio, rigaContabile, tipo);
			AggiornaImpostaSplitPayment(rigaScadenza, primaNota, row, ref totaleImpostaSP, ref totaleImpostaSPVB);
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				GeneraAnaliticaChiusuraCliFor(primaNota, rigaContabile, rigaScadenza, cliFor: true);
			}
		}

		/// <summary>
		/// Takes the base-currency amounts and opening link from the installment.
		/// </summary>
		private void GeneraAnaliticaChiusuraCliFor(PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile, RigaScadenza rigaScadenza, bool cliFor)
		{
			GeneraAnaliticaChiusuraCliFor(primaNota, rigaContabile, rigaScadenza.ImportoDareVB, rigaScadenza.ImportoAvereVB, rigaScadenza.LinkApertura, rigaScadenza.RataApertura, cliFor);
		}

		/// <summary>
		/// Copies the cost-centre and job analytics of the opening installment onto this closing
		/// line. The CDC movement gets importoDare/importoAvere as given. The job movement gets one
		/// signed amount: |dare − avere|, negated when an Attivo line has a base-currency debit or
		/// a Passivo line has a base-currency credit. For example, dare 0 and avere 50 on an Attivo
		/// line with ImportoDareVB ≠ 0 gives -50.
		/// </summary>
		private void GeneraAnaliticaChiusuraCliFor(PrimaNotaContabileEntity primaNota, PrimaNotaRigaContabile rigaContabile, decimal importoDare, decimal importoAvere, int idScadenzaApertura, short rataApertura, bool cliFor)
		{
			decimal num = Math.Abs(importoDare - importoAvere);
			PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, rigaContabile.CodiceConto);
			string codiceContoForzato = string.Empty;
			if ((rigaContabile.SezioneBilancio == SezioneBilancio.Attivo && rigaContabile.ImportoDareVB != decimal.Zero) || (rigaContabile.SezioneBilancio == SezioneBilancio.Passivo && rigaContabile.ImportoAvereVB != decimal.Zero))
			{
				num *= -1;
			}
			// Cost-centre analytics need both ANASegueCOGE and RecuperaAnaCdcAperture; job
			// analytics below need only RecuperaAnaComAperture. Without opening analytics nothing
			// is written.
			if (primaNota.Impostazioni.ANASegueCOGE && primaNota.Impostazioni.RecuperaAnaCdcAperture)
			{
				MovimentiAnaliticiCDCDettagliDataLayer movimentiAnaliticiCDCDettagliDataLayer = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
				RigaMovimentoAnaliticoCdcCollegatoEntity infoAnaliticaRigaApertura = movimentiAnaliticiCDCDettagliDataLayer.GetInfoAnaliticaRigaApertura(idScadenzaApertura, rataApertura);
				if (infoAnaliticaRigaApertura != null)
				{
					if (pianoDeiConti.IsValid)
					{
						// With no analytic account on the chart, the ledger account is used only
						// if forcing is enabled; otherwise it stays empty.
						if (string.IsNullOrWhiteSpace(pianoDeiConti.CodContoANACdc))
						{
							codiceContoForzato = (primaNota.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCdc ? rigaContabile.CodiceConto : string.Empty);
						}
						else
						{
							codiceContoForzato = pianoDeiConti.CodContoANACdc;
						}
					}
					if (rigaContabile.GeneraMovimentoAnaliticoCDC)
					{
						// With cliFor true, the callers in this class, the opening's analytic
						// account is used and codiceContoForzato is ignored.
						movimentiAnaliticiCDCDettagliDataLayer.AddMovimentoAnaliticoCDCDettagli(primaNota, importoDare, importoAvere, rigaContabile.CodiceConto, infoAnaliticaRigaApertura.CodiceCDC, infoAnaliticaRigaApertura.CodSottoCdc, cliFor ? infoAnaliticaRigaApertura.ContoAnalitico : codiceContoForzato, infoAnaliticaRigaApertura.CausaleAnalitica, infoAnaliticaRigaApertura.CodLineaProdotto, infoAnaliticaRigaApertura.CodUnitaBusiness, rigaContabile.IdRiga, rigaContabile.SezioneBilancio, 0);
					}
				}
			}
			if (primaNota.Impostazioni.RecuperaAnaComAperture)
			{
				MovimentiAnaliticiComDataLayer movimentiAnaliticiComDataLayer = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
				RigaMovimentoAnaliticoComCollegatoEntity infoAnaliticaComRigaApertura = movimentiAnaliticiComDataLayer.GetInfoAnaliticaRigaApertura(idScadenzaApertura, rataApertura);
				if (infoAnaliticaComRigaApertura != null)
				{
					if (pianoDeiConti.IsValid)
					{
						// The forced account is worked out again from the job-specific chart
						// fields before the job movement.
						if (string.IsNullOrWhiteSpace(pianoDeiConti.CodContoANACom))
						{
							codiceContoForzato = (primaNota.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCom ? rigaContabile.CodiceConto : string.Empty);
						}
						else
						{
							codiceContoForzato = pianoDeiConti.CodContoANACom;
						}
					}
					if (rigaContabile.GeneraMovimentoAnaliticoCom)
					{
						movimentiAnaliticiComDataLayer.AddMovimentoAnaliticoCom(primaNota, num, rigaContabile.CodiceConto, infoAnaliticaComRigaApertura.CodCommessa, infoAnaliticaComRigaApertura.CodSottoCommessa, cliFor ? infoAnaliticaComRigaApertura.ContoAnalitico : codiceContoForzato, infoAnaliticaComRigaApertura.CausaleAnalitica, infoAnaliticaComRigaApertura.CodLineaProdotto, infoAnaliticaComRigaApertura.CodUnitaBusiness, rigaContabile.IdRiga, rigaContabile.SezioneBilancio, 0, infoAnaliticaComRigaApertura.TipoMovimento);
					}
				}
			}
		}

		/// <summary>
		/// Keeps the closures in the given currency. For payment distinte with the authorization
		/// module licensed, it also drops those not Autorizzata or Nessuno. An empty Chiusure
		/// yields an empty list.
		/// </summary>
		private List<RigaScadenza> GetScadenzeFiltrate(string codDivisa, Scadenze scadenzeDistinta)
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze) && Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaPagamenti)
			{
				return (from a in scadenzeDistinta.Chiusure
				where a.Divisa == codDivisa && (a.StatoAutorizzScad == StatoAutorizzazioneScadenze.Autorizzata || a.StatoAutorizzScad == StatoAutorizzazioneScadenze.Nessuno)
				select a).ToList();
			}
			return (from a in scadenzeDistinta.Chiusure
			where a.Divisa == codDivisa
			select a).ToList();
		}

		/// <summary>
		/// Ties the closure to the ledger line and entry and fills in its document data. The due
		/// date is the document date, or the registration date when that is null. Debit and credit
		/// are netted onto the larger side, e.g. Dare 120 and Avere 20 become Dare 100, Avere 0,
		/// with DareVB = ControvaloreVB(100). Equal amounts such as 50/50 net to zero on both
		/// sides.
		/// </summary>
		private void CreaScadenzaUnaRigaPerClienteOPartita(RigaScadenza rigaScadenza, PrimaNotaContabileEntity primaNota, Cambio cambio, PrimaNotaRigaContabile rigaContabile, TipologiaDocumento tipo)
		{
			rigaScadenza.IdScadenza = -rigaContabile.IdRiga;
			rigaScadenza.IdRiga = rigaContabile.IdRiga;
			rigaScadenza.IdDocumento = rigaContabile.IdPrimaNota;
			rigaScadenza.NumeroDocumento = primaNota.NumeroDocumento;
			rigaScadenza.DataDocumento = primaNota.DataDocumento;
			if (DBHelper.IsNullDate(primaNota.DataDocumento))
			{
				rigaScadenza.DataScadenza = primaNota.DataRegistrazione;
			}
			else
			{
				rigaScadenza.DataScadenza = primaNota.DataDocumento;
			}
			// Clears the modification flags so the generated values count as unedited.
			rigaScadenza.ImportoModificato = false;
			rigaScadenza.DataDocumentoModificata = false;
			rigaScadenza.NumeroDocumentoModificato = false;
			if (rigaScadenza.ImportoDare != decimal.Zero && rigaScadenza.ImportoAvere != decimal.Zero)
			{
				decimal num = default(decimal);
				if (rigaScadenza.ImportoDare > rigaScadenza.ImportoAvere)
				{
					num = Math.Abs(rigaScadenza.ImportoDare - rigaScadenza.ImportoAvere);
					rigaScadenza.ImportoDare = num;
					rigaScadenza.ImportoDareVB = cambio.ControvaloreVB(num);
					rigaScadenza.ImportoAvereVB = decimal.Zero;
					rigaScadenza.ImportoAvere = decimal.Zero;
				}
				else
				{
					num = Math.Abs(rigaScadenza.ImportoAvere - rigaScadenza.ImportoDare);
					rigaScadenza.ImportoAvere = num;
					rigaScadenza.ImportoAvereVB = cambio.ControvaloreVB(num);
					rigaScadenza.ImportoDareVB = decimal.Zero;
					rigaScadenza.ImportoDare = decimal.Zero;
				}
			}
			else
			{
				rigaScadenza.ImportoDareVB = cambio.ControvaloreVB(rigaScadenza.ImportoDare);
				rigaScadenza.ImportoAvereVB = cambio.ControvaloreVB(rigaScadenza.ImportoAvere);
			}
			// Only receipts record the effect flag of the installment's payment type.
			if (tipo == TipologiaDocumento.Incassi)
			{
				TipologiaPagamento tipologiaPagamento = AlbeTorCommon.GetTipologiaPagamento(base.AlbeTor, rigaScadenza.TipologiaPagamento);
				rigaScadenza.ChiusuraTipologiaEffetto = tipologiaPagamento.Effetto;
			}
			primaNota.ScadenzeChiusura.Add(rigaScadenza);
		}

		/// <summary>
		/// Adds split-payment tax for the closure to the running totals. This happens only when the
		/// row is marked SoggettoSplitPayment and split payment is active for its side: the active
		/// setting for customers, the passive one for suppliers. Any non-customer registry is
		/// passed to the tax lookup as passive. Document and base amounts are rounded each in their
		/// own currency before summing, and a null result leaves the totals unchanged.
		/// </summary>
		private void AggiornaImpostaSplitPayment(RigaScadenza riga, PrimaNotaContabileEntity primaNota, DataRow row, ref decimal totaleImpostaSP, ref decimal totaleImpostaSPVB)
		{
			if ((Entity.ParametriAziendaEDI.GestioneSplitPayment == TipoGestioneSplitPayment.SplitPayment && riga.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && DataTableHelper.GetField<bool>(row, "SoggettoSplitPayment")) || (Entity.ParametriAziendaEDI.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.SplitPayment && riga.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore && DataTableHelper.GetField<bool>(row, "SoggettoSplitPayment")))
			{
				SplitPayment totaleImposta = AlbeTorScadenze.GetTotaleImposta(base.AlbeTor, riga.LinkApertura, riga.RataApertura, riga.ImportoDare, riga.ImportoDareVB, riga.ImportoAvere, riga.ImportoAvereVB, riga.TipoAnagrafica != TipoAnagraficaOperativa.Cliente);
				if (totaleImposta != null)
				{
					totaleImpostaSP += primaNota.CambioEDI.ValutaDocumento.Arrotonda(totaleImposta.TotaleImposta);
					totaleImpostaSPVB += primaNota.CambioEDI.ValutaBase.Arrotonda(totaleImposta.TotaleImpostaVB);
				}
			}
		}
	}
}
