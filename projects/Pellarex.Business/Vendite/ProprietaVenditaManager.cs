/*
 * Drives the property form of a sales document. OnInit binds lookup controls to their views and
 * wires browser filters. OnDataLoaded, OnDataChanged, ImpostaControlli and ImpostaEsCombo then
 * decide which controls and options are read-only or hidden, mostly from Entity.TipoDocumento and
 * the entity's flags. Whenever a control is locked by these rules, the matching entity flag is
 * usually cleared too, so a stale true value cannot sit behind a locked control. State is shared
 * through the entity cast from the base class, the control descriptors, and the Opzioni and
 * Duplicazione sets of hidden and read-only values.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Analitica;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Trasporti;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Adds transport sheet, purchase cost and class lookup controls to the base operational
	/// properties manager, with rules specific to sales document types.
	/// </summary>
	public class ProprietaVenditaManager : ProprietaOperativoManager
	{
		public ProprietaVenditaManager()
			: base()
		{
		}

        /// <summary>
        /// Casts the base entity with as, so it yields null for any other entity type; every method
        /// below dereferences it directly and relies on a sales document entity being loaded.
        /// </summary>
        public ProprietaDocumentoVenditaEntity Entity
        {
            get
            {
                return base.mEntity as ProprietaDocumentoVenditaEntity;
            }
        }

        /// <summary>
        /// The transport sheet controls from here to IdCaricatore are locked whenever
        /// AbilitaSchedaDiTrasporto is false; see AbiltitaControlliSchedaDiTrasporto.
        /// </summary>
        public ControlDescriptor SchedaDiTrasposto
        {
            get;
            protected set;
        }

        public ControlDescriptor CopiaCommittente
        {
            get;
            protected set;
        }

        public ControlDescriptor CopiaProprietarioMerce
        {
            get;
            protected set;
        }

        public ControlDescriptor CopiaCaricatore
        {
            get;
            protected set;
        }

        public ControlDescriptor CopiaLuogoCarico
        {
            get;
            protected set;
        }

        public CodeControlDescriptor IdCaricatore
        {
            get;
            protected set;
        }

        /// <summary>
        /// Locked together with TipoFornitoreAcquistoCD in ImpostaEsCombo for DDTEmesso,
        /// Preventivo, NotaConsegna and OrdineDaCliente.
        /// </summary>
        public ComboControlDescriptor TipoValoreAcquisto
        {
            get;
            protected set;
        }

        /// <summary>
        /// Locked once the properties are in use, and its entity flag is reset to false by
        /// ImpostaControlli for every document type except OffertaDiVendita.
        /// </summary>
        public ControlDescriptor EvasioneQuantitaOfferta
        {
            get;
            protected set;
        }

        public CodeControlDescriptor CausaleIntra
        {
            get;
            protected set;
        }

        public CodeControlDescriptor CodClasseIntervento
        {
            get;
            protected set;
        }

        public CodeControlDescriptor CodClasseContratto
        {
            get;
            protected set;
        }

        public CodeControlDescriptor CodClassePackingList
        {
            get;
            protected set;
        }

        public ControlDescriptor OrdineQuadro
        {
            get;
            protected set;
        }

        /// <summary>
        /// Editable only for FatturaElettronica and FatturaDescrittiva; the same rule is applied to
        /// CausaleMovimentoCostoAcquisto in OnDataLoaded.
        /// </summary>
        public ControlDescriptor GeneraMovimentoCostoAcquisto
        {
            get;
            protected set;
        }

        public CodeControlDescriptor CausaleMovimentoCostoAcquisto
        {
            get;
            protected set;
        }

        /// <summary>
        /// Editable only while ControlliMagazzinoConferma is true; both load and change handling
        /// clear it otherwise.
        /// </summary>
        public ControlDescriptor ControlloSottoscortaSalvataggio
        {
            get;
            protected set;
        }

        #region Metodi
        /// <summary>
        /// Restricts the causale browser to movement causali whose GeneraMovCom column equals true,
        /// i.e. those that generate a job movement.
        /// </summary>
        protected void CausaleMovimentoCostoAcquisto_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("GeneraMovimentoCommessa", "GeneraMovCom", "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
        }

        /// <summary>
        /// Keeps the base filter, then for an issued invoice whose prima nota type is Corrispettivo
        /// also excludes VAT numberings whose TipoVentilazione equals TipoCorrispettivo.Vendita.
        /// </summary>
        protected override void SezionaleIva_BrowserFilter(BrowserFilterArg filter)
        {
            base.SezionaleIva_BrowserFilter(filter);

            if (Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa && Entity.TipoPrimaNota == TipoPrimaNotaContabileDoc.Corrispettivo)
            {
                filter.Filters.Add(new DataParameter("TipoVentilazione", "TipoVentilazione", "COGNumerazioniIva", DataType.Int, Operator.NotEqual, TipoCorrispettivo.Vendita));
            }
        }
        #endregion Metodi

        #region Filtri
        /// <summary>
        /// Shows only intervention classes whose Anno equals the year of the user's application
        /// date, not the system clock; the year is read each time the browser runs, not at init.
        /// </summary>
        private void CodClasseIntervento_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        /// <summary>
        /// Same application-date year restriction, applied to contract classes and, below, to
        /// packing list classes.
        /// </summary>
        private void CodClasseContratto_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        private void CodClassePackingList_BrowserFilter(BrowserFilterArg filter) 
        {
            filter.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }
        #endregion Filtri

        /// <summary>
        /// Runs base initialisation first, then points each lookup at its view and attaches the
        /// filter methods as delegates.
        /// </summary>
        public override void OnInit()
		{
			base.OnInit();

			this.CodBollettario.ViewName = "CodBollettariVendita";
			this.CodClasse.ViewName = "CodClasseOrdiniAttivi";
			this.CodClasseOfferta.ViewName = "CodClasseOfferteVendita";
			this.IdCaricatore.ViewName = "AnagraficaCaricatori";
			this.CausaleIntra.ViewName = "CausaliIntra";
            this.CodClasseIntervento.ViewName = "CodClasseInterventi";
            this.CodClasseIntervento.BrowserFilter = CodClasseIntervento_BrowserFilter;
            this.CodClasseContratto.ViewName = "CodClasseContratti";
            this.CodClasseContratto.BrowserFilter = CodClasseContratto_BrowserFilter;
            this.CodClassePackingList.ViewName = "CodClassePackingList";
            this.CodClassePackingList.BrowserFilter = CodClassePackingList_BrowserFilter;
            this.CausaleMovimentoCostoAcquisto.ViewName = "CausaliAnaMovCommesse";
			this.CausaleMovimentoCostoAcquisto.BrowserFilter = CausaleMovimentoCostoAcquisto_BrowserFilter;
		}

		/// <summary>
		/// After the base load, recomputes the transport sheet locks and the DDT import option
		/// before applying the read-only rules that depend on entity flags.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			this.AbiltitaControlliSchedaDiTrasporto();

			this.AbilitaFlagImportazioneDDTInFatturaAccompagnatoria();

			//soggetto a restrizione dalla proprietà ProprietaUtilizzata
			this.EvasioneQuantitaOfferta.IsReadOnly = Entity.ProprietaUtilizzata;
			// Mandatory detail movements force this flag's control to read-only; OnDataChanged
			// also forces its value to true in that case.
			this.ScaricaDettagliAutomatici.IsReadOnly = Entity.DettagliMovimentazioneObbligatori;
			this.OrdineQuadro.IsReadOnly = Entity.ProprietaUtilizzata;
			this.GeneraMovimentoCostoAcquisto.IsReadOnly = !(this.Entity.TipoDocumento == TipologiaDocumento.FatturaElettronica || this.Entity.TipoDocumento == TipologiaDocumento.FatturaDescrittiva);
			this.CausaleMovimentoCostoAcquisto.IsReadOnly = !(this.Entity.TipoDocumento == TipologiaDocumento.FatturaElettronica || this.Entity.TipoDocumento == TipologiaDocumento.FatturaDescrittiva);
			this.ControlloSottoscortaSalvataggio.IsReadOnly = !this.Entity.ControlliMagazzinoConferma;
			// Clears the stored under-stock check when warehouse checks at confirmation are off,
			// e.g. ControlliMagazzinoConferma false with ControlloSottoscortaSalvataggio true
			// gives false; when checks are on the stored value is kept.
			this.Entity.ControlloSottoscortaSalvataggio = this.Entity.ControlliMagazzinoConferma && this.Entity.ControlloSottoscortaSalvataggio;
		}

		/// <summary>
		/// Handles the property that just changed, then reapplies the ScaricaDettagliAutomatici
		/// rules after the switch whatever property changed.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "AbilitaSchedaDiTrasporto":
					this.AbiltitaControlliSchedaDiTrasporto();
					break;
				case "TipoCommittente":
					// Outcome of the rule below: Cliente on a document other than DDTEmesso is
					// editable; Cliente on DDTEmesso is locked and cleared; any other type on a
					// non-DDT is locked and cleared; on DDTEmesso only Conto_Terzi stays editable.
					// Unlike the load rule, this depends on document type.
					if (this.Entity.TipoCommittente == TipoAnagraficaSchedaTrasporto.Cliente)
					{
						if (Entity.TipoDocumento != TipologiaDocumento.DDTEmesso)
							this.CopiaCommittente.IsReadOnly = false;
						else
						{
							this.CopiaCommittente.IsReadOnly = true;
							this.Entity.CopiaCommittente = false;
						}
					}
					else
					{
						if (Entity.TipoDocumento != TipologiaDocumento.DDTEmesso)
						{
							this.CopiaCommittente.IsReadOnly = true;
							this.Entity.CopiaCommittente = false;
						}
						else
						{
							if (this.Entity.TipoCommittente == TipoAnagraficaSchedaTrasporto.Conto_Terzi)
							{
								this.CopiaCommittente.IsReadOnly = false;
							}
							else
							{
								this.CopiaCommittente.IsReadOnly = true;
								this.Entity.CopiaCommittente = false;
							}
						}
					}
					break;
				case "TipoProprietarioMerce":
					// Same decision table as the committente case, applied to the goods owner copy
					// flag.
					if (this.Entity.TipoProprietarioMerce == TipoAnagraficaSchedaTrasporto.Cliente)
					{
						if (Entity.TipoDocumento != TipologiaDocumento.DDTEmesso)
							this.CopiaProprietarioMerce.IsReadOnly = false;
						else
						{
							this.CopiaProprietarioMerce.IsReadOnly = true;
							this.Entity.CopiaProprietarioMerce = false;
						}
					}
					else
					{
						if (Entity.TipoDocumento != TipologiaDocumento.DDTEmesso)
						{
							this.CopiaProprietarioMerce.IsReadOnly = true;
							this.Entity.CopiaProprietarioMerce = false;
						}
						else
						{
							if (this.Entity.TipoProprietarioMerce == TipoAnagraficaSchedaTrasporto.Conto_Terzi)
							{
								this.CopiaProprietarioMerce.IsReadOnly = false;
							}
							else
							{
								this.CopiaProprietarioMerce.IsReadOnly = true;
								this.Entity.CopiaProprietarioMerce = false;
							}
						}
					}
					break;
				case "Caricatore":
					// A positive loader id means a loader is selected; zero or below locks the
					// copy control and clears its flag.
					if (this.Entity.Caricatore > 0)
					{
        					this.CopiaCaricatore.IsReadOnly = false;
					}
					else
					{
						this.CopiaCaricatore.IsReadOnly = true;
						this.Entity.CopiaCaricatore = false;
					}
					break;
				case "TipoLuogoCarico":
					// When loading takes place at the company's own premises there is nothing to
					// copy, so the control is locked and its flag cleared.
					if (this.Entity.TipoLuogoCarico != TipoLuogoCaricoSchedaTrasporto.Azienda)
						this.CopiaLuogoCarico.IsReadOnly = false;
					else
					{
						this.CopiaLuogoCarico.IsReadOnly = true;
						this.Entity.CopiaLuogoCarico = false;
					}
					break;
				case "Accompagnatoria":
					// The readonly set is refreshed first; when the invoice stops being
					// accompanying, the import permission is also cleared so it cannot stay true
					// while locked.
					this.AbilitaFlagImportazioneDDTInFatturaAccompagnatoria();
					if (!Entity.Accompagnatoria)
						this.Entity.PermettiImportazioneDDTInFatturaAccompagnatoria = false;
					break;
                // Repeats the OnDataLoaded rule so toggling warehouse checks off immediately locks
                // and clears the under-stock check.
                case "ControlliMagazzinoConferma":
                    this.ControlloSottoscortaSalvataggio.IsReadOnly = !this.Entity.ControlliMagazzinoConferma;
                    this.Entity.ControlloSottoscortaSalvataggio = this.Entity.ControlliMagazzinoConferma && this.Entity.ControlloSottoscortaSalvataggio;
                    break;
			}

			// Gestire vari casi mutuamente esclusivi
			// La proprietà è bloccata se la causale magazzino prevede scarico automatico
			if (Entity.DettagliMovimentazioneObbligatori)
			{
			    // This branch takes precedence over the else-if, so a mandatory causale overrides
			    // the user's choice on every change.
			    Entity.ScaricaDettagliAutomatici = true;
		        ScaricaDettagliAutomatici.IsReadOnly = true;
			}
            // La proprietà deve essere sbloccata quando la causale magazzino ha un valore (IsReadOnly viene sbloccato solo quando c'è una causale magazzino con movimentazione)
			else if (!CodCausaleMag.IsReadOnly)
			{
			    ScaricaDettagliAutomatici.IsReadOnly = false;
			    // Questo if serve sia a distinguere il caso del caricamento del valore di Entity.ScaricaDettagliAutomatici da dataBase
			    // (in cui il valore deve rimanere invariato), sia a non bloccare il valore in caso si stia cambiando la proprietà
                if (Entity.EntityState == CardEntityState.Added && e.Property != "ScaricaDettagliAutomatici")
			        Entity.ScaricaDettagliAutomatici = false;
			}
			// Se non c'è alcuna causale magazzino mettere il flag a false
			if (CodCausaleMag.IsReadOnly && string.IsNullOrEmpty(Entity.CausaleMagazzino))
			{
			    // Evaluated after the chain above, so with no causale and a locked causale control
			    // it overrides even the true forced by the mandatory branch.
			    Entity.ScaricaDettagliAutomatici = false;
			}
        }

		/// <summary>
		/// Makes the import option editable only for an accompanying FatturaElettronica; an
		/// accompanying document of another type leaves the readonly set unchanged, and a
		/// non-accompanying one marks the option read-only.
		/// </summary>
		private void AbilitaFlagImportazioneDDTInFatturaAccompagnatoria()
		{
			if (Entity.Accompagnatoria)
			{
				if (Entity.TipoDocumento == TipologiaDocumento.FatturaElettronica)
                    Opzioni.ReadonlyValues.Remove("PermettiImportazioneDDTInFatturaAccompagnatoria");
            }
			else
                Opzioni.ReadonlyValues.Add("PermettiImportazioneDDTInFatturaAccompagnatoria");
        }

		/// <summary>
		/// The base call receives azzeraValori; this override applies per-type visibility and
		/// read-only rules, then clears EvasioneQuantitaOfferta for every document that is not a
		/// sales offer.
		/// </summary>
		protected override void ImpostaControlli(bool azzeraValori)
		{
			base.ImpostaControlli(azzeraValori);

            // Hidden by default; only FatturaAccompagnatoria and FatturaElettronica,
            // FatturaDescrittiva and FatturaEmessa show it again below.
            Opzioni.HiddenValues.Add("ConsideraInStatistiche");

            switch (Entity.TipoDocumento)
			{
				// Customer orders and offers: the VAT account check becomes editable, and the
				// accompanying-invoice options are hidden.
				case TipologiaDocumento.OrdineDaCliente:
				case TipologiaDocumento.OffertaDiVendita:
					Opzioni.ReadonlyValues.Remove("ControllaCodiceIvaConto"); 

					this.CalcoliSuImponibile.IsReadOnly = false;
					Opzioni.HiddenValues.Add("Accompagnatoria");
					Opzioni.HiddenValues.Add("PermettiImportazioneDDTInFatturaAccompagnatoria");
					this.DettagliMovimentazioneObbligatori.IsReadOnly = false;
					if (Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
					{
						Opzioni.HiddenValues.Add("DataListinoDaDataConsegna");
					}
					this.CausaleAnaliticaCommesseDefault.IsReadOnly = false;
					this.ClasseDefaultMovimentiCDC.IsReadOnly = false;
					this.ClasseDefaultMovimentiCOM.IsReadOnly = false;
					break;

				// Supplier orders show the list-price-from-delivery-date option again and lock the
				// prima nota type.
				case TipologiaDocumento.OrdineAFornitore:
                    Opzioni.HiddenValues.Add("Accompagnatoria"); 
					Opzioni.HiddenValues.Add("PermettiImportazioneDDTInFatturaAccompagnatoria");
					Opzioni.HiddenValues.Remove("DataListinoDaDataConsegna");
					this.TipoPrimaNotaDocCont.IsReadOnly = true;
					this.DettagliMovimentazioneObbligatori.IsReadOnly = false;
					this.CausaleAnaliticaCommesseDefault.IsReadOnly = false;
					this.ClasseDefaultMovimentiCDC.IsReadOnly = false;
					this.ClasseDefaultMovimentiCOM.IsReadOnly = false;
					break;

				// Issued DDTs and accompanying invoices hide the accompanying options and the
				// delivery-date price option; only FatturaAccompagnatoria counts in statistics.
				case TipologiaDocumento.DDTEmesso:
				case TipologiaDocumento.FatturaAccompagnatoria:
					Opzioni.ReadonlyValues.Remove("ControllaCodiceIvaConto"); 

					this.CalcoliSuImponibile.IsReadOnly = false;
					Opzioni.HiddenValues.Add("Accompagnatoria");
					Opzioni.HiddenValues.Add("PermettiImportazioneDDTInFatturaAccompagnatoria");
					Opzioni.HiddenValues.Add("DataListinoDaDataConsegna");
					this.CausaleAnaliticaCommesseDefault.IsReadOnly = false;
					this.ClasseDefaultMovimentiCDC.IsReadOnly = false;
					this.ClasseDefaultMovimentiCOM.IsReadOnly = false;
                    if (Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria)
                    {
                        Opzioni.HiddenValues.Remove("ConsideraInStatistiche");
                    }
					break;

				// Fiscal documents lock the VAT account check and force it to true.
				// Accompagnatoria is shown only for the three invoice types, and the DDT import
				// option stays visible only for FatturaElettronica, matching
				// AbilitaFlagImportazioneDDTInFatturaAccompagnatoria.
				case TipologiaDocumento.FatturaElettronica:
				case TipologiaDocumento.FatturaDescrittiva:
				case TipologiaDocumento.FatturaEmessa:
				case TipologiaDocumento.Corrispettivo:
				case TipologiaDocumento.RicevutaContabileFiscale:
				case TipologiaDocumento.VentilazioneSezionaleIVA:
					Opzioni.ReadonlyValues.Add("ControllaCodiceIvaConto");
					if (Entity.TipoDocumento == TipologiaDocumento.RicevutaContabileFiscale || Entity.TipoDocumento == TipologiaDocumento.Corrispettivo || Entity.TipoDocumento == TipologiaDocumento.VentilazioneSezionaleIVA)
						Opzioni.HiddenValues.Add("Accompagnatoria");
					else
						Opzioni.HiddenValues.Remove("Accompagnatoria");
					Opzioni.HiddenValues.Add("DataListinoDaDataConsegna");
					this.CalcoliSuImponibile.IsReadOnly = false;
					Entity.ControllaCodiceIvaConto = true;
					base.AbilitaControlliPrimaNota();
					this.CausaleAnaliticaCommesseDefault.IsReadOnly = false;
					this.ClasseDefaultMovimentiCDC.IsReadOnly = false;
					this.ClasseDefaultMovimentiCOM.IsReadOnly = false;
					if (Entity.TipoDocumento != TipologiaDocumento.FatturaElettronica)
					{
						Opzioni.HiddenValues.Add("PermettiImportazioneDDTInFatturaAccompagnatoria");
					}

					if (Entity.TipoDocumento != TipologiaDocumento.RicevutaContabileFiscale && Entity.TipoDocumento != TipologiaDocumento.Corrispettivo && Entity.TipoDocumento != TipologiaDocumento.VentilazioneSezionaleIVA)
                    {
                        Opzioni.HiddenValues.Remove("ConsideraInStatistiche");					
                    }
						

                    break;

				// OrdineAttivoMateriale locks the prima nota type and several "copy from"
				// duplication options, and makes Accompagnatoria both read-only and hidden.
				case TipologiaDocumento.OrdineAttivoMateriale:
					this.TipoPrimaNotaDocCont.IsReadOnly = true;

					//Non si duplicano le scadenze quando si duplica un Ordine Attivo Materiale tramite "Nuovo Copiando Da" 
					Duplicazione.ReadonlyValues.Add("DuplicaScadenze");

					Duplicazione.ReadonlyValues.Add("DuplicaIntrastat");
					Duplicazione.ReadonlyValues.Add("DuplicaFiscalita");
					Duplicazione.ReadonlyValues.Add("DuplicaRateiRisconti");
					Opzioni.ReadonlyValues.Add("Accompagnatoria");
					Opzioni.HiddenValues.Add("PermettiImportazioneDDTInFatturaAccompagnatoria");
					Opzioni.ReadonlyValues.Add("ConsideraInStatistiche");
					Opzioni.HiddenValues.Add("Accompagnatoria");

					//Non c'è causale intra in questi tipi di documento
					this.CausaleIntra.IsReadOnly = true;

                    TipoOrdine.HiddenValues.Add(1);
					break;

				// Job movements lock both default movement classes, which the other branches leave
				// editable.
				case TipologiaDocumento.MovimentoCommessa:
					this.ClasseDefaultMovimentiCDC.IsReadOnly = true;
					this.ClasseDefaultMovimentiCOM.IsReadOnly = true;
					break;
			}
			
			// Document types with no case above get only the default hidden statistics option and
			// this reset.
			if (Entity.TipoDocumento != TipologiaDocumento.OffertaDiVendita)
			{
				Entity.EvasioneQuantitaOfferta = false;
			}
		}

		/// <summary>
		/// DDTEmesso, Preventivo and NotaConsegna lock both purchase controls and reset the three
		/// supplier types to 0. OrdineDaCliente locks them but keeps the stored values. Any other
		/// type unlocks them.
		/// </summary>
		protected override void ImpostaEsCombo()
		{
			base.ImpostaEsCombo();

			if (this.Entity.TipoDocumento == TipologiaDocumento.DDTEmesso || this.Entity.TipoDocumento == TipologiaDocumento.Preventivo || this.Entity.TipoDocumento == TipologiaDocumento.NotaConsegna)
			{
				this.TipoFornitoreAcquistoCD.IsReadOnly = true;
				this.TipoValoreAcquisto.IsReadOnly = true;
				this.Entity.TipoFornitore1 = 0;
				this.Entity.TipoFornitore2 = 0;
				this.Entity.TipoFornitore3 = 0;
			}
			else if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
			{
				TipoFornitoreAcquistoCD.IsReadOnly = true;
				TipoValoreAcquisto.IsReadOnly = true;
			}
			else
			{
				TipoFornitoreAcquistoCD.IsReadOnly = false;
				TipoValoreAcquisto.IsReadOnly = false;
			}
		}

        /// <summary>
        /// Val is true when the transport sheet is disabled, and then every copy control is locked.
        /// When it is enabled, the committente and goods owner copies are editable only for Cliente
        /// or Fornitore, the loader copy only for a nonzero loader, and the loading place copy only
        /// for a place other than Azienda.
        /// </summary>
        private void AbiltitaControlliSchedaDiTrasporto()
        {
            Boolean Val = !this.Entity.AbilitaSchedaDiTrasporto;
            this.SchedaDiTrasposto.IsReadOnly = Val;

            this.IdCaricatore.IsReadOnly = Val;
            this.CopiaProprietarioMerce.IsReadOnly = (Val) || (this.Entity.TipoProprietarioMerce != TipoAnagraficaSchedaTrasporto.Cliente && this.Entity.TipoProprietarioMerce != TipoAnagraficaSchedaTrasporto.Fornitore);
            this.CopiaCommittente.IsReadOnly = (Val) || (this.Entity.TipoCommittente != TipoAnagraficaSchedaTrasporto.Cliente && this.Entity.TipoCommittente != TipoAnagraficaSchedaTrasporto.Fornitore);
            this.CopiaCaricatore.IsReadOnly = (Val) || (this.Entity.Caricatore == 0);
            this.CopiaLuogoCarico.IsReadOnly = (Val) || (this.Entity.TipoLuogoCarico == TipoLuogoCaricoSchedaTrasporto.Azienda);

            // Disabling the sheet resets the entity to its neutral state: all copy flags false,
            // both party types Azienda, no loader and loading place Azienda.
            if (Val)
            {
                this.Entity.CopiaVettore1 = false;
                this.Entity.CopiaCommittente = false;
                this.Entity.CopiaProprietarioMerce = false;
                this.Entity.CopiaCaricatore = false;
                this.Entity.TipoCommittente = TipoAnagraficaSchedaTrasporto.Azienda;
                this.Entity.TipoProprietarioMerce = TipoAnagraficaSchedaTrasporto.Azienda;
                this.Entity.Caricatore = 0;
                this.Entity.TipoLuogoCarico = TipoLuogoCaricoSchedaTrasporto.Azienda;
                this.Entity.CopiaLuogoCarico = false;
                this.Entity.CopiaLuogoScarico = false;
            }
        }
	}
}
