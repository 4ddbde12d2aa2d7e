/*
 * Handles opening and closing of payment due dates (scadenze) for the current accounting row of
 * the journal entry in `Entity`, and the follow-up postings that a closing causes. Opening and
 * closing each show a modal dialog built from parameters the entity generates. A non-null dialog
 * result either removes the row's due dates or stores them with `SetScadenze`. After a closing on
 * an added or modified entry, the steps run in a fixed order: row amounts, analytic rows,
 * withholding, split-payment transfers, active withholding rows, then totals. The steps share
 * `RigheContabili.CurrentItem`, the entity's closing lists and its analytic movements.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
	public partial class PrimeNoteManager : Pellarex.EstroAF.UIManagerBase
	{
		/// <summary>
		/// Points the current row's lookup controls at views that match its party type. Rows with
		/// no party get the plain account view and the mask `mMask`; rows with a party get the
		/// party view and no mask. The account control always gets `mMask`.
		/// </summary>
		protected void ImpostaTipoAnagrafica(PrimaNotaRigaContabileBase riga)
		{
			if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
				this.RigheContabili_InfoConto.Mask = this.mMask;
			else
				this.RigheContabili_InfoConto.Mask = string.Empty;

			if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
				this.RigheContabili_InfoConto.ViewName = "InfoConto";
			else
				this.RigheContabili_InfoConto.ViewName = "InfoContoAnagrafica";

			RigheContabili_Conto.Mask = this.mMask;


			// `Nessuna` also uses the client view. `Agente` and any value not listed leave the
			// party view as the previous row set it.
			switch (riga.TipoAnagrafica)
			{
				case TipoAnagraficaOperativa.Cliente: this.RigheContabili_IdAnagrafica.ViewName = "AnagraficaClienti"; break;
				case TipoAnagraficaOperativa.Nessuna: this.RigheContabili_IdAnagrafica.ViewName = "AnagraficaClienti"; break;
				case TipoAnagraficaOperativa.Fornitore: this.RigheContabili_IdAnagrafica.ViewName = "AnagraficaFornitori"; break;
				case TipoAnagraficaOperativa.CassaCorrispettivi: this.RigheContabili_IdAnagrafica.ViewName = "CasseCorrispettivi"; break;
				case TipoAnagraficaOperativa.Agente: break;
			}
		}

		/// <summary>
		/// Returns true when the account balance plus the row's debit minus its credit is below
		/// zero. For example, balance 100, debit 0 and credit 150 give -50, so it returns true.
		/// </summary>
		private bool SaldoCassaNeg(PrimaNotaRigaContabileBase  riga)
		{
			   DateTime d;
				// The competence date is used unless it equals the null date value, in which case
				// the document date is used.
				if (Entity.DataCompetenzaContabile == DBHelper.NullDateValue)
					d = Entity.DataDocumento;
				else
					d = Entity.DataCompetenzaContabile;

			// The lookup result is stored on the row, so later calls reuse it until it is missing
			// or invalid.
			if (riga.InformazioniAnagrafica == null || !riga.InformazioniAnagrafica.IsValid)
				riga.InformazioniAnagrafica = AlbeTorCommon.GetInfoAnagrafica(this.cz.AlbeTor, riga.CodiceConto, d, true);

			if (riga.InformazioniAnagrafica.SaldoContabile + riga.ImportoDareVB - riga.ImportoAvereVB < 0)
			{
				return true;
			}
			return false;

		}



		/// <summary>
		/// Returns null without showing a dialog when the entry has neither a payment condition nor
		/// manual due dates.
		/// </summary>
		private AperturaScadenzeOutput EseguiApriScadenze()
		{
			PrimaNotaRigaContabileBase riga = this.RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;

			if (String.IsNullOrWhiteSpace(Entity.CondizionePagamento) && !Entity.ScadenzeManuali)
			{
				ClientCommand.ShowUserMessage(new MessageItem(@"Non è stata indicata la condizione di pagamento", MessageType.Info));
				return null;
			}

			DateTime d;
			if (Entity.DataCompetenzaContabile == DBHelper.NullDateValue)
				d = Entity.DataDocumento;
			else
				d = Entity.DataCompetenzaContabile;

			// This lookup passes the party type and id, unlike the account-only overload used in
			// `SaldoCassaNeg`.
			if (riga.InformazioniAnagrafica == null || !riga.InformazioniAnagrafica.IsValid)
				riga.InformazioniAnagrafica = AlbeTorCommon.GetInfoAnagrafica(this.cz.AlbeTor, riga.TipoAnagrafica, riga.IdAnagrafica, d, riga.CodiceConto);

			ParametriScadenzeApertura s = Entity.GeneraParametriScadenzeApertura(riga);

			// Only openings whose `IdScadenza` matches the row's are handed to the dialog as its
			// starting rows.
			if (Entity.ScadenzeManuali || Entity.ScadenzeApertura.Where(a => a.IdScadenza == riga.IdScadenza).Count() > 0)
				s.RigheScadenze = new List<RigaScadenza>(Entity.ScadenzeApertura.Where(a => a.IdScadenza == riga.IdScadenza).ToList());
			else
				s.RigheScadenze = new List<RigaScadenza>();

			// The last argument is true only when the entity state is `None`.
			AperturaScadenzeOutput oEDI = ClientCommand.ShowModal<AperturaScadenzeOutput>("ScadenzeAperture", null, null, s, Entity.EntityState == CardEntityState.None);
			if (oEDI != null)
			{
				// An empty result clears the row's openings. The key is `IdScadenza`, or the
				// negated `IdRiga` when the row has no id yet (for example, `IdRiga` 7 gives -7).
				// `IdScadenza` is then reset to 0.
				if (oEDI.ScadenzeEDI.Aperture.Count == 0)
				{
					Entity.RimuoviScadenze(Entity.ScadenzeApertura, riga.IdScadenza == 0 ? -riga.IdRiga : riga.IdScadenza);
					riga.IdScadenza = 0;
				}
				else
				{
					Entity.SetScadenze(oEDI.ScadenzeEDI, riga);
				}
			}
			// Null when the dialog returns nothing, in which case the entity is left unchanged.
			return oEDI;
		}

		/// <summary>
		/// Picks the summary dialog when the entity state is `None`; otherwise it picks the
		/// supplier or client dialog by party type. Follow-up postings run only when the state is
		/// `Added` or `Modified`.
		/// </summary>
		private ChiusuraScadenzeOutput EseguiChiudiScadenze()
		{
			ChiusuraScadenzeOutput oEDI;

			PrimaNotaRigaContabileBase riga = this.RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;
			ParametriScadenzeChiusura s = Entity.GeneraParametriScadenzeChiusura(riga);
			// Snapshot of the closings before `SetScadenze` replaces them. It stays empty when the
			// dialog returns no closings, and the analytic and withholding steps compare against
			// it.
			List<RigaScadenza> chiusurePrecedenti = new List<RigaScadenza>();

			if (Entity.EntityState == CardEntityState.None)
				oEDI = ClientCommand.ShowModal<ChiusuraScadenzeOutput>("ScadenzeChiusureSintetico", null, null, s, Entity.EntityState == CardEntityState.None);
			else
			{
				if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
					oEDI = ClientCommand.ShowModal<ChiusuraScadenzeOutput>("ScadenzeChiusure", null, null, s, Entity.EntityState == CardEntityState.None);
				else
					oEDI = ClientCommand.ShowModal<ChiusuraScadenzeOutput>("ScadenzeChiusureClienti", null, null, s, Entity.EntityState == CardEntityState.None);
			}
			if (oEDI != null)
			{
				if (oEDI.ScadenzeEDI.Chiusure.Count == 0)
				{
					Entity.RimuoviScadenze(Entity.ScadenzeChiusura, riga.IdScadenza == 0 ? (-riga.IdRiga) : (riga.IdScadenza));
					riga.IdScadenza = 0;
				}
				else
				{
					chiusurePrecedenti.AddRange(Entity.ScadenzeChiusura);
					Entity.SetScadenze(oEDI.ScadenzeEDI, riga);
				}
				// The document currency is locked as soon as any closing result comes back, even
				// when the entity state is `None`.
				ValutaDoc.IsReadOnly = true;
				if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
				{
					// With a VAT register, row amounts are set only for rows that are not
					// reverse-charge and that have at least one closing. Without a register, they
					// are always set.
					if (Entity.TipoRegistroIva != TipoRegistro.Nessuno)
					{
						if (riga.TipoRiga != TipoRigaPrimaNota.ReverseCharge && oEDI.ScadenzeEDI.Chiusure.Count > 0)
						{
							ChiudiScadenze_SetRiga(riga, oEDI);
						}
					}
					else
					{
						ChiudiScadenze_SetRiga(riga, oEDI);
					}

					if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
					{
						RecuperaInfoAnalitica(riga, oEDI.ScadenzeEDI.Chiusure, chiusurePrecedenti);
					}

					// The withholding step runs only for supplier rows where at least one IRPEF,
					// Enasarco, INPS or INAIL total is nonzero.
					if (oEDI.TotaleIrpef != 0 || oEDI.TotaleIrpefVB != 0 || oEDI.TotaleEnasarco != 0 || oEDI.TotaleEnasarcoVB != 0 || oEDI.TotaleInps != 0 || oEDI.TotaleInpsVB != 0 || oEDI.TotaleInail != 0 || oEDI.TotaleInailVB != 0)
					{
						if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
						{
							if (oEDI.TotaliChiusureEnasarco.Count > 0)
							{
								// Each Enasarco total that has an account gets its Enasarco
								// account resolved before the withholding closing uses it.
								foreach (TotaliChiusuraPercipienti riTot in oEDI.TotaliChiusureEnasarco.Where(a => !string.IsNullOrEmpty(a.Conto)))
								{
									// recupera conto enasarco per la ritenuta
									riTot.ContoEnasarco = AlbeTorCommon.GetPianoDeiContiSemplificato(cz.AlbeTor, riTot.Conto);
								}
							}
							EffettuaChiusuraScadenzePercipienti(riga, oEDI, chiusurePrecedenti);
						}
					}


					// Both values stay zero and are passed as they are to each split-payment call.
					decimal spr = 0;
					decimal totBase = 0;
					ParametriAziendaContabili oParAzi = AlbeTorCommon.GetParametriAziendaContabili(cz.AlbeTor);
					bool isSplitPaymentAzienda = oParAzi.GestioneSplitPayment == TipoGestioneSplitPayment.Manuale;
					bool isSplitPaymentAzi_Pass = oParAzi.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.Manuale;
					string contoSplitPaymentAzienda = oParAzi.ContoDebitoFornitoreSplitPayment;
					/*SPLIT PAYMENT*/
					if (isSplitPaymentAzienda && riga.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && riga.SoggettoSplitPayment)
					{
						string conto;
						if (String.IsNullOrEmpty(Entity.Impostazioni.ContoIvaSplitPayment))
							conto = Entity.Impostazioni.ContoIvaDebito;
						else
							conto = Entity.Impostazioni.ContoIvaSplitPayment;
						EffettuaChiusuraScadenzeGirocontoSplit(riga, oEDI, false, conto, spr, totBase);

					}
					// Supplier split payment applies when the company uses it, the start date is
					// null or not after the document date, passive management is manual, and the
					// row is subject to it.
					if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore && Entity.Impostazioni.AziendaSplitPayment && (DBHelper.IsNullDate(Entity.Impostazioni.DataInizioSplitPayment) || (!DBHelper.IsNullDate(Entity.Impostazioni.DataInizioSplitPayment) && this.Entity.DataDocumento >= Entity.Impostazioni.DataInizioSplitPayment)) &&  isSplitPaymentAzi_Pass && riga.SoggettoSplitPayment)
					{
						EffettuaChiusuraScadenzeGirocontoSplit(riga, oEDI, true, contoSplitPaymentAzienda, spr, totBase);
					}
					// Refreshes the row info after the transfers and before the withholding rows
					// are rebuilt.
					AggiornaInfoRigaContabile();

					if (oEDI.TotaleIrpef != 0 || oEDI.TotaleIrpefVB != 0)
					{
						if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
						{
							// Existing active withholding rows are deleted before new ones are set
							// from the IRPEF totals, so closing again does not stack rows.
							EliminaRigheRitenutaAccontoAttiva();
							Entity.ImpostaRigheRitenutaAccontoAttiva(oEDI.TotaleIrpef, oEDI.TotaleIrpefVB, oEDI.SezioneContabile);

							AggiornaInfoRigaContabile();
						}
					}
					// Totals are recalculated last, after every row change above.
					Entity.CalcolaTotali();
				}
			}

			return oEDI;
		}


		/// <summary>
		/// First decides whether to clear existing analytic rows by comparing three counts: the new
		/// closings, the previous snapshot and the entity's closings. Clearing also nulls
		/// `scadenzeGiaPresenti`, so every closing below counts as new. When there are no closings
		/// on either side but the entity still has some, only the cost-centre row linked to this
		/// accounting row is removed.
		/// </summary>
		private void RecuperaInfoAnalitica(PrimaNotaRigaContabileBase rigaContabile, List<RigaScadenza> chiusure, List<RigaScadenza> scadenzeGiaPresenti)
		{
			int nrRiga = 1;
			// cancello i movimenti analitici del cdc  e del comm se ci sono particolarità e rendo coerenti i movimenti analitici 

			if (chiusure.Count() < scadenzeGiaPresenti.Count() && Entity.ScadenzeChiusura.Count() == chiusure.Count())
			{
				PulisciRighe(ref scadenzeGiaPresenti);
			}
			else if (chiusure.Count() == 0 && scadenzeGiaPresenti.Count() == 0)
			{
				// riga contabile cambiata e non ci sono nuove chiusure
				if (Entity.ScadenzeChiusura.Count() == 0)
				{
					PulisciRighe(ref scadenzeGiaPresenti);
				}
				else
				{
					if (Entity.GetMovimentoAnaliticoCdc() != null)
					{
						RigaMovimentoAnaliticoCdcCollegatoEntity riga = Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRigaPrimaNota == rigaContabile.IdRiga).FirstOrDefault();
						Entity.GetMovimentoAnaliticoCdc().Righe.Remove(riga);
					}
				}

			}
			else if (chiusure.Count() == scadenzeGiaPresenti.Count() && Entity.ScadenzeChiusura.Count() <= chiusure.Count())
			{
				// riga prima nota cambiata e le riare chiusure sono identiche
				PulisciRighe(ref scadenzeGiaPresenti);
			}


			// Cost-centre rows are added only when analytics follow general accounting and cost
			// centres are recovered from openings. Numbering continues after the highest existing
			// number; for example, a max of 4 gives 5, 6 and so on.
			if (Entity.Impostazioni.ANASegueCOGE && Entity.Impostazioni.RecuperaAnaCdcAperture)
			{
				if (Entity.GetMovimentoAnaliticoCdc() != null)
				{
					if (Entity.GetMovimentoAnaliticoCdc().Righe.Count() > 0)
						nrRiga = Entity.GetMovimentoAnaliticoCdc().Righe.Max(r => r.NumeroRiga) + 1;
					else
						nrRiga = 1;
				}
				foreach (RigaScadenza chiusura in chiusure)
				{
					// A closing gets an analytic row when there is no previous list, no previous
					// closing for the same opening link and installment, or that previous
					// closing's balance differs from its amount.
					if (scadenzeGiaPresenti == null || scadenzeGiaPresenti.Find(s => s.LinkApertura == chiusura.LinkApertura && s.RataApertura == chiusura.RataApertura) == null || scadenzeGiaPresenti.Where(s => s.LinkApertura == chiusura.LinkApertura && s.RataApertura == chiusura.RataApertura).FirstOrDefault().SaldoChiusuraVB != scadenzeGiaPresenti.Where(s => s.LinkApertura == chiusura.LinkApertura && s.RataApertura == chiusura.RataApertura).FirstOrDefault().ImportoChiusuraVB)
					{
						// aggiungo le movimentazioni analitiche per la chiusura sugli ana cdc 
						if (Entity.GetMovimentoAnaliticoCdc() == null)
							CreaTestaMovAnaCdc();
						// The final argument is true here for cost centres and false in the
						// job-order branch below.
						RigaMovimentoAnaliticoCdcCom ana = AlbeTorCommon.GetInfoMovimentoAnaliticoAPertura(cz.AlbeTor, chiusura.LinkApertura, chiusura.RataApertura, chiusura.ImportoDareVB, chiusura.ImportoAvereVB, true);
						if (ana != null && ana.IsValid)
						{
							RigaMovimentoAnaliticoCdcCollegatoEntity riTemp;
							riTemp = new RigaMovimentoAnaliticoCdcCollegatoEntity
							{
								NumeroRiga = nrRiga++,
								CodiceCDC = ana.CentroDiCosto,
								CodSottoCdc = ana.Sottocentro,
								ContoAnalitico = ana.ContoAnalitico,
								DescrizioneContoAnalitico = ana.DescrizioneContoAnalitico,
								CausaleAnalitica = ana.CausaleAnalitica,
								CodLineaProdotto = ana.LineaProdotto,
								CodUnitaBusiness = ana.LineaBusiness,
								LinkIdRiga = 0,
								LinkNrRigaPrimaNota = rigaContabile.NumeroRiga,
								LinkIdRigaPrimaNota = rigaContabile.IdRiga,
								CostoVB = ana.CostoVB,
								RicavoVB = ana.RicavoVB,
								DataCompetenza = Entity.DataCompetenzaContabile
							};
							Entity.GetMovimentoAnaliticoCdc().Righe.Add(riTemp);
						}
					}
				}
			}

			// Job-order rows are added independently of the cost-centre flags above.
			if (Entity.Impostazioni.RecuperaAnaComAperture)
			{

				foreach (RigaScadenza chiusura in chiusure)
				{
					// The amount is debit plus credit, negated for economic rows with a debit or
					// balance-sheet rows with a credit. For example, a closing with credit 200 on
					// an economic row with debit 50 gives -200.
					decimal importo = chiusura.ImportoDareVB + chiusura.ImportoAvereVB;

					if (rigaContabile.SezioneBilancio == SezioneBilancio.Economico && rigaContabile.ImportoDareVB != 0 || rigaContabile.SezioneBilancio == SezioneBilancio.Patrimoniale && rigaContabile.ImportoAvereVB != 0)
						importo *= -1;

					if (scadenzeGiaPresenti == null || scadenzeGiaPresenti.Find(s => s.LinkApertura == chiusura.LinkApertura && s.RataApertura == chiusura.RataApertura) == null || scadenzeGiaPresenti.Where(s => s.LinkApertura == chiusura.LinkApertura && s.RataApertura == chiusura.RataApertura).FirstOrDefault().SaldoChiusuraVB != scadenzeGiaPresenti.Where(s => s.LinkApertura == chiusura.LinkApertura && s.RataApertura == chiusura.RataApertura).FirstOrDefault().ImportoChiusuraVB)
					{
						// aggiungo le movimentazioni analitiche per la chiusura sugli ana com
						if (Entity.GetMovimentoAnaliticoCom() == null)
							CreaTestaMovAnaCom();

						RigaMovimentoAnaliticoCdcCom ana = AlbeTorCommon.GetInfoMovimentoAnaliticoAPertura(cz.AlbeTor, chiusura.LinkApertura, chiusura.RataApertura, chiusura.ImportoDareVB, chiusura.ImportoAvereVB, false);
						if (ana != null && ana.IsValid)
						{
							RigaMovimentoAnaliticoComCollegatoEntity c;
							c = new RigaMovimentoAnaliticoComCollegatoEntity
							{
								NrRiga = (Entity.GetMovimentoAnaliticoCom() != null && Entity.GetMovimentoAnaliticoCom().Righe.Count() > 0) ? Entity.GetMovimentoAnaliticoCom().Righe.Max(r => r.NrRiga) + 1 : 1,
								CodCommessa = ana.Commessa,
								CodSottoCommessa = ana.Sottocommessa,
								ContoAnalitico = ana.ContoAnalitico,
								DescrizioneContoAnalitico = ana.DescrizioneContoAnalitico,
								CausaleAnalitica = ana.CausaleAnalitica,
								CodLineaProdotto = ana.LineaProdotto,
								CodUnitaBusiness = ana.LineaBusiness,
								LinkIdRiga = 0,
								LinkNrRigaPrimaNota = rigaContabile.NumeroRiga,
								LinkIdRigaPrimaNota = rigaContabile.IdRiga,
								DataCompetenza = Entity.DataCompetenzaContabile,
								TipoMovimento = TipoMovimentoAnalitico.Segue_Primanota
							};
							// The sign is adjusted by section and distribution type. The result
							// becomes cost or revenue according to the header's distribution type,
							// multiplied by the header's sign.
							importo = UtilityGestionale.AggiustaSegnoImporto(rigaContabile.SezioneBilancio, importo, importo, TipoRegistro.Nessuno, Segno.Positivo, Entity.GetMovimentoAnaliticoCom().Testa.TipoRipartizione);
							if (Entity.GetMovimentoAnaliticoCom().Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
								c.CostoVB = importo * ((decimal)Entity.GetMovimentoAnaliticoCom().Testa.Segno);
							else
								c.RicavoVB = importo * ((decimal)Entity.GetMovimentoAnaliticoCom().Testa.Segno);
							Entity.GetMovimentoAnaliticoCom().Righe.Add(c);
						}
					}
				}
			}
		}

		/// <summary>
		/// Empties the rows of both analytic movements but keeps their headers. Through `ref` it
		/// also nulls the caller's snapshot.
		/// </summary>
		private void PulisciRighe(ref List<RigaScadenza> scadenzeGiaPresenti)
		{
			if (Entity.GetMovimentoAnaliticoCdc() != null)
				Entity.GetMovimentoAnaliticoCdc().Righe.Clear();
			if (Entity.GetMovimentoAnaliticoCom() != null)
				Entity.GetMovimentoAnaliticoCom().Righe.Clear();

			scadenzeGiaPresenti = null;
		}
	}

}
