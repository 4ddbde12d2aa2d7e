/*
 * Holds a flat set of extra settings attached to one anagrafica record (IdAnagrafica): flags,
 * codes, day and month numbers, ids, discounts, foreign and fiscal-representative address data.
 * Every backed property follows one pattern. The setter compares the incoming value with its
 * private field and does nothing when they are equal. Otherwise it calls
 * RaiseNotifyPropertyChanging, assigns the field, then calls RaiseNotifyPropertyChanged, passing
 * the property's own name each time. Categoria and the three TextItem label properties are
 * auto-properties with no Column attribute and no notifications. No member reads another, so the
 * only ordering rule is the changing-assign-changed sequence inside each setter.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// DataContractSerializer only writes the members marked DataMember. The contract namespace
    /// given here is part of the serialized names, so changing it stops exchange with any peer
    /// built against the current value. RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged
    /// are not declared in this class and are reached through AbstractUpdatableEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AltriDati : AbstractUpdatableEntity
    {
        /// <summary>
        /// Runs the base constructor first, then gives each instance its own three TextItem
        /// objects, so two entities never share a label. DataContractSerializer does not run
        /// constructors when it deserializes. A deserialized instance therefore gets its labels
        /// only from the serialized data, and they stay null if the data lacks them.
        /// </summary>
        public AltriDati() : base()
        {
            this.LabelIPeriodoEsclusione = new TextItem("I Periodo");
            this.LabelIIPeriodoEsclusione = new TextItem("II Periodo");
            // The three captions are fixed literals. Nothing else in this class reads or changes
            // the label properties after they are assigned here.
            this.LabelGiornoForzaScadenza = new TextItem("Giorno del mese in cui forzare le scadenze");
        }

        /// <summary>
        /// Backing field for AccorpaArticoli. A new instance starts at false, the default for bool,
        /// until a value is set.
        /// </summary>
        private bool mAccorpaArticoli;
        [DataMember]
        [Column(Name = "AccorpaArticoli")]
        public bool AccorpaArticoli
        {
            get { return this.mAccorpaArticoli; }
            set
            {
                // The equality guard makes repeated assignments silent: setting true twice raises
                // the pair of notifications once. Changing is raised before the field changes, so
                // code running inside that call reads the old value through the getter. Changed
                // comes after the assignment and sees the new value.
                if (this.mAccorpaArticoli != value) 
                {
                    RaiseNotifyPropertyChanging("AccorpaArticoli");
                    this.mAccorpaArticoli = value;
                    RaiseNotifyPropertyChanged("AccorpaArticoli");
                }
            }
        }

        /// <summary>
        /// AccorpaServizi is a separate flag from AccorpaArticoli. Setting one never touches the
        /// other, so all four combinations can be stored.
        /// </summary>
        private bool mAccorpaServizi;
        [DataMember]
        [Column(Name = "AccorpaServizi")]
        public bool AccorpaServizi
        {
            get { return this.mAccorpaServizi; }
            set
            {
                if (this.mAccorpaServizi != value) 
                {
                    RaiseNotifyPropertyChanging("AccorpaServizi");
                    this.mAccorpaServizi = value;
                    RaiseNotifyPropertyChanged("AccorpaServizi");
                }
            }
        }

        /// <summary>
        /// The property is named AggiungiBolli while its Column attribute says AddBolli. The
        /// notification strings use the property name, not the column name. They are literals, not
        /// nameof, so renaming the property means editing both strings by hand.
        /// </summary>
        private bool mAggiungiBolli;
        [DataMember]
        [Column(Name = "AddBolli")]
        public bool AggiungiBolli
        {
            get { return this.mAggiungiBolli; }
            set
            {
                if (this.mAggiungiBolli != value)
                {
                    RaiseNotifyPropertyChanging("AggiungiBolli");
                    this.mAggiungiBolli = value;
                    RaiseNotifyPropertyChanged("AggiungiBolli");
                }
            }
        }

        /// <summary>
        /// Like AggiungiBolli, the property name uses Aggiungi while the column name uses Add. The
        /// strings passed to the Raise methods must follow the property name.
        /// </summary>
        private bool mAggiungiIvaSuOmaggi;
        [DataMember]
        [Column(Name = "AddIvaSuOmaggi")]
        public bool AggiungiIvaSuOmaggi
        {
            get { return this.mAggiungiIvaSuOmaggi; }
            set
            {
                if (this.mAggiungiIvaSuOmaggi != value)
                {
                    RaiseNotifyPropertyChanging("AggiungiIvaSuOmaggi");
                    this.mAggiungiIvaSuOmaggi = value;
                    RaiseNotifyPropertyChanged("AggiungiIvaSuOmaggi");
                }
            }
        }

        /// <summary>
        /// The same Aggiungi and Add naming split applies here. The field defaults to false on a
        /// new instance.
        /// </summary>
        private bool mAggiungiSpeseIncasso;
        [DataMember]
        [Column(Name = "AddSpeseIncasso")]
        public bool AggiungiSpeseIncasso
        {
            get { return this.mAggiungiSpeseIncasso; }
            set
            {
                if (this.mAggiungiSpeseIncasso != value)
                {
                    RaiseNotifyPropertyChanging("AggiungiSpeseIncasso");
                    this.mAggiungiSpeseIncasso = value;
                    RaiseNotifyPropertyChanged("AggiungiSpeseIncasso");
                }
            }
        }

        /// <summary>
        /// Property, field and column all share the name AutorizzaRID. The flag defaults to false.
        /// </summary>
        private bool mAutorizzaRID;
        [DataMember]
        [Column(Name = "AutorizzaRID")]
        public bool AutorizzaRID
        {
            get { return this.mAutorizzaRID; }
            set
            {
                if (this.mAutorizzaRID != value)
                {
                    RaiseNotifyPropertyChanging("AutorizzaRID");
                    this.mAutorizzaRID = value;
                    RaiseNotifyPropertyChanged("AutorizzaRID");
                }
            }
        }

        /// <summary>
        /// An unset DataSottoscrizione holds DateTime.MinValue, not null, because DateTime is a
        /// value type. Callers need to treat MinValue as the empty case.
        /// </summary>
        private DateTime mDataSottoscrizione;
        [DataMember]
        [Column(Name = "DataSottoscrizione")]
        public DateTime DataSottoscrizione
        {
            get { return this.mDataSottoscrizione; }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind. If the field holds
                // 2020-01-01 00:00 Local and the same ticks arrive as Utc, the guard sees them as
                // equal, and the field keeps Kind Local with no notifications.
                if (this.mDataSottoscrizione != value)
                {
                    RaiseNotifyPropertyChanging("DataSottoscrizione");
                    this.mDataSottoscrizione = value;
                    RaiseNotifyPropertyChanged("DataSottoscrizione");
                }
            }
        }

        /// <summary>
        /// Stored as short, so any value from -32768 to 32767 is accepted. The setter applies no
        /// further check and the default is 0.
        /// </summary>
        private short mCassaCorrispettivi;
        [DataMember]
        [Column(Name = "CassaCorrispettivi")]
        public short CassaCorrispettivi
        {
            get { return this.mCassaCorrispettivi; }
            set
            {
                if (this.mCassaCorrispettivi != value)
                {
                    RaiseNotifyPropertyChanging("CassaCorrispettivi");
                    this.mCassaCorrispettivi = value;
                    RaiseNotifyPropertyChanged("CassaCorrispettivi");
                }
            }
        }

        /// <summary>
        /// The property is Area but the column is CodArea. A new instance holds null here.
        /// </summary>
        private string mArea;
        [DataMember]
        [Column(Name = "CodArea")]
        public string Area
        {
            get { return this.mArea; }
            set
            {
                // String inequality compares content with case. "ab" replaced by "AB" raises both
                // notifications, while a different string object with the same text raises none.
                // Null and "" also count as different values, so switching between them notifies.
                if (this.mArea != value)
                {
                    RaiseNotifyPropertyChanging("Area");
                    this.mArea = value;
                    RaiseNotifyPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// A virtual auto-property with DataMember but no Column attribute and no change
        /// notifications. It is serialized, but assigning it never calls the Raise methods, and a
        /// subclass may override it.
        /// </summary>
        [DataMember]
        public virtual string Categoria { get; set; }

        private string mConto;
        [DataMember]
        [Column(Name = "CodConto")]
        [Required]
        public string Conto
        {
            get { return this.mConto; }
            set
            {
                if (this.mConto != value)
                {
                    RaiseNotifyPropertyChanging("Conto");
                    this.mConto = value;
                    RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        /// <summary>
        /// The getter reads mContropartita without this., which is the same field. Behaviour
        /// matches the other string properties.
        /// </summary>
        private string mContropartita;
        [DataMember]
        [Column(Name = "CodContropartita")]
        public string Contropartita
        {
            get { return mContropartita; }
            set
            {
                if (this.mContropartita != value)
                {
                    RaiseNotifyPropertyChanging("Contropartita");
                    this.mContropartita = value;
                    RaiseNotifyPropertyChanged("Contropartita");
                }
            }
        }

        /// <summary>
        /// The property is IvaDefault and the column is CodIvaDefault. The value is a plain string
        /// with no lookup here.
        /// </summary>
        private string mIvaDefault;
        [DataMember]
        [Column(Name = "CodIvaDefault")]
        public string IvaDefault
        {
            get { return this.mIvaDefault; }
            set
            {
                if (this.mIvaDefault != value)
                {
                    RaiseNotifyPropertyChanging("IvaDefault");
                    this.mIvaDefault = value;
                    RaiseNotifyPropertyChanged("IvaDefault");
                }
            }
        }

        /// <summary>
        /// The property name CondizionePagamento differs from the column CodPagamento. The
        /// notification strings use the property name.
        /// </summary>
        private string mCondizionePagamento;
        [DataMember]
        [Column(Name = "CodPagamento")]
        public string CondizionePagamento
        {
            get { return this.mCondizionePagamento; }
            set
            {
                if (this.mCondizionePagamento != value)
                {
                    RaiseNotifyPropertyChanging("CondizionePagamento");
                    this.mCondizionePagamento = value;
                    RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }

        /// <summary>
        /// Here the field is named after the column (mCodPagNoteCredito), while the notifications
        /// use the property name CondizionePagamentoNoteCredito. Renaming either one needs the
        /// literals kept in step with the property. It is stored independently of
        /// CondizionePagamento.
        /// </summary>
        private string mCodPagNoteCredito;
        [DataMember]
        [Column(Name = "CodPagNoteCredito")]
        public string CondizionePagamentoNoteCredito
        {
            get { return this.mCodPagNoteCredito; }
            set
            {
                if (this.mCodPagNoteCredito != value)
                {
                    RaiseNotifyPropertyChanging("CondizionePagamentoNoteCredito");
                    this.mCodPagNoteCredito = value;
                    RaiseNotifyPropertyChanged("CondizionePagamentoNoteCredito");
                }
            }
        }

        /// <summary>
        /// The property is Porto and the column is CodPorto. It is a plain code string that
        /// defaults to null.
        /// </summary>
        private string mPorto;
        [DataMember]
        [Column(Name = "CodPorto")]
        public string Porto
        {
            get { return this.mPorto; }
            set
            {
                if (this.mPorto != value)
                {
                    RaiseNotifyPropertyChanging("Porto");
                    this.mPorto = value;
                    RaiseNotifyPropertyChanged("Porto");
                }
            }
        }

        /// <summary>
        /// The property is Regione and the column is CodRegione. The setter accepts any text,
        /// including null.
        /// </summary>
        private string mRegione;
        [DataMember]
        [Column(Name = "CodRegione")]
        public string Regione
        {
            get { return this.mRegione; }
            set
            {
                if (this.mRegione != value)
                {
                    RaiseNotifyPropertyChanging("Regione");
                    this.mRegione = value;
                    RaiseNotifyPropertyChanged("Regione");
                }
            }
        }

        /// <summary>
        /// A single free-text string whose property, field and column all share the name Contatto.
        /// </summary>
        private string mContatto;
        [DataMember]
        [Column(Name = "Contatto")]
        public string Contatto
        {
            get { return this.mContatto; }
            set
            {
                if (this.mContatto != value)
                {
                    RaiseNotifyPropertyChanging("Contatto");
                    this.mContatto = value;
                    RaiseNotifyPropertyChanged("Contatto");
                }
            }
        }

        /// <summary>
        /// EscludiDaElenco is unrelated in code to EscludiDaInvioMail further down. Each flag is
        /// set and notified on its own.
        /// </summary>
        private bool mEscludiDaElenco;
        [DataMember]
        [Column(Name = "EscludiDaElenco")]
        public bool EscludiDaElenco
        {
            get { return this.mEscludiDaElenco; }
            set
            {
                if (this.mEscludiDaElenco != value)
                {
                    RaiseNotifyPropertyChanging("EscludiDaElenco");
                    this.mEscludiDaElenco = value;
                    RaiseNotifyPropertyChanged("EscludiDaElenco");
                }
            }
        }

        /// <summary>
        /// Like DataSottoscrizione, an unset value is DateTime.MinValue. The two dates are stored
        /// independently, so a FineValidita earlier than DataSottoscrizione is accepted here.
        /// </summary>
        private DateTime mFineValidita;
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get { return this.mFineValidita; }
            set
            {
                if (this.mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    this.mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }

        /// <summary>
        /// A bool that defaults to false, with property, field and column all named
        /// ForzaRateInAvanti.
        /// </summary>
        private bool mForzaRateInAvanti;
        [DataMember]
        [Column(Name = "ForzaRateInAvanti")]
        public bool ForzaRateInAvanti
        {
            get { return this.mForzaRateInAvanti; }
            set
            {
                if (this.mForzaRateInAvanti != value)
                {
                    RaiseNotifyPropertyChanging("ForzaRateInAvanti");
                    this.mForzaRateInAvanti = value;
                    RaiseNotifyPropertyChanged("ForzaRateInAvanti");
                }
            }
        }

        /// <summary>
        /// The column is GgAEscl1. Like the other day and month fields, it is a short with no range
        /// check, so 0 or 40 is stored exactly as given.
        /// </summary>
        private short mGiornoAEsclusioneDa1;
        [DataMember]
        [Column(Name = "GgAEscl1")]
        public short GiornoAEsclusioneDa1
        {
            get { return this.mGiornoAEsclusioneDa1; }
            set
            {
                if (this.mGiornoAEsclusioneDa1 != value)
                {
                    RaiseNotifyPropertyChanging("GiornoAEsclusioneDa1");
                    this.mGiornoAEsclusioneDa1 = value;
                    RaiseNotifyPropertyChanged("GiornoAEsclusioneDa1");
                }
            }
        }

        /// <summary>
        /// The second set mirrors the first: GgAEscl2 here against GgAEscl1 above. The suffixes 1
        /// and 2 give two parallel groups of day and month fields.
        /// </summary>
        private short mGiornoAEsclusioneDa2;
        [DataMember]
        [Column(Name = "GgAEscl2")]
        public short GiornoAEsclusioneDa2
        {
            get { return this.mGiornoAEsclusioneDa2; }
            set
            {
                if (this.mGiornoAEsclusioneDa2 != value)
                {
                    RaiseNotifyPropertyChanging("GiornoAEsclusioneDa2");
                    this.mGiornoAEsclusioneDa2 = value;
                    RaiseNotifyPropertyChanged("GiornoAEsclusioneDa2");
                }
            }
        }

        /// <summary>
        /// The column is GgDaEscl1 and the property keeps the capitalised DA as written. Nothing
        /// here checks it against GiornoAEsclusioneDa1 or its month fields.
        /// </summary>
        private short mGiornoDAEsclusioneDa1;
        [DataMember]
        [Column(Name = "GgDaEscl1")]
        public short GiornoDAEsclusioneDa1
        {
            get { return this.mGiornoDAEsclusioneDa1; }
            set
            {
                if (this.mGiornoDAEsclusioneDa1 != value)
                {
                    RaiseNotifyPropertyChanging("GiornoDAEsclusioneDa1");
                    this.mGiornoDAEsclusioneDa1 = value;
                    RaiseNotifyPropertyChanged("GiornoDAEsclusioneDa1");
                }
            }
        }

        /// <summary>
        /// The column is GgDaEscl2. Together with the A and Mese fields of suffix 2, it forms the
        /// second group, stored with no cross-field check.
        /// </summary>
        private short mGiornoDAEsclusioneDa2;
        [DataMember]
        [Column(Name = "GgDaEscl2")]
        public short GiornoDAEsclusioneDa2
        {
            get { return this.mGiornoDAEsclusioneDa2; }
            set
            {
                if (this.mGiornoDAEsclusioneDa2 != value)
                {
                    RaiseNotifyPropertyChanging("GiornoDAEsclusioneDa2");
                    this.mGiornoDAEsclusioneDa2 = value;
                    RaiseNotifyPropertyChanged("GiornoDAEsclusioneDa2");
                }
            }
        }

        /// <summary>
        /// GiornoFissoScadenza (GgFissoScadenza) and GiornoScadenza (GgScadenza) are two separate
        /// shorts. Setting one leaves the other unchanged.
        /// </summary>
        private short mGiornoFissoScadenza;
        [DataMember]
        [Column(Name = "GgFissoScadenza")]
        public short GiornoFissoScadenza
        {
            get { return this.mGiornoFissoScadenza; }
            set
            {
                if (this.mGiornoFissoScadenza != value)
                {
                    RaiseNotifyPropertyChanging("GiornoFissoScadenza");
                    this.mGiornoFissoScadenza = value;
                    RaiseNotifyPropertyChanged("GiornoFissoScadenza");
                }
            }
        }

        /// <summary>
        /// A short that defaults to 0, with no range check in the setter.
        /// </summary>
        private short mGiornoScadenza;
        [DataMember]
        [Column(Name = "GgScadenza")]
        public short GiornoScadenza
        {
            get { return this.mGiornoScadenza; }
            set
            {
                if (this.mGiornoScadenza != value)
                {
                    RaiseNotifyPropertyChanging("GiornoScadenza");
                    this.mGiornoScadenza = value;
                    RaiseNotifyPropertyChanged("GiornoScadenza");
                }
            }
        }

        /// <summary>
        /// An int that defaults to 0 and keeps the Id prefix of its column, unlike the bank,
        /// address and carrier ids below. Changing it raises the same notifications as any other
        /// property.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// The column is IdBancaDefault, but the property drops the Id prefix. The value is an int
        /// that starts at 0.
        /// </summary>
        private int mBancaDefault;
        [DataMember]
        [Column(Name = "IdBancaDefault")]
        public int BancaDefault
        {
            get { return this.mBancaDefault; }
            set
            {
                if (this.mBancaDefault != value)
                {
                    RaiseNotifyPropertyChanging("BancaDefault");
                    this.mBancaDefault = value;
                    RaiseNotifyPropertyChanged("BancaDefault");
                }
            }
        }

        /// <summary>
        /// Stored independently of BancaDefault, so the two may hold the same number. The column is
        /// IdBancaDitta.
        /// </summary>
        private int mBancaDitta;
        [DataMember]
        [Column(Name = "IdBancaDitta")]
        public int BancaDitta
        {
            get { return this.mBancaDitta; }
            set
            {
                if (this.mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    this.mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        /// <summary>
        /// This address id is a short, while the bank and carrier ids are int. Values above 32767
        /// cannot be assigned without an explicit cast.
        /// </summary>
        private short mIndirizzoSpedizioneFatturaDefault;
        [DataMember]
        [Column(Name = "IdIndSpedFatturaDefault")]
        public short IndirizzoSpedizioneFatturaDefault
        {
            get { return this.mIndirizzoSpedizioneFatturaDefault; }
            set
            {
                if (this.mIndirizzoSpedizioneFatturaDefault != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoSpedizioneFatturaDefault");
                    this.mIndirizzoSpedizioneFatturaDefault = value;
                    RaiseNotifyPropertyChanged("IndirizzoSpedizioneFatturaDefault");
                }
            }
        }

        /// <summary>
        /// The column is IdIndSpedMerceDefault. It is a short like the invoice-address id above and
        /// independent of it.
        /// </summary>
        private short mIndirizzoSpedizioneMerceDefault;
        [DataMember]
        [Column(Name = "IdIndSpedMerceDefault")]
        public short IndirizzoSpedizioneMerceDefault
        {
            get { return this.mIndirizzoSpedizioneMerceDefault; }
            set
            {
                if (this.mIndirizzoSpedizioneMerceDefault != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoSpedizioneMerceDefault");
                    this.mIndirizzoSpedizioneMerceDefault = value;
                    RaiseNotifyPropertyChanged("IndirizzoSpedizioneMerceDefault");
                }
            }
        }

        /// <summary>
        /// Vettore1, Vettore2 and Vettore3 are three independent int slots with columns IdVettore1
        /// to IdVettore3. Duplicates across slots and gaps such as 0 in slot 1 with a value in slot
        /// 2 are all stored as given.
        /// </summary>
        private int mVettore1;
        [DataMember]
        [Column(Name = "IdVettore1")]
        public int Vettore1
        {
            get { return this.mVettore1; }
            set
            {
                if (this.mVettore1 != value)
                {
                    RaiseNotifyPropertyChanging("Vettore1");
                    this.mVettore1 = value;
                    RaiseNotifyPropertyChanged("Vettore1");
                }
            }
        }

        /// <summary>
        /// The second of the three parallel carrier slots. It defaults to 0.
        /// </summary>
        private int mVettore2;
        [DataMember]
        [Column(Name = "IdVettore2")]
        public int Vettore2
        {
            get { return this.mVettore2; }
            set
            {
                if (this.mVettore2 != value)
                {
                    RaiseNotifyPropertyChanging("Vettore2");
                    this.mVettore2 = value;
                    RaiseNotifyPropertyChanged("Vettore2");
                }
            }
        }

        /// <summary>
        /// The third carrier slot. It has no ordering tie to the first two.
        /// </summary>
        private int mVettore3;
        [DataMember]
        [Column(Name = "IdVettore3")]
        public int Vettore3
        {
            get { return this.mVettore3; }
            set
            {
                if (this.mVettore3 != value)
                {
                    RaiseNotifyPropertyChanging("Vettore3");
                    this.mVettore3 = value;
                    RaiseNotifyPropertyChanged("Vettore3");
                }
            }
        }

        /// <summary>
        /// A bool with the same name for property and column. It defaults to false.
        /// </summary>
        private bool mInfragruppo;
        [DataMember]
        [Column(Name = "Infragruppo")]
        public bool Infragruppo
        {
            get { return this.mInfragruppo; }
            set
            {
                if (this.mInfragruppo != value)
                {
                    RaiseNotifyPropertyChanging("Infragruppo");
                    this.mInfragruppo = value;
                    RaiseNotifyPropertyChanged("Infragruppo");
                }
            }
        }

        /// <summary>
        /// Unlike most code properties here, the property keeps the Cod prefix of its column.
        /// </summary>
        private string mCodAzienda;
        [DataMember]
        [Column(Name = "CodAzienda")]
        public string CodAzienda
        {
            get { return this.mCodAzienda; }
            set
            {
                if (this.mCodAzienda != value)
                {
                    RaiseNotifyPropertyChanging("CodAzienda");
                    this.mCodAzienda = value;
                    RaiseNotifyPropertyChanged("CodAzienda");
                }
            }
        }

        /// <summary>
        /// The property is IsInSospensione and the column is InSospensione. The notification
        /// strings use the Is form.
        /// </summary>
        private bool mIsInSospensione;
        [DataMember]
        [Column(Name = "InSospensione")]
        public bool IsInSospensione
        {
            get { return this.mIsInSospensione; }
            set
            {
                if (this.mIsInSospensione != value)
                {
                    RaiseNotifyPropertyChanging("IsInSospensione");
                    this.mIsInSospensione = value;
                    RaiseNotifyPropertyChanged("IsInSospensione");
                }
            }
        }

        /// <summary>
        /// InvioMail and EscludiDaInvioMail are separate flags. Nothing in this class stops both
        /// from being true at once.
        /// </summary>
        private bool mInvioMail;
        [DataMember]
        [Column(Name = "InvioMail")]
        public bool InvioMail
        {
            get { return this.mInvioMail; }
            set
            {
                if (this.mInvioMail != value)
                {
                    RaiseNotifyPropertyChanging("InvioMail");
                    this.mInvioMail = value;
                    RaiseNotifyPropertyChanged("InvioMail");
                }
            }
        }

        /// <summary>
        /// The column is MmAEscl1. A month is stored as a short with no 1 to 12 check, so 13 is
        /// accepted.
        /// </summary>
        private short mMeseAEsclusione1;
        [DataMember]
        [Column(Name = "MmAEscl1")]
        public short MeseAEsclusione1
        {
            get { return this.mMeseAEsclusione1; }
            set
            {
                if (this.mMeseAEsclusione1 != value)
                {
                    RaiseNotifyPropertyChanging("MeseAEsclusione1");
                    this.mMeseAEsclusione1 = value;
                    RaiseNotifyPropertyChanged("MeseAEsclusione1");
                }
            }
        }

        /// <summary>
        /// The month counterpart for the suffix-2 group, in column MmAEscl2.
        /// </summary>
        private short mMeseAEsclusione2;
        [DataMember]
        [Column(Name = "MmAEscl2")]
        public short MeseAEsclusione2
        {
            get { return this.mMeseAEsclusione2; }
            set
            {
                if (this.mMeseAEsclusione2 != value)
                {
                    RaiseNotifyPropertyChanging("MeseAEsclusione2");
                    this.mMeseAEsclusione2 = value;
                    RaiseNotifyPropertyChanged("MeseAEsclusione2");
                }
            }
        }

        /// <summary>
        /// The column is MmDaEscl1 and the property keeps the DA spelling, matching
        /// GiornoDAEsclusioneDa1.
        /// </summary>
        private short mMeseDAEsclusione1;
        [DataMember]
        [Column(Name = "MmDaEscl1")]
        public short MeseDAEsclusione1
        {
            get { return this.mMeseDAEsclusione1; }
            set
            {
                if (this.mMeseDAEsclusione1 != value)
                {
                    RaiseNotifyPropertyChanging("MeseDAEsclusione1");
                    this.mMeseDAEsclusione1 = value;
                    RaiseNotifyPropertyChanged("MeseDAEsclusione1");
                }
            }
        }

        /// <summary>
        /// The column is MmDaEscl2, which completes the four fields of the suffix-2 group.
        /// </summary>
        private short mMeseDAEsclusione2;
        [DataMember]
        [Column(Name = "MmDaEscl2")]
        public short MeseDAEsclusione2
        {
            get { return this.mMeseDAEsclusione2; }
            set
            {
                if (this.mMeseDAEsclusione2 != value)
                {
                    RaiseNotifyPropertyChanging("MeseDAEsclusione2");
                    this.mMeseDAEsclusione2 = value;
                    RaiseNotifyPropertyChanged("MeseDAEsclusione2");
                }
            }
        }

        /// <summary>
        /// Free text that defaults to null. Where it is placed is held separately in PosizioneNote.
        /// </summary>
        private string mNote;
        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get { return this.mNote; }
            set
            {
                if (this.mNote != value)
                {
                    RaiseNotifyPropertyChanging("Note");
                    this.mNote = value;
                    RaiseNotifyPropertyChanged("Note");
                }
            }
        }

        /// <summary>
        /// A short counter-like value with no range check. It defaults to 0.
        /// </summary>
        private short mNumeroBlocco;
        [DataMember]
        [Column(Name = "NumeroBlocco")]
        public short NumeroBlocco
        {
            get { return this.mNumeroBlocco; }
            set
            {
                if (this.mNumeroBlocco != value)
                {
                    RaiseNotifyPropertyChanging("NumeroBlocco");
                    this.mNumeroBlocco = value;
                    RaiseNotifyPropertyChanged("NumeroBlocco");
                }
            }
        }

        /// <summary>
        /// The Column attribute names PercSconto1 to PercSconto4 for Sconto1 to Sconto4. The setter
        /// stores the decimal exactly as given with no bounds.
        /// </summary>
        private decimal mSconto1;
        [DataMember]
        [Column(Name = "PercSconto1")]
        public decimal Sconto1
        {
            get { return this.mSconto1; }
            set
            {
                // Decimal inequality ignores scale. If the field holds 10.0m and 10.00m is
                // assigned, the values count as equal, so the field keeps 10.0m and no
                // notification is raised.
                if (this.mSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto1");
                    this.mSconto1 = value;
                    RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }

        /// <summary>
        /// Same pattern as Sconto1, stored in PercSconto2. It is independent of the other
        /// discounts.
        /// </summary>
        private decimal mSconto2;
        [DataMember]
        [Column(Name = "PercSconto2")]
        public decimal Sconto2
        {
            get { return this.mSconto2; }
            set
            {
                if (this.mSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto2");
                    this.mSconto2 = value;
                    RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }

        /// <summary>
        /// Stored in PercSconto3. It defaults to 0 like every decimal field here.
        /// </summary>
        private decimal mSconto3;
        [DataMember]
        [Column(Name = "PercSconto3")]
        public decimal Sconto3
        {
            get { return this.mSconto3; }
            set
            {
                if (this.mSconto3 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto3");
                    this.mSconto3 = value;
                    RaiseNotifyPropertyChanged("Sconto3");
                }
            }
        }

        /// <summary>
        /// Stored in PercSconto4, the last of the four numbered discounts.
        /// </summary>
        private decimal mSconto4;
        [DataMember]
        [Column(Name = "PercSconto4")]
        public decimal Sconto4
        {
            get { return this.mSconto4; }
            set
            {
                if (this.mSconto4 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto4");
                    this.mSconto4 = value;
                    RaiseNotifyPropertyChanged("Sconto4");
                }
            }
        }

        /// <summary>
        /// A decimal separate from Sconto1 to Sconto4, in a column of the same name. The same
        /// scale-insensitive comparison applies.
        /// </summary>
        private decimal mScontoAValore;
        [DataMember]
        [Column(Name = "ScontoAValore")]
        public decimal ScontoAValore
        {
            get { return this.mScontoAValore; }
            set
            {
                if (this.mScontoAValore != value)
                {
                    RaiseNotifyPropertyChanging("ScontoAValore");
                    this.mScontoAValore = value;
                    RaiseNotifyPropertyChanged("ScontoAValore");
                }
            }
        }

        /// <summary>
        /// An enum field that starts at the TipoPosizioneNote value whose underlying number is 0.
        /// The != check compares underlying numbers, so a cast value outside the defined members is
        /// still stored.
        /// </summary>
        private TipoPosizioneNote mPosizioneNote;
        [DataMember]
        [Column(Name = "PosizioneNote")]
        public TipoPosizioneNote PosizioneNote
        {
            get { return this.mPosizioneNote; }
            set
            {
                if (this.mPosizioneNote != value)
                {
                    RaiseNotifyPropertyChanging("PosizioneNote");
                    this.mPosizioneNote = value;
                    RaiseNotifyPropertyChanged("PosizioneNote");
                }
            }
        }

        /// <summary>
        /// The property is RiferimentoInterno and the column is RifInterno. It is a plain string.
        /// </summary>
        private string mRiferimentoInterno;
        [DataMember]
        [Column(Name = "RifInterno")]
        public string RiferimentoInterno
        {
            get { return this.mRiferimentoInterno; }
            set
            {
                if (this.mRiferimentoInterno != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoInterno");
                    this.mRiferimentoInterno = value;
                    RaiseNotifyPropertyChanged("RiferimentoInterno");
                }
            }
        }

        /// <summary>
        /// Property, field and column share the name SezionaleIva. It defaults to null.
        /// </summary>
        private string mSezionaleIva;
        [DataMember]
        [Column(Name = "SezionaleIva")]
        public string SezionaleIva
        {
            get { return this.mSezionaleIva; }
            set
            {
                if (this.mSezionaleIva != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    this.mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }

        /// <summary>
        /// A bool that defaults to false. Its name and column match.
        /// </summary>
        private bool mStampaNoteArticolo;
        [DataMember]
        [Column(Name = "StampaNoteArticolo")]
        public bool StampaNoteArticolo
        {
            get { return this.mStampaNoteArticolo; }
            set
            {
                if (this.mStampaNoteArticolo != value)
                {
                    RaiseNotifyPropertyChanging("StampaNoteArticolo");
                    this.mStampaNoteArticolo = value;
                    RaiseNotifyPropertyChanged("StampaNoteArticolo");
                }
            }
        }

        /// <summary>
        /// A string stored as given, with property and column both named VecchioCodice.
        /// </summary>
        private string mVecchioCodice;
        [DataMember]
        [Column(Name = "VecchioCodice")]
        public string VecchioCodice
        {
            get { return this.mVecchioCodice; }
            set
            {
                if (this.mVecchioCodice != value)
                {
                    RaiseNotifyPropertyChanging("VecchioCodice");
                    this.mVecchioCodice = value;
                    RaiseNotifyPropertyChanged("VecchioCodice");
                }
            }
        }

        /// <summary>
        /// The property is SoggettoBlackList, while the column uses the shorter SoggettoBL.
        /// </summary>
        private bool mSoggettoBlackList;
        [DataMember]
        [Column(Name = "SoggettoBL")]
        public bool SoggettoBlackList
        {
            get { return this.mSoggettoBlackList; }
            set
            {
                if (this.mSoggettoBlackList != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoBlackList");
                    this.mSoggettoBlackList = value;
                    RaiseNotifyPropertyChanged("SoggettoBlackList");
                }
            }
        }

        /// <summary>
        /// The getter reads mCognome without this., which is the same field. It is stored apart
        /// from the fiscal-representative names further down.
        /// </summary>
        private string mCognome;
        [DataMember]
        [Column(Name = "Cognome")]
        public string Cognome
        {
            get { return mCognome; }
            set
            {
                if (this.mCognome != value)
                {
                    RaiseNotifyPropertyChanging("Cognome");
                    this.mCognome = value;
                    RaiseNotifyPropertyChanged("Cognome");
                }
            }
        }

        /// <summary>
        /// Independent of Cognome. Either one can be null while the other is set.
        /// </summary>
        private string mNome;
        [DataMember]
        [Column(Name = "Nome")]
        public string Nome
        {
            get { return mNome; }
            set
            {
                if (this.mNome != value)
                {
                    RaiseNotifyPropertyChanging("Nome");
                    this.mNome = value;
                    RaiseNotifyPropertyChanged("Nome");
                }
            }
        }

        /// <summary>
        /// The first of four separate strings for a foreign address: state code, province, locality
        /// and street. None depends on another.
        /// </summary>
        private string mCodiceStatoEstero;
        [DataMember]
        [Column(Name = "CodiceStatoEstero")]
        public string CodiceStatoEstero
        {
            get { return this.mCodiceStatoEstero; }
            set
            {
                if (this.mCodiceStatoEstero != value)
                {
                    RaiseNotifyPropertyChanging("CodiceStatoEstero");
                    this.mCodiceStatoEstero = value;
                    RaiseNotifyPropertyChanged("CodiceStatoEstero");
                }
            }
        }

        /// <summary>
        /// The getter omits this. but reads the same field, and the pattern matches the other
        /// strings.
        /// </summary>
        private string mProvinciaEstera;
        [DataMember]
        [Column(Name = "ProvinciaEstera")]
        public string ProvinciaEstera
        {
            get { return mProvinciaEstera; }
            set
            {
                if (this.mProvinciaEstera != value)
                {
                    RaiseNotifyPropertyChanging("ProvinciaEstera");
                    this.mProvinciaEstera = value;
                    RaiseNotifyPropertyChanged("ProvinciaEstera");
                }
            }
        }

        /// <summary>
        /// Stored independently of CodiceStatoEstero and ProvinciaEstera.
        /// </summary>
        private string mLocalitaEstera;
        [DataMember]
        [Column(Name = "LocalitaEstera")]
        public string LocalitaEstera
        {
            get { return this.mLocalitaEstera; }
            set
            {
                if (this.mLocalitaEstera != value)
                {
                    RaiseNotifyPropertyChanging("LocalitaEstera");
                    this.mLocalitaEstera = value;
                    RaiseNotifyPropertyChanged("LocalitaEstera");
                }
            }
        }

        /// <summary>
        /// The last string of the foreign-address group. It defaults to null.
        /// </summary>
        private string mIndirizzoEstero;
        [DataMember]
        [Column(Name = "IndirizzoEstero")]
        public string IndirizzoEstero
        {
            get { return this.mIndirizzoEstero; }
            set
            {
                if (this.mIndirizzoEstero != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoEstero");
                    this.mIndirizzoEstero = value;
                    RaiseNotifyPropertyChanged("IndirizzoEstero");
                }
            }
        }

        /// <summary>
        /// The property is CausaleIntra and the column is CodCausaleIntra. It is a plain code
        /// string.
        /// </summary>
        private string mCausaleIntra;
        [DataMember]
        [Column(Name = "CodCausaleIntra")]
        public string CausaleIntra
        {
            get { return this.mCausaleIntra; }
            set
            {
                if (this.mCausaleIntra != value)
                {
                    RaiseNotifyPropertyChanging("CausaleIntra");
                    this.mCausaleIntra = value;
                    RaiseNotifyPropertyChanged("CausaleIntra");
                }
            }
        }

        /// <summary>
        /// A bool whose property and column share the name EntePubblico.
        /// </summary>
        private bool mEntePubblico;
        [DataMember]
        [Column(Name = "EntePubblico")]
        public bool EntePubblico
        {
            get { return this.mEntePubblico; }
            set
            {
                if (this.mEntePubblico != value)
                {
                    RaiseNotifyPropertyChanging("EntePubblico");
                    this.mEntePubblico = value;
                    RaiseNotifyPropertyChanged("EntePubblico");
                }
            }
        }

        /// <summary>
        /// ContoAnaCdcDefault and ContoAnaComDefault are two independent strings whose property
        /// names match their columns.
        /// </summary>
        private string mContoAnaCdcDefault;
        [DataMember]
        [Column(Name = "ContoAnaCdcDefault")]
        public string ContoAnaCdcDefault
        {
            get { return this.mContoAnaCdcDefault; }
            set
            {
                if (this.mContoAnaCdcDefault != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaCdcDefault");
                    this.mContoAnaCdcDefault = value;
                    RaiseNotifyPropertyChanged("ContoAnaCdcDefault");
                }
            }
        }

        /// <summary>
        /// Stored separately from ContoAnaCdcDefault, and it may hold the same text.
        /// </summary>
        private string mContoAnaComDefault;
        [DataMember]
        [Column(Name = "ContoAnaComDefault")]
        public string ContoAnaComDefault
        {
            get { return this.mContoAnaComDefault; }
            set
            {
                if (this.mContoAnaComDefault != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaComDefault");
                    this.mContoAnaComDefault = value;
                    RaiseNotifyPropertyChanged("ContoAnaComDefault");
                }
            }
        }

        /// <summary>
        /// The first of six StabileOrg strings (street, house number, postal code, comune,
        /// province, nation). Each is its own column with no composite value built here.
        /// </summary>
        private string mIndirizzoStabileOrg;
        [DataMember]
        [Column(Name = "IndirizzoStabileOrg")]
        public string IndirizzoStabileOrg
        {
            get { return this.mIndirizzoStabileOrg; }
            set
            {
                if (this.mIndirizzoStabileOrg != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoStabileOrg");
                    this.mIndirizzoStabileOrg = value;
                    RaiseNotifyPropertyChanged("IndirizzoStabileOrg");
                }
            }
        }

        /// <summary>
        /// The house number is kept as a string, so values such as "12/B" are stored unchanged.
        /// </summary>
        private string mNumeroCivicoStabileOrg;
        [DataMember]
        [Column(Name = "NumeroCivicoStabileOrg")]
        public string NumeroCivicoStabileOrg
        {
            get { return this.mNumeroCivicoStabileOrg; }
            set
            {
                if (this.mNumeroCivicoStabileOrg != value)
                {
                    RaiseNotifyPropertyChanging("NumeroCivicoStabileOrg");
                    this.mNumeroCivicoStabileOrg = value;
                    RaiseNotifyPropertyChanged("NumeroCivicoStabileOrg");
                }
            }
        }

        /// <summary>
        /// The postal code is a string, so leading zeros such as "00100" are preserved.
        /// </summary>
        private string mCAPStabileOrg;
        [DataMember]
        [Column(Name = "CAPStabileOrg")]
        public string CAPStabileOrg
        {
            get { return this.mCAPStabileOrg; }
            set
            {
                if (this.mCAPStabileOrg != value)
                {
                    RaiseNotifyPropertyChanging("CAPStabileOrg");
                    this.mCAPStabileOrg = value;
                    RaiseNotifyPropertyChanged("CAPStabileOrg");
                }
            }
        }

        /// <summary>
        /// The comune of the StabileOrg address group, stored on its own column.
        /// </summary>
        private string mComuneStabileOrg;
        [DataMember]
        [Column(Name = "ComuneStabileOrg")]
        public string ComuneStabileOrg
        {
            get { return this.mComuneStabileOrg; }
            set
            {
                if (this.mComuneStabileOrg != value)
                {
                    RaiseNotifyPropertyChanging("ComuneStabileOrg");
                    this.mComuneStabileOrg = value;
                    RaiseNotifyPropertyChanged("ComuneStabileOrg");
                }
            }
        }

        /// <summary>
        /// The province of the StabileOrg address group. It defaults to null.
        /// </summary>
        private string mProvinciaStabileOrg;
        [DataMember]
        [Column(Name = "ProvinciaStabileOrg")]
        public string ProvinciaStabileOrg
        {
            get { return this.mProvinciaStabileOrg; }
            set
            {
                if (this.mProvinciaStabileOrg != value)
                {
                    RaiseNotifyPropertyChanging("ProvinciaStabileOrg");
                    this.mProvinciaStabileOrg = value;
                    RaiseNotifyPropertyChanged("ProvinciaStabileOrg");
                }
            }
        }

        /// <summary>
        /// The last of the six StabileOrg fields.
        /// </summary>
        private string mNazioneStabileOrg;
        [DataMember]
        [Column(Name = "NazioneStabileOrg")]
        public string NazioneStabileOrg
        {
            get { return this.mNazioneStabileOrg; }
            set
            {
                if (this.mNazioneStabileOrg != value)
                {
                    RaiseNotifyPropertyChanging("NazioneStabileOrg");
                    this.mNazioneStabileOrg = value;
                    RaiseNotifyPropertyChanged("NazioneStabileOrg");
                }
            }
        }

        /// <summary>
        /// The first of six RappFiscale strings: nation, code, denominazione, surname and name.
        /// </summary>
        private string mNazioneRappFiscale;
        [DataMember]
        [Column(Name = "NazioneRappFiscale")]
        public string NazioneRappFiscale
        {
            get { return this.mNazioneRappFiscale; }
            set
            {
                if (this.mNazioneRappFiscale != value)
                {
                    RaiseNotifyPropertyChanging("NazioneRappFiscale");
                    this.mNazioneRappFiscale = value;
                    RaiseNotifyPropertyChanged("NazioneRappFiscale");
                }
            }
        }

        /// <summary>
        /// A code string for the fiscal representative, stored as given.
        /// </summary>
        private string mCodiceRappFiscale;
        [DataMember]
        [Column(Name = "CodiceRappFiscale")]
        public string CodiceRappFiscale
        {
            get { return this.mCodiceRappFiscale; }
            set
            {
                if (this.mCodiceRappFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceRappFiscale");
                    this.mCodiceRappFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceRappFiscale");
                }
            }
        }

        /// <summary>
        /// DenominazioneRappFiscale and CognomeRappFiscale/NomeRappFiscale can all be set together.
        /// This class does not choose between them.
        /// </summary>
        private string mDenominazioneRappFiscale;
        [DataMember]
        [Column(Name = "DenominazioneRappFiscale")]
        public string DenominazioneRappFiscale
        {
            get { return this.mDenominazioneRappFiscale; }
            set
            {
                if (this.mDenominazioneRappFiscale != value)
                {
                    RaiseNotifyPropertyChanging("DenominazioneRappFiscale");
                    this.mDenominazioneRappFiscale = value;
                    RaiseNotifyPropertyChanged("DenominazioneRappFiscale");
                }
            }
        }

        /// <summary>
        /// Independent of DenominazioneRappFiscale and NomeRappFiscale.
        /// </summary>
        private string mCognomeRappFiscale;
        [DataMember]
        [Column(Name = "CognomeRappFiscale")]
        public string CognomeRappFiscale
        {
            get { return this.mCognomeRappFiscale; }
            set
            {
                if (this.mCognomeRappFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CognomeRappFiscale");
                    this.mCognomeRappFiscale = value;
                    RaiseNotifyPropertyChanged("CognomeRappFiscale");
                }
            }
        }

        /// <summary>
        /// The last RappFiscale field. It defaults to null.
        /// </summary>
        private string mNomeRappFiscale;
        [DataMember]
        [Column(Name = "NomeRappFiscale")]
        public string NomeRappFiscale
        {
            get { return this.mNomeRappFiscale; }
            set
            {
                if (this.mNomeRappFiscale != value)
                {
                    RaiseNotifyPropertyChanging("NomeRappFiscale");
                    this.mNomeRappFiscale = value;
                    RaiseNotifyPropertyChanged("NomeRappFiscale");
                }
            }
        }

        /// <summary>
        /// The property has the same name as its enum type. C# resolves the name by context, so
        /// AddebitaSpeseTrasporto works both as the type and as this property inside the class.
        /// </summary>
        private AddebitaSpeseTrasporto mAddebitaSpeseTrasporto;
        [DataMember]
        [Column(Name = "AddebitaSpeseTrasporto")]
        public AddebitaSpeseTrasporto AddebitaSpeseTrasporto
        {
            get { return this.mAddebitaSpeseTrasporto; }
            set
            {
                if (this.mAddebitaSpeseTrasporto != value)
                {
                    RaiseNotifyPropertyChanging("AddebitaSpeseTrasporto");
                    this.mAddebitaSpeseTrasporto = value;
                    RaiseNotifyPropertyChanged("AddebitaSpeseTrasporto");
                }
            }
        }

        /// <summary>
        /// Same name-equals-type case as AddebitaSpeseTrasporto. The default is the enum member
        /// with underlying value 0.
        /// </summary>
        private UsaScaglioniCostoTrasporto mUsaScaglioniCostoTrasporto;
        [DataMember]
        [Column(Name = "UsaScaglioniCostoTrasporto")]
        public UsaScaglioniCostoTrasporto UsaScaglioniCostoTrasporto
        {
            get { return this.mUsaScaglioniCostoTrasporto; }
            set
            {
                if (this.mUsaScaglioniCostoTrasporto != value)
                {
                    RaiseNotifyPropertyChanging("UsaScaglioniCostoTrasporto");
                    this.mUsaScaglioniCostoTrasporto = value;
                    RaiseNotifyPropertyChanged("UsaScaglioniCostoTrasporto");
                }
            }
        }

        /// <summary>
        /// The property is TipologiaTariffario and the column is CodTipoTariffario. The
        /// notifications use the property name.
        /// </summary>
        private string mTipologiaTariffario;
        [DataMember]
        [Column(Name = "CodTipoTariffario")]
        public string TipologiaTariffario
        {
            get { return this.mTipologiaTariffario; }
            set
            {
                if (this.mTipologiaTariffario != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaTariffario");
                    this.mTipologiaTariffario = value;
                    RaiseNotifyPropertyChanged("TipologiaTariffario");
                }
            }
        }

        /// <summary>
        /// The property is Network and the column is CodNetwork. It is a plain string.
        /// </summary>
        private string mNetwork;
        [DataMember]
        [Column(Name = "CodNetwork")]
        public string Network
        {
            get { return this.mNetwork; }
            set
            {
                if (this.mNetwork != value)
                {
                    RaiseNotifyPropertyChanging("Network");
                    this.mNetwork = value;
                    RaiseNotifyPropertyChanged("Network");
                }
            }
        }

        /// <summary>
        /// The three TextItem labels are serialized but carry no Column attribute and raise no
        /// notifications. Their public setters let a caller replace or null the objects the
        /// constructor created.
        /// </summary>
        [DataMember]
        public TextItem LabelIPeriodoEsclusione { get; set; }

        [DataMember]
        public TextItem LabelIIPeriodoEsclusione { get; set; }

        [DataMember]
        public TextItem LabelGiornoForzaScadenza { get; set; }

        /// <summary>
        /// Defaults to false. The setter follows the same guard, Changing, assign and Changed order
        /// as every other backed property.
        /// </summary>
        private bool mEscludiDaInvioMail;
        [DataMember]
        [Column(Name = "EscludiDaInvioMail")]
        public bool EscludiDaInvioMail
        {
            get { return this.mEscludiDaInvioMail; }
            set
            {
                if (this.mEscludiDaInvioMail != value)
                {
                    RaiseNotifyPropertyChanging("EscludiDaInvioMail");
                    this.mEscludiDaInvioMail = value;
                    RaiseNotifyPropertyChanged("EscludiDaInvioMail");
                }
            }
        }
    }
}
