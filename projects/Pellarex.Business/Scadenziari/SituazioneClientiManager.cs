/*
 * Drives a statement form in which a valuation date for foreign-currency amounts switches the form
 * into a reduced mode. OnInit configures the customer and payment-type lookups and a
 * ContoAnagrafico lookup, limited by the $MaskConto mask and by a filter on TipoCliFor.
 * OnDataLoaded sets the initial lock states. In OnDataChanged, ImportiInDivisa unlocks the
 * valuation date, and a set valuation date calls GestisciAbilitazioneCampi to lock fields and
 * force values. The remaining cases keep the instalment dates, the risk date and the account field
 * consistent.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Scadenziari
{
    /// <summary>
    /// Descrizione di riepilogo per SituazioneClientiManager.
    /// </summary>
    public class SituazioneClientiManager : ScadenziariCommonManager
    {
        /// <summary>
        /// Entita' gestita dalla Maschera
        /// </summary>
        public new SituazioneClientiEntity Entity
        {
            get
            {
                // The as cast gives null when the loaded entity is not a SituazioneClientiEntity.
                return this.mEntity as SituazioneClientiEntity;
            }
        }

        public SituazioneClientiManager()
        {
        }

        /// <summary>
		/// chechbox data di valuta degli importi in valuta estera
		/// </summary>
		public ControlDescriptor DataValutaImporti { get; protected set; }

        /// <summary>
        /// RadioList stpata del parziale dei crediti talotal
        /// </summary>
        public RadiolistControlDescriptor Sintetica { get; protected set; }

        /// <summary>
        /// + DataInizio documento
        /// </summary>
        public ControlDescriptor DataInizio { get; protected set; }

        /// <summary>
        /// + DataFine documento
        /// </summary>
        public ControlDescriptor DataFineChiusure { get; protected set; }

        /// <summary>
        /// checkbox abilita/disabilita gestione rischi
        /// </summary>
        public ControlDescriptor ValutaRischio { get; protected set; }

        /// <summary>
        /// + DataLimite gestione rischi
        /// </summary>
        public ControlDescriptor DataRischio { get; protected set; }

        /// <summary>
        /// checkbox che determina se fare collegamento o meno con ES_riepilogo scadenze
        /// </summary>
        public ControlDescriptor RiepilogoEffetti { get; protected set; }

        /// <summary>
        /// checkbox Valuta solo effetti INSOLUTI alla data limite indicata.
        /// </summary>
        public ControlDescriptor Effetti { get; protected set; }

        /// <summary>
        /// ComboBox Codice Pagamento
        /// </summary>
        public CodeControlDescriptor TipologiePagamento { get; protected set; }

        /// <summary>
        /// Codice cliente
        /// </summary>
        public CodeControlDescriptor ContoAnagrafico { get; protected set; }

        /// <summary>
        /// radioList visualizza Rate
        /// </summary>
        public ControlDescriptor Aperte { get; protected set; }

        /// <summary>
        /// Data aggiornamento savo per riga
        /// </summary>
        public ControlDescriptor DataFine { get; protected set; }

        /// <summary>
        /// checkbox Saldo riga per riga
        /// </summary>
        public ControlDescriptor SaldoPerRiga { get; protected set; }

        public override void OnInit()
        {
            this.IdAnagrafica.ViewName = "AnagraficaClienti";
            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.TipologiePagamento.ViewName = "TipologiePagamento";
            this.ContoAnagrafico.ViewName = "PianoDeiContiSoloSottoconti";
            // The account input mask is the result of the $MaskConto formula resolved in the
            // current user context; the cast needs that result to be a string.
            this.ContoAnagrafico.Mask = (string)UserContext.Current.ResolveFormula("$MaskConto");
            this.ContoAnagrafico.BrowserStart = UIUtility.BrowserStartPDC;
            // Registers the handler that adds the customer filter to the account lookup.
            this.ContoAnagrafico.BrowserFilter = this.ContoAnagrafico_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The valuation date stays locked until ImportiInDivisa is ticked, and the account
            // field is editable only while OrdinaContoAnagrafico is set.
            this.DataValutaImporti.IsReadOnly = true;
            this.ContoAnagrafico.IsReadOnly = !this.Entity.OrdinaContoAnagrafico;
            this.SaldoPerRiga.IsReadOnly = false;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "ValutaRischio":
                    {
                        // Ticking risk evaluation unlocks DataRischio and resets it to
                        // RateAperteFinoAl; unticking locks it and stores the null date.
                        if (this.Entity.ValutaRischio)
                        {
                            this.DataRischio.IsReadOnly = false;
                            this.Entity.DataRischio = this.Entity.RateAperteFinoAl;
                            return;
                        }
                        else
                        {
                            this.DataRischio.IsReadOnly = true;
                            this.Entity.DataRischio = DBHelper.NullDateValue;
                            return;
                        }
                    }

                case "RateAperteFinoAl":
                    {
                        if (this.Entity.ValutaRischio)
                        {
                            // With risk evaluation on, the risk limit follows every new
                            // open-instalment limit, null included.
                            this.Entity.DataRischio = this.Entity.RateAperteFinoAl;
                        }

                        if (!DBHelper.IsNullDate(this.Entity.RateAperteFinoAl))
                        {
                            // RateChiuseAl follows only if it still held the previous
                            // RateAperteFinoAl and is not null, so two limits that were equal stay
                            // equal, while a different closed limit is kept.
                            if (this.Entity.RateChiuseAl == (DateTime)e.OldValue && !DBHelper.IsNullDate(this.Entity.RateChiuseAl))
                            {
                                this.Entity.RateChiuseAl = this.Entity.RateAperteFinoAl;
                            }
                        }
                    }
                    break;
                case "DocumentiFinoAl":
                    {
                        // Only a real date overwrites RateChiuseAl; clearing DocumentiFinoAl keeps
                        // it.
                        if (!DBHelper.IsNullDate(this.Entity.DocumentiFinoAl))
                        {
                            this.Entity.RateChiuseAl = this.Entity.DocumentiFinoAl;
                            return;
                        }
                    }
                    break;

                case "ImportiInDivisa":
                    {
                        // Ticking only unlocks the valuation date. Unticking locks it, stores the
                        // null date and calls GestisciAbilitazioneCampi(false). That call unlocks
                        // the fields a valuation date had locked and makes SaldoPerRiga editable
                        // again, because the stored date is now null.
                        if (this.Entity.ImportiInDivisa)
                        {
                            this.DataValutaImporti.IsReadOnly = false;
                            return;
                        }
                        else
                        {
                            this.DataValutaImporti.IsReadOnly = true;
                            this.Entity.DataValutazioneImporti = DBHelper.NullDateValue;
                            this.GestisciAbilitazioneCampi(false);
                            return;
                        }
                    }
                case "TipologiaScadenze":
                    {
                        // ImpostaDate runs only when the user picks SoloAperte; other choices
                        // leave the open-instalment range untouched.
                        if (this.Entity.TipologiaScadenze == TipoScadenze.SoloAperte)
                        {
                            ImpostaDate();
                        }

                        break;
                    }

                case "DataValutazioneImporti":
                    {
                       
                        // Any valuation date other than the null value enters reduced mode;
                        // clearing the date unlocks the fields again but does not restore the
                        // values forced earlier.
                        this.GestisciAbilitazioneCampi(this.Entity.DataValutazioneImporti != DBHelper.NullDateValue);

                        break;
                    }
                case "OrdinaContoAnagrafico":
                    {
                        // Turning account sorting on only unlocks the field; turning it off locks
                        // it and empties ContoAnagrafico, so no account value is kept.
                        if (this.Entity.OrdinaContoAnagrafico)
                        {
                            this.ContoAnagrafico.IsReadOnly = false;
                            return;
                        }
                        else
                        {
                            this.ContoAnagrafico.IsReadOnly = true;
                            this.Entity.ContoAnagrafico = string.Empty;
                        }

                        break;

                    }
                  
                }
                   
        }

        /// <summary>
        /// Adds a TipoCliFor equal to TipoAnagrafica.Cliente condition, so the account lookup lists
        /// only rows of that type.
        /// </summary>
        private void ContoAnagrafico_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, TipoAnagrafica.Cliente));
        }

        /// <summary>
        /// Works from the application date in UserContext. In SoloAperte mode, a range still at its
        /// monthly defaults is reopened: a start equal to the month's first day becomes the null
        /// date, and an end equal to the month's last day becomes the application date. For
        /// example, with the application date on day 17 of a 30-day month, the range 1–30 becomes
        /// no start and an end on day 17. Bounds the user changed are left alone. The other branch
        /// fills empty bounds with the month's first and last day.
        /// </summary>
        private void ImpostaDate()
        {
            DateTime data = UserContext.Current.DataApplicazione;

            if (this.Entity.TipologiaScadenze == TipoScadenze.SoloAperte)
            {
                if (this.Entity.RateAperteDal == DateUtility.PrimoGiornoMese(data.Month, data.Year))
                {
                    this.Entity.RateAperteDal = DBHelper.NullDateValue;
                }
                if (this.Entity.RateAperteFinoAl == DateUtility.UltimoGiornoMese(data.Month, data.Year))
                {
                    this.Entity.RateAperteFinoAl = data;
                }
            }
            else
            {
                if (this.Entity.RateAperteDal == DBHelper.NullDateValue)
                {
                    this.Entity.RateAperteDal = DateUtility.PrimoGiornoMese(data.Month, data.Year);
                }
                if (this.Entity.RateAperteFinoAl == DBHelper.NullDateValue)
                {
                    this.Entity.RateAperteFinoAl = DateUtility.UltimoGiornoMese(data.Month, data.Year);
                }
            }
        }

        /// <summary>
        /// Passing true locks the period, print and effects controls and forces the settings for a
        /// balance at the valuation date. Passing false unlocks them, though the three effects
        /// controls stay locked without the Scadenze license.
        /// </summary>
        private void GestisciAbilitazioneCampi(bool abilita)
        {
            this.DataInizio.IsReadOnly = abilita;
            this.DataFine.IsReadOnly = abilita;
            this.DataFineChiusure.IsReadOnly = abilita;
            this.TipoPrimeNote.IsReadOnly = abilita;
            this.Aperte.IsReadOnly = abilita;
            this.RiepilogoEffetti.IsReadOnly = abilita || !LicenseHelper.IsEnabled(ModuliGestionali.Scadenze);
            this.ValutaRischio.IsReadOnly = abilita || !LicenseHelper.IsEnabled(ModuliGestionali.Scadenze);
            this.Effetti.IsReadOnly = abilita || !LicenseHelper.IsEnabled(ModuliGestionali.Scadenze);
            // Sintetica's read-only options are rebuilt on each call, so options 0 and 1 are
            // blocked only while the argument is true.
            this.Sintetica.ReadonlyValues.Clear();
            if (abilita)
            {
                // Tutto sospeso in caso di saldo totale
                this.Sintetica.ReadonlyValues.Add(0);
                this.Sintetica.ReadonlyValues.Add(1);
                // Forced reduced-mode values: open instalments only with no start date, synthetic
                // print, effects never considered, and both the closed and open limits set to the
                // valuation date.
                this.Entity.RateAperteDal = DBHelper.NullDateValue;
                this.Entity.TipologiaScadenze = TipoScadenze.SoloAperte;
                this.Entity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
                this.Entity.ConsideraEffetti = ConsideraEffetti.Mai;
                this.Entity.RateChiuseAl = this.Entity.DataValutazioneImporti;
                this.Entity.RateAperteFinoAl = this.Entity.DataValutazioneImporti;
            }


            // SaldoPerRiga depends on the stored valuation date, not on the argument; after
            // ImportiInDivisa is unticked the date is null and the checkbox becomes editable.
            this.SaldoPerRiga.IsReadOnly = !DBHelper.IsNullDate(this.Entity.DataValutazioneImporti);

            //resetto la checkbox se non è abilitato il campo. Salvando sul db vuole la completezza dei campi in tabella
            if (!DBHelper.IsNullDate(this.Entity.DataValutazioneImporti))
            {
                this.Entity.NoSaldoProgressivo = false;
            }

        }
    }
}
