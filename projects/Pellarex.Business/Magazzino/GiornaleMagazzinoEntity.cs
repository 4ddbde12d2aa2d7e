/*
 * Gathers the parameters of a print run as a data-contract entity derived from
 * InvioMailBaseReportEntity: year, period, row range, header data, page numbering and
 * TipoElaborazione. SettaParametriAzienda fills the header fields and Magazzino from a
 * ParametriAziendaMagazzino. SetRegistriBollati attaches the RegistriBollati state that OnIsValid
 * consults. OnIsValid runs the base checks, then adds an error for a Definitiva run when that
 * state's GiornaleMagazzinoStampatoCorrenteSuccessivo flag is true. CheckDati is a separate
 * virtual path: it checks Periodo through ControllaValiditaPeriodo and checks the starting page
 * when IntestaBollato is set.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GiornaleMagazzinoEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Only chains to the base constructor. All fields start at their CLR defaults, so Periodo
        /// and NumeroPaginaIniziale are 0 and TipoElaborazione holds its zero value until set.
        /// </summary>
        public GiornaleMagazzinoEntity():base()
        {

        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Base checks run first, so their messages precede the one added below in messageList.
            base.OnIsValid(messageList);

            // The && short-circuits, so RegistriBollatiEDI is read only for a Definitiva run. In
            // that case SetRegistriBollati must have been called first; otherwise the null
            // property is dereferenced and a NullReferenceException is thrown. For any other
            // TipoElaborazione the registry state is ignored.
            if (this.TipoElaborazione == TipoElaborazioneBollati.Definitiva && RegistriBollatiEDI.GiornaleMagazzinoStampatoCorrenteSuccessivo)
            {
                // Uses the MessageItem overload without a property name, unlike the messages in
                // ControllaValiditaPeriodo and CheckDati, which name the field they refer to.
                messageList.Add(new MessageItem("Il Libro Giornale del periodo o successivo è già stato stampato in definitivo", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// In this class the field is written only by SetRegistriBollati and the protected setter.
        /// </summary>
        private RegistriBollati mRegistriBollatiEDI;
        /// <summary>
        /// Serialized with the entity even though outside code cannot assign it through the
        /// property, because the setter is protected.
        /// </summary>
        [DataMember]
        public RegistriBollati RegistriBollatiEDI
        {
            get { return mRegistriBollatiEDI; }
            protected set { mRegistriBollatiEDI = value; }
        }

        /// <summary>
        /// Writes the field directly, bypassing the property, so no change notifications are
        /// raised. Passing null leaves a later Definitiva validation reading a null reference.
        /// </summary>
        public void SetRegistriBollati(RegistriBollati reg)
        {
            mRegistriBollatiEDI = reg;
        }

        /// <summary>
        /// Copies five values through the public setters, so each one that differs raises its own
        /// changing/changed pair; a null parametriazienda throws on the first read. Magazzino
        /// receives MagazzinoDefault and is the property marked Required with StringLen(80).
        /// </summary>
        public void SettaParametriAzienda(ParametriAziendaMagazzino parametriazienda)
        {
            this.NumerazioneProgressiva = parametriazienda.NumerazioneProgressivaMagazzino;
            this.RagioneSocialeBollato = parametriazienda.RagioneSocialeBollato;
            this.CodiceFiscaleBollato = parametriazienda.CodiceFiscaleBollato;
            this.PartitaIvaBollato = parametriazienda.PartitaIvaBollato;
            this.Magazzino = parametriazienda.MagazzinoDefault;
        }

        #region VARIABLES       

        /// <summary>
        /// Backing fields for the properties below; none is initialized, so strings start null,
        /// numbers 0 and bools false.
        /// </summary>
        private bool mNumerazioneProgressiva;
        private string mRagioneSocialeBollato;
        private string mCodiceFiscaleBollato;
        private string mPartitaIvaBollato;
        private short mAnno;
        /// <summary>
        /// Zero is the value ControllaValiditaPeriodo treats as not set.
        /// </summary>
        private short mPeriodo;
        private string mMagazzino;
        /// <summary>
        /// Row bounds are short, so each ranges from -32768 to 32767; this class does not check
        /// that DallaRiga is not above AllaRiga.
        /// </summary>
        private short mDallaRiga;
        private short mAllaRiga;
        private bool mIntestaBollato;
        private int mNumeroPaginaIniziale;
        private TipoElaborazioneBollati mTipoElaborazione;
        private bool mAbilitaConservazioneSostitutiva;
        #endregion

        #region
        [DataMember]
        public bool NumerazioneProgressiva
        {
            get { return mNumerazioneProgressiva; }
            set
            {
                if (mNumerazioneProgressiva != value)
                {
                    RaiseNotifyPropertyChanging("NumerazioneProgressiva");
                    mNumerazioneProgressiva = value;
                    RaiseNotifyPropertyChanged("NumerazioneProgressiva");
                }
            }
        }

        [DataMember]
        public string RagioneSocialeBollato
        {
            get { return mRagioneSocialeBollato; }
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
        [DataMember]
        public string CodiceFiscaleBollato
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
        [DataMember]
        public string PartitaIvaBollato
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
        /// <summary>
        /// No check in this class requires Anno to be non-zero, unlike Periodo.
        /// </summary>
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
        /// The only property here marked Required; SettaParametriAzienda fills it from
        /// MagazzinoDefault.
        /// </summary>
        [DataMember]
        [Required]
        [StringLen(80)]
        public string Magazzino
        {
            get { return mMagazzino; }
            set
            {
                if (mMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("Magazzino");
                    mMagazzino = value;
                    RaiseNotifyPropertyChanged("Magazzino");
                }
            }
        }
        /// <summary>
        /// Both row bounds map from input properties with their own names, DallaRiga and AllaRiga.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "DallaRiga")]
        public short DallaRiga
        {
            get { return mDallaRiga; }
            set
            {
                if (mDallaRiga != value)
                {
                    RaiseNotifyPropertyChanging("DallaRiga");
                    mDallaRiga = value;
                    RaiseNotifyPropertyChanged("DallaRiga");
                }
            }
        }
        [DataMember]
        [MapInputProperty(SourcePropertyName = "AllaRiga")]
        public short AllaRiga
        {
            get { return mAllaRiga; }
            set
            {
                if (mAllaRiga != value)
                {
                    RaiseNotifyPropertyChanging("AllaRiga");
                    mAllaRiga = value;
                    RaiseNotifyPropertyChanged("AllaRiga");
                }
            }
        }
        /// <summary>
        /// When true, CheckDati requires NumeroPaginaIniziale to be non-zero.
        /// </summary>
        [DataMember]
        public bool IntestaBollato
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
        /// CheckDati rejects only zero, and only when IntestaBollato is set; a negative value
        /// passes.
        /// </summary>
        [DataMember]
        public int NumeroPaginaIniziale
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
        /// Selecting Definitiva is what makes OnIsValid read RegistriBollatiEDI.
        /// </summary>
        [DataMember]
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

        [DataMember]
        public bool AbilitaConservazioneSostitutiva
        {
            get { return mAbilitaConservazioneSostitutiva; }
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
        #endregion

        #region CONSTRUCTORS

        #endregion

        #region METHODS
        /// <summary>
        /// Returns a new list holding one Periodo error when Periodo is 0, and an empty list
        /// otherwise; any non-zero value, negative included, passes. Because the method is virtual,
        /// an override also changes the list CheckDati starts from.
        /// </summary>
        public virtual MessageList ControllaValiditaPeriodo()
        {
            MessageList messages = new MessageList();
            if (this.Periodo == 0)
            {
                messages.Add(new MessageItem("Impostare il mese di elaborazione", -1, "Periodo", MessageType.Error));
            }
            return messages;
        }
        /// <summary>
        /// Independent of OnIsValid: it neither calls it nor repeats the Definitiva check, so a
        /// caller that needs both must invoke both.
        /// </summary>
        public virtual MessageList CheckDati()
        {
            #region
            // Starts from the period check's list and appends to it, so the caller gets both kinds
            // of error in one list. Example: Periodo = 0, IntestaBollato = true and
            // NumeroPaginaIniziale = 0 yield two errors, Periodo first. With IntestaBollato =
            // false the page is not checked at all.
            MessageList messages = this.ControllaValiditaPeriodo();
            if (this.IntestaBollato && this.NumeroPaginaIniziale == 0)
            {
                messages.Add(new MessageItem("Inserire la pagine da cui iniziare la numerazione dell'intestazione", -1, "NumeroPaginaIniziale", MessageType.Error));

            }

            #endregion
            return messages;
        }
        #endregion
    }
}
