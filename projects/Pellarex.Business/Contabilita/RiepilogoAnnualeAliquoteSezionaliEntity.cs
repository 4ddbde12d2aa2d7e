/*
 * Report parameters for the yearly summary of VAT rates by section. Each property setter raises a
 * changing notification, stores the value and raises a changed notification, and does nothing when
 * the new value is equal. FetchReportSource reads GestioneAttivitaSeparate, CodAttivita,
 * RaggruppaPerCodAttivita and StampaPerCompetenza to choose one of four report layouts by name.
 * OnIsValid adds an error message when the range spans two years.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita {
    /// <summary>
    /// Parameters for the yearly VAT-rate summary by section. Layout choice depends on activity
    /// handling and StampaPerCompetenza, and the date range must stay within one year.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RiepilogoAnnualeAliquoteSezionaliEntity : InvioMailBaseReportEntity {
        /// <summary>
        /// Sets nothing itself. The flags start false, the strings null, TipoRegIva at Tutti, and
        /// both dates at DateTime.MinValue until a value is assigned.
        /// </summary>
        public RiepilogoAnnualeAliquoteSezionaliEntity() {
        }

        /// <summary>
        /// DataDa and DataA carry the same DynamicDate default, and OnIsValid requires that both
        /// fall in the same year.
        /// </summary>
        DateTime mDataDa;
        [DataMember]
        [DynamicDate(DefaultValue=DynamicDateValues.FirstDayOfYear)]
        public DateTime DataDa {
            get {
                return mDataDa;
            }
            set {
                // DateTime equality compares ticks only, so the same instant with another Kind
                // counts as equal and the stored Kind is kept. The lambda names the property, so a
                // rename keeps the notification in step.
                if (!(mDataDa == value)) {
                    RaiseNotifyPropertyChanging(() => this.DataDa);
                    mDataDa = value;
                    RaiseNotifyPropertyChanged(() => this.DataDa);
                }
            }
        }

        DateTime mDataA;
        [DataMember]
        [DynamicDate(DefaultValue=DynamicDateValues.FirstDayOfYear)]
        public DateTime DataA {
            get {
                return mDataA;
            }
            set {
                if (!(mDataA == value)) {
                    RaiseNotifyPropertyChanging(() => this.DataA);
                    mDataA = value;
                    RaiseNotifyPropertyChanged(() => this.DataA);
                }
            }
        }

        string mSezionale;
        [DataMember]
        public string Sezionale {
            get {
                return mSezionale;
            }
            set {
                // String == compares ordinally by value. Null and empty differ, so replacing null
                // with an empty string raises both notifications.
                if (!(mSezionale == value)) {
                    RaiseNotifyPropertyChanging(() => this.Sezionale);
                    mSezionale = value;
                    RaiseNotifyPropertyChanged(() => this.Sezionale);
                }
            }
        }

        /// <summary>
        /// Tutti is 0, so it is the value of a new instance and of a member left unset.
        /// </summary>
        public enum TipoRegistroIva {
            /// <summary>
            /// Acquisti, Vendite and Corrispettivi take 1, 2 and 3 from declaration order. A member
            /// inserted before them would shift those numbers.
            /// </summary>
            Tutti = 0,
            Acquisti,
            Vendite,
            Corrispettivi
        }
        TipoRegistroIva mTipoRegIva;
        [DataMember]
        public TipoRegistroIva TipoRegIva {
            get {
                return mTipoRegIva;
            }
            set {
                // Enum equality compares the underlying numbers.
                if (!(mTipoRegIva == value)) {
                    RaiseNotifyPropertyChanging(() => this.TipoRegIva);
                    mTipoRegIva = value;
                    RaiseNotifyPropertyChanged(() => this.TipoRegIva);
                }
            }
        }

        /// <summary>
        /// Read by FetchReportSource to tell whether a single activity was chosen.
        /// </summary>
        string mCodAttivita;
        [DataMember]
        public string CodAttivita {
            get {
                return mCodAttivita;
            }
            set {
                if (!(mCodAttivita == value)) {
                    RaiseNotifyPropertyChanging(() => this.CodAttivita);
                    mCodAttivita = value;
                    RaiseNotifyPropertyChanged(() => this.CodAttivita);
                }
            }
        }

        /// <summary>
        /// Gates the PerCodAtt layouts. When it is false, the layout depends on StampaPerCompetenza
        /// alone.
        /// </summary>
        bool mGestioneAttivitaSeparate;
        [DataMember]
        public bool GestioneAttivitaSeparate {
            get {
                return mGestioneAttivitaSeparate;
            }
            set {
                if (!(mGestioneAttivitaSeparate == value)) {
                    RaiseNotifyPropertyChanging(() => this.GestioneAttivitaSeparate);
                    mGestioneAttivitaSeparate = value;
                    RaiseNotifyPropertyChanged(() => this.GestioneAttivitaSeparate);
                }
            }
        }

        /// <summary>
        /// Has an effect only when GestioneAttivitaSeparate is true and CodAttivita is null or
        /// empty.
        /// </summary>
        bool mRaggruppaPerCodAttivita;
        [DataMember]
        public bool RaggruppaPerCodAttivita {
            get {
                return mRaggruppaPerCodAttivita;
            }
            set {
                if (!(mRaggruppaPerCodAttivita == value)) {
                    RaiseNotifyPropertyChanging(() => this.RaggruppaPerCodAttivita);
                    mRaggruppaPerCodAttivita = value;
                    RaiseNotifyPropertyChanged(() => this.RaggruppaPerCodAttivita);
                }
            }
        }
        
        /// <summary>
        /// StampaTutteAttivita, StampaTuttiRegistri and DettaglioSplitPayment are not read by
        /// FetchReportSource or OnIsValid. They are carried as data members like the others.
        /// </summary>
        bool mStampaTutteAttivita;
        [DataMember]
        public bool StampaTutteAttivita {
            get {
                return mStampaTutteAttivita;
            }
            set {
                if (!(mStampaTutteAttivita == value)) {
                    RaiseNotifyPropertyChanging(() => this.StampaTutteAttivita);
                    mStampaTutteAttivita = value;
                    RaiseNotifyPropertyChanged(() => this.StampaTutteAttivita);
                }
            }
        }

        bool mStampaTuttiRegistri;
        [DataMember]
        public bool StampaTuttiRegistri {
            get {
                return mStampaTuttiRegistri;
            }
            set {
                if (!(mStampaTuttiRegistri == value)) {
                    RaiseNotifyPropertyChanging(() => this.StampaTuttiRegistri);
                    mStampaTuttiRegistri = value;
                    RaiseNotifyPropertyChanged(() => this.StampaTuttiRegistri);
                }
            }
        }

        /// <summary>
        /// True selects a Completo layout in every branch of FetchReportSource.
        /// </summary>
        bool mStampaPerCompetenza;
        [DataMember]
        public bool StampaPerCompetenza {
            get {
                return mStampaPerCompetenza;
            }
            set {
                if (!(mStampaPerCompetenza == value)) {
                    RaiseNotifyPropertyChanging(() => this.StampaPerCompetenza);
                    mStampaPerCompetenza = value;
                    RaiseNotifyPropertyChanged(() => this.StampaPerCompetenza);
                }
            }
        }

        bool mDettaglioSplitPayment;
        [DataMember]
        public bool DettaglioSplitPayment {
            get {
                return mDettaglioSplitPayment;
            }
            set {
                if (!(mDettaglioSplitPayment == value)) {
                    RaiseNotifyPropertyChanging(() => this.DettaglioSplitPayment);
                    mDettaglioSplitPayment = value;
                    RaiseNotifyPropertyChanged(() => this.DettaglioSplitPayment);
                }
            }
        }


        /// <summary>
        /// The base selection runs first, and every branch below then overwrites SelectedItem.
        /// StampaPerCompetenza always picks the Completo variant. The PerCodAtt layouts are used
        /// only when activities are handled separately, no single activity is chosen, and grouping
        /// is requested.
        /// </summary>
        protected override void FetchReportSource(string propertyName) {
            // propertyName goes only to the base call. The branches below do not look at it, so
            // they reselect the layout whichever property changed.
            base.FetchReportSource(propertyName);
            // A null or empty CodAttivita means no single activity. A whitespace-only code counts
            // as chosen and falls to the plain layouts.
            if (GestioneAttivitaSeparate
                && string.IsNullOrEmpty(CodAttivita)) {
                // Worked case: separate activities, empty CodAttivita, grouping on and
                // StampaPerCompetenza off gives RiepilogoAnnualeAliquoteSezionaliPerCodAtt. With
                // CodAttivita set to a code, the outer else gives
                // RiepilogoAnnualeAliquoteSezionali.
                if (RaggruppaPerCodAttivita)
                {
                    if (StampaPerCompetenza)
                    {
                        ReportSources.SelectedItem = ReportSources[@"RiepilogoAnnualeAliquoteSezionaliPerCodAttCompleto"];
                        
                    }
                    else
                    {
                        ReportSources.SelectedItem = ReportSources[@"RiepilogoAnnualeAliquoteSezionaliPerCodAtt"];
                    }
                }
                else
                {
                    // This ungrouped branch picks the same two layouts as the outer else, so
                    // within it only StampaPerCompetenza matters.
                    if (StampaPerCompetenza)
                    {
                        ReportSources.SelectedItem = ReportSources[@"RiepilogoAnnualeAliquoteSezionaliCompleto"];
                    }
                    else
                    {
                        ReportSources.SelectedItem = ReportSources[@"RiepilogoAnnualeAliquoteSezionali"];
                    }
                }
                
            }
            else
            {
                if (StampaPerCompetenza)
                {
                    ReportSources.SelectedItem = ReportSources[@"RiepilogoAnnualeAliquoteSezionaliCompleto"];
                }
                else
                {
                    ReportSources.SelectedItem = ReportSources[@"RiepilogoAnnualeAliquoteSezionali"];
                }
            }
        }

        /// <summary>
        /// Only the years are compared. A range from December of one year to January of the next
        /// fails, while any two dates in the same year pass.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first, so their messages come before this one. Problems are
            // reported through messageList rather than by throwing.
            base.OnIsValid(messageList);  
            // The order of the dates is not checked: DataDa in June and DataA in January of the
            // same year passes.
            if (DataDa.Year != DataA.Year)
            {
                messageList.Add(new MessageItem(@"Non è possibile stampare il riepilogo su più anni", -1, MessageType.Error));
            }
        }
    }
}
