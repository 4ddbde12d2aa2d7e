/*
 * Holds one company's credit, rating, financial and contact data for an IdAnagrafica, as a
 * serialisable entity whose properties map to columns. Every property follows one pattern: the
 * getter returns a private backing field, and the setter does nothing when the new value equals
 * the stored one; otherwise it raises the changing notification, stores the value and raises the
 * changed notification, through methods inherited from AbstractUpdatableEntity. Because
 * DataContractSerializer writes [DataMember] properties through their setters, deserialising
 * raises the same notifications for each value that differs from the field's default. The last
 * four properties are serialised but have no column mapping.
 */
namespace Pellarex.Anagrafiche {
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    
    /// <summary>
    /// This namespace becomes the XML namespace of the serialised contract, so both ends of a
    /// serialisation must use the same value. Changing it stops the exchange from matching peers
    /// that still use the old namespace.
    /// </summary>
    [DataContract(Namespace = "http://contracts.example/entity")]
    public class DatiAnticipay : AbstractUpdatableEntity {
        
        /// <summary>
        /// Backing fields start at the CLR defaults: 0, false, null, 0m and DateTime.MinValue. In
        /// the code shown they are written only through the setters below, which keeps the
        /// notifications in step with the stored values.
        /// </summary>
        private int mIdAnagrafica;
        
        private int mSeveritaRischio;
        
        private int mSeveritaRating;
        
        private int mUltimoAnnoBilancio;
        
        private bool mAppartieneaGruppo;
        
        private bool mScioglimenti;
        
        private bool mProcedureConcorsuali;
        
        private bool mProtesti;
        
        private bool mPunteggioInRevisione;
        
        private string mDescrizioneRating;
        
        private string mValoreRating;
        
        /// <summary>
        /// This field is not nullable, so a record with no update time holds DateTime.MinValue
        /// rather than null. Callers must test for that value instead of null.
        /// </summary>
        private System.DateTime mUltimoAggiornamento;
        
        private string mNaturaGiuridica;
        
        private decimal mPatrimonioNetto;
        
        private decimal mProfittoNetto;
        
        private decimal mFatturato;
        
        private string mPunteggioRischio;
        
        private string mDescrizionePunteggioRischio;
        
        private string mIndirizzoAzienda;
        
        private string mNomeAzienda;
        
        private string mStatoAzienda;
        
        private string mEmailPec;
        
        /// <summary>
        /// As with mUltimoAggiornamento, an unset start date reads as DateTime.MinValue.
        /// </summary>
        private System.DateTime mDataInizioSplitPayment;
        
        private string mDenominazioneSplitPayment;
        
        private decimal mFidoCommerciale;
        
        private string mMessaggio;
        
        private bool mSuccess;
        
        private string mDescrizioneNaturaGiuridicaAnticipay;
        
        /// <summary>
        /// This is the only field whose type comes from outside System. The setter's inequality
        /// check depends on how TextItem defines !=. If TextItem is a class with no operator, the
        /// check compares references, so an equal but distinct instance still counts as a change
        /// and raises both notifications.
        /// </summary>
        private TextItem mLabelAvvertimentoTryAndBuy;
        
