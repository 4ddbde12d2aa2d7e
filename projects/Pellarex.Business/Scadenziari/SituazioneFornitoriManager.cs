/*
 * Drives a statement form like the customer one, without risk evaluation, with lookups on
 * AnagraficaFornitori and a ContoAnagrafico lookup masked by $MaskConto and filtered on
 * TipoCliFor. OnDataLoaded sets the initial lock states. OnDataChanged keeps the instalment dates
 * and the account field consistent. A non-null valuation date for foreign-currency amounts calls
 * GestisciAbilitazioneCampi, which locks the period and print fields and forces a balance-at-date
 * setup.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Scadenziari
{
    /// <summary>
    /// Descrizione di riepilogo per SituazioneFornitoriManager.
    /// </summary>
    public class SituazioneFornitoriManager : ScadenziariCommonManager
    {
        /// <summary>
        /// Entita' gestita dalla Maschera
        /// </summary>
        public new SituazioneFornitoriEntity Entity
        {
            get
            {
                // The as cast gives null when the loaded entity is not a
                // SituazioneFornitoriEntity.
                return this.mEntity as SituazioneFornitoriEntity;
            }
        }

        public SituazioneFornitoriManager()
        {
        }

        /// <summary>
        /// checkbox data valuta degli importi in divisa
        /// </summary>
        public ControlDescriptor DataValutaImporti { get; protected set; }

        /// <summary>
        /// checkbox visualizza Rate
        /// </summary>
        public ControlDescriptor Aperte { get; protected set; }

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
        /// checkbox tipo stamp deto estesso
        /// </summary>
        public ControlDescriptor TipoStampa { get; protected set; }

        /// <summary>
        /// Codice cliente
        /// </summary>
        public CodeControlDescriptor ContoAnagrafico { get; protected set; }

        /// <summary>
        /// Data aggiornamento savo per riga
        /// </summary>
        public ControlDescriptor DataFine { get; protected set; }

        /// <summary>
        /// Checkbox Saldo riga per riga
        /// </summary>
        public ControlDescriptor SaldoPerRiga { get; protected set; }

        public override void OnInit()
        {
            this.IdAnagrafica.ViewName = "AnagraficaFornitori";
            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.ContoAnagrafico.ViewName = "PianoDeiContiSoloSottoconti";
            // The mask comes from the $MaskConto formula in the current user context, and the cast
            // requires a string result; the filter handler restricts the account lookup to
            // supplier rows.
            this.ContoAnagrafico.Mask = (string)UserContext.Current.ResolveFormula("$MaskConto");
            this.ContoAnagrafico.BrowserStart = UIUtility.BrowserStartPDC;
            this.ContoAnagrafico.BrowserFilter = this.ContoAnagrafico_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The valuation date starts locked until ImportiInDivisa is ticked; the account is
            // editable only while OrdinaContoAnagrafico is set; SaldoPerRiga starts editable.
            this.DataValutaImporti.IsReadOnly = true;
            this.ContoAnagrafico.IsReadOnly = !this.Entity.OrdinaContoAnagrafico;

            this.SaldoPerRiga.IsReadOnly = false;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "DocumentiFinoAl":
                    {
                        // A real document limit is copied into RateChiuseAl; a cleared one leaves
                        // it unchanged.
                        if (!DBHelper.IsNullDate(this.Entity.DocumentiFinoAl))
                        {
                            this.Entity.RateChiuseAl = this.Entity.DocumentiFinoAl;
                            return;
                        }
                    }
                    break;
                case "ImportiInDivisa":
                    {
                        // Unticking locks the valuation date, stores the null date and calls
                        // GestisciAbilitazioneCampi(false), which unlocks the period and print
                        // controls and SaldoPerRiga.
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
                        // Only the SoloAperte choice reshapes the open-instalment range through
                        // ImpostaDate.
                        if (this.Entity.TipologiaScadenze == TipoScadenze.SoloAperte)
                        {
                            ImpostaDate();
                        }

                        break;
                    }
                case "DataValutazioneImporti":
                    {
                       
                        // A valuation date other than the null value enters reduced mode; clearing
                        // it unlocks the controls but keeps the values forced before.
                        this.GestisciAbilitazioneCampi(this.Entity.DataValutazioneImporti != DBHelper.NullDateValue);

                        break;
                    }
                case "OrdinaContoAnagrafico":
                    {
                        // Turning account sorting off locks the field and empties ContoAnagrafico;
                        // turning it on only unlocks it.
                        if (this.Entity.OrdinaContoAnagrafico)
                        {
                            this.ContoAnagrafico.IsReadOnly = false;
                        }
                        else
                        {
                            this.ContoAnagrafico.IsReadOnly = true;
                            this.Entity.ContoAnagrafico = string.Empty;
                        }

                        break;

                    }
                    case "RateAperteFinoAl":
                    {
                        if (!DBHelper.IsNullDate(this.Entity.RateAperteFinoAl))
                        {
                           // RateChiuseAl moves with the open limit only if it still equalled the
                           // old value in e.OldValue and is not null; a differing closed limit is
                           // kept.
                           if (this.Entity.RateChiuseAl == (DateTime)e.OldValue && !DBHelper.IsNullDate(this.Entity.RateChiuseAl))
                            {
                                this.Entity.RateChiuseAl = this.Entity.RateAperteFinoAl;
                            }
                        }
                    }
                     break;
            }
        
        }

        private void ContoAnagrafico_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits the account lookup to rows whose TipoCliFor equals TipoAnagrafica.Fornitore.
            arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, TipoAnagrafica.Fornitore));
        }

        /// <summary>
        /// In SoloAperte mode, a start equal to the first day of the application date's month
        /// becomes the null date, and an end equal to that month's last day becomes the application
        /// date. Otherwise, empty bounds get the month's first and last day.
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
        /// No license check is made here, so passing false unlocks every listed control, and
        /// passing true locks them all. Sintetica is locked as a whole, and its options 0 and 1 are
        /// also marked read-only.
        /// </summary>
        private void GestisciAbilitazioneCampi(bool abilita)
        {
            this.DataInizio.IsReadOnly = abilita;
            this.DataFine.IsReadOnly = abilita;
            this.DataFineChiusure.IsReadOnly = abilita;
            this.Sintetica.IsReadOnly = abilita;
            this.Aperte.IsReadOnly = abilita;
            this.TipoPrimeNote.IsReadOnly = abilita;
            this.TipoStampa.IsReadOnly = abilita;
            this.Sintetica.ReadonlyValues.Clear();
            if (abilita)
            {
                // Tutto sospeso in caso di saldo totale
                this.Sintetica.ReadonlyValues.Add(0);
                this.Sintetica.ReadonlyValues.Add(1);
                // Forced values: no start date, open instalments only, synthetic print,
                // TipoPrimaNota.Ctab prime notes, and both the open and closed limits set to the
                // valuation date.
                this.Entity.RateAperteDal = DBHelper.NullDateValue;
                this.Entity.TipologiaScadenze = TipoScadenze.SoloAperte;
                this.Entity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
                this.Entity.TipoPrimeNote = TipoPrimaNota.Ctab;
                this.Entity.RateAperteFinoAl = this.Entity.DataValutazioneImporti;
                this.Entity.RateChiuseAl = this.Entity.DataValutazioneImporti;
            }


            // SaldoPerRiga follows the stored valuation date, not the argument, so it is editable
            // again once the date has been cleared.
            this.SaldoPerRiga.IsReadOnly = !DBHelper.IsNullDate(this.Entity.DataValutazioneImporti);

            //resetto la checkbox se non è abilitato il campo. Salvando sul db vuole la completezza dei campi in tabella
            if (!DBHelper.IsNullDate(this.Entity.DataValutazioneImporti))
            {
                this.Entity.NoSaldoProgressivo = false;
            }

        }
    }
}
