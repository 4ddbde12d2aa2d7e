/*
 * Manages the edit card for a percipient causal. OnInit gives four account lookups the
 * PianoDeiConti view and the user's account mask, and gives three VAT lookups the AliquoteIva
 * view, each with a browser filter. OnDataLoaded locks each group of controls whose governing
 * percentage is zero. OnDataChanged sends changes of the four percentages to Modifica methods,
 * which apply the same rule while resetting or defaulting dependent entity fields. ContoCassaAlbo
 * belongs to both the Cassa Albo and the Rivalsa groups, so it is locked and cleared only when
 * both percentages are zero.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.Percipienti
{
    public class CausaliPercipientiManager : UIManagerBase
    {
        #region fields
        protected CardCommand mServerCommand;
        #endregion

        #region properties
        public CodeControlDescriptor ContoCompensi { get; protected set; }
        public CodeControlDescriptor Conto { get; protected set; }
        public CodeControlDescriptor ContoErario { get; protected set; }
        public CodeControlDescriptor IvaCompensiNonImponibile { get; protected set; }
        public CodeControlDescriptor IvaCompensi { get; protected set; }
        public CodeControlDescriptor SpeseAnticipate { get; protected set; }
        public ControlDescriptor PercImponibile { get; protected set; }
        public ControlDescriptor DatiCassaAlbo { get; protected set; }
        public ControlDescriptor PercEnasarco { get; protected set; }
        public ControlDescriptor DatiRivalsa { get; protected set; }
        public ControlDescriptor EnasarcoFattura { get; protected set; }
        public CodeControlDescriptor ContoCassaAlbo { get; protected set; }

        public CausaliPercipientiEntity Entity
        {
            get { return (CausaliPercipientiEntity)mEntity; }
        }
        #endregion

        #region methods

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            // Conto, ContoErario and ContoCassaAlbo share Conto_BrowserFilter, while ContoCompensi
            // has its own handler. Both handlers add the same TipoConto condition.
            Conto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            Conto.BrowserStart = UIUtility.BrowserStartPDC;
            Conto.ViewName = "PianoDeiConti";
            Conto.BrowserFilter = Conto_BrowserFilter;

            ContoErario.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            ContoErario.BrowserStart = UIUtility.BrowserStartPDC;
            ContoErario.ViewName = "PianoDeiConti";
            ContoErario.BrowserFilter = Conto_BrowserFilter;

            ContoCompensi.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            ContoCompensi.BrowserStart = UIUtility.BrowserStartPDC;
            ContoCompensi.ViewName = "PianoDeiConti";
            ContoCompensi.BrowserFilter = ContoCompensi_BrowserFilter;

            ContoCassaAlbo.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            ContoCassaAlbo.BrowserStart = UIUtility.BrowserStartPDC;
            ContoCassaAlbo.ViewName = "PianoDeiConti";
            ContoCassaAlbo.BrowserFilter = Conto_BrowserFilter;

            // IvaCompensiNonImponibile leaves out Imponibile VAT codes. IvaCompensi and
            // SpeseAnticipate share a filter that adds only the validity-date condition, and only
            // when that feature is enabled.
            IvaCompensiNonImponibile.ViewName = "AliquoteIva";
            IvaCompensiNonImponibile.BrowserFilter = IvaCompensiNonImponibile_BrowserFilter;

            IvaCompensi.ViewName = "AliquoteIva";
            IvaCompensi.BrowserFilter = IvaCompensiSpeseAnticipate_BrowserFilter;

            SpeseAnticipate.ViewName = "AliquoteIva";
            SpeseAnticipate.BrowserFilter = IvaCompensiSpeseAnticipate_BrowserFilter;
        }

        /// <summary>
        /// Sets the same locks the Modifica methods set, so a stored record opens in the state that
        /// editing would produce. It changes no entity values.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            PercImponibile.IsReadOnly = Entity.PercentualeRitenuta == 0;
            DatiCassaAlbo.IsReadOnly = Entity.PercentualeCassaAlbo == 0;
            // Stays editable if either percentage is nonzero. For example, PercentualeCassaAlbo 0
            // with PercentualeRivalsaPrevidenziale 4 leaves it editable.
            ContoCassaAlbo.IsReadOnly = (Entity.PercentualeCassaAlbo == 0 && Entity.PercentualeRivalsaPrevidenziale == 0);
            PercEnasarco.IsReadOnly = Entity.PercentualeEnasarco == 0;
            // Also locked once the causal is CausaleMovimentata, even when the Enasarco percentage
            // is nonzero.
            EnasarcoFattura.IsReadOnly = (Entity.PercentualeEnasarco == 0 || Entity.CausaleMovimentata);
            DatiRivalsa.IsReadOnly = Entity.PercentualeRivalsaPrevidenziale == 0;
        }

        /// <summary>
        /// Dispatches on the changed property's name. Any other property falls to the default
        /// branch and does nothing.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "PercentualeRitenuta":
                    {
                        ModificaPercentualeRitenuta();
                        break;
                    }

                case "PercentualeCassaAlbo":
                    {
                        ModificaPercentualeCassaAlbo();
                        break;
                    }

                case "PercentualeEnasarco":
                    {
                        ModificaPercentualeEnasarco();
                        break;
                    }

                case "PercentualeRivalsaPrevidenziale":
                    {
                        // Only the Rivalsa handler is given the event args, so it can read the
                        // previous percentage.
                        ModificaPercentualeRivalsa(e);
                        break;
                    }
                default:
                    {
                        break;
                    }

            }

        }
        /// <summary>
        /// ForceWherePattern joins the parameters by their names. With validity dates enabled, a
        /// code passes if its FineValidita is on or after the application date, or is null, and its
        /// TipoIva is not Imponibile.
        /// </summary>
        private void IvaCompensiNonImponibile_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoIva";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }
            // Added in both cases. With validity dates disabled no pattern is forced, and this is
            // the only condition.
            arg.Filters.Add(new DataParameter("TipoIva", "TipoIva", null, DataType.Int, Operator.NotEqual, TipoIva.Imponibile));
        }
        /// <summary>
        /// Uses the same date condition without the TipoIva clause. With validity dates disabled it
        /// adds no filter at all.
        /// </summary>
        private void IvaCompensiSpeseAnticipate_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }

        }

        /// <summary>
        /// Zero clears the three Rivalsa flags and locks the group, emptying ContoCassaAlbo only if
        /// Cassa Albo is also zero. A nonzero value unlocks the group and the account.
        /// RivalsaInCassaAlbo is set to true only when the percentage moves away from zero, as from
        /// 0 to 4 but not from 4 to 5.
        /// </summary>
        private void ModificaPercentualeRivalsa(DataChangedEventArgs e)
        {
            if (Entity.PercentualeRivalsaPrevidenziale == 0)
            {
                Entity.RivalsaSoggettaRitenuta = false;
                Entity.RivalsaSoggettaEnasarco = false;
                Entity.RivalsaInCassaAlbo = false;
                DatiRivalsa.IsReadOnly = true;
                if (Entity.PercentualeCassaAlbo == 0)
                {
                    ContoCassaAlbo.IsReadOnly = true;
                    Entity.ContoCassaAlbo = string.Empty;
                }
            }
            else
            {
                // Unboxing requires the old value to be a boxed decimal; null or another boxed
                // type throws here.
                if ((decimal)e.OldValue == 0)
                {
                    Entity.RivalsaInCassaAlbo = true;
                }
                DatiRivalsa.IsReadOnly = false;
                ContoCassaAlbo.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Zero resets PercentualeImponibile to 0 and locks it. A nonzero rate sets it to 100 only
        /// while it is still 0, so raising the rate from 20 to 23 keeps an imponibile of 50.
        /// </summary>
        private void ModificaPercentualeRitenuta()
        {
            if (Entity.PercentualeRitenuta == 0)
            {
                Entity.PercentualeImponibile = 0;
                PercImponibile.IsReadOnly = true;
            }
            else
            {
                if (Entity.PercentualeImponibile == 0)
                {
                    Entity.PercentualeImponibile = 100;
                }
                PercImponibile.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Zero clears the four Cassa Albo flags and locks their group. The shared account is
        /// locked and emptied only if Rivalsa is zero too. A nonzero value unlocks both without
        /// touching the flags.
        /// </summary>
        private void ModificaPercentualeCassaAlbo()
        {
            if (Entity.PercentualeCassaAlbo == 0)
            {
                Entity.CassaSoggettaIva = false;
                Entity.CassaSoggettaRitenuta = false;
                Entity.CassaSoggettaEnasarco = false;
                Entity.SpeseSoggetteCassaAlbo = false;
                DatiCassaAlbo.IsReadOnly = true;
                if (Entity.PercentualeRivalsaPrevidenziale == 0)
                {
                    ContoCassaAlbo.IsReadOnly = true;
                    Entity.ContoCassaAlbo = string.Empty;
                }
            }
            else
            {
                DatiCassaAlbo.IsReadOnly = false;
                ContoCassaAlbo.IsReadOnly = false;
            }

        }

        /// <summary>
        /// Zero resets both Enasarco percentages and locks both controls. A nonzero value sets each
        /// percentage still at zero to 100 and unlocks PercEnasarco. EnasarcoFattura stays locked
        /// for a causal that is CausaleMovimentata.
        /// </summary>
        private void ModificaPercentualeEnasarco()
        {
            if (Entity.PercentualeEnasarco == 0)
            {
                Entity.PercentualeImponibileEnasarco = 0;
                Entity.PercentualeEnasarcoAzienda = 0;
                PercEnasarco.IsReadOnly = true;
                EnasarcoFattura.IsReadOnly = true;
            }
            else
            {
                if (Entity.PercentualeImponibileEnasarco == 0)
                {
                    Entity.PercentualeImponibileEnasarco = 100;
                }
                if (Entity.PercentualeEnasarcoAzienda == 0)
                {
                    Entity.PercentualeEnasarcoAzienda = 100;
                }
                PercEnasarco.IsReadOnly = false;
                EnasarcoFattura.IsReadOnly = Entity.CausaleMovimentata;
            }
        }

        /// <summary>
        /// Both account filters restrict the browser to accounts whose TipoConto equals
        /// Patrimoniale.
        /// </summary>
        private void ContoCompensi_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoConto", "TipoConto", null, DataType.Int, Operator.Equal, TipoConto.Patrimoniale));
        }
        private void Conto_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("TipoConto", "TipoConto", null, DataType.Int, Operator.Equal, TipoConto.Patrimoniale));
        }


        #endregion
    }
}