        /// <summary>
        /// [DataMember] makes the serializer read and write this property, and [Column] ties it to
        /// a column of the given name. The properties below repeat this pair except where noted.
        /// </summary>
        [DataMember()]
        [Column(Name="IdAnagrafica")]
        public int IdAnagrafica {
            get {
                return this.mIdAnagrafica;
            }
            set {
                // The guard skips both notifications when the value is unchanged, so assigning 5
                // to a field already holding 5 raises nothing. On a fresh object, assigning 0 is
                // also silent because the field already defaults to 0.
                if ((this.mIdAnagrafica != value)) {
                    // This is raised before the store, so a handler reading IdAnagrafica at this
                    // point still sees the old value. The name passed is the property name, not
                    // the column name, which matters where the two differ further down.
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    // This is raised after the store, so handlers now read the new value. Every
                    // setter in both files keeps this order: changing, store, changed.
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="SeveritaRischio")]
        public int SeveritaRischio {
            get {
                return this.mSeveritaRischio;
            }
            set {
                if ((this.mSeveritaRischio != value)) {
                    this.RaiseNotifyPropertyChanging("SeveritaRischio");
                    this.mSeveritaRischio = value;
                    this.RaiseNotifyPropertyChanged("SeveritaRischio");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="SeveritaRating")]
        public int SeveritaRating {
            get {
                return this.mSeveritaRating;
            }
            set {
                if ((this.mSeveritaRating != value)) {
                    this.RaiseNotifyPropertyChanging("SeveritaRating");
                    this.mSeveritaRating = value;
                    this.RaiseNotifyPropertyChanged("SeveritaRating");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="UltimoAnnoBilancio")]
        public int UltimoAnnoBilancio {
            get {
                return this.mUltimoAnnoBilancio;
            }
            set {
                if ((this.mUltimoAnnoBilancio != value)) {
                    this.RaiseNotifyPropertyChanging("UltimoAnnoBilancio");
                    this.mUltimoAnnoBilancio = value;
                    this.RaiseNotifyPropertyChanged("UltimoAnnoBilancio");
                }
            }
        }
        
        /// <summary>
        /// The column is spelled AppartieneAGruppo, which differs in case from the property name
        /// AppartieneaGruppo. The notifications use the property's spelling, so a listener must
        /// match "AppartieneaGruppo", not the column name.
        /// </summary>
        [DataMember()]
        [Column(Name="AppartieneAGruppo")]
        public bool AppartieneaGruppo {
            get {
                return this.mAppartieneaGruppo;
            }
            set {
                // For bool properties the guard means that setting false on a fresh or
                // deserialised instance raises no notification, because false is the default.
                if ((this.mAppartieneaGruppo != value)) {
                    this.RaiseNotifyPropertyChanging("AppartieneaGruppo");
                    this.mAppartieneaGruppo = value;
                    this.RaiseNotifyPropertyChanged("AppartieneaGruppo");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="Scioglimenti")]
        public bool Scioglimenti {
            get {
                return this.mScioglimenti;
            }
            set {
                if ((this.mScioglimenti != value)) {
                    this.RaiseNotifyPropertyChanging("Scioglimenti");
                    this.mScioglimenti = value;
                    this.RaiseNotifyPropertyChanged("Scioglimenti");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="ProcedureConcorsuali")]
        public bool ProcedureConcorsuali {
            get {
                return this.mProcedureConcorsuali;
            }
            set {
                if ((this.mProcedureConcorsuali != value)) {
                    this.RaiseNotifyPropertyChanging("ProcedureConcorsuali");
                    this.mProcedureConcorsuali = value;
                    this.RaiseNotifyPropertyChanged("ProcedureConcorsuali");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="Protesti")]
        public bool Protesti {
            get {
                return this.mProtesti;
            }
            set {
                if ((this.mProtesti != value)) {
                    this.RaiseNotifyPropertyChanging("Protesti");
                    this.mProtesti = value;
                    this.RaiseNotifyPropertyChanged("Protesti");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="PunteggioInRevisione")]
        public bool PunteggioInRevisione {
            get {
                return this.mPunteggioInRevisione;
            }
            set {
                if ((this.mPunteggioInRevisione != value)) {
                    this.RaiseNotifyPropertyChanging("PunteggioInRevisione");
                    this.mPunteggioInRevisione = value;
                    this.RaiseNotifyPropertyChanged("PunteggioInRevisione");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="DescrizioneRating")]
        public string DescrizioneRating {
            get {
                return this.mDescrizioneRating;
            }
            set {
                // String != compares text, not references, so assigning a different string object
                // with the same characters raises nothing. Null and the empty string count as
                // different, so moving from null to "" raises both notifications.
                if ((this.mDescrizioneRating != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneRating");
                    this.mDescrizioneRating = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneRating");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="ValoreRating")]
        public string ValoreRating {
            get {
                return this.mValoreRating;
            }
            set {
                if ((this.mValoreRating != value)) {
                    this.RaiseNotifyPropertyChanging("ValoreRating");
                    this.mValoreRating = value;
                    this.RaiseNotifyPropertyChanged("ValoreRating");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="UltimoAggiornamento")]
        public System.DateTime UltimoAggiornamento {
            get {
                return this.mUltimoAggiornamento;
            }
            set {
                // DateTime != compares ticks only. Two values with equal ticks but different Kind,
                // such as Local and Utc, count as equal, so the stored value and its Kind are kept
                // and no notification fires.
                if ((this.mUltimoAggiornamento != value)) {
                    this.RaiseNotifyPropertyChanging("UltimoAggiornamento");
                    this.mUltimoAggiornamento = value;
                    this.RaiseNotifyPropertyChanged("UltimoAggiornamento");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="NaturaGiuridica")]
        public string NaturaGiuridica {
            get {
                return this.mNaturaGiuridica;
            }
            set {
                if ((this.mNaturaGiuridica != value)) {
                    this.RaiseNotifyPropertyChanging("NaturaGiuridica");
                    this.mNaturaGiuridica = value;
                    this.RaiseNotifyPropertyChanged("NaturaGiuridica");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="PatrimonioNetto")]
        public decimal PatrimonioNetto {
            get {
                return this.mPatrimonioNetto;
            }
            set {
                // Decimal != compares numeric value and ignores scale. With 1.0m stored, assigning
                // 1.00m is treated as no change, so the field keeps 1.0m and nothing is raised.
                if ((this.mPatrimonioNetto != value)) {
                    this.RaiseNotifyPropertyChanging("PatrimonioNetto");
                    this.mPatrimonioNetto = value;
                    this.RaiseNotifyPropertyChanged("PatrimonioNetto");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="ProfittoNetto")]
        public decimal ProfittoNetto {
            get {
                return this.mProfittoNetto;
            }
            set {
                if ((this.mProfittoNetto != value)) {
                    this.RaiseNotifyPropertyChanging("ProfittoNetto");
                    this.mProfittoNetto = value;
                    this.RaiseNotifyPropertyChanged("ProfittoNetto");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="Fatturato")]
        public decimal Fatturato {
            get {
                return this.mFatturato;
            }
            set {
                if ((this.mFatturato != value)) {
                    this.RaiseNotifyPropertyChanging("Fatturato");
                    this.mFatturato = value;
                    this.RaiseNotifyPropertyChanged("Fatturato");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="PunteggioRischio")]
        public string PunteggioRischio {
            get {
                return this.mPunteggioRischio;
            }
            set {
                if ((this.mPunteggioRischio != value)) {
                    this.RaiseNotifyPropertyChanging("PunteggioRischio");
                    this.mPunteggioRischio = value;
                    this.RaiseNotifyPropertyChanged("PunteggioRischio");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="DescrizionePunteggioRischio")]
        public string DescrizionePunteggioRischio {
            get {
                return this.mDescrizionePunteggioRischio;
            }
            set {
                if ((this.mDescrizionePunteggioRischio != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizionePunteggioRischio");
                    this.mDescrizionePunteggioRischio = value;
                    this.RaiseNotifyPropertyChanged("DescrizionePunteggioRischio");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="IndirizzoAzienda")]
        public string IndirizzoAzienda {
            get {
                return this.mIndirizzoAzienda;
            }
            set {
                if ((this.mIndirizzoAzienda != value)) {
                    this.RaiseNotifyPropertyChanging("IndirizzoAzienda");
                    this.mIndirizzoAzienda = value;
                    this.RaiseNotifyPropertyChanged("IndirizzoAzienda");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="NomeAzienda")]
        public string NomeAzienda {
            get {
                return this.mNomeAzienda;
            }
            set {
                if ((this.mNomeAzienda != value)) {
                    this.RaiseNotifyPropertyChanging("NomeAzienda");
                    this.mNomeAzienda = value;
                    this.RaiseNotifyPropertyChanged("NomeAzienda");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="StatoAzienda")]
        public string StatoAzienda {
            get {
                return this.mStatoAzienda;
            }
            set {
                if ((this.mStatoAzienda != value)) {
                    this.RaiseNotifyPropertyChanging("StatoAzienda");
                    this.mStatoAzienda = value;
                    this.RaiseNotifyPropertyChanged("StatoAzienda");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="EmailPec")]
        public string EmailPec {
            get {
                return this.mEmailPec;
            }
            set {
                if ((this.mEmailPec != value)) {
                    this.RaiseNotifyPropertyChanging("EmailPec");
                    this.mEmailPec = value;
                    this.RaiseNotifyPropertyChanged("EmailPec");
                }
            }
        }
        
        /// <summary>
        /// This is mapped to the column DataInizioSP, while serialisation and notifications use the
        /// name DataInizioSplitPayment.
        /// </summary>
        [DataMember()]
        [Column(Name="DataInizioSP")]
        public System.DateTime DataInizioSplitPayment {
            get {
                return this.mDataInizioSplitPayment;
            }
            set {
                if ((this.mDataInizioSplitPayment != value)) {
                    this.RaiseNotifyPropertyChanging("DataInizioSplitPayment");
                    this.mDataInizioSplitPayment = value;
                    this.RaiseNotifyPropertyChanged("DataInizioSplitPayment");
                }
            }
        }
        
        /// <summary>
        /// Likewise, this is mapped to DenominazioneSP but serialised and notified as
        /// DenominazioneSplitPayment.
        /// </summary>
        [DataMember()]
        [Column(Name="DenominazioneSP")]
        public string DenominazioneSplitPayment {
            get {
                return this.mDenominazioneSplitPayment;
            }
            set {
                if ((this.mDenominazioneSplitPayment != value)) {
                    this.RaiseNotifyPropertyChanging("DenominazioneSplitPayment");
                    this.mDenominazioneSplitPayment = value;
                    this.RaiseNotifyPropertyChanged("DenominazioneSplitPayment");
                }
            }
        }
        
        [DataMember()]
        [Column(Name="FidoCommerciale")]
        public decimal FidoCommerciale {
            get {
                return this.mFidoCommerciale;
            }
            set {
                if ((this.mFidoCommerciale != value)) {
                    this.RaiseNotifyPropertyChanging("FidoCommerciale");
                    this.mFidoCommerciale = value;
                    this.RaiseNotifyPropertyChanged("FidoCommerciale");
                }
            }
        }
        
        /// <summary>
        /// From here on the properties have [DataMember] but no [Column]. They travel with the
        /// serialised object, but this class ties them to no table column.
        /// </summary>
        [DataMember()]
        public string Messaggio {
            get {
                return this.mMessaggio;
            }
            set {
                if ((this.mMessaggio != value)) {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    this.mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
        
        /// <summary>
        /// Success defaults to false, so an instance where it was never assigned reads as false.
        /// Setting false on such an instance raises no notification.
        /// </summary>
        [DataMember()]
        public bool Success {
            get {
                return this.mSuccess;
            }
            set {
                if ((this.mSuccess != value)) {
                    this.RaiseNotifyPropertyChanging("Success");
                    this.mSuccess = value;
                    this.RaiseNotifyPropertyChanged("Success");
                }
            }
        }
        
        [DataMember()]
        public string DescrizioneNaturaGiuridicaAnticipay {
            get {
                return this.mDescrizioneNaturaGiuridicaAnticipay;
            }
            set {
                if ((this.mDescrizioneNaturaGiuridicaAnticipay != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneNaturaGiuridicaAnticipay");
                    this.mDescrizioneNaturaGiuridicaAnticipay = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneNaturaGiuridicaAnticipay");
                }
            }
        }
        
        /// <summary>
        /// This is serialised with the entity but, like the three properties before it, has no
        /// column mapping.
        /// </summary>
        [DataMember()]
        public TextItem LabelAvvertimentoTryAndBuy {
            get {
                return this.mLabelAvvertimentoTryAndBuy;
            }
            set {
                if ((this.mLabelAvvertimentoTryAndBuy != value)) {
                    this.RaiseNotifyPropertyChanging("LabelAvvertimentoTryAndBuy");
                    this.mLabelAvvertimentoTryAndBuy = value;
                    this.RaiseNotifyPropertyChanged("LabelAvvertimentoTryAndBuy");
                }
            }
        }
    }
}
