/*
 * Holds the parameters for printing a register: year and period, processing type, tabulated
 * period, quarterly flag, registration date range, header data, starting page and related flags.
 * SettaParametriAzienda copies the company header fields in, and SetPeriodoTrimestrale derives the
 * period from the application date. SetRegistriBollati supplies a RegistriBollati object, because
 * that property's setter is protected. OnIsValid uses that object to reject a definitive run when
 * the register for the period or a later one is already printed, so it must be supplied before
 * validating for the check to apply. ControllaValiditaPeriodo is a separate check for a zero
 * period.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RegistroIvaAlMargineReportEntity : Common.InvioMailBaseReportEntity
    {

        /// <summary>
        /// Backing fields start at 0, false, null or DateTime.MinValue until assigned.
        /// </summary>
        private Int16 mAnno;
        [DataMember()]
        public Int16 Anno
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

        private Int16 mPeriodo;
        [DataMember()]
        public Int16 Periodo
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
        /// OnIsValid compares this with Definitiva to decide whether the printed-state check runs.
        /// </summary>
        private TipoElaborazioneBollati mTipoElaborazione;
        [DataMember()]
        public TipoElaborazioneBollati TipoElaborazione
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

        /// <summary>
        /// The only property in this class with a Column mapping and a Required attribute.
        /// </summary>
        private Int16 mPeriodoTabellato;
        [DataMember()]
        [Column(Name = "PeriodoTabellato")]
        [Required()]
        public Int16 PeriodoTabellato
        {
            get
            {
                return mPeriodoTabellato;
            }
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

        /// <summary>
        /// Read by SetPeriodoTrimestrale to choose between the quarter-based month and the plain
        /// current month.
        /// </summary>
        private Boolean mTrimestrale;
        [DataMember()]
        public Boolean Trimestrale
        {
            get { return mTrimestrale; }
            set
            {
                if (mTrimestrale != value)
                {
                    RaiseNotifyPropertyChanging("Trimestrale");
                    mTrimestrale = value;
                    RaiseNotifyPropertyChanged("Trimestrale");
                }
            }
        }

        private Boolean mAbilitaStampaDefinitiva;
        [DataMember()]
        public Boolean AbilitaStampaDefinitiva
        {
            get { return mAbilitaStampaDefinitiva; }
            set
            {
                if (mAbilitaStampaDefinitiva != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaStampaDefinitiva");
                    mAbilitaStampaDefinitiva = value;
                    RaiseNotifyPropertyChanged("AbilitaStampaDefinitiva");
                }
            }
        }

        private DateTime mDataRegistrazioneDa;
        [DataMember()]
        public DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set
            {
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        private DateTime mDataRegistrazioneA;
        [DataMember()]
        public DateTime DataRegistrazioneA
        {
            get { return mDataRegistrazioneA; }
            set
            {
                if (mDataRegistrazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    mDataRegistrazioneA = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        private Boolean mIntestaBollato;
        [DataMember()]
        public Boolean IntestaBollato
        {
            get { return mIntestaBollato; }
            set
            {
                if (mIntestaBollato != value)
                {
                    RaiseNotifyPropertyChanging("IntestaBollato");
                    mIntestaBollato = value;
                    RaiseNotifyPropertyChanged("IntestaBollato");
                }
            }
        }

        /// <summary>
        /// An Int32, unlike the Int16 period fields; nothing in this class sets or checks it.
        /// </summary>
        private Int32 mNumeroPaginaIniziale;
        [DataMember()]
        public Int32 NumeroPaginaIniziale
        {
            get { return mNumeroPaginaIniziale; }
            set
            {
                if (mNumeroPaginaIniziale != value)
                {
                    RaiseNotifyPropertyChanging("NumeroPaginaIniziale");
                    mNumeroPaginaIniziale = value;
                    RaiseNotifyPropertyChanged("NumeroPaginaIniziale");
                }
            }
        }

        /// <summary>
        /// This field and the two below it are filled by SettaParametriAzienda from the company
        /// accounting parameters.
        /// </summary>
        private String mRagioneSocialeBollato;
        [DataMember()]
        public String RagioneSocialeBollato
        {
            get
            {
                return mRagioneSocialeBollato;
            }
            set
            {
                if (mRagioneSocialeBollato != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSocialeBollato");
                    mRagioneSocialeBollato = value;
                    RaiseNotifyPropertyChanged("RagioneSocialeBollato");
                }
            }
        }

        private String mCodiceFiscaleBollato;
        [DataMember()]
        public String CodiceFiscaleBollato
        {
            get { return mCodiceFiscaleBollato; }
            set
            {
                if (mCodiceFiscaleBollato != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscaleBollato");
                    mCodiceFiscaleBollato = value;
                    RaiseNotifyPropertyChanged("CodiceFiscaleBollato");
                }
            }
        }

        private String mPartitaIvaBollato;
        [DataMember()]
        public String PartitaIvaBollato
        {
            get { return mPartitaIvaBollato; }
            set
            {
                if (mPartitaIvaBollato != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIvaBollato");
                    mPartitaIvaBollato = value;
                    RaiseNotifyPropertyChanged("PartitaIvaBollato");
                }
            }
        }

        private Boolean mAbilitaConservazioneSostitutiva;
        [DataMember()]
        public Boolean AbilitaConservazioneSostitutiva
        {
            get
            {
                return mAbilitaConservazioneSostitutiva;
            }
            set
            {
                if (mAbilitaConservazioneSostitutiva != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaConservazioneSostitutiva");
                    mAbilitaConservazioneSostitutiva = value;
                    RaiseNotifyPropertyChanged("AbilitaConservazioneSostitutiva");
                }
            }
        }

        /// <summary>
        /// Null until SetRegistriBollati assigns it; OnIsValid skips its check while it is null.
        /// </summary>
        private RegistriBollati mRegistriBollatiEDI;
        [DataMember()]
        public RegistriBollati RegistriBollatiEDI
        {
            get { return mRegistriBollatiEDI; }
            protected set { mRegistriBollatiEDI = value; }
        }

        public RegistroIvaAlMargineReportEntity()
            : base()
        {
        }

        /// <summary>
        /// Returns a new list rather than adding to an existing one, and OnIsValid does not call
        /// it, so a caller must invoke it and merge the result itself. It is virtual, so a derived
        /// entity can replace the rule.
        /// </summary>
        public virtual MessageList ControllaValiditaPeriodo()
        {
            MessageList messageList = new MessageList();
            // A period of 0, the value of an unset Int16, yields one error keyed to Periodo. Any
            // non-zero value passes, even one outside 1 to 12.
            if (this.Periodo == 0)
            {
                messageList.Add(new MessageItem("Impostare il mese di elaborazione", -1, "Periodo", MessageType.Error));
            }
            return messageList;
        }

        /// <summary>
        /// Copies three values by assigning the properties, so each one raises notifications if it
        /// differs. A null argument throws NullReferenceException on the first assignment.
        /// </summary>
        public void SettaParametriAzienda(ParametriAziendaContabili parametriazienda)
        {
            RagioneSocialeBollato = parametriazienda.RagioneSocialeBollato;
            CodiceFiscaleBollato = parametriazienda.CodiceFiscaleBollato;
            PartitaIvaBollato = parametriazienda.PartitaIvaBollato;
        }

        /// <summary>
        /// Derives the period from the month of UserContext.Current.DataApplicazione and casts it
        /// to short. When Trimestrale is true, the month first goes through
        /// DateUtility.PeriodoTrimestre and then UltimoMeseTrimestre. Otherwise the month number
        /// itself is used; for example, an application date in May gives Periodo 5.
        /// </summary>
        public void SetPeriodoTrimestrale()
        {
            if (Trimestrale)
            {
                this.Periodo = (short)DateUtility.UltimoMeseTrimestre(DateUtility.PeriodoTrimestre(UserContext.Current.DataApplicazione.Month));
            }
            else
            {
                this.Periodo = (short)UserContext.Current.DataApplicazione.Month;
            }
        }

        public void SetRegistriBollati(RegistriBollati registriBollatiEDI)
        {
            // Writes the field directly, so no change notification is raised.
            this.mRegistriBollatiEDI = registriBollatiEDI;
        }


        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // The printed-state check applies only to a definitive run; every other processing
            // type skips it.
            if (this.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                // If SetRegistriBollati has not been called the object is null, and no error is
                // added.
                if (this.RegistriBollatiEDI != null && this.RegistriBollatiEDI.RegIvaAlMargineStampatoCorrenteSuccessivo)
                {
                    // Added without a property name, unlike the other messages in this class.
                    messageList.Add(new MessageItem("Il Registro Iva Al Margine del periodo o successivo è già stato stampato in definitivo", -1, MessageType.Error));
                }
            }
        }
    }}
