/*
 * Drives the dialog that generates extra-accounting entries. OnInit binds the bank and entry-type
 * lookups, and OnDataLoaded starts with the month and weekday controls read-only. OnDataChanged
 * reacts per property: choosing an entry type loads its periodicity and reapplies control
 * enabling; amount and end-limit pairs are kept mutually exclusive; month or day changes rebuild
 * DataInizio. The enabling helpers both lock controls and reset the entity values behind them. Ok
 * runs the server "Confirm" action through the modal command created in OnInit and stores its
 * result.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Contabilita
{
    public class GeneraScrittureExtraContabiliManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        #region Controlli
        public CodeControlDescriptor CodScritturaExtra { get; protected set; }
        public CodeControlDescriptor BancaDitta { get; protected set; }
        public ControlDescriptor GiornoSettimana { get; protected set; }
        public ControlDescriptor ControlliMese { get; protected set; }
        public ControlDescriptor GiornoFissoMese { get; protected set; }
        public ControlDescriptor Periodicita { get; protected set; }
        public ControlDescriptor NroRate { get; protected set; }
        public DateControlDescriptor DataFine { get; protected set; }
        public ControlDescriptor ConsideraSettimanaLavorativa { get; protected set; }
        #endregion
        public GeneraScrittureExtraContabiliEntity Entity
        {
            get { return (GeneraScrittureExtraContabiliEntity)mEntity; }
        }
        public GeneraScrittureExtraContabiliManager()
        {
        }
        /// <summary>
        /// Inizializza i controlli
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
            //inizializzo controllo banca di applicazione
            BancaDitta.ViewName = "BancheDitta";
            BancaDitta.BrowserFilter = new Action<BrowserFilterArg>(BancaDitta_BrowserFilter);
            //inizializzo codice scrittura extra
            CodScritturaExtra.ViewName = "TipoScrittureExtraContabili";
            CodScritturaExtra.BrowserFilter = new Action<BrowserFilterArg>(CodScritturaExtra_BrowserFilter);
        }
        /// <summary>
        /// Intercetta il caricamento dati e disabilita dei controlli
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Both stay read-only until AbilitaControlli unlocks one of them for a periodic type
            // with a matching periodicity.
            ControlliMese.IsReadOnly = true;
            GiornoSettimana.IsReadOnly = true;
        }
        /// <summary>
        /// Intercetta le variazioni di un valore nell'entita
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "CodScritturaExtra":
                    // The selected type's periodicity is copied onto the entity before
                    // AbilitaControlli, which decides everything from TipoPeriodicita.
                    RigaScrittureExtraContSemplificata scrittura = AlbeTorCommon.GetScrittureExtraContabili(mServerCommand.AlbeTor, Entity.CodScritturaExtra);
                    Entity.TipoPeriodicita = scrittura.TipoPeriodicita;
                    AbilitaControlli();
                    break;
                case "Periodicita":
                    AbilitaControlli();
                    break;
                case "NumeroRate":
                    // NumeroRate and DataFine are alternative limits: a non-zero instalment count
                    // clears the end date, and a non-null end date resets the count to 0; clearing
                    // either one leaves the other untouched.
                    if (Entity.NumeroRate != 0)
                    {
                        Entity.DataFine = default(DateTime);
                    }
                    break;
                case "DataFine":
                    if (!DBHelper.IsNullDate(Entity.DataFine))
                    {
                        Entity.NumeroRate = 0;
                    }
                    break;
                case "Entrata":
                    // Entrata and Uscita are exclusive the same way: a non-zero amount on one side
                    // zeroes the other.
                    if (Entity.Entrata != 0)
                    {
                        Entity.Uscita = 0;
                    }
                    break;
                case "Uscita":
                    if (Entity.Uscita != 0)
                    {
                        Entity.Entrata = 0;
                    }
                    break;
                case "ForzaFineMese":
                    OnDataChanged_ForzaFineMese();
                    break;
                case "Mese":
                    OnDataChanged_Mese();
                    break;
                case "GiornoMese":
                    OnDataChanged_GiornoMese();
                    break;
            }
        }
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            // base.OnAction runs first; Confirm follows only on Ok.
            if (action == "Ok")
            {
                Confirm();
            }
        }

        private void BancaDitta_BrowserFilter(BrowserFilterArg arg)
        {
            // Only company banks whose NonConsiderareInCashFlow flag is false are offered.
            arg.Filters.Add(new DataParameter("NonConsiderareInCashFlow", "NonConsiderareInCashFlow", "STDBancheDitta", DataType.Boolean, Operator.Equal, (object)false));
        }

        private void CodScritturaExtra_BrowserFilter(BrowserFilterArg arg)
        {
            // Entry types with TipoPeriodicita 3 are excluded from the browser.
            arg.Filters.Add(new DataParameter("TipoPeriodicita", "TipoPeriodicita", "CRDTipoScrittureExtra", DataType.Int, Operator.NotEqual, (object)3));
        }
        #region Gestion controlli
        private void OnDataChanged_ForzaFineMese()
        {
            // Forcing month end zeroes GiornoMese and locks the fixed-day control; turning it off
            // unlocks the control but leaves GiornoMese at 0.
            if (Entity.ForzaFineMese)
            {
                GiornoFissoMese.IsReadOnly = true;
                Entity.GiornoMese = 0;
            }
            else
            {
                GiornoFissoMese.IsReadOnly = false;
            }
        }
        private void OnDataChanged_Mese()
        {
            // GestisciAnno runs first to set the year. The month is then applied with GiornoMese
            // or, if that is 0, the current day of DataInizio; the integer value of Mese is used
            // as the month number. new DateTime throws for a day the month lacks, such as day 31
            // with April, and the catch falls back to SetUltimoGiornoDelMese.
            if (Entity.Mese != Enum.RicorrenzaAnnualeMese.Nessuno)
            {
                this.GestisciAnno();
                try
                {
                    if (Entity.GiornoMese != 0)
                    {
                        Entity.DataInizio = new DateTime(Entity.DataInizio.Year, ((int)Entity.Mese), Entity.GiornoMese);
                    }
                    else
                    {
                        Entity.DataInizio = new DateTime(Entity.DataInizio.Year, ((int)Entity.Mese), Entity.DataInizio.Day);
                    }

                }
                catch (Exception)
                {
                    SetUltimoGiornoDelMese();
                }
            }
        }
        private void OnDataChanged_GiornoMese()
        {
            // Needs both a month and a non-zero day; the month is taken from DataInizio as
            // GestisciAnno left it, and an impossible day goes through the same fallback.
            if (Entity.Mese != Enum.RicorrenzaAnnualeMese.Nessuno && Entity.GiornoMese != 0)
            {
                this.GestisciAnno();
                try
                {
                    Entity.DataInizio = new DateTime(Entity.DataInizio.Year, (Entity.DataInizio.Month), Entity.GiornoMese);
                }
                catch (Exception)
                {
                    SetUltimoGiornoDelMese();
                }
            }
        }
        private void SetUltimoGiornoDelMese()
        {
            if (Entity.Mese != Enum.RicorrenzaAnnualeMese.Nessuno)
            {
                // Puts DataInizio on the date DateUtility.UltimoGiornoMese returns for Mese in
                // DataInizio's year, then syncs GiornoMese to that date's day.
                Entity.DataInizio = DateUtility.UltimoGiornoMese((int)Entity.Mese, Entity.DataInizio.Year);
                Entity.GiornoMese = Entity.DataInizio.Day;
            }
        }

        private void GestisciAnno()
        {
            // Picks the application year, or the next one when the chosen month is already past,
            // or is the current month with a fixed day before today. With application date 15
            // March: February gives next year, March with day 10 gives next year, and March with
            // day 20 or no day keeps this year.
            int anno = UserContext.Current.DataApplicazione.Year;
            if (((Entity.Mese != Enum.RicorrenzaAnnualeMese.Nessuno) && (((int)Entity.Mese) < UserContext.Current.DataApplicazione.Month))
                 || (((int)Entity.Mese) == UserContext.Current.DataApplicazione.Month) && ((Entity.GiornoMese != 0) && (Entity.GiornoMese < UserContext.Current.DataApplicazione.Day)))
            {
                anno = anno + 1;
            }
            try
            {
                // Only the year changes here, keeping DataInizio's month and day; a 29 February
                // moved to a non-leap year throws and falls back to UltimoGiornoMese for that
                // month, with GiornoMese synced.
                Entity.DataInizio = new DateTime(anno, (Entity.DataInizio.Month), Entity.DataInizio.Day);
            }
            catch (Exception)
            {
                Entity.DataInizio = DateUtility.UltimoGiornoMese(Entity.DataInizio.Month, anno);
                Entity.GiornoMese = Entity.DataInizio.Day;
            }

            
        }

        #endregion
        #region Fuzioni Private

        private void Confirm()
        {
            var result = mServerCommand.ExecuteAction("Confirm", Entity);
            // Result receives the ResultEntity returned by the server, not the entity itself.
            Entity.Result = result;
        }
        /// <summary>
        /// METODO PER ABILITARE O DISABILITARE I CONTROLLI
        /// </summary>
        private void AbilitaControlli()
        {
            // NonRicorrente gets the locked, reset layout; every other type gets the periodic one.
            if (Entity.TipoPeriodicita == Enum.PeriodicitaTipologiaScritturaExtra.NonRicorrente)
            {
                GestisciAbilitazioneNonPeriodico();
            }
            else
            {
                GestisciAbilitazionePeriodico();
            }
        }
        private void GestisciAbilitazionePeriodico()
        {
            Periodicita.IsReadOnly = false;
            NroRate.IsReadOnly = false;
            ConsideraSettimanaLavorativa.IsReadOnly = false;
            // DalParametro fixes the end at DataFineSenzaLimite and locks both limits with
            // NumeroRate at 0; other periodic types start with a null end date and both limits
            // editable.
            if (Entity.TipoPeriodicita == Enum.PeriodicitaTipologiaScritturaExtra.DalParametro)
            {
                Entity.DataFine = Entity.DataFineSenzaLimite;
                DataFine.IsReadOnly = true;
                Entity.NumeroRate = 0;
                NroRate.IsReadOnly = true;
            }
            else
            {
                Entity.DataFine = DBHelper.NullDateValue;
                DataFine.IsReadOnly = false;
                NroRate.IsReadOnly = false;
            }
            // Settimanale enables the weekday and resets the month fields, and the monthly to
            // yearly periodicities do the opposite; any other value leaves both groups as they
            // are.
            if (Entity.Periodicita != Enum.PeriodicitaScritturaExtra.Vuoto)
            {
                switch (Entity.Periodicita)
                {
                    case Enum.PeriodicitaScritturaExtra.Settimanale:
                        AbilitaControlliMese(false);
                        AbilitaControlliSettimana(true);
                        break;
                    case Enum.PeriodicitaScritturaExtra.Mensile:
                    case Enum.PeriodicitaScritturaExtra.Bimestrale:
                    case Enum.PeriodicitaScritturaExtra.QuadriMestrale:
                    case Enum.PeriodicitaScritturaExtra.Trimestrale:
                    case Enum.PeriodicitaScritturaExtra.Semestrale:
                    case Enum.PeriodicitaScritturaExtra.Annuale:
                        AbilitaControlliMese(true);
                        AbilitaControlliSettimana(false);
                        break;
                }
            }
        }
        private void GestisciAbilitazioneNonPeriodico()
        {
            // A one-off entry clears periodicity, the working-week flag, instalments and the month
            // and weekday values, and locks their controls; DataFine is locked but keeps its
            // value.
            Entity.Periodicita = Enum.PeriodicitaScritturaExtra.Vuoto;
            Periodicita.IsReadOnly = true;
            DataFine.IsReadOnly = true;
            NroRate.IsReadOnly = true;
            ConsideraSettimanaLavorativa.IsReadOnly = true;
            Entity.ConsideraSettimanaLavorativa = false;
            Entity.NumeroRate = 0;
            AbilitaControlliMese(false);
            AbilitaControlliSettimana(false);
        }
        private void AbilitaControlliSettimana(bool enable)
        {
            GiornoSettimana.IsReadOnly = !enable;
            // Disabling also resets the entity value, not only the control.
            if (!enable)
            {
                Entity.GiornoSettimana = Enum.GiornoSettimana.Nessuno;
            }
        }
        private void AbilitaControlliMese(bool enable)
        {
            ControlliMese.IsReadOnly = !enable;
            // As for the weekday, disabling resets Mese and GiornoMese as well as locking the
            // control.
            if (!enable)
            {
                Entity.Mese = Enum.RicorrenzaAnnualeMese.Nessuno;
                Entity.GiornoMese = 0;
            }
        }
        
        #endregion
    }
}
