/*
 * Adapts the purchase document properties card to the selected document type. OnInit sets the
 * default lookup views. OnDataLoaded and OnDataChanged keep the automatic-details flag in step
 * with the mandatory-details flag and the warehouse cause, and they refresh the payment-condition
 * options. ImpostaControlli first hides a set of options, then shows, hides or locks controls per
 * document type. ImpostaEsCombo does the same for the supplier-type and price combos.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
	public class ProprietaAcquistoManager : Operativi.ProprietaOperativoManager
	{
		/// <summary>
		/// Payment-condition choice. Which of its options are read-only depends on the document
		/// type and is decided by AbilitaCondPagAnagrafica.
		/// </summary>
		public RadiolistControlDescriptor CondizionePagamentoFE { get; protected set; }
		public ProprietaAcquistoManager()
		{
		}
		public new ProprietaDocumentoAcquistoEntity Entity
		{
			get
			{
				return (ProprietaDocumentoAcquistoEntity)mEntity;
			}
		}
		public override void OnInit()
		{
			base.OnInit();
			// These are default views. For some document types, ImpostaControlli later replaces
			// the CodClasse view.
			CodBollettario.ViewName = "CodBollettariAcquisto";
			CodClasse.ViewName = "CodClasseOrdiniPassivi";
			CodClasseOfferta.ViewName = "CodClasseRichOfferteForn";
		}
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// On load the flag is only locked or unlocked; its value is changed only in
			// OnDataChanged.
			CaricaDettagliAutomatici.IsReadOnly = Entity.DettagliMovimentazioneObbligatori;
            AbilitaCondPagAnagrafica();

		}
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			
			// Mandatory details force automatic loading on and lock the flag. If the warehouse
			// cause is editable, the flag is unlocked, and on a new card any change other than to
			// the flag itself resets the flag to false. For example, editing another field clears
			// it, while ticking it keeps it.
			if (Entity.DettagliMovimentazioneObbligatori)
			{
				Entity.CaricaDettagliAutomatici = true;
				CaricaDettagliAutomatici.IsReadOnly = true;
			}
			else if (!CodCausaleMag.IsReadOnly)
			{
				CaricaDettagliAutomatici.IsReadOnly = false;
				if (Entity.EntityState == CardEntityState.Added && e.Property != "CaricaDettagliAutomatici")
				{

					Entity.CaricaDettagliAutomatici = false;
				}
               


			}
			else if (CodCausaleMag.IsReadOnly && string.IsNullOrEmpty(Entity.CausaleMagazzino))
			{
                Entity.CaricaDettagliAutomatici = false;

			}

            // The payment options depend only on the document type, so they are recomputed only
            // when that property changes.
            if(e.Property == "TipoDocumento")
            {
                this.AbilitaCondPagAnagrafica();
            }

		}
		/// <summary>
		/// The base runs first. Then three options are hidden for every type, and the switch below
		/// shows them again only where they apply: ConsideraInStatistiche for received and
		/// immediate invoices and for delivery-note invoices, ContoLavoro for received delivery
		/// notes, and DataListinoDaDataConsegna for supplier orders.
		/// </summary>
		protected override void ImpostaControlli(bool azzeraValori)
		{
			base.ImpostaControlli(azzeraValori);

			this.AbilitaTerzisti();

			Opzioni.HiddenValues.Add("ConsideraInStatistiche");
            Opzioni.HiddenValues.Add("ContoLavoro");
			
			Opzioni.HiddenValues.Add("DataListinoDaDataConsegna");

			// Types without a case, such as Nessuno, keep only the base settings and the hidden
			// options set above.
			switch (Entity.TipoDocumento)
			{
				case TipologiaDocumento.RigheOrdini:
					{
						Opzioni.ReadonlyValues.Remove("ControllaCodiceIvaConto");
						CodClasse.ViewName = "CodClasseOrdiniPassivi";
						CalcoliSuImponibile.IsReadOnly = false;
						Opzioni.HiddenValues.Add("Accompagnatoria");
						DettagliMovimentazioneObbligatori.IsReadOnly = false;
						CausaleAnaliticaCommesseDefault.IsReadOnly = false;
						ClasseDefaultMovimentiCDC.IsReadOnly = false;
						ClasseDefaultMovimentiCOM.IsReadOnly = false;
						break;
					}
				case TipologiaDocumento.FatturaRicevuta:
					{
						Opzioni.ReadonlyValues.Remove("ControllaCodiceIvaConto");
						CalcoliSuImponibile.IsReadOnly = false;
						Opzioni.HiddenValues.Add("Accompagnatoria");
						CausaleAnaliticaCommesseDefault.IsReadOnly = false;
						ClasseDefaultMovimentiCDC.IsReadOnly = false;
						ClasseDefaultMovimentiCOM.IsReadOnly = false;
                        Opzioni.HiddenValues.Remove("ConsideraInStatistiche");
						break;
					}
				case TipologiaDocumento.DDTRicevuto:
					{
						Opzioni.ReadonlyValues.Remove("ControllaCodiceIvaConto");
						CalcoliSuImponibile.IsReadOnly = false;
						Opzioni.HiddenValues.Add("Accompagnatoria");
						Opzioni.HiddenValues.Remove("ContoLavoro");
						Duplicazione.HiddenValues.Add("DuplicaParcelle");
						CausaleAnaliticaCommesseDefault.IsReadOnly = false;
						ClasseDefaultMovimentiCDC.IsReadOnly = false;
						ClasseDefaultMovimentiCOM.IsReadOnly = false;
						break;
					}
				// Requests for quotation carry no pricing, VAT or accounting behaviour, so most
				// pricing controls, duplication flags and options are locked.
				case TipologiaDocumento.RichiestaDiOffertaFornitore:
					{
						CodClasse.ViewName = "CodClasseRichiesteDiAcquisto";
						CalcoliSuImponibile.IsReadOnly = true;
						MostraPesiColliCubaggio.IsReadOnly = true; // ABILITO SE RICHIESTO DA ANALISI ERP
						TipoContropartita.IsReadOnly = true;
						CodCausIntra.IsReadOnly = true;
						TipoValoreUnitario.IsReadOnly = true;
						CodContropartita.IsReadOnly = true;

						Opzioni.HiddenValues.Add("Accompagnatoria");
						DettagliMovimentazioneObbligatori.IsReadOnly = false;
						CausaleAnaliticaCommesseDefault.IsReadOnly = false;
						ClasseDefaultMovimentiCDC.IsReadOnly = false;
						ClasseDefaultMovimentiCOM.IsReadOnly = false;

						Duplicazione.ReadonlyValues.Add("DuplicaScadenze");
						Duplicazione.ReadonlyValues.Add("DuplicaIntrastat");
						Duplicazione.ReadonlyValues.Add("DuplicaFiscalita");
						Duplicazione.ReadonlyValues.Add("DuplicaRateiRisconti");
						Duplicazione.ReadonlyValues.Add("DuplicaParcelle");
						Duplicazione.ReadonlyValues.Add("DuplicaMovimentiAnaliticiCdc");
						Duplicazione.ReadonlyValues.Add("DuplicaMovimentiAnaliticiCom");

						//Opzioni
						Opzioni.ReadonlyValues.Add("Accompagnatoria");
						Opzioni.ReadonlyValues.Add("ControllaCodiceIvaConto");
						Opzioni.ReadonlyValues.Add("ConsideraInStatistiche");
						Opzioni.ReadonlyValues.Add("CalcoliSuImponibile");
						Opzioni.ReadonlyValues.Add("EsplosioneAutomaticaRAEE");
						Opzioni.ReadonlyValues.Add("NoteControparteInTesta");
						Opzioni.ReadonlyValues.Add("ControllaCodiceIvaConto");
						Opzioni.ReadonlyValues.Add("MostraPesiColliCubaggio");
						Opzioni.ReadonlyValues.Add("ConsideraInStatistiche");
						break;
					}
				// Subcontract work orders lock the warehouse cause and the whole duplication
				// group, and they clear any Intrastat cause already set on the entity.
				case TipologiaDocumento.OrdineLavorazione:
					{
						Opzioni.ReadonlyValues.Add("ControllaCodiceIvaConto");
						CalcoliSuImponibile.IsReadOnly = true;
						CodClasse.ViewName = "CodClasseOrdiniLavTerzisti";
						Opzioni.HiddenValues.Add("Accompagnatoria");
						CodCausaleMag.IsReadOnly = true;
						this.Duplicazione.IsReadOnly = true;
						Duplicazione.ReadonlyValues.Add("DuplicaScadenze");
						Duplicazione.ReadonlyValues.Add("DuplicaIntrastat");
						Duplicazione.ReadonlyValues.Add("DuplicaFiscalita");
						Duplicazione.ReadonlyValues.Add("DuplicaRateiRisconti");
						Duplicazione.ReadonlyValues.Add("DuplicaParcelle");
						Duplicazione.ReadonlyValues.Add("DuplicaMovimentiAnaliticiCdc");
						Duplicazione.ReadonlyValues.Add("DuplicaMovimentiAnaliticiCom");
						CodCausIntra.IsReadOnly = true;
						Entity.CausaleIntra = null;
						CausaleAnaliticaCommesseDefault.IsReadOnly = false;
						ClasseDefaultMovimentiCDC.IsReadOnly = false;
						ClasseDefaultMovimentiCOM.IsReadOnly = false;
						break;
					}
                case TipologiaDocumento.FatturaImmediataAcquisto:
                case TipologiaDocumento.NotadiConsegnaRicevuta:
                case TipologiaDocumento.NcRicevutaNonContabile:
                case TipologiaDocumento.NCRicevutaFuoriBolla:
                    {
                        // For these four types, the VAT-code check is forced on and locked.
                        Opzioni.ReadonlyValues.Add("ControllaCodiceIvaConto");
                        CalcoliSuImponibile.IsReadOnly = false;
                        Entity.ControllaCodiceIvaConto = true;
                        AbilitaControlliPrimaNota();
						// Worked cases: NotadiConsegnaRicevuta hides DuplicaParcelle and shows
						// statistics and Accompagnatoria. NCRicevutaFuoriBolla hides all three.
						// NcRicevutaNonContabile keeps DuplicaParcelle and hides statistics and
						// Accompagnatoria. FatturaImmediataAcquisto shows all three.
						if(Entity.TipoDocumento == TipologiaDocumento.NotadiConsegnaRicevuta || Entity.TipoDocumento == TipologiaDocumento.NCRicevutaFuoriBolla) 
					    Duplicazione.HiddenValues.Add("DuplicaParcelle");
                        CausaleAnaliticaCommesseDefault.IsReadOnly = false;
                        ClasseDefaultMovimentiCDC.IsReadOnly = false;
                        ClasseDefaultMovimentiCOM.IsReadOnly = false;
                        if(Entity.TipoDocumento != TipologiaDocumento.NcRicevutaNonContabile && Entity.TipoDocumento != TipologiaDocumento.NCRicevutaFuoriBolla)
						Opzioni.HiddenValues.Remove("ConsideraInStatistiche");

						if(Entity.TipoDocumento == TipologiaDocumento.NcRicevutaNonContabile || Entity.TipoDocumento == TipologiaDocumento.NCRicevutaFuoriBolla)
						Opzioni.HiddenValues.Add("Accompagnatoria");
						else
						Opzioni.HiddenValues.Remove("Accompagnatoria");
                        break;
                    }
				case TipologiaDocumento.OrdineAFornitore:
					{
						Opzioni.HiddenValues.Remove("DataListinoDaDataConsegna");
						Opzioni.ReadonlyValues.Remove("ControllaCodiceIvaConto");
						CalcoliSuImponibile.IsReadOnly = false;
						CodClasse.ViewName = "CodClasseOrdiniPassivi";
						Opzioni.HiddenValues.Add("Accompagnatoria");
						DettagliMovimentazioneObbligatori.IsReadOnly = false;
						CausaleAnaliticaCommesseDefault.IsReadOnly = false;
						ClasseDefaultMovimentiCDC.IsReadOnly = false;
						ClasseDefaultMovimentiCOM.IsReadOnly = false;
						break;
					}
			}
		}
		/// <summary>
		/// For requests for quotation, only authorization classes without a taxable-amount
		/// threshold can be picked, since calculations on the taxable amount are locked for that
		/// type.
		/// </summary>
		protected override void ClasseAutorizzazione_BrowserFilter(BrowserFilterArg arg)
		{
			base.ClasseAutorizzazione_BrowserFilter(arg);
			if (Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
				arg.Filters.Add(new DataParameter("SogliasuImponibile", "SogliasuImponibile", null, DataType.Boolean, Operator.Equal, false));
		}
		protected override void ImpostaEsCombo()
		{
			base.ImpostaEsCombo();
			// Supplier types apply only to requests for quotation. Every other type locks them,
			// resets all three to Nessuno and makes the coefficient-liquidation price option
			// visible.
			if (Entity.TipoDocumento != TipologiaDocumento.RichiestaDiOffertaFornitore)
			{
				TipoFornitoreAcquistoCD.IsReadOnly = true;
				Entity.TipoFornitore1 = TipoFornitoreAcquisto.Nessuno;
				Entity.TipoFornitore2 = TipoFornitoreAcquisto.Nessuno;
				Entity.TipoFornitore3 = TipoFornitoreAcquisto.Nessuno;
				TipoPrezzoProdotto.HiddenValues.Remove((int)Pellarex.Enum.TipoPrezzoProdotto.LiquidazioneCoefficienteComponenti);

			}
			else if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
			{
				TipoFornitoreAcquistoCD.IsReadOnly = true;
			}
			else
			{
				// Requests for quotation unlock the supplier types and hide the
				// coefficient-liquidation price option.
				TipoFornitoreAcquistoCD.IsReadOnly = false;
				TipoPrezzoProdotto.HiddenValues.Add((int)Pellarex.Enum.TipoPrezzoProdotto.LiquidazioneCoefficienteComponenti);
			}
			
		}

		private void AbilitaTerzisti()
		{
			// Shows the subcontractor container for the work-order and invoice-like types. Other
			// types, apart from Nessuno, keep whatever visibility they already had.
			if (Entity.TipoDocumento == TipologiaDocumento.OrdineLavorazione || Entity.TipoDocumento == TipologiaDocumento.FatturaImmediataAcquisto || Entity.TipoDocumento == TipologiaDocumento.NotadiConsegnaRicevuta || Entity.TipoDocumento == TipologiaDocumento.NcRicevutaNonContabile || Entity.TipoDocumento == TipologiaDocumento.NCRicevutaFuoriBolla)
                DynamicContainers.HiddenContainers.Remove("Terzisti");

			// For these two types, the last subcontract cost update is locked as well.
			if (Entity.TipoDocumento == TipologiaDocumento.NotadiConsegnaRicevuta || Entity.TipoDocumento == TipologiaDocumento.NCRicevutaFuoriBolla)
				AggUltCostoLavTerzista.IsReadOnly = true;

			if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
				DynamicContainers.HiddenContainers.Add("Terzisti");
		}

		/// <summary>
		/// Autofill Scadenze Pagamenti su Fatture
		/// </summary>
		private void AbilitaCondPagAnagrafica()
		{
			// After the clear, FatturaImmediataAcquisto and NotadiConsegnaRicevuta end with every
			// option editable. Every other type has the three automatic and registry-derived
			// options locked.
			CondizionePagamentoFE.ReadonlyValues.Clear();
			if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaImmediataAcquisto || this.Entity.TipoDocumento == TipologiaDocumento.NotadiConsegnaRicevuta)
			{
				this.CondizionePagamentoFE.ReadonlyValues.Remove((int)Pellarex.Enum.CondizionePagamentoFE.CPCalcoloAutomatico);
				this.CondizionePagamentoFE.ReadonlyValues.Remove((int)Pellarex.Enum.CondizionePagamentoFE.CPValoreAnagrafica);
				this.CondizionePagamentoFE.ReadonlyValues.Remove((int)Pellarex.Enum.CondizionePagamentoFE.CPValoreAnagraficaLocked);
			}
			else
			{
				this.CondizionePagamentoFE.ReadonlyValues.Add((int)Pellarex.Enum.CondizionePagamentoFE.CPCalcoloAutomatico);
				this.CondizionePagamentoFE.ReadonlyValues.Add((int)Pellarex.Enum.CondizionePagamentoFE.CPValoreAnagrafica);
				this.CondizionePagamentoFE.ReadonlyValues.Add((int)Pellarex.Enum.CondizionePagamentoFE.CPValoreAnagraficaLocked);
			}
		}
	}
}
