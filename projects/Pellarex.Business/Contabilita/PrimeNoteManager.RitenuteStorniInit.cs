/*
 * Reverses the withholding-tax and contribution postings tied to a closing instalment when that
 * instalment is removed from the entry, cascades deletions of linked accrual and analytic rows,
 * and configures the entry form. RimuoveScadenzeChiusura finds the percipient accounts for the
 * instalment. For each withholding kind it either deletes the separate row posted after the
 * percipient row or reduces the shared summary row through StornaRiga or
 * StornaRigaContributoInpsInail. Those two helpers turn negative sides into the opposite side and
 * drop rows that reach zero. All of this edits the list returned by Entity.GetRigheContabili() in
 * place, while OnInit wires lookups and handlers and OnDataLoaded sets read-only states after
 * loading.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Analitica;
using Pellarex.Scadenziario;
using Pellarex.Magazzino;
using Pellarex.EstroAF.Core;

namespace Pellarex.Contabilita
{
	public partial class PrimeNoteManager
	{
		/// <summary>
		/// Undoes what a closing instalment added to the accounting rows, then removes the
		/// instalment from Entity.ScadenzeChiusura. Rows are changed only when at least one IRPEF,
		/// ENASARCO, INAIL or INPS amount, in either currency pair, is nonzero.
		/// </summary>
		private void RimuoveScadenzeChiusura(RigaScadenza riga)
		{
			#region Ritenute
			if (riga.ImportoIrpef != 0 || riga.ImportoIrpefVB != 0 || riga.ImportoEnasarco != 0 || riga.ImportoEnasarcoVB != 0 || riga.ImportoInail != 0 || riga.ImportoInailVB != 0 || riga.ImportoInps != 0 || riga.ImportoInpsVB != 0)
			{
				// A positive ImportoDare puts the instalment in Dare; zero or negative Dare falls
				// to Avere. The inverse section is used only for the "da accertare" IRPEF row
				// below.
				var sezioneScadenza = riga.ImportoDare > 0 ? TipoSezioneContabile.Dare : TipoSezioneContabile.Avere;
				var sezioneScadenzaInversa = riga.ImportoDare > 0 ? TipoSezioneContabile.Avere : TipoSezioneContabile.Dare;

				// Matched on both IdRiga and LinkApertura. Its IdRiga marks where detailed-mode
				// rows begin: those searches take only rows with a higher IdRiga.
				var ContiPercipiente = Entity.ContiPercipientiDaScadenzeEDI.Where(r => r.IdRiga == riga.IdRiga && r.LinkApertura == riga.LinkApertura).FirstOrDefault();

				if (riga.ImportoIrpef != 0 || riga.ImportoIrpefVB != 0)
				{
					// Natural persons have the IRPEF posted on the percipient's ContoErario, and
					// an empty account skips the step. Every other kind uses the two ritenuta
					// accounts from Impostazioni.
					if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Fisica)
					{
						if (!string.IsNullOrWhiteSpace(ContiPercipiente.ContoErario))
						{
							// In detailed mode each withholding has its own row, so the whole row
							// is dropped. Otherwise several instalments share one row, which is
							// reduced by this instalment's ImportoIrpef only.
							if (Entity.Impostazioni.RegistrazioniRitenuteDettagliate)
							{
								var rigaErarioPercipientePersonaFisica = Entity.GetRigheContabili().FirstOrDefault(rc => rc.CodiceConto == ContiPercipiente.ContoErario && rc.IdRiga > ContiPercipiente.IdRiga);
								if(rigaErarioPercipientePersonaFisica != null)
								{
									Entity.GetRigheContabili().Remove(rigaErarioPercipientePersonaFisica);
								}
							}
							else
							{
								var rigaErarioPercipientePersonaFisica = Entity.GetRigheContabili().FirstOrDefault(rc => rc.CodiceConto == ContiPercipiente.ContoErario);
								StornaRiga(riga.ImportoIrpef, sezioneScadenza, rigaErarioPercipientePersonaFisica);
							}
						}
					}
					else
					{
						// The two ritenuta rows move in opposite sections by the same
						// ImportoIrpef. If either account has no row, StornaRiga does nothing for
						// it.
						var rigaAccertatoContrapposto = Entity.GetRigheContabili().Where(rc => rc.CodiceConto == Entity.Impostazioni.CodRitenutaAccontoAttivaDaAccertare).FirstOrDefault();
						StornaRiga(riga.ImportoIrpef, sezioneScadenzaInversa, rigaAccertatoContrapposto);
						rigaAccertatoContrapposto = Entity.GetRigheContabili().Where(rc => rc.CodiceConto == Entity.Impostazioni.CodRitenutaAccontoAttivaAccertata).FirstOrDefault();
						StornaRiga(riga.ImportoIrpef, sezioneScadenza, rigaAccertatoContrapposto);
					}
				}

				// This test reads the ImportoEnasarcoPercNetto pair, the same amount reversed
				// below, rather than the ImportoEnasarco pair checked on entry.
				if (riga.ImportoEnasarcoPercNetto != 0 || riga.ImportoEnasarcoPercNettoVB != 0)
				{
					if(!string.IsNullOrWhiteSpace(ContiPercipiente.ContoEnasarcoPercipiente))
					{
						if(Entity.Impostazioni.RegistrazioniRitenuteDettagliate)
						{
							var rigaEnasarcoPercipiente = Entity.GetRigheContabili().Where(rc => rc.CodiceConto == ContiPercipiente.ContoEnasarcoPercipiente && rc.IdRiga > ContiPercipiente.IdRiga).FirstOrDefault();
							if(rigaEnasarcoPercipiente != null)
							{
								Entity.GetRigheContabili().Remove(rigaEnasarcoPercipiente);
							}
						}
						else
						{
							var rigaEnasarcoPercipiente = Entity.GetRigheContabili().Where(rc => rc.CodiceConto == ContiPercipiente.ContoEnasarcoPercipiente).FirstOrDefault();
							StornaRiga(riga.ImportoEnasarcoPercNetto, sezioneScadenza, rigaEnasarcoPercipiente);
						}
					}
				}

				if (riga.ImportoInail != 0 || riga.ImportoInailVB != 0)
				{
					if(Entity.Impostazioni.RegistrazioniRitenuteDettagliate)
					{
						// INAIL uses the configured Impostazioni.ContoInail instead of a
						// percipient account, so there is no empty-account check here.
						var rigaInail = Entity.GetRigheContabili().Where(rc => rc.CodiceConto == Entity.Impostazioni.ContoInail && rc.IdRiga > ContiPercipiente.IdRiga).FirstOrDefault();
						if(rigaInail != null)
						{
							Entity.GetRigheContabili().Remove(rigaInail);
						}
					}
					else
					{
						var rigaInail = Entity.GetRigheContabili().Where(rc => rc.CodiceConto == Entity.Impostazioni.ContoInail).FirstOrDefault();
						StornaRiga(riga.ImportoInail, sezioneScadenza, rigaInail);
					}
				}
				// This block also handles the employer INPS and INAIL contribution rows further
				// down. Those are reversed only when the INPS amounts are nonzero.
				if (riga.ImportoInps != 0 || riga.ImportoInpsVB != 0)
				{

					PrimaNotaRigaContabileBase rigaInps = null;
					if(Entity.Impostazioni.RegistrazioniRitenuteDettagliate)
					{
						rigaInps = Entity.GetRigheContabili().Where(rc => rc.CodiceConto == Entity.Impostazioni.ContoInps && rc.IdRiga > ContiPercipiente.IdRiga).FirstOrDefault();
						if(rigaInps != null)
						{
							Entity.GetRigheContabili().Remove(rigaInps);
						}
					}
					else
					{
						rigaInps = Entity.GetRigheContabili().Where(rc => rc.CodiceConto == Entity.Impostazioni.ContoInps).FirstOrDefault();
						StornaRiga(riga.ImportoInps, sezioneScadenza, rigaInps);
					}


					// Taken from any position in the rows. The INAIL contribution search below is
					// limited to rows after the percipient row.
					PrimaNotaRigaContabileBase rigaContributoInps = Entity.GetRigheContabili().Where(rc => rc.CodiceConto == Entity.Impostazioni.ContoCostoInps).FirstOrDefault();
					// The instalment's share of the document total, or 0 when the total is zero.
					// Example: ImportoDare 500 against TotaleDocumento 1000 gives 0.5.
					decimal percRiconciliazione = ContiPercipiente.TotaleDocumento != 0 ? (riga.ImportoDare > 0 ? riga.ImportoDare : riga.ImportoAvere)/ContiPercipiente.TotaleDocumento : 0;
					decimal percRiconciliazioneVB = ContiPercipiente.TotaleDocumentoVB != 0 ? (riga.ImportoDareVB > 0 ? riga.ImportoDareVB : riga.ImportoAvereVB)/ContiPercipiente.TotaleDocumentoVB : 0;

					if(rigaContributoInps != null)
					{
						// The employer contribution is scaled by that share, rounded in the
						// document currency and made positive. Example: ContributoAziendaInps 200
						// at share 0.5 gives 100.
						var contributoInps = Math.Abs(Entity.CambioEDI.ValutaDocumento.Arrotonda(ContiPercipiente.ContributoAziendaInps* percRiconciliazione));
						if(Entity.Impostazioni.RegistrazioniRitenuteDettagliate)
						{
							var rigaContributoInpsNulla = Entity.GetRigheContabili().Where(rc=>rc.CodiceConto == Entity.Impostazioni.ContoCostoInps && rc.IdRiga > ContiPercipiente.IdRiga).FirstOrDefault();
							Entity.GetRigheContabili().Remove(rigaContributoInpsNulla);
						}
						else
						{
							// Summary mode lowers the shared contribution row by this instalment's
							// part and drops the row if it reaches zero.
							StornaRigaContributoInpsInail(contributoInps, rigaContributoInps, riga.SaldoChiusura, riga.SaldoChiusuraVB, sezioneScadenza);
						}
					}

					PrimaNotaRigaContabileBase rigaContributoInail = Entity.GetRigheContabili().Where(rc=>rc.CodiceConto == Entity.Impostazioni.ContoCostoInail && rc.IdRiga > ContiPercipiente.IdRiga).FirstOrDefault();
					if(rigaContributoInail != null)
					{
						var contributoInail = Math.Abs(Entity.CambioEDI.ValutaDocumento.Arrotonda(ContiPercipiente.ContributoAziendaInail* percRiconciliazione));
						if(Entity.Impostazioni.RegistrazioniRitenuteDettagliate)
						{
							var rigaContributoInailNulla = Entity.GetRigheContabili().Where(rc=>rc.CodiceConto == Entity.Impostazioni.ContoCostoInail && rc.IdRiga > ContiPercipiente.IdRiga).FirstOrDefault();
							Entity.GetRigheContabili().Remove(rigaContributoInailNulla);
						}
						else
						{
							StornaRigaContributoInpsInail(contributoInail, rigaContributoInail, riga.SaldoChiusura, riga.SaldoChiusuraVB, sezioneScadenza);
						}
					}



				}

			}
			#endregion
			// Runs whether or not any withholding rows were touched, so the instalment always
			// leaves the list.
			Entity.ScadenzeChiusura.Remove(riga);
		}

		/// <summary>
		/// Moves a contribution row toward Avere by contributo when the instalment is Dare, and
		/// toward Dare otherwise. The dominant side shrinks, or else the other side grows. Example:
		/// Dare 100, Avere 0, Dare instalment, contributo 30 gives Dare 70. Only the VB amounts of
		/// a side flipped below are recomputed.
		/// </summary>
		private void StornaRigaContributoInpsInail(decimal contributo, PrimaNotaRigaContabileBase rigaContributoDaStornare, decimal saldoChiusura, decimal saldoChiusuraVB, TipoSezioneContabile sezioneContabileScadenzaChiusura)
		{
			if(sezioneContabileScadenzaChiusura == TipoSezioneContabile.Dare)
			{
				if (rigaContributoDaStornare.ImportoDare > rigaContributoDaStornare.ImportoAvere)
					rigaContributoDaStornare.ImportoDare -= contributo;
				else
					rigaContributoDaStornare.ImportoAvere += contributo;
			}
			else
			{
				if (rigaContributoDaStornare.ImportoAvere > rigaContributoDaStornare.ImportoDare)
					rigaContributoDaStornare.ImportoAvere -= contributo;
				else
					rigaContributoDaStornare.ImportoDare += contributo;
			}
			// A negative side becomes a positive amount on the opposite side, and its VB is
			// recomputed from it. Example: Avere -20 becomes Dare 20 and Avere 0.
			if(rigaContributoDaStornare.ImportoAvere<0)
			{
				rigaContributoDaStornare.ImportoDare = Math.Abs(rigaContributoDaStornare.ImportoAvere);
				rigaContributoDaStornare.ImportoDareVB = Entity.CambioEDI.ControvaloreVB(rigaContributoDaStornare.ImportoDare);
				rigaContributoDaStornare.ImportoAvere = 0;
				rigaContributoDaStornare.ImportoAvereVB = 0;
			}
			if (rigaContributoDaStornare.ImportoDare < 0)
			{
				rigaContributoDaStornare.ImportoAvere = Math.Abs(rigaContributoDaStornare.ImportoDare);
				rigaContributoDaStornare.ImportoAvereVB = Entity.CambioEDI.ControvaloreVB(rigaContributoDaStornare.ImportoAvere);
				rigaContributoDaStornare.ImportoDare = 0;
				rigaContributoDaStornare.ImportoDareVB = 0;
			}

			// A row left with nothing on either side is removed from the entry.
			if(rigaContributoDaStornare.ImportoDare == 0 && rigaContributoDaStornare.ImportoAvere == 0)
			{
				Entity.GetRigheContabili().Remove(rigaContributoDaStornare);
			}
		}

		/// <summary>
		/// Moves a row toward the instalment's section by importo, also adjusting the VB amounts
		/// converted with ControvaloreVB. Example: Avere 100, Dare instalment, importo 30 gives
		/// Avere 70. With importo 150 the Avere reaches -50 and becomes Dare 50. With importo 100
		/// both sides are zero and the row is removed.
		/// </summary>
		private void StornaRiga(decimal importo, TipoSezioneContabile sezioneContabileScadenzaChiusura, PrimaNotaRigaContabileBase rigaDaStornare)
		{
			// A null row, meaning no row on the searched account, leaves the entry unchanged.
			if (rigaDaStornare != null)
			{
				if (sezioneContabileScadenzaChiusura == TipoSezioneContabile.Dare)
				{
					if (rigaDaStornare.ImportoAvere > rigaDaStornare.ImportoDare)
					{
						rigaDaStornare.ImportoAvere -= importo;
						rigaDaStornare.ImportoAvereVB -= Entity.CambioEDI.ControvaloreVB(importo);
					}
					else
					{
						rigaDaStornare.ImportoDare += importo;
						rigaDaStornare.ImportoDareVB += Entity.CambioEDI.ControvaloreVB(importo);
					}
				}
				else
				{
					if (rigaDaStornare.ImportoDare > rigaDaStornare.ImportoAvere)
					{
						rigaDaStornare.ImportoDare -= importo;
						rigaDaStornare.ImportoDareVB -= Entity.CambioEDI.ControvaloreVB(importo);
					}
					else
					{
						rigaDaStornare.ImportoAvere += importo;
						rigaDaStornare.ImportoAvereVB += Entity.CambioEDI.ControvaloreVB(importo);
					}
				}
				// Both checks run in turn. A side that goes negative is moved across, replacing
				// the opposite side's amount.
				if (rigaDaStornare.ImportoAvere < 0)
				{
					rigaDaStornare.ImportoDare = Math.Abs(rigaDaStornare.ImportoAvere);
					rigaDaStornare.ImportoDareVB = Entity.CambioEDI.ControvaloreVB(rigaDaStornare.ImportoDare);
					rigaDaStornare.ImportoAvere = 0;
					rigaDaStornare.ImportoAvereVB = 0;
				}
				if (rigaDaStornare.ImportoDare < 0)
				{
					rigaDaStornare.ImportoAvere = Math.Abs(rigaDaStornare.ImportoDare);
					rigaDaStornare.ImportoAvereVB = Entity.CambioEDI.ControvaloreVB(rigaDaStornare.ImportoAvere);
					rigaDaStornare.ImportoDare = 0;
					rigaDaStornare.ImportoDareVB = 0;
				}
				if (rigaDaStornare.ImportoDare == 0 && rigaDaStornare.ImportoAvere == 0)
				{
					Entity.GetRigheContabili().Remove(rigaDaStornare);
				}
			}
		}

		/// <summary>
		/// After a row is deleted from a provisional entry, deletes the accrual/deferral adjustment
		/// rows defined for it. A warning is added to messageList only when such a definition
		/// existed.
		/// </summary>
		private void RigheContabili_AfterDelete_RateiRisconti(PrimaNotaRigaContabileBase current, MessageList messageList)
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
			{
				if (Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Provvisoria && current.GeneraRateiRisconti)
				{
					if (Entity.RigheDefinizioneRateiRisconti != null)
					{
						// Definitions store IdRigaContabile in another numeric type, so it is cast
						// to int before being compared with the row's IdRiga.
						if (Entity.RigheDefinizioneRateiRisconti.Select(r => (int)r.IdRigaContabile ).Contains(current.IdRiga ))
						{
							Entity.DeleteRigheRateiRisconti(current.IdRiga);
							messageList.Add(new MessageItem("Le righe di rettifica collegate sono state eliminate", -1, MessageType.Warning ));
						}
					}
				}
			}
		}

		/// <summary>
		/// Deletes the cost-centre analytic movement of a deleted row, only when that module is
		/// licensed and linked movements exist.
		/// </summary>
		private void RigheContabili_AfterDelete_CentriDiCosto(PrimaNotaRigaContabileBase rigaContabile, MessageList messageList)
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
			{
				if(rigaContabile.HasRigheCdcCollegate(Entity.GetMovimentiAnaliticiCDC()))
				{
					Entity.DeleteMovimentoAnaliticoCDC(rigaContabile.IdRiga, messageList);
				}
			}
		}

		/// <summary>
		/// Deletes the job analytic rows linked to a deleted row. It is gated on the CentriDiCosto
		/// licence like the other analytic handlers.
		/// </summary>
		private void RigheContabili_AfterDelete_Commesse(PrimaNotaRigaContabileBase rigaContabile, MessageList messageList)
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
			{
				if (rigaContabile.HasRigheComCollegate(Entity.GetMovimentoAnaliticoCom()))
				{
					Entity.DeleteRigheMovimentoAnaliticoCom(rigaContabile, messageList);
				}
			}
		}

		/// <summary>
		/// Deletes the detailed cost-centre rows linked to a deleted row when the CentriDiCosto
		/// module is licensed.
		/// </summary>
		private void RigheContabili_AfterDelete_CdcDettagli(PrimaNotaRigaContabileBase rigaContabile, MessageList messageList)
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
			{
				if (rigaContabile.HasRigheCdcDettagliCollegate(Entity.GetMovimentoAnaliticoCdc()))
				{
					Entity.DeleteRigheMovimentoAnaliticoCdcDettagli(rigaContabile, messageList);
				}
			}
		}

		/// <summary>
		/// Runs after the base load so Entity holds the loaded values before the read-only flags
		/// and currency info are set from it.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			CodCausale.IsReadOnly = !string.IsNullOrEmpty(Entity.CausaleContabile);
			ImpostaInfoValutaDocumento();
			VisibilitaDivisaFixingTesta();
			ImpostaAbilitazioneCondizionePagamento();
			ImpostaAbilitazioneAnalitica();
			// The document currency is locked once linked closings or closing instalments exist,
			// since their amounts were set in that currency.
			ValutaDoc.IsReadOnly = Entity.ChiusureCollegate || Entity.ScadenzeChiusura.Count > 0;

			if (Entity.MessaggioCambioFixing != null) ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), Entity.MessaggioCambioFixing);
			Sezionale.IsReadOnly = Entity.NumerazioneGiaAssegnata;

			// Infragruppo is editable only when the module is licensed and the setting for
			// intragroup entries is on.
			Infragruppo.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) || !Entity.Impostazioni.GestisciPrimeNoteInfragruppo;
		}


		/// <summary>
		/// Sets lookup view names, browser callbacks and row handlers once for the form. The
		/// analytic header fields are set up last, each only when its module is licensed.
		/// </summary>
		public override void OnInit()
		{
			cz = CreateCommand<CardCommand>();
			CodCausale.ViewName = "CausaliContabili";
			CondizionePagamento.ViewName = "CondizioniPagamento";
			ValutaDoc.ViewName = "Divise";
			DittaInfragruppo.ViewName = "PerimetroConsolidamento";
			RigheContabili.BeforeDataEdit = RigheContabili_BeforeDataEdit;

			RigheContabili_InfoConto.BrowserStart = RigheContabili_InfoConto_BrowserStart;
			RigheContabili_InfoConto.BrowserFilter = RigheContabili_InfoConto_BrowserFilter;
			RigheContabili_InfoConto.ViewName = "InfoConto";


			RigheContabili_Conto.BrowserStart = UIUtility.BrowserStartPDC;
			RigheContabili_Conto.BrowserFilter = RigheContabili_Conto_BrowserFilter;
			RigheContabili.CurrentPositionChanged = RigheContabili_CurrentPositionChanged;

			RigheContabili_Conto.ViewName = "PianoDeiContiSoloSottoconti";

			// Stores the account mask for the current user.
			mMask = CurrentUserContext.MaskConto(UserContext.Current);

			RigheContabili_IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
			RigheContabili_IdAnagrafica.BrowserFilter = RigheContabili_IdAnagrafica_BrowserFilter;
			RigheContabili_IdAnagrafica.ViewName = "AnagraficaClienti";


			// BeforeDelete and AfterDelete are the hooks for row deletion.
			RigheContabili.BeforeDelete = RigheContabili_BeforeDelete;
			RigheContabili.AfterDelete = RigheContabili_AfterDelete;



			RigheContabili_CDC.ViewName = "CentriCosto";

			RigheContabili_CDC.BrowserFilter = RigheContabili_CDC_BrowserFilter;

			RigheContabili_SottoCDC.ViewName = "SottoCentriDiCosto";

			RigheContabili_SottoCDC.BrowserFilter = RigheContabili_SottoCDC_BrowserFilter;



			RigheContabili_ContoAnalitico.ViewName = "PianoContiAnaliticoSott";
			RigheContabili_ContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);

			RigheContabili_ContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
			RigheContabili_ContoAnalitico.BrowserFilter = RigheContabili_ContoAnalitico_BrowserFilter;


			OnInit_CentriDiCosto();
			OnInit_Commesse();
		}
		/// <summary>
		/// Limits the row cost-centre lookup to centres of the causale's split type or of type
		/// Entrambi. The forced pattern ORs the two parameters. Example: a Costo causale shows
		/// centres with TipoRiparto Costi or Entrambi. With Nessuno, no filter is added.
		/// </summary>
		private void RigheContabili_CDC_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
			{
				var tipoRiparto = Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi;

				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";

				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, tipoRiparto));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
			}
		}

		/// <summary>
		/// Limits subcentres to those of the current row's cost centre. When the row has none,
		/// every subcentre is listed.
		/// </summary>
		private void RigheContabili_SottoCDC_BrowserFilter(BrowserFilterArg arg)
		{
			PrimaNotaRigaContabileBase current = RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;
			if (!String.IsNullOrWhiteSpace(current.CentroDiCosto))
			{
				arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, current.CentroDiCosto));
			}
		}

		/// <summary>
		/// Header cost-centre lookups are configured only when the CentriDiCosto module is
		/// licensed.
		/// </summary>
		private void OnInit_CentriDiCosto()
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
			{
				CentroDiCosto.ViewName = "CentriCosto";

				CentroDiCosto.BrowserFilter = CentroDiCosto_BrowserFilter;

				SottocentroDiCosto.ViewName = "SottoCentriDiCosto";

				SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;
			}
		}

		/// <summary>
		/// Same split-type filter as the row lookup, applied to the header cost-centre field.
		/// </summary>
		public virtual void CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
			{
				var tipoRiparto = Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi;

				arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";

				arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, tipoRiparto));
				arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
			}
		}

		/// <summary>
		/// Uses the header cost centre instead of the current row's to limit subcentres.
		/// </summary>
		private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			if (!String.IsNullOrWhiteSpace(Entity.CentroDiCosto))
			{
				arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
			}
		}
		/// <summary>
		/// Header job lookups are configured only when the CentriDiCosto module is licensed.
		/// </summary>
		private void OnInit_Commesse()
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
			{
				Commessa.ViewName = "Commesse";

				Commessa.BrowserFilter = Commessa_BrowserFilter;

				Sottocommessa.ViewName = "SottoCommesse";

				Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
			}
		}

		/// <summary>
		/// Delegates the job lookup filter to FiltraCommessaPerTipoRipartizione.
		/// </summary>
		private void Commessa_BrowserFilter(BrowserFilterArg arg)
		{
			FiltraCommessaPerTipoRipartizione(arg);
		}

	}
}
