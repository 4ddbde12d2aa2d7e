/*
 * Holds report parameters: year, period, a tabled period, processing type, a provisional flag,
 * separate-activity handling with an activity code, and per-year quarterly settings. Changing
 * TipoElaborazione switches the selected report source between UsoPlafond and UsoPlafondAnnuale.
 * Validation requires a non-zero Periodo for Analitica processing. Setters raise changing and
 * changed notifications only on a real change.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UtilizzoPlafondReportEntity : InvioMailBaseReportEntity
    {
        public UtilizzoPlafondReportEntity() : base()
        {
            // Starts empty, so Trimestrale reads false for any year until entries are added.
            ParametriIvaTrimestrali = new Dictionary<short, bool>();
        }

        private short mAnno;
        [DataMember]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        private short mPeriodo;
        [DataMember]
        public short Periodo
        {
            get { return mPeriodo; }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }       

        /// <summary>
        /// PeriodoTabellato is separate from Periodo, and OnIsValid does not check it.
        /// </summary>
        private short mPeriodoTabellato;
        [DataMember]
        public short PeriodoTabellato
        {
            get { return mPeriodoTabellato; }
            set
            {
                if (mPeriodoTabellato != value)
                {
                    RaiseNotifyPropertyChanging("PeriodoTabellato");
                    mPeriodoTabellato = value;
                    RaiseNotifyPropertyChanged("PeriodoTabellato");
                }
            }
        }

        private TipoElaborazionePlafond mTipoElaborazione;
        [DataMember]
        public TipoElaborazionePlafond TipoElaborazione
        {
            get { return mTipoElaborazione; }
            set
            {
                if (mTipoElaborazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoElaborazione");
                    mTipoElaborazione = value;
                    RaiseNotifyPropertyChanged("TipoElaborazione");
                }
            }
        }

        private bool mProvvisorie;
        /// <summary>
        /// Provvisorie is the only property here with a DataParameter attribute, in the Formulas
        /// group.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas")]
        public bool Provvisorie
        {
            get { return mProvvisorie; }
            set
            {
                if (mProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("Provvisorie");
                    mProvvisorie = value;
                    RaiseNotifyPropertyChanged("Provvisorie");
                }
            }
        }

        private bool mGestioneAttivitaSeparate;
        [DataMember]
        public bool GestioneAttivitaSeparate
        {
            get { return mGestioneAttivitaSeparate; }
            set
            {
                if (mGestioneAttivitaSeparate != value)
                {
                    RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
                    mGestioneAttivitaSeparate = value;
                    RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
                }
            }
        }

        private string mCodAttivita;
        [DataMember]
        public string CodAttivita
        {
            get { return mCodAttivita; }
            set
            {
                if (mCodAttivita != value)
                {
                    RaiseNotifyPropertyChanging("CodAttivita");
                    mCodAttivita = value;
                    RaiseNotifyPropertyChanged("CodAttivita");
                }
            }
        }

        /// <summary>
        /// Keyed by year; the setter accepts any dictionary, including null.
        /// </summary>
        [DataMember]
        public Dictionary<short, bool> ParametriIvaTrimestrali { get; set; }


        /// <summary>
        /// Looks up the current Anno in ParametriIvaTrimestrali. A missing year leaves res at
        /// false, and a null dictionary also gives false. Example: with an entry 5 mapped to true,
        /// Anno 5 gives true and Anno 6 gives false. It is not a DataMember, so it is derived
        /// rather than serialized.
        /// </summary>
        public bool Trimestrale
        {
            get
            {
                if (ParametriIvaTrimestrali != null)
                {
                    bool res;
                    ParametriIvaTrimestrali.TryGetValue(Anno, out res);
                    return res;
                }
                
                return false;
            }
        }

        /// <summary>
        /// Intercepts changes reported for TipoElaborazione to choose the report source; every
        /// other property name goes to the base implementation unchanged.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == nameof(TipoElaborazione))
            {
                // Analitica selects UsoPlafond, and any other value selects UsoPlafondAnnuale.
                if (TipoElaborazione == TipoElaborazionePlafond.Analitica)
                {
                    ReportSources.SelectedItem = ReportSources["UsoPlafond"];
                }
                else
                {
                    ReportSources.SelectedItem = ReportSources["UsoPlafondAnnuale"];
                }
            }
            else
            {
                base.FetchReportSource(propertyName);
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Only Analitica processing requires a period. Analitica with Periodo 0 adds the
            // message, while Analitica with Periodo 3, or any other type with Periodo 0, adds
            // nothing.
            if (TipoElaborazione == TipoElaborazionePlafond.Analitica && Periodo == 0)
            {
                messageList.Add(new MessageItem("Inserire un Periodo valido"));
            }
        }
    }

}
