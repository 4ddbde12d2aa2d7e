/*
 * Holds the serializable parameters of a margin VAT register report and checks them before the
 * report runs. OnIsValid first runs the base checks, then adds what CheckDati returns, and finally
 * requires a SezionaleIva unless TuttiSezionali is set. CheckDati itself starts from the year and
 * period checks of ControllaValiditaPeriodo and adds the header page check. SetRegistriBollati
 * stores the register list and derives the two all-sections flags from it, SettaParametriAzienda
 * copies the company header fields, and SetPeriodoTrimestrale picks Periodo from the application
 * date, using the per-year ParametriIvaTrimestrali map to choose between monthly and quarterly
 * periods. Most setters raise changing and changed notifications only when the new value differs;
 * the auto-properties and the register list setters raise none.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita {
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RegistroIvaAlMargineGlobaleReportEntity : InvioMailBaseReportEntity {
        #region Constructor

        public RegistroIvaAlMargineGlobaleReportEntity()
            : base() {
            // The map has to exist before SetPeriodoTrimestrale runs, because that method calls
            // TryGetValue on it without a null check.
            ParametriIvaTrimestrali = new Dictionary<short, bool>();
        }

        #endregion // constructor

        #region Overrides

        /// <summary>
        /// Messages come in a fixed order: base results, then those from CheckDati, then the
        /// sectional error. With TuttiSezionali false, a null, empty or whitespace-only
        /// SezionaleIva such as "  " adds the error; with TuttiSezionali true the sectional is not
        /// looked at.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) {
            base.OnIsValid(messageList);
            messageList.Add(CheckDati());
            if (!TuttiSezionali && string.IsNullOrWhiteSpace(SezionaleIva)) {
                messageList.Add(new MessageItem("Sezionale Iva è un valore richiesto", -1, MessageType.Error, SezionaleIva));
            }
        }

        #endregion // overrides

        #region Properties

        /// <summary>
        /// Zero means no year has been chosen and is reported by ControllaValiditaPeriodo; the
        /// value is also the key SetPeriodoTrimestrale looks up in ParametriIvaTrimestrali.
        /// </summary>
        short mAnno;
        [DataMember]
        public short Anno {
            get {
                return mAnno;
            }
            set {
                if (!(mAnno == value)) {
                    RaiseNotifyPropertyChanging(() => this.Anno);
                    mAnno = value;
                    RaiseNotifyPropertyChanged(() => this.Anno);
                }
            }
        }

        /// <summary>
        /// Written by SetPeriodoTrimestrale as a month-based number taken from the application
        /// date; ControllaValiditaPeriodo does not check it.
        /// </summary>
        short mPeriodo;
        [DataMember]
        public short Periodo {
            get {
                return mPeriodo;
            }
            set {
                if (!(mPeriodo == value)) {
                    RaiseNotifyPropertyChanging(() => this.Periodo);
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged(() => this.Periodo);
                }
            }
        }

        TipoElaborazioneBollati mTipoElaborazione;
        [DataMember]
        public TipoElaborazioneBollati TipoElaborazione {
            get {
                return mTipoElaborazione;
            }
            set {
                if (!(mTipoElaborazione == value)) {
                    RaiseNotifyPropertyChanging(() => this.TipoElaborazione);
                    mTipoElaborazione = value;
                    RaiseNotifyPropertyChanged(() => this.TipoElaborazione);
                }
            }
        }

        /// <summary>
        /// Unlike Periodo, this value carries the Column and Required attributes, and it is the
        /// period field that ControllaValiditaPeriodo rejects when it is zero.
        /// </summary>
        short mPeriodoTabellato;
        [DataMember]
        [Column(Name = "PeriodoTabellato")]
        [Required]
        public short PeriodoTabellato {
            get {
                return mPeriodoTabellato;
            }
            set {
                if (!(mPeriodoTabellato == value)) {
                    RaiseNotifyPropertyChanging(() => this.PeriodoTabellato);
                    mPeriodoTabellato = value;
                    RaiseNotifyPropertyChanged(() => this.PeriodoTabellato);
                }
            }
        }

        /// <summary>
        /// SetPeriodoTrimestrale can overwrite this from ParametriIvaTrimestrali. When the map has
        /// no entry for Anno, the value set here is kept and still decides how the period is
        /// computed.
        /// </summary>
        bool mTrimestrale;

        [DataMember]
        public bool Trimestrale {
            get {
                return mTrimestrale;
            }
            set {
                if (!(mTrimestrale == value)) {
                    RaiseNotifyPropertyChanging(() => this.Trimestrale);
                    mTrimestrale = value;
                    RaiseNotifyPropertyChanged(() => this.Trimestrale);
                }
            }
        }

        int mPeriodoDa;
        [DataMember]
        public int PeriodoDa {
            get {
                return mPeriodoDa;
            }
            set {
                if (!(mPeriodoDa == value)) {
                    RaiseNotifyPropertyChanging(() => this.PeriodoDa);
                    mPeriodoDa = value;
                    RaiseNotifyPropertyChanged(() => this.PeriodoDa);
                }
            }
        }

        int mPeriodoA;
        [DataMember]
        public int PeriodoA {
            get {
                return mPeriodoA;
            }
            set {
                if (!(mPeriodoA == value)) {
                    RaiseNotifyPropertyChanging(() => this.PeriodoA);
                    mPeriodoA = value;
                    RaiseNotifyPropertyChanged(() => this.PeriodoA);
                }
            }
        }

        TipoRegistro mTipoRegistro;
        [DataMember]
        public TipoRegistro TipoRegistro {
            get {
                return mTipoRegistro;
            }
            set {
                if (!(mTipoRegistro == value)) {
                    RaiseNotifyPropertyChanging(() => this.TipoRegistro);
                    mTipoRegistro = value;
                    RaiseNotifyPropertyChanged(() => this.TipoRegistro);
                }
            }
        }

        string mSezionaleIva;
        [DataMember]
        public string SezionaleIva {
            get {
                return mSezionaleIva;
            }
            set {
                if (!(mSezionaleIva == value)) {
                    RaiseNotifyPropertyChanging(() => this.SezionaleIva);
                    mSezionaleIva = value;
                    RaiseNotifyPropertyChanged(() => this.SezionaleIva);
                }
            }
        }

        /// <summary>
        /// When true, OnIsValid no longer requires SezionaleIva.
        /// </summary>
        bool mTuttiSezionali;
        [DataMember]
        public bool TuttiSezionali {
            get {
                return mTuttiSezionali;
            }
            set {
                if (!(mTuttiSezionali == value)) {
                    RaiseNotifyPropertyChanging(() => this.TuttiSezionali);
                    mTuttiSezionali = value;
                    RaiseNotifyPropertyChanged(() => this.TuttiSezionali);
                }
            }
        }

        bool mStampaRiepilogoMargini;
        [DataMember]
        public bool StampaRiepilogoMargini {
            get {
                return mStampaRiepilogoMargini;
            }
            set {
                if (!(mStampaRiepilogoMargini == value)) {
                    RaiseNotifyPropertyChanging(() => this.StampaRiepilogoMargini);
                    mStampaRiepilogoMargini = value;
                    RaiseNotifyPropertyChanged(() => this.StampaRiepilogoMargini);
                }
            }
        }

        /// <summary>
        /// Exposed to report formulas as StampaIntestazione; when true, CheckDati requires a
        /// NumeroPaginaIniziale other than zero.
        /// </summary>
        bool mIntestaBollato;
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = @"StampaIntestazione")]
        public bool IntestaBollato {
            get {
                return mIntestaBollato;
            }
            set {
                if (!(mIntestaBollato == value)) {
                    RaiseNotifyPropertyChanging(() => this.IntestaBollato);
                    mIntestaBollato = value;
                    RaiseNotifyPropertyChanged(() => this.IntestaBollato);
                }
            }
        }

        /// <summary>
        /// Zero counts as missing in CheckDati, but only while IntestaBollato is true.
        /// </summary>
        int mNumeroPaginaIniziale;
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, IgnoreIfDefault = true)]
        public int NumeroPaginaIniziale {
            get {
                return mNumeroPaginaIniziale;
            }
            set {
                if (!(mNumeroPaginaIniziale == value)) {
                    RaiseNotifyPropertyChanging(() => this.NumeroPaginaIniziale);
                    mNumeroPaginaIniziale = value;
                    RaiseNotifyPropertyChanged(() => this.NumeroPaginaIniziale);
                }
            }
        }

        /// <summary>
        /// SettaParametriAzienda fills this and the next two header fields together; each is
        /// exposed to report formulas under the shorter name given in its attribute.
        /// </summary>
        string mCodiceFiscaleBollato;
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = @"CodFisc")]
        public string CodiceFiscaleBollato {
            get {
                return mCodiceFiscaleBollato;
            }
            set {
                if (!(mCodiceFiscaleBollato == value)) {
                    RaiseNotifyPropertyChanging(() => this.CodiceFiscaleBollato);
                    mCodiceFiscaleBollato = value;
                    RaiseNotifyPropertyChanged(() => this.CodiceFiscaleBollato);
                }
            }
        }

        string mPartitaIvaBollato;
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "PIva")]
        public string PartitaIvaBollato {
            get {
                return mPartitaIvaBollato;
            }
            set {
                if (!(mPartitaIvaBollato == value)) {
                    RaiseNotifyPropertyChanging(() => this.PartitaIvaBollato);
                    mPartitaIvaBollato = value;
                    RaiseNotifyPropertyChanged(() => this.PartitaIvaBollato);
                }
            }
        }

        string mRagioneSocialeBollato;
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = @"RagSociale")]
        public string RagioneSocialeBollato {
            get {
                return mRagioneSocialeBollato;
            }
            set {
                if (!(mRagioneSocialeBollato == value)) {
                    RaiseNotifyPropertyChanging(() => this.RagioneSocialeBollato);
                    mRagioneSocialeBollato = value;
                    RaiseNotifyPropertyChanged(() => this.RagioneSocialeBollato);
                }
            }
        }

        /// <summary>
        /// Derived by SetRegistriBollati: true only when no register in the list has
        /// PeriodoCorrenteDefinitivo equal to false. The flag below follows the same rule for
        /// PeriodoPrecedenteDefinitivo.
        /// </summary>
        bool mPeriodoCorrenteDefinitivoTuttiSezionali;
        [DataMember]
        public bool PeriodoCorrenteDefinitivoTuttiSezionali {
            get {
                return mPeriodoCorrenteDefinitivoTuttiSezionali;
            }
            set {
                if (!(mPeriodoCorrenteDefinitivoTuttiSezionali == value)) {
                    RaiseNotifyPropertyChanging(() => this.PeriodoCorrenteDefinitivoTuttiSezionali);
                    mPeriodoCorrenteDefinitivoTuttiSezionali = value;
                    RaiseNotifyPropertyChanged(() => this.PeriodoCorrenteDefinitivoTuttiSezionali);
                }
            }
        }

        bool mPeriodoPrecedenteDefinitivoTuttiSezionali;
        [DataMember]
        public bool PeriodoPrecedenteDefinitivoTuttiSezionali {
            get {
                return mPeriodoPrecedenteDefinitivoTuttiSezionali;
            }
            set {
                if (!(mPeriodoPrecedenteDefinitivoTuttiSezionali == value)) {
                    RaiseNotifyPropertyChanging(() => this.PeriodoPrecedenteDefinitivoTuttiSezionali);
                    mPeriodoPrecedenteDefinitivoTuttiSezionali = value;
                    RaiseNotifyPropertyChanged(() => this.PeriodoPrecedenteDefinitivoTuttiSezionali);
                }
            }
        }

        bool mAbilitaConservazioneSostitutiva;
        [DataMember]
        public bool AbilitaConservazioneSostitutiva {
            get {
                return mAbilitaConservazioneSostitutiva;
            }
            set {
                if (!(mAbilitaConservazioneSostitutiva == value)) {
                    RaiseNotifyPropertyChanging(() => this.AbilitaConservazioneSostitutiva);
                    mAbilitaConservazioneSostitutiva = value;
                    RaiseNotifyPropertyChanged(() => this.AbilitaConservazioneSostitutiva);
                }
            }
        }

        /// <summary>
        /// Normally assigned through SetRegistriBollati, which also recomputes the two all-sections
        /// flags. The protected setter replaces the list without recomputing them and without
        /// raising notifications.
        /// </summary>
        protected List<RegistriBollati> mRegistriBollatiEDIArray;
        [DataMember]
        public List<RegistriBollati> RegistriBollatiEDIArray {
            get {
                return mRegistriBollatiEDIArray;
            }
            protected set {
                mRegistriBollatiEDIArray = value;
            }
        }

        /// <summary>
        /// Shortcut to the first register in the list. Reading or writing it throws when the list
        /// is null or empty. It has no DataMember attribute, so it is not serialized on its own;
        /// only the list is.
        /// </summary>
        public RegistriBollati RegistriBollatiEDI {
            get {
                return mRegistriBollatiEDIArray[0];
            }
            protected set {
                mRegistriBollatiEDIArray[0] = value;
            }
        }

        /// <summary>
        /// Maps a year to whether VAT periods are quarterly for that year; SetPeriodoTrimestrale
        /// reads it with Anno as the key.
        /// </summary>
        [DataMember]
        public Dictionary<short, bool> ParametriIvaTrimestrali { get; set; }

        /// <summary>
        /// Plain auto-property with no change notification and no DataMember attribute, so
        /// DataContract serialization leaves it out.
        /// </summary>
        public bool LiquidazioneDefinitiva { get; set; }
       
        #endregion // properties

        #region Methods

        /// <summary>
        /// Exists with the "== false" test finds any register that is not definitive, and negating
        /// the result gives the all-sections flag. Example: flags [true, false] give false and
        /// [true, true] give true. An empty list gives true, because Exists finds nothing. A null
        /// list throws at the first Exists call, after the field has already been set to null.
        /// </summary>
        public void SetRegistriBollati(List<RegistriBollati> registriBollatiEDI) {
            mRegistriBollatiEDIArray = registriBollatiEDI;
            PeriodoCorrenteDefinitivoTuttiSezionali = !registriBollatiEDI.Exists(r => r.PeriodoCorrenteDefinitivo == false);
            PeriodoPrecedenteDefinitivoTuttiSezionali = !registriBollatiEDI.Exists(r => r.PeriodoPrecedenteDefinitivo == false);
        }
        /// <summary>
        /// Copies the three header values in turn, and each setter notifies only if its value
        /// changes. A null argument throws before anything is copied.
        /// </summary>
        public void SettaParametriAzienda(ParametriAziendaContabili parametriazienda) {
            RagioneSocialeBollato = parametriazienda.RagioneSocialeBollato;
            CodiceFiscaleBollato = parametriazienda.CodiceFiscaleBollato;
            PartitaIvaBollato = parametriazienda.PartitaIvaBollato;
        }

        /// <summary>
        /// Virtual, so a derived entity can override it. This implementation always begins with the
        /// new list from ControllaValiditaPeriodo, so an override that calls the base keeps the
        /// year and period messages.
        /// </summary>
        public virtual MessageList CheckDati() {

            MessageList messageList = ControllaValiditaPeriodo();

            if (IntestaBollato && NumeroPaginaIniziale == 0) {
                messageList.Add(new MessageItem(@"Inserire la pagine da cui iniziare la numerazione dell'intestazione", -1, "NumeroPaginaIniziale", MessageType.Error));
            }

            return messageList;
        }

        /// <summary>
        /// Returns a new list on each call, empty when both values are set. Zero counts as unset,
        /// so Anno 0 together with PeriodoTabellato 0 yields two error messages, one for each field
        /// name.
        /// </summary>
        public MessageList ControllaValiditaPeriodo() {
            MessageList messageList = new MessageList();
            if (Anno == 0) {
                messageList.Add(new MessageItem("Impostare l'anno di elaborazione", -1, "Anno", MessageType.Error));
            }

            if (PeriodoTabellato == 0) {
                messageList.Add(new MessageItem("Impostare il periodo di elaborazione", -1, "PeriodoTabellato", MessageType.Error));
            }
            return messageList;
        }

        public void SetPeriodoTrimestrale() {
            bool trim;
            // When the map holds Anno, its stored flag overwrites Trimestrale. When it does not,
            // Trimestrale keeps its current value instead of resetting to false.
            if (ParametriIvaTrimestrali.TryGetValue(Anno, out trim)) {
                Trimestrale = trim;
            }
            // In the quarterly case, the application month is passed to PeriodoTrimestre and that
            // result to UltimoMeseTrimestre. In the monthly case, the month is used directly, so
            // an application date in month 3 gives Periodo 3.
            if (Trimestrale) {
                Periodo =(short)Common.DateUtility.UltimoMeseTrimestre(Common.DateUtility.PeriodoTrimestre(UserContext.Current.DataApplicazione.Month));
            } else {
                Periodo = (short)UserContext.Current.DataApplicazione.Month;
            }
        }
        #endregion
    }
}
