/*
 * Holds the shared parameters for printing stamped accounting registers, and serves as a base that
 * derived registers extend through virtual members. Company data is copied in from
 * ParametriAziendaContabili by SettaParametriAzienda. One or more RegistriBollati items are
 * collected in a list that SetRegistriBollati fills or replaces. Validation runs in layers:
 * OnIsValid calls CheckDati, and CheckDati starts from ControllaValiditaPeriodo. A derived class
 * can override either step and keep the rest.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Every observable property uses the same guard: it notifies only when the value changes,
    /// raising Changing before the assignment and Changed after it.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RegistriBollatiEntity : InvioMailBaseReportEntity
    {
        private bool mIntestaBollato;
        private int mNumeroPaginaIniziale;
        private short mAnno;
        private short mPeriodo;
        /// <summary>
        /// The row bounds are stored as short, so each is limited to the short range.
        /// </summary>
        private short mDallaRiga, mAllaRiga;
        private TipoElaborazioneBollati mTipoElaborazione;
        private bool mStampaTuttiSezionali;
        private bool mAbilitaConservazioneSostitutiva;
        /// <summary>
        /// This is protected so that derived registers can work on the list directly. Changes made
        /// that way raise no notifications.
        /// </summary>
        protected List<RegistriBollati> mRegistriBollatiEDIArray;
        private bool mGestioneAttivitaSeparate;
        private bool mNumerazioneProgressiva, mNumerazioneProgressivaIVA;
        private string mRagioneSocialeBollato;
        private string mCodiceFiscaleBollato;
        private string mPartitaIvaBollato;
        /// <summary>
        /// The list is created here so that SetRegistriBollati(RegistriBollati) can add to it
        /// straight away.
        /// </summary>
        public RegistriBollatiEntity() : base()
        {
            mRegistriBollatiEDIArray = new List<RegistriBollati>();
        }

        [DataMember]
        public bool IntestaBollato
        {
            get
            {
                return this.mIntestaBollato;
            }
            set
            {
                if ((this.mIntestaBollato != value))
                {
                    this.RaiseNotifyPropertyChanging("IntestaBollato");
                    this.mIntestaBollato = value;
                    this.RaiseNotifyPropertyChanged("IntestaBollato");
                }
            }
        }

        [DataMember]
        public int NumeroPaginaIniziale
        {
            get
            {
                return this.mNumeroPaginaIniziale;
            }
            set
            {
                if ((this.mNumeroPaginaIniziale != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroPaginaIniziale");
                    this.mNumeroPaginaIniziale = value;
                    this.RaiseNotifyPropertyChanged("NumeroPaginaIniziale");
                }
            }
        }

        [DataMember]
        public short Anno
        {
            get
            {
                return this.mAnno;
            }
            set
            {
                if ((this.mAnno != value))
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        [DataMember]
        public short Periodo
        {
            get
            {
                return this.mPeriodo;
            }
            set
            {
                if ((this.mPeriodo != value))
                {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        [DataMember]
        public short DallaRiga
        {
            get
            {
                return this.mDallaRiga;
            }
            set
            {
                if ((this.mDallaRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("DallaRiga");
                    this.mDallaRiga = value;
                    this.RaiseNotifyPropertyChanged("DallaRiga");
                }
            }
        }

        [DataMember]
        public short AllaRiga
        {
            get
            {
                return this.mAllaRiga;
            }
            set
            {
                if ((this.mAllaRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("AllaRiga");
                    this.mAllaRiga = value;
                    this.RaiseNotifyPropertyChanged("AllaRiga");
                }
            }
        }

        [DataMember]
        public TipoElaborazioneBollati TipoElaborazione
        {
            get
            {
                return this.mTipoElaborazione;
            }
            set
            {
                if ((this.mTipoElaborazione != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoElaborazione");
                    this.mTipoElaborazione = value;
                    this.RaiseNotifyPropertyChanged("TipoElaborazione");
                }
            }
        }

        [DataMember]
        public bool StampaTuttiSezionali
        {
            get
            {
                return this.mStampaTuttiSezionali;
            }
            set
            {
                if ((this.mStampaTuttiSezionali != value))
                {
                    this.RaiseNotifyPropertyChanging("StampaTuttiSezionali");
                    this.mStampaTuttiSezionali = value;
                    this.RaiseNotifyPropertyChanged("StampaTuttiSezionali");
                }
            }
        }

        [DataMember]
        public bool AbilitaConservazioneSostitutiva
        {
            get
            {
                return this.mAbilitaConservazioneSostitutiva;
            }
            set
            {
                if ((this.mAbilitaConservazioneSostitutiva != value))
                {
                    this.RaiseNotifyPropertyChanging("AbilitaConservazioneSostitutiva");
                    this.mAbilitaConservazioneSostitutiva = value;
                    this.RaiseNotifyPropertyChanged("AbilitaConservazioneSostitutiva");
                }
            }
        }

        /// <summary>
        /// The protected setter swaps the reference without any change notification.
        /// </summary>
        [DataMember]
        public List<RegistriBollati> RegistriBollatiEDIArray
        {
            get
            {
                return this.mRegistriBollatiEDIArray;
            }
            protected set
            {
                this.mRegistriBollatiEDIArray = value;
            }
        }

        /// <summary>
        /// This is a shortcut to the first item of the list and is not serialized itself. Reading
        /// or writing it while the list is empty throws ArgumentOutOfRangeException. At least one
        /// item must first be added or supplied.
        /// </summary>
        public RegistriBollati RegistriBollatiEDI
        {
            get
            {
                return this.mRegistriBollatiEDIArray[0];
            }
            protected set
            {
                // This replaces element 0 and never adds one. The list length stays the same.
                this.mRegistriBollatiEDIArray[0] = value;
            }
        }

        [DataMember]
        public bool GestioneAttivitaSeparate
        {
            get
            {
                return this.mGestioneAttivitaSeparate;
            }
            set
            {
                if ((this.mGestioneAttivitaSeparate != value))
                {
                    this.RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
                    this.mGestioneAttivitaSeparate = value;
                    this.RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
                }
            }
        }

        [DataMember]
        public bool NumerazioneProgressiva
        {
            get
            {
                return this.mNumerazioneProgressiva;
            }
            set
            {
                if ((this.mNumerazioneProgressiva != value))
                {
                    this.RaiseNotifyPropertyChanging("NumerazioneProgressiva");
                    this.mNumerazioneProgressiva = value;
                    this.RaiseNotifyPropertyChanged("NumerazioneProgressiva");
                }
            }
        }

        [DataMember]
        public bool NumerazioneProgressivaIVA
        {
            get
            {
                return this.mNumerazioneProgressivaIVA;
            }
            set
            {
                if ((this.mNumerazioneProgressivaIVA != value))
                {
                    this.RaiseNotifyPropertyChanging("NumerazioneProgressivaIVA");
                    this.mNumerazioneProgressivaIVA = value;
                    this.RaiseNotifyPropertyChanged("NumerazioneProgressivaIVA");
                }
            }
        }

        [DataMember]
        public string RagioneSocialeBollato
        {
            get
            {
                return this.mRagioneSocialeBollato;
            }
            set
            {
                if ((this.mRagioneSocialeBollato != value))
                {
                    this.RaiseNotifyPropertyChanging("RagioneSocialeBollato");
                    this.mRagioneSocialeBollato = value;
                    this.RaiseNotifyPropertyChanged("RagioneSocialeBollato");
                }
            }
        }

        [DataMember]
        public string CodiceFiscaleBollato
        {
            get
            {
                return this.mCodiceFiscaleBollato;
            }
            set
            {
                if ((this.mCodiceFiscaleBollato != value))
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscaleBollato");
                    this.mCodiceFiscaleBollato = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscaleBollato");
                }
            }
        }

        [DataMember]
        public string PartitaIvaBollato
        {
            get
            {
                return this.mPartitaIvaBollato;
            }
            set
            {
                if ((this.mPartitaIvaBollato != value))
                {
                    this.RaiseNotifyPropertyChanging("PartitaIvaBollato");
                    this.mPartitaIvaBollato = value;
                    this.RaiseNotifyPropertyChanged("PartitaIvaBollato");
                }
            }
        }

        /// <summary>
        /// As an auto-property it raises no notifications. Nothing shown here sets or reads it.
        /// </summary>
        [DataMember]
        public bool ErroreTemplate { get; set; }

        /// <summary>
        /// Tipo di registro della stampa: ogni registro bollato derivato indica il suo.
        /// </summary>
        public virtual Enum.TipoRegistro TipoRegistroDaStampare => Enum.TipoRegistro.Nessuno;

        /// <summary>
        /// Appends to the current list. After the other overload has run, it appends to the list
        /// that caller passed in.
        /// </summary>
        public virtual void SetRegistriBollati(RegistriBollati reg)
        {
            mRegistriBollatiEDIArray.Add(reg);
        }

        public virtual void SetRegistriBollati(List<RegistriBollati> reg)
        {
            // Stores the caller's list itself. Later changes the caller makes to that list show
            // here, and the list built in the constructor is dropped.
            mRegistriBollatiEDIArray = reg;
        }

        /// <summary>
        /// The values are copied through the property setters, so each one that changes raises its
        /// own notifications. The source names NumerazoneProgressiva and NumerazoneProgressivaIva
        /// feed NumerazioneProgressiva and NumerazioneProgressivaIVA.
        /// </summary>
        public void SettaParametriAzienda(ParametriAziendaContabili parametriazienda)
        {
            this.NumerazioneProgressiva = parametriazienda.NumerazoneProgressiva;
            this.NumerazioneProgressivaIVA = parametriazienda.NumerazoneProgressivaIva;
            this.RagioneSocialeBollato = parametriazienda.RagioneSocialeBollato;
            this.CodiceFiscaleBollato = parametriazienda.CodiceFiscaleBollato;
            this.PartitaIvaBollato = parametriazienda.PartitaIvaBollato;
            this.GestioneAttivitaSeparate = parametriazienda.AttivitaSeparate;
        }

        /// <summary>
        /// Returns a new list every time. A Periodo of 0 counts as "no month chosen" and yields one
        /// error tied to Periodo. Derived registers can override this to check a period
        /// differently.
        /// </summary>
        public virtual MessageList ControllaValiditaPeriodo()
        {
            MessageList messageList = new MessageList();
            if (Periodo == 0)
            {
                messageList.Add(new MessageItem("Impostare il mese di elaborazione", -1, "Periodo", MessageType.Error));
            }
            return messageList;
        }

        public virtual MessageList CheckDati()
        {
            // Starting from the period check makes its messages come first, including when an
            // override of ControllaValiditaPeriodo is in place.
            MessageList messageList = ControllaValiditaPeriodo();

            // A start page is required only when the header is printed. For example,
            // IntestaBollato true with NumeroPaginaIniziale 0 gives an error, while IntestaBollato
            // false with 0 is accepted.
            if (IntestaBollato && NumeroPaginaIniziale == 0)
            {
                messageList.Add(new MessageItem("Inserire la pagine da cui iniziare la numerazione dell'intestazione", -1, "NumeroPaginaIniziale", MessageType.Error));
            }

            return messageList;
        }

        /// <summary>
        /// The base validation runs first, then the result of CheckDati is passed to
        /// messageList.Add. An override of CheckDati or ControllaValiditaPeriodo therefore also
        /// changes what this reports.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            messageList.Add(CheckDati());
        }
    }
}
