/*
 * Holds a set of independent settings, two row tables and several lists as a serializable entity
 * derived from AbstractModalEntity. Each property from ProprietaSorgente to TestaImportata follows
 * one path: its setter compares the incoming value with its field and, only when they differ,
 * raises a changing notification, writes the field, then raises a changed notification. Scalar
 * setters compare by value, and the two table setters compare by reference. The auto-properties
 * after TestaImportata store values with no notification. No member reads or sets another, so
 * values can be assigned in any order, and only the caller keeps related settings consistent.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Importatore per ritiro a partire da ordini di acquisto cliente.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ImportatorePerRitiriClienteEntity : AbstractModalEntity
    {
        /// <summary>
        /// No field has an initializer. Until set, ints and decimals are 0, bools false, DateTimes
        /// DateTime.MinValue, strings and tables null, and enums their zero value. Because every
        /// setter compares before notifying, assigning one of these defaults to a fresh instance
        /// raises no event at all.
        /// </summary>
        string mProprietaSorgente;
        /// <summary>
        /// Paired with mProprietaSorgente only by position. Each field is read and written solely
        /// through its own property, so assigning one string never clears or copies the other.
        /// </summary>
        string mProprietaDestinazione;
        /// <summary>
        /// mSource and mDestination are two separate fields of the same enum type. Nothing here
        /// stops both from holding the same value, and changing one leaves the other as it was.
        /// </summary>
        Enum.TipologiaDocumento mSource; // tipo doc sorgente
        Enum.TipologiaDocumento mDestination;
        string mCausaleRitiro;
        /// <summary>
        /// Declared short, so a caller holding an int must cast before assigning. In an unchecked
        /// context, casting 40000 wraps to -25536, and that wrapped value is what the setter
        /// compares and stores.
        /// </summary>
        short mPriorita;
        /// <summary>
        /// This field and the other DateTime fields below each hold a date and a time of day
        /// together. Nothing in this class strips the time part, so midnight and one tick after
        /// midnight on the same day count as different values.
        /// </summary>
        DateTime mDataPresuntaConsegna;
        DateTime mDataDocumento;
        DateTime mDataRegistrazionePadre;
        int mIdAnagraficaPadre;
        DateTime mDataDocumentoPadre;
        /// <summary>
        /// The string mNumeroDocumento and the int mIdDocumento are set independently. Nothing
        /// checks that they agree, so one may be filled while the other still holds null or 0.
        /// </summary>
        string mNumeroDocumento;
        int mIdDocumento;
        int mControparte;
        /// <summary>
        /// Backs IdVettore, which is the only property in this class carrying a Column attribute.
        /// Its neighbours carry DataParameter instead.
        /// </summary>
        int mIdVettore;
        Enum.TipoPosizioneNote mPosizioneNote;
        string mArticolo;
        /// <summary>
        /// Being decimal, a quantity such as 0.1 is stored exactly, with no binary rounding. Sums
        /// of such quantities elsewhere therefore compare equal when their digits match.
        /// </summary>
        decimal mQuantitaDaImportare;
        /// <summary>
        /// Seven consecutive bool flags start here, each toggled on its own. No combination is
        /// rejected, so, for example, mSoloRigheDaEvadere and mAggiornaSoloRighe can both be true
        /// at once.
        /// </summary>
        bool mInviaQuantitaRichiesta;
        bool mSoloRigheDaEvadere;
        bool mConsideraNote;
        bool mNonImportareCausaleDepositoRiga;
        bool mControlloIntegrita;
        bool mAggiornaSoloRighe;
        bool mOrdinaPerDocumento;
        string mDivisa;
        string mNumerazione;
        string mCondizionePagamentoFiltro;
        string mCondizionePagamento;
        short mStatoOrdine;
        string mTipologieFatturazione;
        /// <summary>
        /// mIdIndirizzoSpedizioneMerce and the four string fields after it are independent. Setting
        /// the id does not fill or clear mIndirizzoSpedizioneSpecifico, mCap, mCitta or mProvincia,
        /// and editing those strings does not reset the id.
        /// </summary>
        int mIdIndirizzoSpedizioneMerce;
        string mIndirizzoSpedizioneSpecifico;
        string mCap;
        string mCitta;
        string mProvincia;
        string mCodiceProprieta;
        Enum.TipologiaDocumento mTipoDocumento;
        /// <summary>
        /// Starts at 0, and nothing here treats 0 specially. A reader cannot tell an unset mFixing
        /// from one explicitly assigned 0, and no setter ties it to mDivisa.
        /// </summary>
        decimal mFixing;
        bool mResoTerzista;
        string mArea;
        /// <summary>
        /// mIntra and mCausaleIntra are written by separate setters. Clearing mIntra leaves any
        /// mCausaleIntra text in place, and setting the text does not turn mIntra on.
        /// </summary>
        bool mIntra;
        string mCausaleIntra;
        /// <summary>
        /// The two bank ints are independent. Either may be 0 while the other holds a value, and no
        /// setter copies one into the other.
        /// </summary>
        int mBancaCliFor;
        int mBancaDitta;
        string mPartita;
        int mAgente;
        bool mSoggettoDichiarazioneIntento;
        bool mScadenzeModificate;
        bool mInSospensione;
        /// <summary>
        /// mDeposito1 and mCausaleMagazzino1 are stored separately. Assigning one never changes the
        /// other.
        /// </summary>
        string mDeposito1;
        string mCausaleMagazzino1;
        DateTime mDataIva;
        Enum.TipoFamigliaDocumento mTipoFamiglia;
        Enum.TipoFamigliaDocumento mTipoFamigliaSource;
        bool mSoloRighe;
        int mSoloRigheCombo;
        bool mValoreUnitarioIvato;
        bool mSoloOfferteValide;
        bool mCalcoliSuImponibile;
        bool mAddebitaBolli;
        bool mAddebitaSpeseIncasso;
        decimal mSpeseBolli;
        decimal mSpeseIncasso;
        decimal mSconto;
        decimal mMaggiorazione;
        /// <summary>
        /// mIndirizzoFattura and mIndirizzoMerce are short, while mIdIndirizzoSpedizioneMerce is
        /// int. A value above 32767 fits in the int but cannot be held in these two without an
        /// explicit, wrapping cast.
        /// </summary>
        short mIndirizzoFattura;
        string mAspetto;
        string mCausaleTrasporto;
        string mPorto;
        int mVettore1;
        int mVettore2;
        int mVettore3;
        short mIndirizzoMerce;
        string mTrasporto;
        string mSezionaleIva;
        bool mAccontoInCassa;
        bool mReverseCharge;
        /// <summary>
        /// mUltimoFornitore and mIsFornitorePreferenziale are separate flags. Both may be true at
        /// once, because neither setter clears the other.
        /// </summary>
        bool mUltimoFornitore;
        bool mIsFornitorePreferenziale;
        int mFornitorePreferenziale;
        Enum.TipoFornitore mTipoFornitore;
        int mControparteDestination;
        string mCodiceCIG;
        string mCodiceCUP;
        string mCategoria;
        string mReparto;
        string mCommessa;
        string mSottocommessa;
        /// <summary>
        /// These two table fields are the only ones whose setters compare with ReferenceEquals
        /// instead of !=. Every scalar field above is compared by value.
        /// </summary>
        TempTable1N mTesteRighe;
        TempTable mRighe;
        /// <summary>
        /// The last two fields back properties without DataParameter. They still go through the
        /// same compare-then-notify setters as the rest.
        /// </summary>
        bool mEscludiDaElenco;
        bool mTestaImportata;

        #region [Properties]

        #region [Campi temporanei]

        /// <summary>
        /// DataMember without a Name serializes under the property name inside the namespace given
        /// on the class's DataContract. Renaming this property, or changing that namespace, changes
        /// the serialized form that existing data or peers expect.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public string ProprietaSorgente
        {
            get { return mProprietaSorgente; }
            set
            {
                // String comparison here is ordinal and case-sensitive. Changing only the letter
                // case, such as "abc" to "ABC", counts as a change and raises both events.
                if (mProprietaSorgente != value)
                {
                    // Changing is raised before the field is written, so its handlers still read
                    // the old value through the getter. Changed comes after, so its handlers read
                    // the new value. Swapping these lines would give both handlers the same value.
                    RaiseNotifyPropertyChanging("ProprietaSorgente");
                    mProprietaSorgente = value;
                    // The name passed here must match the property name exactly. Renaming the
                    // property does not update this literal, unlike the setters that use nameof.
                    RaiseNotifyPropertyChanged("ProprietaSorgente");
                }
            }
        }

        /// <summary>
        /// Under string !=, null and "" are unequal. Assigning "" over null therefore raises both
        /// events, and assigning null again afterwards raises them a second time.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public string ProprietaDestinazione
        {
            get { return mProprietaDestinazione; }
            // When deserializing, DataContractSerializer writes DataMember properties through
            // their setters. A non-default incoming value thus passes through this same
            // compare-then-notify path rather than landing directly in the field.
            set
            {
                if (mProprietaDestinazione != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaDestinazione");
                    mProprietaDestinazione = value;
                    RaiseNotifyPropertyChanged("ProprietaDestinazione");
                }
            }
        }

        /// <summary>
        /// Only a value comparison guards the setter. Any value of the enum's underlying type can
        /// be stored, including a cast number with no named member, and it is serialized as given.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public Enum.TipologiaDocumento Source
        {
            get { return mSource; }
            set
            {
                if (mSource != value)
                {
                    RaiseNotifyPropertyChanging("Source");
                    mSource = value;
                    RaiseNotifyPropertyChanged("Source");
                }
            }
        }

        /// <summary>
        /// Set independently of Source. Assigning the same value to both is allowed and raises
        /// events on each property separately, one pair per setter that actually changes.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public Enum.TipologiaDocumento Destination
        {
            get { return mDestination; }
            set
            {
                if (mDestination != value)
                {
                    RaiseNotifyPropertyChanging("Destination");
                    mDestination = value;
                    RaiseNotifyPropertyChanged("Destination");
                }
            }
        }

        /// <summary>
        /// Whitespace counts in the comparison, so "A" and "A " differ. A trailing space carried in
        /// from input raises both events and is stored exactly as given.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public string CausaleRitiro
        {
            get { return mCausaleRitiro; }
            set
            {
                if (mCausaleRitiro != value)
                {
                    RaiseNotifyPropertyChanging("CausaleRitiro");
                    mCausaleRitiro = value;
                    RaiseNotifyPropertyChanged("CausaleRitiro");
                }
            }
        }

        /// <summary>
        /// Any short from -32768 to 32767 is accepted. No range is checked here.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public short Priorita
        {
            get { return mPriorita; }
            set
            {
                // Both shorts are promoted to int before != runs. The outcome matches a direct
                // short comparison: only a numerically different value raises the events.
                if (mPriorita != value)
                {
                    RaiseNotifyPropertyChanging("Priorita");
                    mPriorita = value;
                    RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        /// <summary>
        /// Assigning DateTime.MinValue after some other date counts as a change. It raises both
        /// events and returns the property to the same value it held before any assignment.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public DateTime DataPresuntaConsegna
        {
            get => mDataPresuntaConsegna;
            set
            {
                // DateTime equality compares ticks and ignores Kind. Assigning a value with the
                // same ticks but a different Kind is treated as no change, so the stored Kind
                // stays as it was and no event fires.
                if (mDataPresuntaConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        /// <summary>
        /// Equality is exact to the tick. A value with a time of day and one at midnight on the
        /// same day differ, so both events fire and the time part is kept.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public DateTime DataDocumento
        {
            get => mDataDocumento;
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Defaults to DateTime.MinValue until assigned. Readers cannot tell an unset date from
        /// that value.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public DateTime DataRegistrazionePadre
        {
            get { return mDataRegistrazionePadre; }
            set
            {
                // Like the other DateTime setters, this compares whole values. Reassigning the
                // same instant raises nothing, whatever code path produced it.
                if (mDataRegistrazionePadre != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazionePadre");
                    mDataRegistrazionePadre = value;
                    RaiseNotifyPropertyChanged("DataRegistrazionePadre");
                }
            }
        }

        /// <summary>
        /// Defaults to 0 until assigned. This class treats 0 like any other id.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public int IdAnagraficaPadre
        {
            get { return mIdAnagraficaPadre; }
            set
            {
                if (mIdAnagraficaPadre != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagraficaPadre");
                    mIdAnagraficaPadre = value;
                    RaiseNotifyPropertyChanged("IdAnagraficaPadre");
                }
            }
        }

        /// <summary>
        /// Independent of DataDocumento. Neither setter reads the other, so a DataDocumentoPadre
        /// later than DataDocumento is accepted and stored without complaint.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public DateTime DataDocumentoPadre
        {
            get { return mDataDocumentoPadre; }
            set
            {
                if (mDataDocumentoPadre != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoPadre");
                    mDataDocumentoPadre = value;
                    RaiseNotifyPropertyChanged("DataDocumentoPadre");
                }
            }
        }

        /// <summary>
        /// StringLen(20) is declared, yet the setter stores any length. A 25-character value is
        /// kept in full, and whatever reads the attribute sees the longer string.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        [DataParameter()]
        public string NumeroDocumento
        {
            get => mNumeroDocumento;
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Zero and negative ids are accepted. The setter only checks whether the value differs
        /// from the stored one.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                // The operands are written in the reverse order from the other setters, which has
                // the same effect: only a different id raises the events.
                if (value != mIdDocumento)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Changing Controparte leaves every other setting untouched, including the bank fields,
        /// the address fields and ControparteDestination, so values set for an earlier counterparty
        /// stay as they were.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public int Controparte
        {
            get { return mControparte; }
            set
            {
                if (value != mControparte)
                {
                    RaiseNotifyPropertyChanging("Controparte");
                    mControparte = value;
                    RaiseNotifyPropertyChanged("Controparte");
                }
            }
        }

        /// <summary>
        /// Carries Column(Name = "IdVettore") and no DataParameter, so attribute-driven code that
        /// looks for DataParameter treats it differently from its neighbours. DataMember still
        /// includes it in serialization.
        /// </summary>
        [DataMember]
        [Column(Name = "IdVettore")]
        public int IdVettore
        {
            get => mIdVettore;
            set
            {
                if (mIdVettore != value)
                {
                    // nameof keeps the notified name in step with a rename, so this setter needs
                    // no manual update if the property is renamed.
                    RaiseNotifyPropertyChanging(nameof(IdVettore));
                    mIdVettore = value;
                    RaiseNotifyPropertyChanged(nameof(IdVettore));
                }
            }
        }

        /// <summary>
        /// Stored with no link to ConsideraNote. Setting a position while ConsideraNote is false is
        /// accepted, and clearing ConsideraNote does not reset this value.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public Enum.TipoPosizioneNote PosizioneNote
        {
            get { return mPosizioneNote; }
            set
            {
                if (mPosizioneNote != value)
                {
                    RaiseNotifyPropertyChanging("PosizioneNote");
                    mPosizioneNote = value;
                    RaiseNotifyPropertyChanged("PosizioneNote");
                }
            }
        }

        /// <summary>
        /// StringLen(50) is declared, but the setter neither trims the text nor checks it against
        /// anything. Any string, including null or "", is stored.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        [DataParameter()]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// Zero and negative quantities are stored as given. Assigning -3 over 0 passes the change
        /// check, raises both events and writes -3.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public decimal QuantitaDaImportare
        {
            get { return mQuantitaDaImportare; }
            set
            {
                // Decimal equality ignores scale. With 5.0 stored, assigning 5.00 compares equal,
                // so no event fires and 5.0 is kept with its original scale. The same holds for
                // Fixing, the fee amounts, Sconto and Maggiorazione.
                if (mQuantitaDaImportare != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaImportare");
                    mQuantitaDaImportare = value;
                    RaiseNotifyPropertyChanged("QuantitaDaImportare");
                }
            }
        }

        /// <summary>
        /// The setter neither reads nor resets QuantitaDaImportare. The flag and the amount are
        /// changed only through their own properties.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool InviaQuantitaRichiesta
        {
            get { return mInviaQuantitaRichiesta; }
            set
            {
                if (mInviaQuantitaRichiesta != value)
                {
                    RaiseNotifyPropertyChanging("InviaQuantitaRichiesta");
                    mInviaQuantitaRichiesta = value;
                    RaiseNotifyPropertyChanged("InviaQuantitaRichiesta");
                }
            }
        }

        /// <summary>
        /// Toggling true then false raises two pairs of events and leaves the flag where it began.
        /// Listeners see both transitions, not just the net result.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool SoloRigheDaEvadere
        {
            get { return mSoloRigheDaEvadere; }
            set
            {
                if (mSoloRigheDaEvadere != value)
                {
                    RaiseNotifyPropertyChanging("SoloRigheDaEvadere");
                    mSoloRigheDaEvadere = value;
                    RaiseNotifyPropertyChanged("SoloRigheDaEvadere");
                }
            }
        }

        /// <summary>
        /// Independent of PosizioneNote and of the auto-property RiassegnaLinkNote. Clearing this
        /// flag resets neither.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool ConsideraNote
        {
            get { return mConsideraNote; }
            set
            {
                if (mConsideraNote != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraNote");
                    mConsideraNote = value;
                    RaiseNotifyPropertyChanged("ConsideraNote");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public bool NonImportareCausaleDepositoRiga
        {
            get { return mNonImportareCausaleDepositoRiga; }
            set
            {
                if (mNonImportareCausaleDepositoRiga != value)
                {
                    RaiseNotifyPropertyChanging("NonImportareCausaleDepositoRiga");
                    mNonImportareCausaleDepositoRiga = value;
                    RaiseNotifyPropertyChanged("NonImportareCausaleDepositoRiga");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public bool ControlloIntegrita
        {
            get { return mControlloIntegrita; }
            set
            {
                if (mControlloIntegrita != value)
                {
                    RaiseNotifyPropertyChanging("ControlloIntegrita");
                    mControlloIntegrita = value;
                    RaiseNotifyPropertyChanged("ControlloIntegrita");
                }
            }
        }

        /// <summary>
        /// Separate from SoloRighe and SoloRigheCombo. None of the three setters reads the others,
        /// so their values can disagree.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool AggiornaSoloRighe
        {
            get { return mAggiornaSoloRighe; }
            set
            {
                if (mAggiornaSoloRighe != value)
                {
                    RaiseNotifyPropertyChanging("AggiornaSoloRighe");
                    mAggiornaSoloRighe = value;
                    RaiseNotifyPropertyChanged("AggiornaSoloRighe");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public bool OrdinaPerDocumento
        {
            get { return mOrdinaPerDocumento; }
            set
            {
                if (mOrdinaPerDocumento != value)
                {
                    RaiseNotifyPropertyChanging("OrdinaPerDocumento");
                    mOrdinaPerDocumento = value;
                    RaiseNotifyPropertyChanged("OrdinaPerDocumento");
                }
            }
        }

        /// <summary>
        /// StringLen(4) is declared, yet a five-character value such as "ABCDE" is stored
        /// unchanged. Nothing here ties this value to Fixing.
        /// </summary>
        [DataMember]
        [StringLen(4)]
        [DataParameter()]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Independent of the auto-property NumerazioneDaImpostare. Assigning a value here leaves
        /// that flag as it was.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string Numerazione
        {
            get { return mNumerazione; }
            set
            {
                if (mNumerazione != value)
                {
                    RaiseNotifyPropertyChanging("Numerazione");
                    mNumerazione = value;
                    RaiseNotifyPropertyChanged("Numerazione");
                }
            }
        }

        /// <summary>
        /// Separate from CondizionePagamento, which is stored independently. Setting the filter
        /// does not set the payment condition, and the reverse is also true.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string CondizionePagamentoFiltro
        {
            get { return mCondizionePagamentoFiltro; }
            set
            {
                if (mCondizionePagamentoFiltro != value)
                {
                    RaiseNotifyPropertyChanging("CondizionePagamentoFiltro");
                    mCondizionePagamentoFiltro = value;
                    RaiseNotifyPropertyChanged("CondizionePagamentoFiltro");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string CondizionePagamento
        {
            get { return mCondizionePagamento; }
            set
            {
                if (mCondizionePagamento != value)
                {
                    RaiseNotifyPropertyChanging("CondizionePagamento");
                    mCondizionePagamento = value;
                    RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }

        /// <summary>
        /// Any short is accepted, and 0 is what a fresh instance holds until a value is assigned.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public short StatoOrdine
        {
            get { return mStatoOrdine; }
            set
            {
                if (mStatoOrdine != value)
                {
                    RaiseNotifyPropertyChanging("StatoOrdine");
                    mStatoOrdine = value;
                    RaiseNotifyPropertyChanged("StatoOrdine");
                }
            }
        }

        /// <summary>
        /// Held as a single string with a declared length of 10. The setter does not split it or
        /// validate its contents.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string TipologieFatturazione
        {
            get { return mTipologieFatturazione; }
            set
            {
                if (mTipologieFatturazione != value)
                {
                    RaiseNotifyPropertyChanging("TipologieFatturazione");
                    mTipologieFatturazione = value;
                    RaiseNotifyPropertyChanged("TipologieFatturazione");
                }
            }
        }

        /// <summary>
        /// An int, while IndirizzoFattura and IndirizzoMerce are short. An address id above 32767
        /// fits here but not in those two.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public int IdIndirizzoSpedizioneMerce
        {
            get { return mIdIndirizzoSpedizioneMerce; }
            set
            {
                if (mIdIndirizzoSpedizioneMerce != value)
                {
                    RaiseNotifyPropertyChanging("IdIndirizzoSpedizioneMerce");
                    mIdIndirizzoSpedizioneMerce = value;
                    RaiseNotifyPropertyChanged("IdIndirizzoSpedizioneMerce");
                }
            }
        }

        /// <summary>
        /// The declared maximum is 60. The setter stores longer strings unchanged.
        /// </summary>
        [DataMember]
        [StringLen(60)]
        [DataParameter()]
        public string IndirizzoSpedizioneSpecifico
        {
            get { return mIndirizzoSpedizioneSpecifico; }
            set
            {
                if (mIndirizzoSpedizioneSpecifico != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoSpedizioneSpecifico");
                    mIndirizzoSpedizioneSpecifico = value;
                    RaiseNotifyPropertyChanged("IndirizzoSpedizioneSpecifico");
                }
            }
        }

        /// <summary>
        /// Kept as a string, so a value such as "00123" keeps its leading zeros and all five
        /// characters. Stored as a number, it would lose them.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string Cap
        {
            get { return mCap; }
            set
            {
                if (mCap != value)
                {
                    RaiseNotifyPropertyChanging("Cap");
                    mCap = value;
                    RaiseNotifyPropertyChanged("Cap");
                }
            }
        }

        /// <summary>
        /// Declared length 60, the same as IndirizzoSpedizioneSpecifico. The setter stores longer
        /// text without trimming.
        /// </summary>
        [DataMember]
        [StringLen(60)]
        [DataParameter()]
        public string Citta
        {
            get { return mCitta; }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging("Citta");
                    mCitta = value;
                    RaiseNotifyPropertyChanged("Citta");
                }
            }
        }

        /// <summary>
        /// The declared maximum is 3. The setter does not trim longer input.
        /// </summary>
        [DataMember]
        [StringLen(3)]
        [DataParameter()]
        public string Provincia
        {
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging("Provincia");
                    mProvincia = value;
                    RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }

        /// <summary>
        /// Distinct from ProprietaSorgente and ProprietaDestinazione. The three strings are set
        /// independently, and none is derived from another.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string CodiceProprieta
        {
            get { return mCodiceProprieta; }
            set
            {
                if (mCodiceProprieta != value)
                {
                    RaiseNotifyPropertyChanging("CodiceProprieta");
                    mCodiceProprieta = value;
                    RaiseNotifyPropertyChanged("CodiceProprieta");
                }
            }
        }

        /// <summary>
        /// Stored independently of Source and Destination. Setting one of these never updates the
        /// others, so callers must keep them consistent.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public Enum.TipologiaDocumento TipoDocumento
        {
            get => mTipoDocumento;
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoDocumento));
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(TipoDocumento));
                }
            }
        }

        /// <summary>
        /// Nothing here distinguishes an unset 0 from an assigned 0. Changing Divisa does not reset
        /// this value.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public decimal Fixing
        {
            get { return mFixing; }
            set
            {
                if (mFixing != value)
                {
                    RaiseNotifyPropertyChanging("Fixing");
                    mFixing = value;
                    RaiseNotifyPropertyChanged("Fixing");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public bool ResoTerzista
        {
            get { return mResoTerzista; }
            set
            {
                if (mResoTerzista != value)
                {
                    RaiseNotifyPropertyChanging("ResoTerzista");
                    mResoTerzista = value;
                    RaiseNotifyPropertyChanged("ResoTerzista");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string Area
        {
            get { return mArea; }
            set
            {
                if (mArea != value)
                {
                    RaiseNotifyPropertyChanging("Area");
                    mArea = value;
                    RaiseNotifyPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// Setting Intra to false leaves CausaleIntra as it was, so a stale causale can remain
        /// alongside a false flag.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool Intra
        {
            get { return mIntra; }
            set
            {
                if (mIntra != value)
                {
                    RaiseNotifyPropertyChanging("Intra");
                    mIntra = value;
                    RaiseNotifyPropertyChanged("Intra");
                }
            }
        }

        /// <summary>
        /// Causale intra utilizzato nella testa del documento di trasformazione.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string CausaleIntra
        {
            get { return mCausaleIntra; }
            set
            {
                if (mCausaleIntra != value)
                {
                    RaiseNotifyPropertyChanging("CausaleIntra");
                    mCausaleIntra = value;
                    RaiseNotifyPropertyChanged("CausaleIntra");
                }
            }
        }

        /// <summary>
        /// BancaCliFor and BancaDitta are independent ints. A 0 in one does not affect the other.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public int BancaCliFor
        {
            get { return mBancaCliFor; }
            set
            {
                if (mBancaCliFor != value)
                {
                    RaiseNotifyPropertyChanging("BancaCliFor");
                    mBancaCliFor = value;
                    RaiseNotifyPropertyChanged("BancaCliFor");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public int BancaDitta
        {
            get { return mBancaDitta; }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        /// <summary>
        /// The declared maximum is 26. The setter does not trim or reject longer input.
        /// </summary>
        [DataMember]
        [StringLen(26)]
        [DataParameter()]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// Any int, negative values included, is stored without a check.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public int Agente
        {
            get { return mAgente; }
            set
            {
                if (mAgente != value)
                {
                    RaiseNotifyPropertyChanging("Agente");
                    mAgente = value;
                    RaiseNotifyPropertyChanged("Agente");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public bool SoggettoDichiarazioneIntento
        {
            get { return mSoggettoDichiarazioneIntento; }
            set
            {
                if (mSoggettoDichiarazioneIntento != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoDichiarazioneIntento");
                    mSoggettoDichiarazioneIntento = value;
                    RaiseNotifyPropertyChanged("SoggettoDichiarazioneIntento");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public bool ScadenzeModificate
        {
            get { return mScadenzeModificate; }
            set
            {
                if (mScadenzeModificate != value)
                {
                    RaiseNotifyPropertyChanging("ScadenzeModificate");
                    mScadenzeModificate = value;
                    RaiseNotifyPropertyChanged("ScadenzeModificate");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public bool InSospensione
        {
            get { return mInSospensione; }
            set
            {
                if (mInSospensione != value)
                {
                    RaiseNotifyPropertyChanging("InSospensione");
                    mInSospensione = value;
                    RaiseNotifyPropertyChanged("InSospensione");
                }
            }
        }

        /// <summary>
        /// Deposito1 and CausaleMagazzino1 are written independently. Assigning one leaves the
        /// other unchanged.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string Deposito1
        {
            get => mDeposito1;
            set
            {
                if (mDeposito1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Deposito1));
                    mDeposito1 = value;
                    RaiseNotifyPropertyChanged(nameof(Deposito1));
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string CausaleMagazzino1
        {
            get { return mCausaleMagazzino1; }
            set
            {
                if (mCausaleMagazzino1 != value)
                {
                    RaiseNotifyPropertyChanging("CausaleMagazzino1");
                    mCausaleMagazzino1 = value;
                    RaiseNotifyPropertyChanged("CausaleMagazzino1");
                }
            }
        }

        /// <summary>
        /// Separate from DataDocumento. This class does not copy one into the other, so each must
        /// be assigned when it is needed.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public DateTime DataIva
        {
            get { return mDataIva; }
            set
            {
                if (mDataIva != value)
                {
                    RaiseNotifyPropertyChanging("DataIva");
                    mDataIva = value;
                    RaiseNotifyPropertyChanged("DataIva");
                }
            }
        }

        /// <summary>
        /// Independent of TipoDocumento. Nothing checks that the family matches the document type,
        /// and either can hold any value of its enum.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public Enum.TipoFamigliaDocumento TipoFamiglia
        {
            get => mTipoFamiglia;
            set
            {
                if (mTipoFamiglia != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoFamiglia));
                    mTipoFamiglia = value;
                    RaiseNotifyPropertyChanged(nameof(TipoFamiglia));
                }
            }
        }

        /// <summary>
        /// Stored independently of TipoFamiglia and of Source. Nothing in this class derives one
        /// family from the other.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public Enum.TipoFamigliaDocumento TipoFamigliaSource
        {
            get => mTipoFamigliaSource;
            set
            {
                if (mTipoFamigliaSource != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoFamigliaSource));
                    mTipoFamigliaSource = value;
                    RaiseNotifyPropertyChanged(nameof(TipoFamigliaSource));
                }
            }
        }

        /// <summary>
        /// SoloRighe and SoloRigheCombo are separate fields. Setting one never updates the other.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool SoloRighe
        {
            get => mSoloRighe;
            set
            {
                if (mSoloRighe != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SoloRighe));
                    mSoloRighe = value;
                    RaiseNotifyPropertyChanged(nameof(SoloRighe));
                }
            }
        }

        /// <summary>
        /// Any int, including negatives, is stored. No check ties it to the SoloRighe flag.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public int SoloRigheCombo
        {
            get { return mSoloRigheCombo; }
            set
            {
                if (mSoloRigheCombo != value)
                {
                    RaiseNotifyPropertyChanging("SoloRigheCombo");
                    mSoloRigheCombo = value;
                    RaiseNotifyPropertyChanged("SoloRigheCombo");
                }
            }
        }

        /// <summary>
        /// ValoreUnitarioIvato and CalcoliSuImponibile are separate flags. Both can be true
        /// together, and neither setter reads the other.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool ValoreUnitarioIvato
        {
            get { return mValoreUnitarioIvato; }
            set
            {
                if (mValoreUnitarioIvato != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitarioIvato");
                    mValoreUnitarioIvato = value;
                    RaiseNotifyPropertyChanged("ValoreUnitarioIvato");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public bool SoloOfferteValide
        {
            get { return mSoloOfferteValide; }
            set
            {
                if (mSoloOfferteValide != value)
                {
                    RaiseNotifyPropertyChanging("SoloOfferteValide");
                    mSoloOfferteValide = value;
                    RaiseNotifyPropertyChanged("SoloOfferteValide");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public bool CalcoliSuImponibile
        {
            get { return mCalcoliSuImponibile; }
            set
            {
                if (mCalcoliSuImponibile != value)
                {
                    RaiseNotifyPropertyChanging("CalcoliSuImponibile");
                    mCalcoliSuImponibile = value;
                    RaiseNotifyPropertyChanged("CalcoliSuImponibile");
                }
            }
        }

        /// <summary>
        /// The flag and the SpeseBolli amount are set separately. Clearing the flag leaves the
        /// amount as it was, so readers must check both.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool AddebitaBolli
        {
            get { return mAddebitaBolli; }
            set
            {
                if (mAddebitaBolli != value)
                {
                    RaiseNotifyPropertyChanging("AddebitaBolli");
                    mAddebitaBolli = value;
                    RaiseNotifyPropertyChanged("AddebitaBolli");
                }
            }
        }

        /// <summary>
        /// The flag and the SpeseIncasso amount are independent. An amount may be stored while this
        /// flag is false.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool AddebitaSpeseIncasso
        {
            get { return mAddebitaSpeseIncasso; }
            set
            {
                if (mAddebitaSpeseIncasso != value)
                {
                    RaiseNotifyPropertyChanging("AddebitaSpeseIncasso");
                    mAddebitaSpeseIncasso = value;
                    RaiseNotifyPropertyChanged("AddebitaSpeseIncasso");
                }
            }
        }

        /// <summary>
        /// Negative amounts are accepted as given. A fresh instance holds 0, which cannot be told
        /// apart from an assigned 0.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public decimal SpeseBolli
        {
            get { return mSpeseBolli; }
            set
            {
                if (mSpeseBolli != value)
                {
                    RaiseNotifyPropertyChanging("SpeseBolli");
                    mSpeseBolli = value;
                    RaiseNotifyPropertyChanged("SpeseBolli");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public decimal SpeseIncasso
        {
            get { return mSpeseIncasso; }
            set
            {
                if (mSpeseIncasso != value)
                {
                    RaiseNotifyPropertyChanging("SpeseIncasso");
                    mSpeseIncasso = value;
                    RaiseNotifyPropertyChanged("SpeseIncasso");
                }
            }
        }

        /// <summary>
        /// No range is enforced here. Any decimal, negative values included, is stored as given.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public decimal Sconto
        {
            get { return mSconto; }
            set
            {
                if (mSconto != value)
                {
                    RaiseNotifyPropertyChanging("Sconto");
                    mSconto = value;
                    RaiseNotifyPropertyChanged("Sconto");
                }
            }
        }

        /// <summary>
        /// As with Sconto, any decimal is stored without a range check.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public decimal Maggiorazione
        {
            get { return mMaggiorazione; }
            set
            {
                if (mMaggiorazione != value)
                {
                    RaiseNotifyPropertyChanging("Maggiorazione");
                    mMaggiorazione = value;
                    RaiseNotifyPropertyChanged("Maggiorazione");
                }
            }
        }

        /// <summary>
        /// Any short is stored. Values outside the range of short must be cast by the caller, and
        /// that cast wraps rather than failing in an unchecked context.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public short IndirizzoFattura
        {
            get { return mIndirizzoFattura; }
            set
            {
                if (mIndirizzoFattura != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoFattura");
                    mIndirizzoFattura = value;
                    RaiseNotifyPropertyChanged("IndirizzoFattura");
                }
            }
        }

        /// <summary>
        /// The declared maximum is 40. The setter stores whatever it is given.
        /// </summary>
        [DataMember()]
        [StringLen(40)]
        [DataParameter]
        public string Aspetto
        {
            get => mAspetto;
            set
            {
                if (mAspetto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Aspetto));
                    mAspetto = value;
                    RaiseNotifyPropertyChanged(nameof(Aspetto));
                }
            }
        }


        /// <summary>
        /// Separate from Trasporto and Porto. None of these setters reads the others, so they may
        /// be filled in any combination.
        /// </summary>
        [DataMember()]
        [StringLen(10)]
        [DataParameter]
        public string CausaleTrasporto
        {
            get => mCausaleTrasporto;
            set
            {
                if (mCausaleTrasporto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CausaleTrasporto));
                    mCausaleTrasporto = value;
                    RaiseNotifyPropertyChanged(nameof(CausaleTrasporto));
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string Porto
        {
            get { return mPorto; }
            set
            {
                if (mPorto != value)
                {
                    RaiseNotifyPropertyChanging("Porto");
                    mPorto = value;
                    RaiseNotifyPropertyChanged("Porto");
                }
            }
        }

        /// <summary>
        /// IdVettore and Vettore1 to Vettore3 are four independent values. This class copies
        /// nothing between them.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public int Vettore1
        {
            get { return mVettore1; }
            set
            {
                if (mVettore1 != value)
                {
                    RaiseNotifyPropertyChanging("Vettore1");
                    mVettore1 = value;
                    RaiseNotifyPropertyChanged("Vettore1");
                }
            }
        }

        /// <summary>
        /// Vettore2 follows the same pattern as Vettore1. It has no ordering rule, so Vettore2 may
        /// hold a value while Vettore1 is 0.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public int Vettore2
        {
            get { return mVettore2; }
            set
            {
                if (mVettore2 != value)
                {
                    RaiseNotifyPropertyChanging("Vettore2");
                    mVettore2 = value;
                    RaiseNotifyPropertyChanged("Vettore2");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public int Vettore3
        {
            get { return mVettore3; }
            set
            {
                if (mVettore3 != value)
                {
                    RaiseNotifyPropertyChanging("Vettore3");
                    mVettore3 = value;
                    RaiseNotifyPropertyChanged("Vettore3");
                }
            }
        }

        /// <summary>
        /// A short, like IndirizzoFattura. The two are set independently, and neither is tied to
        /// IdIndirizzoSpedizioneMerce.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public short IndirizzoMerce
        {
            get { return mIndirizzoMerce; }
            set
            {
                if (mIndirizzoMerce != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoMerce");
                    mIndirizzoMerce = value;
                    RaiseNotifyPropertyChanged("IndirizzoMerce");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string Trasporto
        {
            get { return mTrasporto; }
            set
            {
                if (mTrasporto != value)
                {
                    RaiseNotifyPropertyChanging("Trasporto");
                    mTrasporto = value;
                    RaiseNotifyPropertyChanged("Trasporto");
                }
            }
        }

        /// <summary>
        /// Unlike most string settings here, this one declares no StringLen.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public string SezionaleIva
        {
            get { return mSezionaleIva; }
            set
            {
                if (mSezionaleIva != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public bool AccontoInCassa
        {
            get { return mAccontoInCassa; }
            set
            {
                if (mAccontoInCassa != value)
                {
                    RaiseNotifyPropertyChanging("AccontoInCassa");
                    mAccontoInCassa = value;
                    RaiseNotifyPropertyChanged("AccontoInCassa");
                }
            }
        }

        /// <summary>
        /// Independent of Intra and SezionaleIva. Setting this flag changes neither of them.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool ReverseCharge
        {
            get { return mReverseCharge; }
            set
            {
                if (mReverseCharge != value)
                {
                    RaiseNotifyPropertyChanging("ReverseCharge");
                    mReverseCharge = value;
                    RaiseNotifyPropertyChanged("ReverseCharge");
                }
            }
        }

        /// <summary>
        /// Can be true together with IsFornitorePreferenziale. Neither setter clears the other, and
        /// this flag also leaves FornitorePreferenziale untouched.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool UltimoFornitore
        {
            get => mUltimoFornitore;
            set
            {
                if (mUltimoFornitore != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UltimoFornitore));
                    mUltimoFornitore = value;
                    RaiseNotifyPropertyChanged(nameof(UltimoFornitore));
                }
            }
        }

        /// <summary>
        /// Kept apart from FornitorePreferenziale. Clearing this flag does not reset the stored
        /// supplier id, and setting the id does not set this flag.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public bool IsFornitorePreferenziale
        {
            get => mIsFornitorePreferenziale;
            set
            {
                if (mIsFornitorePreferenziale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IsFornitorePreferenziale));
                    mIsFornitorePreferenziale = value;
                    RaiseNotifyPropertyChanged(nameof(IsFornitorePreferenziale));
                }
            }
        }

        [DataMember]
        [DataParameter()]
        public int FornitorePreferenziale
        {
            get => mFornitorePreferenziale;
            set
            {
                if (mFornitorePreferenziale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FornitorePreferenziale));
                    mFornitorePreferenziale = value;
                    RaiseNotifyPropertyChanged(nameof(FornitorePreferenziale));
                }
            }
        }


        /// <summary>
        /// Only a value comparison guards the setter. An enum value without a named member can be
        /// stored and is serialized as given.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public Enum.TipoFornitore TipoFornitore
        {
            get { return mTipoFornitore; }
            set
            {
                if (mTipoFornitore != value)
                {
                    RaiseNotifyPropertyChanging("TipoFornitore");
                    mTipoFornitore = value;
                    RaiseNotifyPropertyChanged("TipoFornitore");
                }
            }
        }

        /// <summary>
        /// Kept separate from Controparte. Changing the source counterparty leaves this value
        /// untouched.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public int ControparteDestination
        {
            get { return mControparteDestination; }
            set
            {
                if (mControparteDestination != value)
                {
                    RaiseNotifyPropertyChanging("ControparteDestination");
                    mControparteDestination = value;
                    RaiseNotifyPropertyChanged("ControparteDestination");
                }
            }
        }

        /// <summary>
        /// StringLen(10) is declared for CodiceCIG and CodiceCUP alike. In both, a longer code is
        /// kept whole.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string CodiceCIG
        {
            get { return mCodiceCIG; }
            set
            {
                if (mCodiceCIG != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCIG");
                    mCodiceCIG = value;
                    RaiseNotifyPropertyChanged("CodiceCIG");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string CodiceCUP
        {
            get { return mCodiceCUP; }
            set
            {
                if (mCodiceCUP != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCUP");
                    mCodiceCUP = value;
                    RaiseNotifyPropertyChanged("CodiceCUP");
                }
            }
        }

        /// <summary>
        /// Uses nameof in both notifications, so the event names follow a rename of this property
        /// automatically.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string Categoria
        {
            get => mCategoria;
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Categoria));
                    mCategoria = value;
                    RaiseNotifyPropertyChanged(nameof(Categoria));
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter()]
        public string Reparto
        {
            get { return mReparto; }
            set
            {
                if (mReparto != value)
                {
                    RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        /// <summary>
        /// Declares no StringLen, unlike Categoria and Reparto.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Like Commessa, declares no StringLen. It is independent of Commessa, so a Sottocommessa
        /// can be set while Commessa is still null.
        /// </summary>
        [DataMember]
        [DataParameter()]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }
        #endregion [Campi temporanei]


        /// <summary>
        /// Lista di book con tutte le righe disponibili per l'importazione. Necessaria per calcolare
        /// le quantità evase.
        /// </summary>
        [DataMember]
        public TempTable1N TesteRighe
        {
            get
            {
                // Returns null until a table is assigned.
                return mTesteRighe;
            }
            set
            {
                // Replacement is detected by reference only. Assigning a different table with the
                // same rows still raises both events. Adding, removing or editing rows inside the
                // current table raises nothing here, so anything that depends on the rows must be
                // told some other way, or the table must be reassigned. Assigning null over null
                // raises nothing, and assigning null over a table raises both events.
                if (!ReferenceEquals(mTesteRighe, value))
                {
                    RaiseNotifyPropertyChanging("TesteRighe");
                    mTesteRighe = value;
                    RaiseNotifyPropertyChanged("TesteRighe");
                }
            }
        }

        [DataMember]
        public TempTable Righe
        {
            get
            {
                // Returns null until a table is assigned.
                return mRighe;
            }
            set
            {
                // As with TesteRighe, only a new reference counts as a change. Row edits made
                // inside the current table never reach listeners through this setter.
                if (!ReferenceEquals(mRighe, value))
                {
                    RaiseNotifyPropertyChanging("Righe");
                    mRighe = value;
                    RaiseNotifyPropertyChanged("Righe");
                }
            }
        }

        /// <summary>
        /// Serialized, but unlike the settings above it carries no DataParameter attribute.
        /// </summary>
        [DataMember]
        public bool EscludiDaElenco
        {
            get { return mEscludiDaElenco; }
            set
            {
                // Only a real toggle raises events. Assigning false to a fresh instance raises
                // nothing, because the field already holds false.
                if (mEscludiDaElenco != value)
                {
                    RaiseNotifyPropertyChanging("EscludiDaElenco");
                    mEscludiDaElenco = value;
                    RaiseNotifyPropertyChanged("EscludiDaElenco");
                }
            }
        }

        /// <summary>
        /// Serialized without a DataParameter attribute, like EscludiDaElenco.
        /// </summary>
        [DataMember]
        public bool TestaImportata
        {
            get { return mTestaImportata; }
            set
            {
                // Same rule as EscludiDaElenco: events fire only when the stored bool flips.
                if (mTestaImportata != value)
                {
                    RaiseNotifyPropertyChanging("TestaImportata");
                    mTestaImportata = value;
                    RaiseNotifyPropertyChanged("TestaImportata");
                }
            }
        }

        /// <summary>
        /// From here on the members are auto-properties. Unlike every member above, they raise no
        /// changing or changed events, so bindings on them are not refreshed. Lists and tables
        /// among them stay null until assigned, so check for null before enumerating.
        /// </summary>
        [DataMember]
        public TempTable RighePregresso { get; set; }

        /// <summary>
        /// Null until assigned. Because this list raises no notification, replacing it or changing
        /// its items goes unseen by listeners on this entity.
        /// </summary>
        [DataMember]
        public List<RigaDocumentoClienteImportatore> RigheDocumentoList { get; set; }

        /// <summary>
        /// Cambio del documento EDI che genera l'ordine.
        /// </summary>
        [DataMember]
        public Pellarex.Common.Cambio CambioDocumentoEDI { get; set; }

        /// <summary>
        /// Gestione delle trasformazioni necessarie per la modifica dei dati provenienti dal documento EDI.
        /// </summary>
        [DataMember]
        public List<CampoTrasformazioneSorgenteCliente> CampiTrasformazioneSorgenteList { get; set; }

        /// <summary>
        /// Flag che indica se sono stati utilizzati leads.
        /// </summary>
        [DataMember]
        public bool Leads { get; set; }

        /// <summary>
        /// True se nel processo di importazione va impostata la numerazione dei documenti, se false
        /// indcia che è già stata impostata in passato.
        /// </summary>
        [DataMember]
        public bool NumerazioneDaImpostare { get; set; }

        /// <summary>
        /// Tipologia di registrazione da utilizzare. Ha valore solo se il documento destinazione è "documento generico".
        /// Ha valore solo per documenti in ingresso.
        /// </summary>
        [DataMember]
        public Enum.TipoRegistro TipoRegistro { get; set; }

        /// <summary>
        /// True se si vuol chiudere le righe in automatico a valore anziché a quantità.
        /// </summary>
        [DataMember]
        public bool ChiusuraAValore { get; set; }

        /// <summary>
        /// Riposiziona e risussegna i link, se necessario, presenti nel campo note.
        /// </summary>
        [DataMember]
        public bool RiassegnaLinkNote { get; set; }

        #endregion [Properties]

        /// <summary>
        /// This override adds no rule of its own. Any validation result comes entirely from the
        /// base implementation, so none of the settings declared in this class is checked at this
        /// level.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Passes the caller's messageList through to the base. Anything the base adds is left
            // in that same list for the caller to read.
            base.OnIsValid(messageList);
        }
    }
}
