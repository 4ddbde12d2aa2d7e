/*
 * Holds a large set of parameter settings as an entity whose properties sit over private fields.
 * The properties travel in the data contract and, where a Column attribute names one, under a
 * stored name that often differs from the property name. Every explicit setter compares the
 * incoming value with its field. Only on a difference does it call RaiseNotifyPropertyChanging,
 * write the field, then call RaiseNotifyPropertyChanged, both inherited through
 * AbstractUpdatableEntity. Each setter writes only its own field, so no member derives, checks or
 * updates another, and the order in which members are set does not matter.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Mapping entity per la gestione dei parametri aggiuntivi gestione integrazione 
    /// </summary>

    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class AltriDatiParametriAzienda : AbstractUpdatableEntity
    {
        #region GESTIONE INTEGRAZIONE
        /// <summary>
        /// Each backing field here is written only through its property. Assigning a field directly
        /// inside the class would change the value without any Changing or Changed notification.
        /// </summary>
        private int mAnnoCogeUltimaImpDF;
        /// <summary>
        /// Defaults to 0, like the year field before it. Its property stores it under
        /// NumeroRitornoCogeDF, so neither the field name nor the property name appears in the
        /// stored name.
        /// </summary>
        private int mUltimoRitornoCogeImportatoDF;
        /// <summary>
        /// Null on a fresh instance. The property compares it with the ordinal string operators, so
        /// a null held here never equals an empty string passed in.
        /// </summary>
        private string mContoTransitorioInsolutiDF;
        /// <summary>
        /// A short, while the bonifici payment type further down is an int. A value moving from
        /// that int into this field needs an explicit narrowing cast.
        /// </summary>
        private short mTipoPagamentoApertureDefaultDF;
        private string mCodiceAziendaDF;
        /// <summary>
        /// The customer and supplier rating fields are independent strings. Each stays null until
        /// its own property setter writes it.
        /// </summary>
        private string mRatingDefaultClienteDF;
        private string mRatingDefaultFornitoreDF;
        /// <summary>
        /// The getter hands back this exact string reference. Strings are immutable, so a caller
        /// holding it cannot alter the stored value through it.
        /// </summary>
        private string mUtenteLoginDF;
        /// <summary>
        /// Read and written only by ProprietaPrimaNotaDF. mProprietaPrimaNotaIVA in the last group
        /// is a separate field with its own stored name.
        /// </summary>
        private string mProprietaPrimaNotaDF;
        /// <summary>
        /// The customer and supplier defaults are split into two fields and again into two
        /// properties, so setting one leaves the other null or unchanged.
        /// </summary>
        private string mVoceFinanziariaDefaultClientiDF;
        private string mVoceFinanziariaDefaultFornitoriDF;
        /// <summary>
        /// Null until assigned. This field and the two file-name fields after it are compared and
        /// notified one at a time, never as a group.
        /// </summary>
        private string mNomeFileAnagraficheDF;
        private string mNomeFileScadenziarioDF;
        private string mNomeFileMovimentiDF;
        /// <summary>
        /// No member of this class joins this path with the file-name fields above, so any
        /// combination of them happens in the code that reads them.
        /// </summary>
        private string mPathInterscambioDF;
        /// <summary>
        /// The three export-date fields start at DateTime.MinValue, whose Ticks are 0. An untouched
        /// date and one explicitly set to MinValue therefore look the same.
        /// </summary>
        private System.DateTime mDataUltimaExpPianoDeiContiDF;
        private System.DateTime mDataUltimaExpClientiDF;
        private System.DateTime mDataUltimaExpFornitoriDF;
        /// <summary>
        /// False on a fresh instance. The flag changes only when its property receives true.
        /// </summary>
        private bool mNoteSuCommentoDF;

        /// <summary>
        /// DataMember without a Name serializes under the property name, so renaming the property
        /// changes the data contract for every peer. Column ties the stored field to the name given
        /// there, here AnnoUltimaImportazioneDF. During deserialization the setter runs, so values
        /// that differ from the defaults raise notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "AnnoUltimaImportazioneDF")]
        public int AnnoCogeUltimaImpDF
        {
            // The getter returns the field with no conversion or side effect, so reading it never
            // raises a notification.
            get { return mAnnoCogeUltimaImpDF; }
            set
            {
                // The guard makes assigning the current value a no-op. The field is untouched and
                // neither notification fires, so setting the same number twice raises one pair,
                // not two.
                if (mAnnoCogeUltimaImpDF != value)
                {
                    // Changing fires before the write, so listeners still read the old value, and
                    // Changed fires after it. Moving the assignment outside the two calls would
                    // hand listeners the wrong value.
                    RaiseNotifyPropertyChanging("AnnoCogeUltimaImpDF");
                    // If the Changing call throws, execution never reaches this write. The field
                    // keeps the old year and Changed is not raised.
                    mAnnoCogeUltimaImpDF = value;
                    // The name is a plain string that the compiler does not check against the
                    // property. Keep it identical when renaming, or any listener filtering by name
                    // stops seeing this member.
                    RaiseNotifyPropertyChanged("AnnoCogeUltimaImpDF");
                }
            }
        }

        /// <summary>
        /// This is stored as NumeroRitornoCogeDF. It defaults to 0 until the first value is
        /// written.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroRitornoCogeDF")]
        public int UltimoRitornoCogeImportatoDF
        {
            // Returns 0 until a value is written, since int fields start at zero and no
            // initializer changes that.
            get { return mUltimoRitornoCogeImportatoDF; }
            set
            {
                // Worked case: with 0 stored, assigning 0 does nothing and assigning 7 raises one
                // Changing and one Changed. Assigning 7 again does nothing.
                if (mUltimoRitornoCogeImportatoDF != value)
                {
                    RaiseNotifyPropertyChanging("UltimoRitornoCogeImportatoDF");
                    // No ordering is enforced. Writing 3 after 7 is stored and notified like an
                    // increase, because the guard tests only inequality.
                    mUltimoRitornoCogeImportatoDF = value;
                    RaiseNotifyPropertyChanged("UltimoRitornoCogeImportatoDF");
                }
            }
        }

        /// <summary>
        /// This is stored as CodContoTranInsolutiDF.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoTranInsolutiDF")]
        public string ContoTransitorioInsolutiDF
        {
            // Returns null on a fresh instance, so callers that call string methods on the result
            // must check for null first.
            get { return mContoTransitorioInsolutiDF; }
            set
            {
                // String != compares contents ordinally, not references, so an equal string built
                // elsewhere raises nothing. Null and the empty string differ, and so do "ab" and
                // "AB", so both count as changes.
                if (mContoTransitorioInsolutiDF != value)
                {
                    RaiseNotifyPropertyChanging("ContoTransitorioInsolutiDF");
                    // The reference passed in is stored as it is. The setter does not copy, trim
                    // or normalize it.
                    mContoTransitorioInsolutiDF = value;
                    RaiseNotifyPropertyChanged("ContoTransitorioInsolutiDF");
                }
            }
        }

        /// <summary>
        /// Here the Column name equals the property name, unlike most members above it, so a search
        /// by either name finds the same member.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoPagamentoApertureDefaultDF")]
        public short TipoPagamentoApertureDefaultDF
        {
            // Returns the stored short. A caller widening it to int gets the same value, negative
            // ones included.
            get { return mTipoPagamentoApertureDefaultDF; }
            set
            {
                // The short range is -32768 to 32767. A caller narrowing an int with an unchecked
                // cast wraps without error: (short)40000 becomes -25536 and is stored like any
                // other value.
                if (mTipoPagamentoApertureDefaultDF != value)
                {
                    RaiseNotifyPropertyChanging("TipoPagamentoApertureDefaultDF");
                    // The guard promotes both operands to int before comparing, which cannot
                    // change the result for values that fit a short.
                    mTipoPagamentoApertureDefaultDF = value;
                    RaiseNotifyPropertyChanged("TipoPagamentoApertureDefaultDF");
                }
            }
        }

        /// <summary>
        /// The declared length is 10, but the setter stores longer strings unchanged. The column is
        /// CodAziendaDF, which is separate from the CodAzienda column behind CodAzienda. The two
        /// codes are never synchronized here.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [Column(Name = "CodAziendaDF")]
        public string CodiceAziendaDF
        {
            // Returns null until assigned. The declared length does not supply a default or shape
            // what the getter hands back.
            get { return mCodiceAziendaDF; }
            set
            {
                // Whitespace counts in this comparison: "AZ01 " with a trailing space differs from
                // "AZ01", and nothing trims it, so it is stored as a change.
                if (mCodiceAziendaDF != value)
                {
                    RaiseNotifyPropertyChanging("CodiceAziendaDF");
                    mCodiceAziendaDF = value;
                    // The notification names the property, CodiceAziendaDF, not the stored name
                    // CodAziendaDF, so listeners must match on the property spelling.
                    RaiseNotifyPropertyChanged("CodiceAziendaDF");
                }
            }
        }

        /// <summary>
        /// The property name is singular but the column is RatingDefaultClientiDF. Keep the column
        /// name as it is when renaming.
        /// </summary>
        [DataMember]
        [Column(Name = "RatingDefaultClientiDF")]
        public string RatingDefaultClienteDF
        {
            get { return mRatingDefaultClienteDF; }
            set
            {
                // Strings that look the same can still differ. A precomposed "é" and an "e"
                // followed by a combining accent are unequal ordinally, so the swap is reported as
                // a change.
                if (mRatingDefaultClienteDF != value)
                {
                    // Uses the singular spelling RatingDefaultClienteDF, which is also the
                    // serialized member name. Only the stored name is plural.
                    RaiseNotifyPropertyChanging("RatingDefaultClienteDF");
                    mRatingDefaultClienteDF = value;
                    RaiseNotifyPropertyChanged("RatingDefaultClienteDF");
                }
            }
        }

        /// <summary>
        /// The property name is singular but the column is RatingDefaultFornitoriDF.
        /// </summary>
        [DataMember]
        [Column(Name = "RatingDefaultFornitoriDF")]
        public string RatingDefaultFornitoreDF
        {
            get { return mRatingDefaultFornitoreDF; }
            set
            {
                // Assigning null over a stored rating passes this test and raises both
                // notifications. A second null assignment then does nothing.
                if (mRatingDefaultFornitoreDF != value)
                {
                    RaiseNotifyPropertyChanging("RatingDefaultFornitoreDF");
                    // Writes this field only. RatingDefaultClienteDF keeps whatever value it had.
                    mRatingDefaultFornitoreDF = value;
                    RaiseNotifyPropertyChanged("RatingDefaultFornitoreDF");
                }
            }
        }

        /// <summary>
        /// Serialized and stored under the same name, UtenteLoginDF. The setter puts no limit on
        /// its length or content.
        /// </summary>
        [DataMember]
        [Column(Name = "UtenteLoginDF")]
        public string UtenteLoginDF
        {
            get { return mUtenteLoginDF; }
            set
            {
                if (mUtenteLoginDF != value)
                {
                    RaiseNotifyPropertyChanging("UtenteLoginDF");
                    // The login string is held exactly as given. Nothing here trims it or changes
                    // its case before or after storing.
                    mUtenteLoginDF = value;
                    RaiseNotifyPropertyChanged("UtenteLoginDF");
                }
            }
        }

        /// <summary>
        /// This is stored as CodProprietaDF. ProprietaPrimaNotaIVA maps to a different column,
        /// CodProprietaPN, so the two codes are kept separately.
        /// </summary>
        [DataMember]
        [Column(Name = "CodProprietaDF")]
        public string ProprietaPrimaNotaDF
        {
            get { return mProprietaPrimaNotaDF; }
            set
            {
                // A fresh instance holds null, so a first assignment of null is a no-op and raises
                // nothing.
                if (mProprietaPrimaNotaDF != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaPrimaNotaDF");
                    mProprietaPrimaNotaDF = value;
                    // A listener waiting for ProprietaPrimaNotaIVA does not hear this change,
                    // because the name passed here is ProprietaPrimaNotaDF.
                    RaiseNotifyPropertyChanged("ProprietaPrimaNotaDF");
                }
            }
        }

        /// <summary>
        /// Stored under the same name as the property. The supplier counterpart follows with its
        /// own field, stored name and notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "VoceFinanziariaDefaultClientiDF")]
        public string VoceFinanziariaDefaultClientiDF
        {
            get { return mVoceFinanziariaDefaultClientiDF; }
            set
            {
                // A real change raises exactly one Changing and one Changed call, in that order,
                // both carrying this property's name.
                if (mVoceFinanziariaDefaultClientiDF != value)
                {
                    RaiseNotifyPropertyChanging("VoceFinanziariaDefaultClientiDF");
                    mVoceFinanziariaDefaultClientiDF = value;
                    RaiseNotifyPropertyChanged("VoceFinanziariaDefaultClientiDF");
                }
            }
        }

        /// <summary>
        /// Independent of VoceFinanziariaDefaultClientiDF. Assigning either one leaves the other as
        /// it was.
        /// </summary>
        [DataMember]
        [Column(Name = "VoceFinanziariaDefaultFornitoriDF")]
        public string VoceFinanziariaDefaultFornitoriDF
        {
            get { return mVoceFinanziariaDefaultFornitoriDF; }
            set
            {
                if (mVoceFinanziariaDefaultFornitoriDF != value)
                {
                    RaiseNotifyPropertyChanging("VoceFinanziariaDefaultFornitoriDF");
                    // If code run by the Changing call assigns this property again, that nested
                    // assignment completes first. It is then overwritten here by the outer value.
                    mVoceFinanziariaDefaultFornitoriDF = value;
                    RaiseNotifyPropertyChanged("VoceFinanziariaDefaultFornitoriDF");
                }
            }
        }

        /// <summary>
        /// Holds a bare string. The class neither checks it for characters that are invalid in file
        /// names nor joins it to PathInterscambioDF.
        /// </summary>
        [DataMember]
        [Column(Name = "NomeFileAnagraficheDF")]
        public string NomeFileAnagraficheDF
        {
            get { return mNomeFileAnagraficheDF; }
            set
            {
                // The comparison is case-sensitive even where a file system is not, so replacing
                // "a.txt" with "A.TXT" is reported as a change.
                if (mNomeFileAnagraficheDF != value)
                {
                    RaiseNotifyPropertyChanging("NomeFileAnagraficheDF");
                    mNomeFileAnagraficheDF = value;
                    RaiseNotifyPropertyChanged("NomeFileAnagraficheDF");
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the other file-name members: its own field, a stored name
        /// equal to the property name, and its own notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "NomeFileScadenziarioDF")]
        public string NomeFileScadenziarioDF
        {
            get { return mNomeFileScadenziarioDF; }
            set
            {
                // Null and empty differ here. Assigning "" over null raises a pair, and assigning
                // null back raises another.
                if (mNomeFileScadenziarioDF != value)
                {
                    RaiseNotifyPropertyChanging("NomeFileScadenziarioDF");
                    mNomeFileScadenziarioDF = value;
                    RaiseNotifyPropertyChanged("NomeFileScadenziarioDF");
                }
            }
        }

        [DataMember]
        [Column(Name = "NomeFileMovimentiDF")]
        public string NomeFileMovimentiDF
        {
            get { return mNomeFileMovimentiDF; }
            set
            {
                // Leading and trailing spaces are kept, so equality requires the same characters
                // in the same order and the same length.
                if (mNomeFileMovimentiDF != value)
                {
                    RaiseNotifyPropertyChanging("NomeFileMovimentiDF");
                    mNomeFileMovimentiDF = value;
                    // The field was written on the previous line, so a handler reading the getter
                    // inside this call already sees the new name.
                    RaiseNotifyPropertyChanged("NomeFileMovimentiDF");
                }
            }
        }

        /// <summary>
        /// A trailing separator changes the value: "dir" and "dir/" are unequal, so adding one
        /// raises a change.
        /// </summary>
        [DataMember]
        [Column(Name = "PathInterscambioDF")]
        public string PathInterscambioDF
        {
            get { return mPathInterscambioDF; }
            set
            {
                if (mPathInterscambioDF != value)
                {
                    RaiseNotifyPropertyChanging("PathInterscambioDF");
                    mPathInterscambioDF = value;
                    RaiseNotifyPropertyChanged("PathInterscambioDF");
                }
            }
        }

        /// <summary>
        /// This defaults to DateTime.MinValue until an export date is written. Because the
        /// comparison ignores Kind, rewriting the same instant with another Kind is not recorded.
        /// </summary>
        [DataMember]
        [Column(Name = "DataUltimaExpPianoDeiContiDF")]
        public System.DateTime DataUltimaExpPianoDeiContiDF
        {
            // Returns the stored DateTime with its Kind as stored. The getter converts nothing to
            // local or universal time.
            get { return mDataUltimaExpPianoDeiContiDF; }
            set
            {
                // DateTime != compares ticks only and ignores Kind. Assigning the same instant
                // with a different Kind, say Local over Unspecified, counts as no change: the
                // field keeps the old value with its old Kind, and no notification fires. Until
                // assigned, the field holds DateTime.MinValue.
                if (mDataUltimaExpPianoDeiContiDF != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaExpPianoDeiContiDF");
                    // A value one tick later than the stored one passes the guard and is written
                    // with whatever Kind it carries.
                    mDataUltimaExpPianoDeiContiDF = value;
                    RaiseNotifyPropertyChanged("DataUltimaExpPianoDeiContiDF");
                }
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue and is independent of DataUltimaExpPianoDeiContiDF and
        /// DataUltimaExpFornitoriDF, which no setter here reads.
        /// </summary>
        [DataMember]
        [Column(Name = "DataUltimaExpClientiDF")]
        public System.DateTime DataUltimaExpClientiDF
        {
            get { return mDataUltimaExpClientiDF; }
            set
            {
                // The time of day takes part in the comparison. Two values on the same calendar
                // day but one second apart count as a change.
                if (mDataUltimaExpClientiDF != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaExpClientiDF");
                    mDataUltimaExpClientiDF = value;
                    RaiseNotifyPropertyChanged("DataUltimaExpClientiDF");
                }
            }
        }

        /// <summary>
        /// A third export date with its own field, stored name and notification name, so updating
        /// all three takes three separate assignments.
        /// </summary>
        [DataMember]
        [Column(Name = "DataUltimaExpFornitoriDF")]
        public System.DateTime DataUltimaExpFornitoriDF
        {
            get { return mDataUltimaExpFornitoriDF; }
            set
            {
                // Worked case: a fresh instance holds Ticks 0. Assigning DateTime.MinValue does
                // nothing, while any later value raises both notifications.
                if (mDataUltimaExpFornitoriDF != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaExpFornitoriDF");
                    mDataUltimaExpFornitoriDF = value;
                    RaiseNotifyPropertyChanged("DataUltimaExpFornitoriDF");
                }
            }
        }

        /// <summary>
        /// A plain flag that notifies on change, unlike the NuovaAttivazioneDF auto-property that
        /// follows it.
        /// </summary>
        [DataMember]
        [Column(Name = "NoteSuCommentoDF")]
        public bool NoteSuCommentoDF
        {
            get { return mNoteSuCommentoDF; }
            set
            {
                // A bool has two states, so only a flip from true to false or from false to true
                // gets past this test.
                if (mNoteSuCommentoDF != value)
                {
                    RaiseNotifyPropertyChanging("NoteSuCommentoDF");
                    mNoteSuCommentoDF = value;
                    RaiseNotifyPropertyChanged("NoteSuCommentoDF");
                }
            }
        }

        /// <summary>
        /// This is an auto-property, so assigning it never raises Changing or Changed, unlike every
        /// other member here. It has no Column attribute and travels only through the data
        /// contract. It starts at false.
        /// </summary>
        [DataMember]
        public bool NuovaAttivazioneDF { get; set; }

        #endregion GESTIONE INTEGRAZIONE

        #region "Dati parte alfa"

        /// <summary>
        /// These fields start at their defaults. Strings are null, which differs from the empty
        /// string for the setters' comparison, and DateTime fields start at DateTime.MinValue.
        /// </summary>
        private System.DateTime mEscludiDaCashFlowDocPrimaDi;
        /// <summary>
        /// Starts at 0m. The property treats 0m, 0.0m and -0.0m as equal, so none of them counts as
        /// a change on a fresh instance.
        /// </summary>
        private decimal mPercInsoluti;
        /// <summary>
        /// Every bool field in this group starts false, so each flag reads as off until its
        /// property assigns true.
        /// </summary>
        private bool mFatturazioneFineMese;
        /// <summary>
        /// Null on a fresh instance. It is exposed only through PagamentoCashFlow.
        /// </summary>
        private string mPagamentoCashFlow;
        private bool mRiconcDett;
        /// <summary>
        /// mCausaleContabileAnticipi and mSezionaleAnticipi are independent strings. Assigning one
        /// never fills the other.
        /// </summary>
        private string mCausaleContabileAnticipi;
        private string mSezionaleAnticipi;
        private bool mNumerazioneDistinteAnticipiAutomatica;
        private string mClasseNumerazioneAnticipi;
        /// <summary>
        /// Null until assigned. This field and the two bonifici strings after it are each compared
        /// and notified on their own.
        /// </summary>
        private string mClasseNumerazioneBonificiLiberi;
        private string mSezionaleBonificiLiberi;
        private string mContropartitaBonificiLiberi;
        /// <summary>
        /// Defaults to 0, so assigning 0 first raises nothing. Only a nonzero value produces the
        /// first notification pair.
        /// </summary>
        private int mTipologiaPagamentoBonificiLiberi;
        private bool mBloccoCodConto;
        private bool mDefaultRigaContropartita;
        private bool mWarningSplitBloccante;
        /// <summary>
        /// Starts at 0, so code that reads it as a limit before any assignment gets zero.
        /// </summary>
        private int mMaxNrScadenzeDistinta;
        private bool mNonConsiderareChiusureDaPNProvv;
        private string mContoAbbuoniSuperBonus;
        private string mIvaDefault;
        private short mNumeroMassimoRigheRegistrazioneChiusure;
        /// <summary>
        /// The sezionale fields from here on are all separate strings. The Effetti kind has a
        /// definitive field but no provisional one in this group.
        /// </summary>
        private string mSezionaleAnticipiPosticipi;
        private string mSezionaleRateiRisconti;
        private string mSezionaleIncassiDefinitivo;
        private string mSezionalePagamentiDefinitivo;
        private string mSezionaleEffettiDefinitivo;
        private string mSezionaleIncassiProvvisorio;
        private string mSezionalePagamentiProvvisorio;
        /// <summary>
        /// Two independent flags, each false until its own property sets it.
        /// </summary>
        private bool mNoCheckFiscalitaAgevolataInPNC;
        private bool mNoCheckDatiParcellaInPNC;

        /// <summary>
        /// Until assigned, this holds DateTime.MinValue. No DateTime is earlier than that, so a
        /// "document before this date" test against the default matches nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "EscludiDaCashFlowDocPrimaDi")]
        public System.DateTime EscludiDaCashFlowDocPrimaDi
        {
            // Returns DateTime.MinValue on a fresh instance, and the value alone does not show
            // whether it was ever assigned.
            get { return mEscludiDaCashFlowDocPrimaDi; }
            set
            {
                // Ticks are compared, so resetting to DateTime.MinValue after a real date raises
                // both notifications and restores the state of a fresh instance.
                if (mEscludiDaCashFlowDocPrimaDi != value)
                {
                    RaiseNotifyPropertyChanging("EscludiDaCashFlowDocPrimaDi");
                    mEscludiDaCashFlowDocPrimaDi = value;
                    RaiseNotifyPropertyChanged("EscludiDaCashFlowDocPrimaDi");
                }
            }
        }

        /// <summary>
        /// A decimal holds a value such as 12.5 exactly, unlike the nearest double, so values
        /// stored here keep their decimal digits without binary rounding.
        /// </summary>
        [DataMember]
        [Column(Name = "PercInsoluti")]
        public decimal PercInsoluti
        {
            get { return mPercInsoluti; }
            set
            {
                // Decimal != compares numeric value and ignores scale, so 5.0m and 5.00m are
                // equal. Assigning 5.00m over a stored 5.0m keeps 5.0m and raises nothing, which
                // shows up if the value is later formatted. The setter has no range check:
                // negative values and values above 100 are stored as given.
                if (mPercInsoluti != value)
                {
                    RaiseNotifyPropertyChanging("PercInsoluti");
                    // The incoming value keeps its own scale, so 12.50m written over 12.4m is
                    // later formatted with two decimal places.
                    mPercInsoluti = value;
                    RaiseNotifyPropertyChanged("PercInsoluti");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, so no Column rename needs tracking for this flag.
        /// </summary>
        [DataMember]
        [Column(Name = "FatturazioneFineMese")]
        public bool FatturazioneFineMese
        {
            get { return mFatturazioneFineMese; }
            set
            {
                // Assigning false to a fresh instance raises nothing; only assigning true does.
                if (mFatturazioneFineMese != value)
                {
                    RaiseNotifyPropertyChanging("FatturazioneFineMese");
                    mFatturazioneFineMese = value;
                    RaiseNotifyPropertyChanged("FatturazioneFineMese");
                }
            }
        }

        /// <summary>
        /// This is stored as CodPagamentoCashFlow.
        /// </summary>
        [DataMember]
        [Column(Name = "CodPagamentoCashFlow")]
        public string PagamentoCashFlow
        {
            get { return mPagamentoCashFlow; }
            set
            {
                // A padded code such as "R30 " differs from "R30" here and is stored as a change.
                if (mPagamentoCashFlow != value)
                {
                    RaiseNotifyPropertyChanging("PagamentoCashFlow");
                    mPagamentoCashFlow = value;
                    RaiseNotifyPropertyChanged("PagamentoCashFlow");
                }
            }
        }

        [DataMember]
        [Column(Name = "RiconcDett")]
        public bool RiconcDett
        {
            get { return mRiconcDett; }
            set
            {
                // Toggling twice, true then false, raises two notification pairs and leaves the
                // field where a fresh instance started.
                if (mRiconcDett != value)
                {
                    RaiseNotifyPropertyChanging("RiconcDett");
                    mRiconcDett = value;
                    RaiseNotifyPropertyChanged("RiconcDett");
                }
            }
        }

        /// <summary>
        /// Stored under its own name. The setter holds a code string with no check that the code
        /// exists anywhere.
        /// </summary>
        [DataMember]
        [Column(Name = "CausaleContabileAnticipi")]
        public string CausaleContabileAnticipi
        {
            get { return mCausaleContabileAnticipi; }
            set
            {
                if (mCausaleContabileAnticipi != value)
                {
                    RaiseNotifyPropertyChanging("CausaleContabileAnticipi");
                    mCausaleContabileAnticipi = value;
                    RaiseNotifyPropertyChanged("CausaleContabileAnticipi");
                }
            }
        }

        /// <summary>
        /// Independent of SezionaleAnticipiPosticipi and every other sezionale member. Each has its
        /// own field and stored name.
        /// </summary>
        [DataMember]
        [Column(Name = "SezionaleAnticipi")]
        public string SezionaleAnticipi
        {
            get { return mSezionaleAnticipi; }
            set
            {
                if (mSezionaleAnticipi != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleAnticipi");
                    mSezionaleAnticipi = value;
                    RaiseNotifyPropertyChanged("SezionaleAnticipi");
                }
            }
        }

        /// <summary>
        /// This is stored as UsaNumerazioneAutomaticaAnticipi. It is independent of
        /// ClasseNumerazioneAnticipi, which keeps its value whichever way this flag is set.
        /// </summary>
        [DataMember]
        [Column(Name = "UsaNumerazioneAutomaticaAnticipi")]
        public bool NumerazioneDistinteAnticipiAutomatica
        {
            get { return mNumerazioneDistinteAnticipiAutomatica; }
            set
            {
                // Only this flag is compared. ClasseNumerazioneAnticipi is not read, so turning
                // the flag on while the class is still null is accepted.
                if (mNumerazioneDistinteAnticipiAutomatica != value)
                {
                    RaiseNotifyPropertyChanging("NumerazioneDistinteAnticipiAutomatica");
                    mNumerazioneDistinteAnticipiAutomatica = value;
                    RaiseNotifyPropertyChanged("NumerazioneDistinteAnticipiAutomatica");
                }
            }
        }

        [DataMember]
        [Column(Name = "ClasseNumerazioneAnticipi")]
        public string ClasseNumerazioneAnticipi
        {
            get { return mClasseNumerazioneAnticipi; }
            set
            {
                // Replacing a class code with an equal code freshly read from storage raises
                // nothing, because contents, not references, are compared.
                if (mClasseNumerazioneAnticipi != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneAnticipi");
                    mClasseNumerazioneAnticipi = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneAnticipi");
                }
            }
        }

        /// <summary>
        /// This is stored as ClasseBonificiLiberi.
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseBonificiLiberi")]
        public string ClasseNumerazioneBonificiLiberi
        {
            get { return mClasseNumerazioneBonificiLiberi; }
            set
            {
                if (mClasseNumerazioneBonificiLiberi != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneBonificiLiberi");
                    // Writes only this class code. SezionaleBonificiLiberi and
                    // ContropartitaBonificiLiberi keep their values.
                    mClasseNumerazioneBonificiLiberi = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneBonificiLiberi");
                }
            }
        }

        /// <summary>
        /// Of the three bonifici string members, this is the only one whose stored name equals its
        /// property name.
        /// </summary>
        [DataMember]
        [Column(Name = "SezionaleBonificiLiberi")]
        public string SezionaleBonificiLiberi
        {
            get { return mSezionaleBonificiLiberi; }
            set
            {
                if (mSezionaleBonificiLiberi != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleBonificiLiberi");
                    mSezionaleBonificiLiberi = value;
                    RaiseNotifyPropertyChanged("SezionaleBonificiLiberi");
                }
            }
        }

        /// <summary>
        /// This is stored as ContoBonificiLiberi.
        /// </summary>
        [DataMember]
        [Column(Name = "ContoBonificiLiberi")]
        public string ContropartitaBonificiLiberi
        {
            get { return mContropartitaBonificiLiberi; }
            set
            {
                // On a fresh instance, the first non-null assignment is also the first
                // notification this member raises.
                if (mContropartitaBonificiLiberi != value)
                {
                    RaiseNotifyPropertyChanging("ContropartitaBonificiLiberi");
                    mContropartitaBonificiLiberi = value;
                    RaiseNotifyPropertyChanged("ContropartitaBonificiLiberi");
                }
            }
        }

        /// <summary>
        /// This is an int, while the similar TipologiaPagamentoManuale and
        /// TipologiaPagamentoContanti are shorts. Copying this value into them needs a narrowing
        /// cast, which wraps above 32767.
        /// </summary>
        [DataMember]
        [Column(Name = "TipologiaPagamentoBonificiLiberi")]
        public int TipologiaPagamentoBonificiLiberi
        {
            get { return mTipologiaPagamentoBonificiLiberi; }
            set
            {
                // Worked case: with 32768 stored, a (short) cast copying it into
                // TipologiaPagamentoManuale gives -32768, while this int keeps 32768.
                if (mTipologiaPagamentoBonificiLiberi != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPagamentoBonificiLiberi");
                    mTipologiaPagamentoBonificiLiberi = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamentoBonificiLiberi");
                }
            }
        }

        /// <summary>
        /// Stored under its own name. Its setter does nothing beyond updating this flag and raising
        /// the two notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "BloccoCodConto")]
        public bool BloccoCodConto
        {
            get { return mBloccoCodConto; }
            set
            {
                if (mBloccoCodConto != value)
                {
                    RaiseNotifyPropertyChanging("BloccoCodConto");
                    mBloccoCodConto = value;
                    RaiseNotifyPropertyChanged("BloccoCodConto");
                }
            }
        }

        /// <summary>
        /// Property and stored name match. DataMember sets no IsRequired, so a serialized payload
        /// that lacks this element still deserializes and leaves the flag false.
        /// </summary>
        [DataMember]
        [Column(Name = "DefaultRigaContropartita")]
        public bool DefaultRigaContropartita
        {
            get { return mDefaultRigaContropartita; }
            set
            {
                // If the Changing call throws, this flag keeps its previous value and Changed is
                // skipped.
                if (mDefaultRigaContropartita != value)
                {
                    RaiseNotifyPropertyChanging("DefaultRigaContropartita");
                    mDefaultRigaContropartita = value;
                    RaiseNotifyPropertyChanged("DefaultRigaContropartita");
                }
            }
        }

        /// <summary>
        /// Stored under its own name. No other member of this class reads or sets it.
        /// </summary>
        [DataMember]
        [Column(Name = "WarningSplitBloccante")]
        public bool WarningSplitBloccante
        {
            get { return mWarningSplitBloccante; }
            set
            {
                // A repeated assignment of the current value is silent, so only real flips reach
                // listeners.
                if (mWarningSplitBloccante != value)
                {
                    RaiseNotifyPropertyChanging("WarningSplitBloccante");
                    mWarningSplitBloccante = value;
                    RaiseNotifyPropertyChanged("WarningSplitBloccante");
                }
            }
        }

        /// <summary>
        /// This int defaults to 0. The setter does not reject zero or negative values, so any limit
        /// taken from it must handle them.
        /// </summary>
        [DataMember]
        [Column(Name = "MaxNrScadenzeDistinta")]
        public int MaxNrScadenzeDistinta
        {
            get { return mMaxNrScadenzeDistinta; }
            set
            {
                if (mMaxNrScadenzeDistinta != value)
                {
                    RaiseNotifyPropertyChanging("MaxNrScadenzeDistinta");
                    // int.MaxValue is accepted as well. Adding one to it in unchecked code
                    // elsewhere wraps to int.MinValue.
                    mMaxNrScadenzeDistinta = value;
                    RaiseNotifyPropertyChanged("MaxNrScadenzeDistinta");
                }
            }
        }

        /// <summary>
        /// A flag with matching property and stored names, false on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "NonConsiderareChiusureDaPNProvv")]
        public bool NonConsiderareChiusureDaPNProvv
        {
            get { return mNonConsiderareChiusureDaPNProvv; }
            set
            {
                // Assigning the same value twice raises at most one pair, on the first assignment,
                // and only if it differs from the stored flag.
                if (mNonConsiderareChiusureDaPNProvv != value)
                {
                    RaiseNotifyPropertyChanging("NonConsiderareChiusureDaPNProvv");
                    mNonConsiderareChiusureDaPNProvv = value;
                    RaiseNotifyPropertyChanged("NonConsiderareChiusureDaPNProvv");
                }
            }
        }

        /// <summary>
        /// This is stored as CodContoAbbuoniSuperBonus.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoAbbuoniSuperBonus")]
        public string ContoAbbuoniSuperBonus
        {
            get { return mContoAbbuoniSuperBonus; }
            set
            {
                // Account codes are compared ordinally, so "0101" and "101" are different strings
                // and leading zeros count.
                if (mContoAbbuoniSuperBonus != value)
                {
                    RaiseNotifyPropertyChanging("ContoAbbuoniSuperBonus");
                    mContoAbbuoniSuperBonus = value;
                    RaiseNotifyPropertyChanged("ContoAbbuoniSuperBonus");
                }
            }
        }

        /// <summary>
        /// This is stored as CodIvaDefault.
        /// </summary>
        [DataMember]
        [Column(Name = "CodIvaDefault")]
        public string IvaDefault
        {
            get { return mIvaDefault; }
            set
            {
                // Null until assigned. The setter checks the code against nothing but the value
                // already stored.
                if (mIvaDefault != value)
                {
                    RaiseNotifyPropertyChanging("IvaDefault");
                    mIvaDefault = value;
                    RaiseNotifyPropertyChanged("IvaDefault");
                }
            }
        }

        /// <summary>
        /// This short is stored as NrMaxRigheRegChiusure. It cannot exceed 32767, and it starts at
        /// 0 on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "NrMaxRigheRegChiusure")]
        public short NumeroMassimoRigheRegistrazioneChiusure
        {
            get { return mNumeroMassimoRigheRegistrazioneChiusure; }
            set
            {
                // Worked case: with 0 stored, assigning 50 raises one pair. Assigning -1
                // afterwards is stored and notified too.
                if (mNumeroMassimoRigheRegistrazioneChiusure != value)
                {
                    RaiseNotifyPropertyChanging("NumeroMassimoRigheRegistrazioneChiusure");
                    mNumeroMassimoRigheRegistrazioneChiusure = value;
                    RaiseNotifyPropertyChanged("NumeroMassimoRigheRegistrazioneChiusure");
                }
            }
        }

        /// <summary>
        /// This is stored as SezAnticipiPosticipi.
        /// </summary>
        [DataMember]
        [Column(Name = "SezAnticipiPosticipi")]
        public string SezionaleAnticipiPosticipi
        {
            get { return mSezionaleAnticipiPosticipi; }
            set
            {
                // Null versus empty matters here as everywhere in this class: "" assigned after
                // null is a change.
                if (mSezionaleAnticipiPosticipi != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleAnticipiPosticipi");
                    mSezionaleAnticipiPosticipi = value;
                    RaiseNotifyPropertyChanged("SezionaleAnticipiPosticipi");
                }
            }
        }

        /// <summary>
        /// This is stored as SezRateiRisconti.
        /// </summary>
        [DataMember]
        [Column(Name = "SezRateiRisconti")]
        public string SezionaleRateiRisconti
        {
            get { return mSezionaleRateiRisconti; }
            set
            {
                // Writes only this sezionale. SezionaleAnticipiPosticipi and the other sezionale
                // members keep their values.
                if (mSezionaleRateiRisconti != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleRateiRisconti");
                    mSezionaleRateiRisconti = value;
                    RaiseNotifyPropertyChanged("SezionaleRateiRisconti");
                }
            }
        }

        /// <summary>
        /// This is stored as SezIncassiDef. It is a different column from SezDefaultIncassi behind
        /// SezionaleDefaultIncassi, and neither setter updates the other.
        /// </summary>
        [DataMember]
        [Column(Name = "SezIncassiDef")]
        public string SezionaleIncassiDefinitivo
        {
            get { return mSezionaleIncassiDefinitivo; }
            set
            {
                // Compared by content. Assigning the code that SezionaleDefaultIncassi already
                // holds raises a change here only if this field differs.
                if (mSezionaleIncassiDefinitivo != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIncassiDefinitivo");
                    mSezionaleIncassiDefinitivo = value;
                    RaiseNotifyPropertyChanged("SezionaleIncassiDefinitivo");
                }
            }
        }

        /// <summary>
        /// This is stored as SezPagamentiDef, separate from SezDefaultPagamenti.
        /// </summary>
        [DataMember]
        [Column(Name = "SezPagamentiDef")]
        public string SezionalePagamentiDefinitivo
        {
            get { return mSezionalePagamentiDefinitivo; }
            set
            {
                // The guard reads only this field, so the definitive and default pagamenti codes
                // can hold different values.
                if (mSezionalePagamentiDefinitivo != value)
                {
                    RaiseNotifyPropertyChanging("SezionalePagamentiDefinitivo");
                    mSezionalePagamentiDefinitivo = value;
                    RaiseNotifyPropertyChanged("SezionalePagamentiDefinitivo");
                }
            }
        }

        /// <summary>
        /// This is stored as SezEffettiDef, separate from SezDefaultEffetti.
        /// </summary>
        [DataMember]
        [Column(Name = "SezEffettiDef")]
        public string SezionaleEffettiDefinitivo
        {
            get { return mSezionaleEffettiDefinitivo; }
            set
            {
                // There is no provisional Effetti member in this class, so this definitive code
                // has no counterpart to keep in step.
                if (mSezionaleEffettiDefinitivo != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleEffettiDefinitivo");
                    mSezionaleEffettiDefinitivo = value;
                    RaiseNotifyPropertyChanged("SezionaleEffettiDefinitivo");
                }
            }
        }

        /// <summary>
        /// This is stored as SezIncassiProvv. It is independent of the definitive value above.
        /// </summary>
        [DataMember]
        [Column(Name = "SezIncassiProvv")]
        public string SezionaleIncassiProvvisorio
        {
            get { return mSezionaleIncassiProvvisorio; }
            set
            {
                // Giving the definitive and provisional incassi members the same code takes two
                // setters and raises two separate pairs.
                if (mSezionaleIncassiProvvisorio != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIncassiProvvisorio");
                    mSezionaleIncassiProvvisorio = value;
                    RaiseNotifyPropertyChanged("SezionaleIncassiProvvisorio");
                }
            }
        }

        /// <summary>
        /// This is stored as SezPagamentiProvv.
        /// </summary>
        [DataMember]
        [Column(Name = "SezPagamentiProvv")]
        public string SezionalePagamentiProvvisorio
        {
            get { return mSezionalePagamentiProvvisorio; }
            set
            {
                // Independent of SezionalePagamentiDefinitivo. Clearing this one to null leaves
                // that one set.
                if (mSezionalePagamentiProvvisorio != value)
                {
                    RaiseNotifyPropertyChanging("SezionalePagamentiProvvisorio");
                    mSezionalePagamentiProvvisorio = value;
                    RaiseNotifyPropertyChanged("SezionalePagamentiProvvisorio");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, and the flag stays false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "NoCheckFiscalitaAgevolataInPNC")]
        public bool NoCheckFiscalitaAgevolataInPNC
        {
            get { return mNoCheckFiscalitaAgevolataInPNC; }
            set
            {
                // Only this flag is compared. NoCheckDatiParcellaInPNC, just below, is never read
                // here.
                if (mNoCheckFiscalitaAgevolataInPNC != value)
                {
                    RaiseNotifyPropertyChanging("NoCheckFiscalitaAgevolataInPNC");
                    mNoCheckFiscalitaAgevolataInPNC = value;
                    RaiseNotifyPropertyChanged("NoCheckFiscalitaAgevolataInPNC");
                }
            }
        }

        /// <summary>
        /// Independent of NoCheckFiscalitaAgevolataInPNC. Each flag notifies on its own.
        /// </summary>
        [DataMember]
        [Column(Name = "NoCheckDatiParcellaInPNC")]
        public bool NoCheckDatiParcellaInPNC
        {
            get { return mNoCheckDatiParcellaInPNC; }
            set
            {
                // A flip from false to true raises Changing while the getter still returns false,
                // then Changed once it returns true.
                if (mNoCheckDatiParcellaInPNC != value)
                {
                    RaiseNotifyPropertyChanging("NoCheckDatiParcellaInPNC");
                    mNoCheckDatiParcellaInPNC = value;
                    RaiseNotifyPropertyChanged("NoCheckDatiParcellaInPNC");
                }
            }
        }
        #endregion

        #region DATI PARTE ALFA2

        /// <summary>
        /// Enum fields here start at the enum's value 0, even if no named member carries it.
        /// Decimal fields start at 0m, with scale as well as value mattering once formatted.
        /// </summary>
        private bool mPredefinito;
        /// <summary>
        /// The int id fields in this group start at 0. Nothing in this class assigns or checks ids.
        /// </summary>
        private int mIdParametri;
        /// <summary>
        /// A short, while mTipologiaPagamentoBonificiLiberi in the previous group is an int, so
        /// values crossing between them need casts.
        /// </summary>
        private short mTipologiaPagamentoManuale;
        private bool mAbilitaFattoreConversioneVariabile;
        private short mTipologiaPagamentoContanti;
        private bool mStampaEtichetteDaNumeroColliVendite;
        private bool mPelderoInLingua;
        private bool mStampaEtichetteDaNumeroColliAcquisti;
        private string mNazione;
        /// <summary>
        /// The field keeps the property's spelling, so a search for a corrected spelling finds
        /// neither the field nor the property.
        /// </summary>
        private decimal mPercentauleAnticipoSuFattura;
        /// <summary>
        /// mCognome and mNome are separate strings, null until assigned, and no combined value is
        /// kept anywhere in this class.
        /// </summary>
        private string mCognome;
        private string mNome;
        private short mNaturaGiuridica;
        private bool mDataCambioDaDataDocumento;
        private bool mDataDichiarazioneIntentoDaDataDocumento;
        private bool mNoCtrlPlafondOrdCli;
        private bool mNoCtrlPlafondOrdFor;
        private bool mNoCtrlPlafondDdtEmessi;
        private bool mNoCtrlPlafondDdtRicevuti;
        private string mCondizioniGenerali;
        private string mPercorsoLogo;
        private string mRegistroImprese;
        private string mUfficioRea;
        private string mRea;
        /// <summary>
        /// 0m on a fresh instance, and compared by value without regard to scale.
        /// </summary>
        private decimal mCapitaleSociale;
        private string mMagazzinoDefault;
        /// <summary>
        /// The precision short fields in this group start at 0. Their properties accept any short
        /// value, negative ones included.
        /// </summary>
        private short mPrecisioneQtaMagazzino;
        private bool mNuovaRigaQtaZeroMagazzino;
        private bool mNuovaRigaQtaZeroProduzione;
        private short mPrecValoriProduzione;
        private short mPrecisionePercentualeSconto;
        private short mPrecisionePeso;
        private short mPrecisioneFattoreConversione;
        private short mPrecisioneQtaUnitaMisura;
        private string mSezionaleDefaultIncassi;
        private string mSezionaleDefaultPagamenti;
        private string mSezionaleDefaultEffetti;
        private short mPrecisioneCambio;
        private short mPrecisionePercentualeProvvigione;
        /// <summary>
        /// Two pairs of fields share the enum types TipoRicerca and TipoDecodifica. Each of the
        /// four starts at the value 0 on its own.
        /// </summary>
        private Enum.TipoRicerca mTipoRicerca;
        private Enum.TipoDecodifica mTipoDecodifica;
        private Enum.TipoRicerca mTipoRicercaPianoDeiConti;
        private Enum.TipoDecodifica mTipoDecodificaPianoDeiConti;
        private bool mDataAcquisizioneCespiteDaDocumento;
        private bool mSospensioneEsercizioSuccessivo;
        private bool mGeneraCommentoAutomaticamentePassivo;
        private bool mGeneraCommentoAutomaticamenteAttivo;
        private string mClasseDefaultCespiti;
        private string mContoContributiEnasarcoTransitorio;
        private string mContoContributiEnasarcoAzienda;
        private bool mBloccoMovimentoGeneratoDaDocumento;
        private bool mBloccoMovimentoGeneratoDaDocumentoBloccante;
        /// <summary>
        /// An enum, not a DateTime. mDataCalcoloDisponibileDettagli below has the same type but a
        /// separate stored name.
        /// </summary>
        private Enum.TipoDataCalcoloIndiciMagazzino mDataCalcoloIndiciMagazzino;
        private bool mAziendaIVAPerCassa;
        private bool mCalcolaUltimoAnnoSenzaArrotondamenti;
        private bool mPNGenerataDaDoc;
        private bool mPNGenerataDaDocBloccante;
        private short mDefaultTipoSequenza;
        private short mMetodoPagamento;
        private Enum.TipoCommissioni mTipologiaCommissioni;
        private short mIndicazionePriorita;
        private string mFinalita;
        private string mRegime;
        private int mIdTipoSocieta;
        private bool mSocioUnico;
        private bool mStatoLiquidazione;
        /// <summary>
        /// The Old and modified fields from here to mTipoSplitPassivoModificato have no Column
        /// attribute on their properties and travel only in the data contract.
        /// </summary>
        private Enum.TipoGestioneSplitPayment mGestioneSplitPayment;
        private Enum.TipoGestioneSplitPayment mOldGestioneSplitPayment;
        private Enum.TipoGestioneSplitPayment mOldGestioneSplitPaymentPAS;
        private bool mTipoSplitModificato;
        private bool mTipoSplitPassivoModificato;
        private bool mAziendaSplitPayment;
        /// <summary>
        /// DateTime.MinValue until assigned, with Kind Unspecified, since that is the default of a
        /// DateTime field.
        /// </summary>
        private System.DateTime mDataInizioSplitPayment;
        private Enum.TipoGestioneSplitPayment mGestioneSplitPaymentPassivo;
        private string mContoDebitoFornitoreSplitPayment;
        private string mCausaleContabileSplitPaymentPassivo;
        private string mNumeroBollo;
        /// <summary>
        /// The Cod-prefixed account fields that follow use the same name for field suffix, property
        /// and stored name.
        /// </summary>
        private string mCodContoRateiAttivi;
        private string mCodContoRateiPassivi;
        private string mCodContoRiscontiAttivi;
        private string mCodContoRiscontiPassivi;
        private string mCodContoAnticipiCosti;
        private string mCodContoAnticipiRicavi;
        private string mCodContoPosticipiCosti;
        private string mCodContoPosticipiRicavi;
        private string mCodiceAttivita;
        private bool mIscrizioneRegistroImprese;
        private bool mDuplicaMovimentiAnaliticiCom;
        private Enum.TipoScontoListino mTipoScontoListino;
        private bool mScontoAValoreUnitario;
        private string mContoPagamentiAnticipati;
        private bool mApriPrimeNoteConDettaglioConti;
        private string mCodContoPrepagato;
        private bool mGestisciPrimeNoteInfragruppo;
        private string mCodAzienda;
        private string mCodContoSplitPayment;
        private string mCausaleContabileSplitPayment;
        /// <summary>
        /// Two independent int ids, each 0 until its own property is assigned.
        /// </summary>
        private int mIdIndSpedMerceDefault;
        private int mIdIndSpedFatturaDefault;
        private bool mSplittaRateScadenzeEffetto;
        private bool mNonProporreScostamento;
        private bool mSoggettoARitenutaAccontoAttiva;
        /// <summary>
        /// 0m until assigned. Its property accepts any decimal, with no range check.
        /// </summary>
        private decimal mPercentualeRitenutaAccontoAttiva;
        private string mCodRitenutaAccontoAttivaDaAccertare;
        private string mCodRitenutaAccontoAttivaAccertata;
        private bool mVisualizzaDisponibile;
        private bool mVisualizzaPresuntoDisponibile;
        private bool mVisualizzaVendibile;
        private Enum.TipoControlloDisponibilita mTipoIndiceScaricoAutomatico;
        /// <summary>
        /// Backs ProprietaPrimaNotaIVA, stored as CodProprietaPN. It is distinct from
        /// mProprietaPrimaNotaDF in the first group.
        /// </summary>
        private string mProprietaPrimaNotaIVA;
        private int mClienteIntegrazione;
        private string mCausaleIntegrazione;
        private string mCausaleIntegrazioneNC;
        private string mCodPagamentoIntegrazione;
        private bool mConsideraProvvisorie;
        private bool mTimesheetMensile;
        private int mGiornoChiusuraMese;
        /// <summary>
        /// An enum field starting at the value 0 of Enum.TipologiaOrarioTimeSheet.
        /// </summary>
        private Enum.TipologiaOrarioTimeSheet mTipoOrarioTimeSheet;
        private bool mGeneraAnalitica;
        private string mCausaleComTimeSheetDefault;
        private string mCausaleComNotaSpeseDefault;
        private string mClasseTimeSheetDefault;
        private string mClasseNotaSpeseDefault;
        private string mClasseTrasfertaDefault;
        private string mClasseDefaultMovimentiCDCTimeSheet;
        private string mClasseDefaultMovimentiComTimeSheet;
        private bool mCompetenzaDaDocumentoTimeSheet;
        private bool mRegistrazioneDaDocumentoTimeSheet;
        private short mNumeroMesiStoricoPrezzi;
        private string mRegimeOrarioDefault;
        private string mRegimeOrarioViaggioDefault;
        private bool mBloccoInviatoSDI;
        private bool mAttivitaSeparate;
        private string mCalendario;
        /// <summary>
        /// The separator string and its Utilizzato flag are separate fields, and only the string's
        /// property has a Column attribute.
        /// </summary>
        private string mGenerazioneArticoliSeparatore1;
        private bool mGenerazioneArticoliSeparatore1Utilizzato;
        private bool mGerarchiaCategorieClassificazioniClienti;
        private bool mGerarchiaCategorieClassificazioniFornitori;
        private string mLivelloIspezione;
        private Enum.TipoDataCalcoloIndiciMagazzino mDataCalcoloDisponibileDettagli;
        private bool mPromozioniScontoMerce;
        private bool mBloccaDocIvaDefinitiva;
        private bool mGerarchiaFamigliaClasseNatura;
        private bool mGerarchiaMarcaModello;
        private bool mConsentiBarcodeDuplicati;
        private bool mAbilitaCalcoloIndiciInserimentoMultiploProdotti;
        private bool mAbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato;
        private bool mAbilitaGestioneAttributiDettagli;
        private bool mIncludiOrdiniSoloSegueFattura;
        private bool mAssociaFidoCliente;
        private bool mBloccaModificaRigaOrdineProdotta;
        private bool mModificaQtaRigaQtaDettagli;
        private bool mControlloSottoScortaObbligatorio;
        /// <summary>
        /// Null until assigned, like every string field in this class.
        /// </summary>
        private string mCodContoStornoIvaBeniUsati;
        /// <summary>
        /// 0 until assigned. Its property accepts any int.
        /// </summary>
        private int mIdTemplateAutorizzazione;
        private bool mAutorizzazioniDistintaPagamenti;
        private string mClasseAutorizzazioneDefault;
        private string mCodCausaleScaricoDepQualita;
        private string mCodCausaleCaricoDepOperativo;
        private string mCodCausaleCaricoDepDifettosita;
        private string mCodCausaleCaricoDepRicondizionamento;
        /// <summary>
        /// The four CodDep fields that follow are independent strings, each null until assigned.
        /// </summary>
        private string mCodDepQualita;
        private string mCodDepOperativo;
        private string mCodDepRicondizionamento;
        private string mCodDepDifettosita;
        private string mClasseRapportoCollaudo;
        private string mOperatoreDefaultQualita;
        private string mRepartoDefaultQualita;
        private bool mDividiRigheEsitazioneEffetti;
        /// <summary>
        /// Both coefficient decimals start at 0m and are compared by value, ignoring scale.
        /// </summary>
        private decimal mCoefficienteIncidenzaReso;
        private decimal mCoefficienteIncidenzaRilavorabile;
        private bool mBloccoCausaleDaDepADep;
        private bool mPreservaCostiEsercizioPrecedente;
        /// <summary>
        /// The enum criterion and the bool after it are separate fields with separate stored names.
        /// </summary>
        private Enum.CriterioScaricoManuale mCriterioScaricoManuale;
        private bool mCriterioScaricoManualeDiscendente;
        private bool mDisattivaSostituzioneDettagli;
        private string mCodContoIndetraibile;
        private bool mNonCopiareCommentoPN;
        private bool mConsideraRDA;
        private bool mConsideraRDO;
        private bool mRicalcolaRigheDocumento;
        private bool mCheckDigitBarCodeManuale;
        private bool mANASegueCOGE;
        private bool mContoCDCDaPianoDeiConti;
        private bool mVerificaEsistenzaAnalitica;
        private bool mRecuperaAnaComAperture;
        private bool mRecuperaAnaCdcAperture;
        private bool mUtilizzaFormattazioneCampiTelefonici;
        private bool mNuovaRigaQtaZeroVendite;
        private bool mNuovaRigaQtaZeroAcquisti;
        private bool mRegistrazioneRitenuteDettagliate;
        /// <summary>
        /// The last field declared. Like the others, it starts at its default, false.
        /// </summary>
        private bool mControlloSottoscortaSalvataggio;

        /// <summary>
        /// This flag starts at false, and nothing in this class keeps it exclusive across
        /// instances.
        /// </summary>
        [DataMember]
        [Column(Name = "Predefinito")]
        public bool Predefinito
        {
            // The getter reads this instance's field only, so its value reflects assignments made
            // to this object alone.
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }

        /// <summary>
        /// This int defaults to 0 on a fresh instance. The setter does not check for zero or
        /// negative values.
        /// </summary>
        [DataMember]
        [Column(Name = "IdParametri")]
        public int IdParametri
        {
            get { return mIdParametri; }
            set
            {
                // Assigning 0 on a fresh instance raises nothing, so a listener cannot tell an
                // untouched id from one explicitly set to 0.
                if (mIdParametri != value)
                {
                    RaiseNotifyPropertyChanging("IdParametri");
                    mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
                }
            }
        }

        /// <summary>
        /// This short is stored in the IdTipoPagamentoManuale column, not under the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipoPagamentoManuale")]
        public short TipologiaPagamentoManuale
        {
            get { return mTipologiaPagamentoManuale; }
            set
            {
                // Compared as short values. Copying from the int TipologiaPagamentoBonificiLiberi
                // needs an explicit cast before the value reaches here.
                if (mTipologiaPagamentoManuale != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPagamentoManuale");
                    mTipologiaPagamentoManuale = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamentoManuale");
                }
            }
        }

        /// <summary>
        /// Stored under its own name. Nothing in this class reads it together with
        /// PrecisioneFattoreConversione.
        /// </summary>
        [DataMember]
        [Column(Name = "AbilitaFattoreConversioneVariabile")]
        public bool AbilitaFattoreConversioneVariabile
        {
            get { return mAbilitaFattoreConversioneVariabile; }
            set
            {
                // During deserialization an incoming true runs this setter and raises a pair,
                // while an incoming false on a fresh object raises nothing.
                if (mAbilitaFattoreConversioneVariabile != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaFattoreConversioneVariabile");
                    mAbilitaFattoreConversioneVariabile = value;
                    RaiseNotifyPropertyChanged("AbilitaFattoreConversioneVariabile");
                }
            }
        }

        /// <summary>
        /// This short is stored in the IdTipoPagamentoContanti column.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipoPagamentoContanti")]
        public short TipologiaPagamentoContanti
        {
            get { return mTipologiaPagamentoContanti; }
            set
            {
                // Independent of TipologiaPagamentoManuale. Both shorts may hold the same value,
                // with no conflict check.
                if (mTipologiaPagamentoContanti != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPagamentoContanti");
                    mTipologiaPagamentoContanti = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamentoContanti");
                }
            }
        }

        /// <summary>
        /// This is stored as StampaEtichetteDaNumeroColli, with no Vendite suffix, while the
        /// purchase twin has its own column.
        /// </summary>
        [DataMember]
        [Column(Name = "StampaEtichetteDaNumeroColli")]
        public bool StampaEtichetteDaNumeroColliVendite
        {
            get { return mStampaEtichetteDaNumeroColliVendite; }
            set
            {
                // Changing the sales flag never touches StampaEtichetteDaNumeroColliAcquisti, and
                // the notification carries the Vendite suffix that the stored name lacks.
                if (mStampaEtichetteDaNumeroColliVendite != value)
                {
                    RaiseNotifyPropertyChanging("StampaEtichetteDaNumeroColliVendite");
                    mStampaEtichetteDaNumeroColliVendite = value;
                    RaiseNotifyPropertyChanged("StampaEtichetteDaNumeroColliVendite");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, and a fresh instance reads false.
        /// </summary>
        [DataMember]
        [Column(Name = "PelderoInLingua")]
        public bool PelderoInLingua
        {
            get { return mPelderoInLingua; }
            set
            {
                // Changed runs after the write, so a handler reading this property from there sees
                // the new value.
                if (mPelderoInLingua != value)
                {
                    RaiseNotifyPropertyChanging("PelderoInLingua");
                    mPelderoInLingua = value;
                    RaiseNotifyPropertyChanged("PelderoInLingua");
                }
            }
        }

        /// <summary>
        /// This is stored as AcqStampaEtichetteDaNumeroColli.
        /// </summary>
        [DataMember]
        [Column(Name = "AcqStampaEtichetteDaNumeroColli")]
        public bool StampaEtichetteDaNumeroColliAcquisti
        {
            get { return mStampaEtichetteDaNumeroColliAcquisti; }
            set
            {
                // Only this field is compared, so the purchase and sales label flags can differ
                // freely.
                if (mStampaEtichetteDaNumeroColliAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("StampaEtichetteDaNumeroColliAcquisti");
                    mStampaEtichetteDaNumeroColliAcquisti = value;
                    RaiseNotifyPropertyChanged("StampaEtichetteDaNumeroColliAcquisti");
                }
            }
        }

        /// <summary>
        /// This is stored as CodNazione.
        /// </summary>
        [DataMember]
        [Column(Name = "CodNazione")]
        public string Nazione
        {
            get { return mNazione; }
            set
            {
                // Codes differing only in case, such as "it" and "IT", are unequal here, so a
                // case-only change raises a full pair.
                if (mNazione != value)
                {
                    RaiseNotifyPropertyChanging("Nazione");
                    mNazione = value;
                    RaiseNotifyPropertyChanged("Nazione");
                }
            }
        }

        /// <summary>
        /// The property name is used as it stands and is also the serialized member name. The
        /// stored column is PercAnticipoSuFattura. Correcting the spelling would change the data
        /// contract.
        /// </summary>
        [DataMember]
        [Column(Name = "PercAnticipoSuFattura")]
        public decimal PercentauleAnticipoSuFattura
        {
            get { return mPercentauleAnticipoSuFattura; }
            set
            {
                // Worked case: with 30m stored, assigning 30.00m raises nothing, while assigning
                // 30.01m raises one pair.
                if (mPercentauleAnticipoSuFattura != value)
                {
                    RaiseNotifyPropertyChanging("PercentauleAnticipoSuFattura");
                    mPercentauleAnticipoSuFattura = value;
                    RaiseNotifyPropertyChanged("PercentauleAnticipoSuFattura");
                }
            }
        }

        [DataMember]
        [Column(Name = "Cognome")]
        public string Cognome
        {
            get { return mCognome; }
            set
            {
                // Stored independently of Nome. No combined value is built or kept in step here.
                if (mCognome != value)
                {
                    RaiseNotifyPropertyChanging("Cognome");
                    mCognome = value;
                    RaiseNotifyPropertyChanged("Cognome");
                }
            }
        }

        /// <summary>
        /// Stored under Nome. Assigning it leaves Cognome untouched.
        /// </summary>
        [DataMember]
        [Column(Name = "Nome")]
        public string Nome
        {
            get { return mNome; }
            set
            {
                if (mNome != value)
                {
                    RaiseNotifyPropertyChanging("Nome");
                    mNome = value;
                    RaiseNotifyPropertyChanged("Nome");
                }
            }
        }

        /// <summary>
        /// A short code with no enum type to restrict it, so any short is accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "NaturaGiuridica")]
        public short NaturaGiuridica
        {
            get { return mNaturaGiuridica; }
            set
            {
                if (mNaturaGiuridica != value)
                {
                    RaiseNotifyPropertyChanging("NaturaGiuridica");
                    mNaturaGiuridica = value;
                    RaiseNotifyPropertyChanged("NaturaGiuridica");
                }
            }
        }

        /// <summary>
        /// This is a bool flag, not a date, despite the name. The column is CambioDaDataDocumento,
        /// without the Data prefix.
        /// </summary>
        [DataMember]
        [Column(Name = "CambioDaDataDocumento")]
        public bool DataCambioDaDataDocumento
        {
            get { return mDataCambioDaDataDocumento; }
            set
            {
                if (mDataCambioDaDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataCambioDaDataDocumento");
                    // Only the flag changes. No date value is read or computed by this setter.
                    mDataCambioDaDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataCambioDaDataDocumento");
                }
            }
        }

        /// <summary>
        /// This is a bool flag, not a date. The column is DichiarazioneIntentoDaDataDocumento, so
        /// renaming the property leaves the stored name as it is.
        /// </summary>
        [DataMember]
        [Column(Name = "DichiarazioneIntentoDaDataDocumento")]
        public bool DataDichiarazioneIntentoDaDataDocumento
        {
            get { return mDataDichiarazioneIntentoDaDataDocumento; }
            set
            {
                // A true-false flip is the only change that passes. The stored name lacks the Data
                // prefix that the notification name has.
                if (mDataDichiarazioneIntentoDaDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDichiarazioneIntentoDaDataDocumento");
                    mDataDichiarazioneIntentoDaDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDichiarazioneIntentoDaDataDocumento");
                }
            }
        }

        /// <summary>
        /// The four NoCtrlPlafond flags starting here are independent. Each has its own field,
        /// stored name and notification name.
        /// </summary>
        [DataMember]
        [Column(Name = "NoCtrlPlafondOrdCli")]
        public bool NoCtrlPlafondOrdCli
        {
            get { return mNoCtrlPlafondOrdCli; }
            set
            {
                // Worked case: a fresh instance reads false, so assigning false raises nothing and
                // assigning true raises one pair named NoCtrlPlafondOrdCli.
                if (mNoCtrlPlafondOrdCli != value)
                {
                    RaiseNotifyPropertyChanging("NoCtrlPlafondOrdCli");
                    mNoCtrlPlafondOrdCli = value;
                    RaiseNotifyPropertyChanged("NoCtrlPlafondOrdCli");
                }
            }
        }

        [DataMember]
        [Column(Name = "NoCtrlPlafondOrdFor")]
        public bool NoCtrlPlafondOrdFor
        {
            get { return mNoCtrlPlafondOrdFor; }
            set
            {
                // Setting this flag leaves NoCtrlPlafondOrdCli as it was.
                if (mNoCtrlPlafondOrdFor != value)
                {
                    RaiseNotifyPropertyChanging("NoCtrlPlafondOrdFor");
                    mNoCtrlPlafondOrdFor = value;
                    RaiseNotifyPropertyChanged("NoCtrlPlafondOrdFor");
                }
            }
        }

        [DataMember]
        [Column(Name = "NoCtrlPlafondDdtEmessi")]
        public bool NoCtrlPlafondDdtEmessi
        {
            get { return mNoCtrlPlafondDdtEmessi; }
            set
            {
                // Each NoCtrlPlafond setter reads only its own field, so all four can be set in
                // any order with the same end state.
                if (mNoCtrlPlafondDdtEmessi != value)
                {
                    RaiseNotifyPropertyChanging("NoCtrlPlafondDdtEmessi");
                    mNoCtrlPlafondDdtEmessi = value;
                    RaiseNotifyPropertyChanged("NoCtrlPlafondDdtEmessi");
                }
            }
        }

        [DataMember]
        [Column(Name = "NoCtrlPlafondDdtRicevuti")]
        public bool NoCtrlPlafondDdtRicevuti
        {
            get { return mNoCtrlPlafondDdtRicevuti; }
            set
            {
                // Worked case: with all four flags false, setting this one true raises one pair
                // named NoCtrlPlafondDdtRicevuti and nothing for the other three.
                if (mNoCtrlPlafondDdtRicevuti != value)
                {
                    RaiseNotifyPropertyChanging("NoCtrlPlafondDdtRicevuti");
                    mNoCtrlPlafondDdtRicevuti = value;
                    RaiseNotifyPropertyChanged("NoCtrlPlafondDdtRicevuti");
                }
            }
        }

        /// <summary>
        /// Holds text of any length as given. A single differing character anywhere makes the whole
        /// value count as changed.
        /// </summary>
        [DataMember]
        [Column(Name = "CondizioniGenerali")]
        public string CondizioniGenerali
        {
            get { return mCondizioniGenerali; }
            set
            {
                // String equality checks lengths first, so texts of different length are told
                // apart without scanning their characters.
                if (mCondizioniGenerali != value)
                {
                    RaiseNotifyPropertyChanging("CondizioniGenerali");
                    mCondizioniGenerali = value;
                    RaiseNotifyPropertyChanged("CondizioniGenerali");
                }
            }
        }

        /// <summary>
        /// A path string kept as given. Nothing here checks that a file exists there.
        /// </summary>
        [DataMember]
        [Column(Name = "PercorsoLogo")]
        public string PercorsoLogo
        {
            get { return mPercorsoLogo; }
            set
            {
                if (mPercorsoLogo != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoLogo");
                    mPercorsoLogo = value;
                    RaiseNotifyPropertyChanged("PercorsoLogo");
                }
            }
        }

        /// <summary>
        /// Stored under its own name and null until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "RegistroImprese")]
        public string RegistroImprese
        {
            get { return mRegistroImprese; }
            set
            {
                if (mRegistroImprese != value)
                {
                    RaiseNotifyPropertyChanging("RegistroImprese");
                    mRegistroImprese = value;
                    RaiseNotifyPropertyChanged("RegistroImprese");
                }
            }
        }

        /// <summary>
        /// The column UfficioREA differs from the property only in letter case.
        /// </summary>
        [DataMember]
        [Column(Name = "UfficioREA")]
        public string UfficioRea
        {
            get { return mUfficioRea; }
            set
            {
                // The notification uses UfficioRea while the stored name is UfficioREA, so each
                // spelling must be used where it belongs.
                if (mUfficioRea != value)
                {
                    RaiseNotifyPropertyChanging("UfficioRea");
                    mUfficioRea = value;
                    RaiseNotifyPropertyChanged("UfficioRea");
                }
            }
        }

        /// <summary>
        /// The column REA differs from the property only in letter case.
        /// </summary>
        [DataMember]
        [Column(Name = "REA")]
        public string Rea
        {
            get { return mRea; }
            set
            {
                // Independent of UfficioRea and RegistroImprese. None of these three setters reads
                // another.
                if (mRea != value)
                {
                    RaiseNotifyPropertyChanging("Rea");
                    mRea = value;
                    RaiseNotifyPropertyChanged("Rea");
                }
            }
        }

        /// <summary>
        /// The decimal comparison ignores scale, so 1000.0m over 1000.00m is not stored. The setter
        /// does not reject negative values.
        /// </summary>
        [DataMember]
        [Column(Name = "CapitaleSociale")]
        public decimal CapitaleSociale
        {
            get { return mCapitaleSociale; }
            set
            {
                // -0m and 0m are equal here, so assigning -0m to a fresh instance raises nothing.
                if (mCapitaleSociale != value)
                {
                    RaiseNotifyPropertyChanging("CapitaleSociale");
                    mCapitaleSociale = value;
                    RaiseNotifyPropertyChanged("CapitaleSociale");
                }
            }
        }

        /// <summary>
        /// The member is marked Required, yet the setter accepts null and the empty string like any
        /// other. A fresh instance holds null here until something assigns it.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "MagazzinoDefault")]
        public string MagazzinoDefault
        {
            // Returns null on a fresh instance, which any reader relying on the Required marker
            // must still be ready for.
            get { return mMagazzinoDefault; }
            set
            {
                if (mMagazzinoDefault != value)
                {
                    RaiseNotifyPropertyChanging("MagazzinoDefault");
                    mMagazzinoDefault = value;
                    RaiseNotifyPropertyChanged("MagazzinoDefault");
                }
            }
        }

        /// <summary>
        /// This short is stored as PrecQtaMagazzino. The setter has no range check, so negative
        /// values are stored, and the default is 0.
        /// </summary>
        [DataMember]
        [Column(Name = "PrecQtaMagazzino")]
        public short PrecisioneQtaMagazzino
        {
            get { return mPrecisioneQtaMagazzino; }
            set
            {
                // Worked case: with 0 stored, assigning 3 raises one pair and assigning 3 again
                // raises none.
                if (mPrecisioneQtaMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("PrecisioneQtaMagazzino");
                    mPrecisioneQtaMagazzino = value;
                    RaiseNotifyPropertyChanged("PrecisioneQtaMagazzino");
                }
            }
        }

        /// <summary>
        /// One of several NuovaRigaQtaZero flags. Each of them, including the Vendite and Acquisti
        /// ones further down, is set on its own.
        /// </summary>
        [DataMember]
        [Column(Name = "NuovaRigaQtaZeroMagazzino")]
        public bool NuovaRigaQtaZeroMagazzino
        {
            get { return mNuovaRigaQtaZeroMagazzino; }
            set
            {
                // With no Order set, DataContractSerializer writes these members in alphabetical
                // order of their names, so their position in this file has no effect on the
                // serialized order.
                if (mNuovaRigaQtaZeroMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("NuovaRigaQtaZeroMagazzino");
                    mNuovaRigaQtaZeroMagazzino = value;
                    RaiseNotifyPropertyChanged("NuovaRigaQtaZeroMagazzino");
                }
            }
        }

        [DataMember]
        [Column(Name = "NuovaRigaQtaZeroProduzione")]
        public bool NuovaRigaQtaZeroProduzione
        {
            get { return mNuovaRigaQtaZeroProduzione; }
            set
            {
                // Independent of NuovaRigaQtaZeroMagazzino. This guard reads only its own field.
                if (mNuovaRigaQtaZeroProduzione != value)
                {
                    RaiseNotifyPropertyChanging("NuovaRigaQtaZeroProduzione");
                    mNuovaRigaQtaZeroProduzione = value;
                    RaiseNotifyPropertyChanged("NuovaRigaQtaZeroProduzione");
                }
            }
        }

        /// <summary>
        /// The backing field is mPrecValoriProduzione while the property is
        /// PrecisioneValoriProduzione, so a search for either name alone misses the other. The
        /// column is PrecValoriProduzione.
        /// </summary>
        [DataMember]
        [Column(Name = "PrecValoriProduzione")]
        public short PrecisioneValoriProduzione
        {
            get { return mPrecValoriProduzione; }
            set
            {
                // The guard and the write use mPrecValoriProduzione while the notifications name
                // PrecisioneValoriProduzione, so listeners see the property name.
                if (mPrecValoriProduzione != value)
                {
                    RaiseNotifyPropertyChanging("PrecisioneValoriProduzione");
                    mPrecValoriProduzione = value;
                    RaiseNotifyPropertyChanged("PrecisioneValoriProduzione");
                }
            }
        }

        /// <summary>
        /// This short is stored as PrecPercentualeSconto, with no range check and a default of 0.
        /// </summary>
        [DataMember]
        [Column(Name = "PrecPercentualeSconto")]
        public short PrecisionePercentualeSconto
        {
            get { return mPrecisionePercentualeSconto; }
            set
            {
                // A short cannot hold 65535, so widening in this comparison never confuses it with
                // -1. Such a value needs a cast before it arrives, and that cast turns it into -1.
                if (mPrecisionePercentualeSconto != value)
                {
                    RaiseNotifyPropertyChanging("PrecisionePercentualeSconto");
                    mPrecisionePercentualeSconto = value;
                    RaiseNotifyPropertyChanged("PrecisionePercentualeSconto");
                }
            }
        }

        /// <summary>
        /// This short is stored as PrecPeso, with no range check and a default of 0.
        /// </summary>
        [DataMember]
        [Column(Name = "PrecPeso")]
        public short PrecisionePeso
        {
            get { return mPrecisionePeso; }
            set
            {
                // Worked case: with 2 stored, assigning 4 raises Changing, stores 4, then raises
                // Changed with the name PrecisionePeso.
                if (mPrecisionePeso != value)
                {
                    RaiseNotifyPropertyChanging("PrecisionePeso");
                    mPrecisionePeso = value;
                    RaiseNotifyPropertyChanged("PrecisionePeso");
                }
            }
        }

        /// <summary>
        /// This short is stored as PrecFattoreConversione, with no range check and a default of 0.
        /// </summary>
        [DataMember]
        [Column(Name = "PrecFattoreConversione")]
        public short PrecisioneFattoreConversione
        {
            get { return mPrecisioneFattoreConversione; }
            set
            {
                // Writes only this precision. AbilitaFattoreConversioneVariabile is not consulted.
                if (mPrecisioneFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("PrecisioneFattoreConversione");
                    mPrecisioneFattoreConversione = value;
                    RaiseNotifyPropertyChanged("PrecisioneFattoreConversione");
                }
            }
        }

        /// <summary>
        /// This short is stored as PrecQtaUnitaMisura, with no range check and a default of 0.
        /// </summary>
        [DataMember]
        [Column(Name = "PrecQtaUnitaMisura")]
        public short PrecisioneQtaUnitaMisura
        {
            get { return mPrecisioneQtaUnitaMisura; }
            set
            {
                // Independent of PrecisioneQtaMagazzino, so the two precisions can differ.
                if (mPrecisioneQtaUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("PrecisioneQtaUnitaMisura");
                    mPrecisioneQtaUnitaMisura = value;
                    RaiseNotifyPropertyChanged("PrecisioneQtaUnitaMisura");
                }
            }
        }

        /// <summary>
        /// This is stored as SezDefaultIncassi. It is not linked to SezionaleIncassiDefinitivo.
        /// </summary>
        [DataMember]
        [Column(Name = "SezDefaultIncassi")]
        public string SezionaleDefaultIncassi
        {
            get { return mSezionaleDefaultIncassi; }
            set
            {
                // Compared by content only. Assigning the same code that
                // SezionaleIncassiDefinitivo holds does not link the two.
                if (mSezionaleDefaultIncassi != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleDefaultIncassi");
                    mSezionaleDefaultIncassi = value;
                    RaiseNotifyPropertyChanged("SezionaleDefaultIncassi");
                }
            }
        }

        /// <summary>
        /// This is stored as SezDefaultPagamenti.
        /// </summary>
        [DataMember]
        [Column(Name = "SezDefaultPagamenti")]
        public string SezionaleDefaultPagamenti
        {
            get { return mSezionaleDefaultPagamenti; }
            set
            {
                // Writes only this field. SezionalePagamentiDefinitivo keeps its own value.
                if (mSezionaleDefaultPagamenti != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleDefaultPagamenti");
                    mSezionaleDefaultPagamenti = value;
                    RaiseNotifyPropertyChanged("SezionaleDefaultPagamenti");
                }
            }
        }

        /// <summary>
        /// This is stored as SezDefaultEffetti.
        /// </summary>
        [DataMember]
        [Column(Name = "SezDefaultEffetti")]
        public string SezionaleDefaultEffetti
        {
            get { return mSezionaleDefaultEffetti; }
            set
            {
                // Null until assigned. Clearing it to null raises a pair only when a value was
                // held.
                if (mSezionaleDefaultEffetti != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleDefaultEffetti");
                    mSezionaleDefaultEffetti = value;
                    RaiseNotifyPropertyChanged("SezionaleDefaultEffetti");
                }
            }
        }

        /// <summary>
        /// This short is stored as PrecCambio, with no range check and a default of 0.
        /// </summary>
        [DataMember]
        [Column(Name = "PrecCambio")]
        public short PrecisioneCambio
        {
            get { return mPrecisioneCambio; }
            set
            {
                // Any short passes, so -1 is stored and notified like a positive precision.
                if (mPrecisioneCambio != value)
                {
                    RaiseNotifyPropertyChanging("PrecisioneCambio");
                    mPrecisioneCambio = value;
                    RaiseNotifyPropertyChanged("PrecisioneCambio");
                }
            }
        }

        /// <summary>
        /// This short is stored as PrecPercentualeProvvigione, with no range check and a default of
        /// 0.
        /// </summary>
        [DataMember]
        [Column(Name = "PrecPercentualeProvvigione")]
        public short PrecisionePercentualeProvvigione
        {
            get { return mPrecisionePercentualeProvvigione; }
            set
            {
                // Worked case: with 0 stored, assigning 0 is silent and assigning 2 raises one
                // pair.
                if (mPrecisionePercentualeProvvigione != value)
                {
                    RaiseNotifyPropertyChanging("PrecisionePercentualeProvvigione");
                    mPrecisionePercentualeProvvigione = value;
                    RaiseNotifyPropertyChanged("PrecisionePercentualeProvvigione");
                }
            }
        }

        /// <summary>
        /// Enum != compares underlying values, so an undefined value cast into the enum is stored
        /// without complaint. The default is the value 0.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRicerca")]
        public Enum.TipoRicerca TipoRicerca
        {
            // Returns the value 0 on a fresh instance, whether or not Enum.TipoRicerca names it.
            get { return mTipoRicerca; }
            set
            {
                // DataContractSerializer writes a non-flags enum by member name, so a value
                // accepted here that no member names can fail when the entity is serialized.
                if (mTipoRicerca != value)
                {
                    RaiseNotifyPropertyChanging("TipoRicerca");
                    mTipoRicerca = value;
                    RaiseNotifyPropertyChanged("TipoRicerca");
                }
            }
        }

        /// <summary>
        /// Stored under its own name, and a fresh instance holds the value 0.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDecodifica")]
        public Enum.TipoDecodifica TipoDecodifica
        {
            get { return mTipoDecodifica; }
            set
            {
                if (mTipoDecodifica != value)
                {
                    RaiseNotifyPropertyChanging("TipoDecodifica");
                    mTipoDecodifica = value;
                    RaiseNotifyPropertyChanged("TipoDecodifica");
                }
            }
        }

        /// <summary>
        /// This uses the same enum type as TipoRicerca but is stored separately. Each one keeps its
        /// own value.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRicercaPianoDeiConti")]
        public Enum.TipoRicerca TipoRicercaPianoDeiConti
        {
            get { return mTipoRicercaPianoDeiConti; }
            set
            {
                // Only this field is compared, so TipoRicerca and this member can hold different
                // values.
                if (mTipoRicercaPianoDeiConti != value)
                {
                    RaiseNotifyPropertyChanging("TipoRicercaPianoDeiConti");
                    mTipoRicercaPianoDeiConti = value;
                    RaiseNotifyPropertyChanged("TipoRicercaPianoDeiConti");
                }
            }
        }

        /// <summary>
        /// This uses the same enum type as TipoDecodifica, stored separately.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDecodificaPianoDeiConti")]
        public Enum.TipoDecodifica TipoDecodificaPianoDeiConti
        {
            get { return mTipoDecodificaPianoDeiConti; }
            set
            {
                // Assigning the value that TipoDecodifica holds raises a change here only if this
                // field differs.
                if (mTipoDecodificaPianoDeiConti != value)
                {
                    RaiseNotifyPropertyChanging("TipoDecodificaPianoDeiConti");
                    mTipoDecodificaPianoDeiConti = value;
                    RaiseNotifyPropertyChanged("TipoDecodificaPianoDeiConti");
                }
            }
        }

        /// <summary>
        /// This is a bool flag, not a date. It is stored as DataAcquisizioneDaDoc.
        /// </summary>
        [DataMember]
        [Column(Name = "DataAcquisizioneDaDoc")]
        public bool DataAcquisizioneCespiteDaDocumento
        {
            get { return mDataAcquisizioneCespiteDaDocumento; }
            set
            {
                // Only a true-false flip passes. The stored name is DataAcquisizioneDaDoc, not the
                // full property name.
                if (mDataAcquisizioneCespiteDaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataAcquisizioneCespiteDaDocumento");
                    mDataAcquisizioneCespiteDaDocumento = value;
                    RaiseNotifyPropertyChanged("DataAcquisizioneCespiteDaDocumento");
                }
            }
        }

        /// <summary>
        /// Stored as SospensioneEsSucc, a shortened form, so searches by stored name need that
        /// spelling.
        /// </summary>
        [DataMember]
        [Column(Name = "SospensioneEsSucc")]
        public bool SospensioneEsercizioSuccessivo
        {
            get { return mSospensioneEsercizioSuccessivo; }
            set
            {
                if (mSospensioneEsercizioSuccessivo != value)
                {
                    RaiseNotifyPropertyChanging("SospensioneEsercizioSuccessivo");
                    mSospensioneEsercizioSuccessivo = value;
                    RaiseNotifyPropertyChanged("SospensioneEsercizioSuccessivo");
                }
            }
        }

        /// <summary>
        /// This is stored as AcqGeneraCommentoAutomatico. It is independent of the Attivo flag
        /// below.
        /// </summary>
        [DataMember]
        [Column(Name = "AcqGeneraCommentoAutomatico")]
        public bool GeneraCommentoAutomaticamentePassivo
        {
            get { return mGeneraCommentoAutomaticamentePassivo; }
            set
            {
                // Only this flag is compared. GeneraCommentoAutomaticamenteAttivo is never read
                // here.
                if (mGeneraCommentoAutomaticamentePassivo != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCommentoAutomaticamentePassivo");
                    mGeneraCommentoAutomaticamentePassivo = value;
                    RaiseNotifyPropertyChanged("GeneraCommentoAutomaticamentePassivo");
                }
            }
        }

        /// <summary>
        /// This is stored as VenGeneraCommentoAutomatico.
        /// </summary>
        [DataMember]
        [Column(Name = "VenGeneraCommentoAutomatico")]
        public bool GeneraCommentoAutomaticamenteAttivo
        {
            get { return mGeneraCommentoAutomaticamenteAttivo; }
            set
            {
                // The Attivo flag is stored with a Ven prefix while the Passivo one uses Acq. Each
                // setter touches only its own field.
                if (mGeneraCommentoAutomaticamenteAttivo != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCommentoAutomaticamenteAttivo");
                    mGeneraCommentoAutomaticamenteAttivo = value;
                    RaiseNotifyPropertyChanged("GeneraCommentoAutomaticamenteAttivo");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, and the value is null until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseDefaultCespiti")]
        public string ClasseDefaultCespiti
        {
            get { return mClasseDefaultCespiti; }
            set
            {
                if (mClasseDefaultCespiti != value)
                {
                    RaiseNotifyPropertyChanging("ClasseDefaultCespiti");
                    mClasseDefaultCespiti = value;
                    RaiseNotifyPropertyChanged("ClasseDefaultCespiti");
                }
            }
        }

        /// <summary>
        /// This is stored as CodContoEnasarcoTrans.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoEnasarcoTrans")]
        public string ContoContributiEnasarcoTransitorio
        {
            get { return mContoContributiEnasarcoTransitorio; }
            set
            {
                // Compared ordinally and stored as given. The account code is not checked against
                // any list.
                if (mContoContributiEnasarcoTransitorio != value)
                {
                    RaiseNotifyPropertyChanging("ContoContributiEnasarcoTransitorio");
                    mContoContributiEnasarcoTransitorio = value;
                    RaiseNotifyPropertyChanged("ContoContributiEnasarcoTransitorio");
                }
            }
        }

        /// <summary>
        /// This is stored as CodContoContributiEnasarco. It is independent of the transitional
        /// account above.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoContributiEnasarco")]
        public string ContoContributiEnasarcoAzienda
        {
            get { return mContoContributiEnasarcoAzienda; }
            set
            {
                // Independent of ContoContributiEnasarcoTransitorio, so one can be null while the
                // other is set.
                if (mContoContributiEnasarcoAzienda != value)
                {
                    RaiseNotifyPropertyChanging("ContoContributiEnasarcoAzienda");
                    mContoContributiEnasarcoAzienda = value;
                    RaiseNotifyPropertyChanged("ContoContributiEnasarcoAzienda");
                }
            }
        }

        /// <summary>
        /// This is paired with BloccoMovimentoGeneratoDaDocumentoBloccante, but each setter writes
        /// only its own field. Turning this off leaves the other flag as it was.
        /// </summary>
        [DataMember]
        [Column(Name = "BloccaMovGeneratiDaDoc")]
        public bool BloccoMovimentoGeneratoDaDocumento
        {
            get { return mBloccoMovimentoGeneratoDaDocumento; }
            set
            {
                // Worked case: with both block flags true, setting this one false raises one pair
                // and leaves BloccoMovimentoGeneratoDaDocumentoBloccante true.
                if (mBloccoMovimentoGeneratoDaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("BloccoMovimentoGeneratoDaDocumento");
                    mBloccoMovimentoGeneratoDaDocumento = value;
                    RaiseNotifyPropertyChanged("BloccoMovimentoGeneratoDaDocumento");
                }
            }
        }

        /// <summary>
        /// This flag is independent of BloccoMovimentoGeneratoDaDocumento. Nothing here forces it
        /// off when that flag is cleared.
        /// </summary>
        [DataMember]
        [Column(Name = "BloccaMovGeneratiDaDocBloccante")]
        public bool BloccoMovimentoGeneratoDaDocumentoBloccante
        {
            get { return mBloccoMovimentoGeneratoDaDocumentoBloccante; }
            set
            {
                // Setting this true while BloccoMovimentoGeneratoDaDocumento is false is accepted,
                // since no cross-check runs.
                if (mBloccoMovimentoGeneratoDaDocumentoBloccante != value)
                {
                    RaiseNotifyPropertyChanging("BloccoMovimentoGeneratoDaDocumentoBloccante");
                    mBloccoMovimentoGeneratoDaDocumentoBloccante = value;
                    RaiseNotifyPropertyChanged("BloccoMovimentoGeneratoDaDocumentoBloccante");
                }
            }
        }

        /// <summary>
        /// Despite the Data prefix, this is an enum, not a DateTime. It is stored in
        /// TipoDataCalcoloIndiciMagazzino, and until assigned it holds the enum value 0.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDataCalcoloIndiciMagazzino")]
        public Enum.TipoDataCalcoloIndiciMagazzino DataCalcoloIndiciMagazzino
        {
            get { return mDataCalcoloIndiciMagazzino; }
            set
            {
                // Compared as enum values. DataCalcoloDisponibileDettagli uses the same type and
                // is not touched.
                if (mDataCalcoloIndiciMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("DataCalcoloIndiciMagazzino");
                    mDataCalcoloIndiciMagazzino = value;
                    RaiseNotifyPropertyChanged("DataCalcoloIndiciMagazzino");
                }
            }
        }

        /// <summary>
        /// This is stored in the short column IvaCassa.
        /// </summary>
        [DataMember]
        [Column(Name = "IvaCassa")]
        public bool AziendaIVAPerCassa
        {
            get { return mAziendaIVAPerCassa; }
            set
            {
                // A bool flip is the only change. The setter stores nothing else alongside it.
                if (mAziendaIVAPerCassa != value)
                {
                    RaiseNotifyPropertyChanging("AziendaIVAPerCassa");
                    mAziendaIVAPerCassa = value;
                    RaiseNotifyPropertyChanged("AziendaIVAPerCassa");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, and the flag starts false.
        /// </summary>
        [DataMember]
        [Column(Name = "CalcolaUltimoAnnoSenzaArrotondamenti")]
        public bool CalcolaUltimoAnnoSenzaArrotondamenti
        {
            get { return mCalcolaUltimoAnnoSenzaArrotondamenti; }
            set
            {
                // If code run by the Changing call sets this flag again, that inner assignment
                // finishes first and is then overwritten by the outer value.
                if (mCalcolaUltimoAnnoSenzaArrotondamenti != value)
                {
                    RaiseNotifyPropertyChanging("CalcolaUltimoAnnoSenzaArrotondamenti");
                    mCalcolaUltimoAnnoSenzaArrotondamenti = value;
                    RaiseNotifyPropertyChanged("CalcolaUltimoAnnoSenzaArrotondamenti");
                }
            }
        }

        /// <summary>
        /// This is stored as BloccaPNGenerataDaDoc, whose name has a prefix the property lacks. It
        /// is independent of PNGenerataDaDocBloccante.
        /// </summary>
        [DataMember]
        [Column(Name = "BloccaPNGenerataDaDoc")]
        public bool PNGenerataDaDoc
        {
            get { return mPNGenerataDaDoc; }
            set
            {
                // The guard reads only this flag, so PNGenerataDaDocBloccante can be true while
                // this one is false.
                if (mPNGenerataDaDoc != value)
                {
                    RaiseNotifyPropertyChanging("PNGenerataDaDoc");
                    mPNGenerataDaDoc = value;
                    RaiseNotifyPropertyChanged("PNGenerataDaDoc");
                }
            }
        }

        /// <summary>
        /// This is stored as BloccaPNGenerataDaDocBloccante. Its setter never touches
        /// PNGenerataDaDoc.
        /// </summary>
        [DataMember]
        [Column(Name = "BloccaPNGenerataDaDocBloccante")]
        public bool PNGenerataDaDocBloccante
        {
            get { return mPNGenerataDaDocBloccante; }
            set
            {
                // Stored with the Blocca prefix that the property lacks. The notification name is
                // PNGenerataDaDocBloccante.
                if (mPNGenerataDaDocBloccante != value)
                {
                    RaiseNotifyPropertyChanging("PNGenerataDaDocBloccante");
                    mPNGenerataDaDocBloccante = value;
                    RaiseNotifyPropertyChanged("PNGenerataDaDocBloccante");
                }
            }
        }

        /// <summary>
        /// A short stored under its own name, 0 on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "DefaultTipoSequenza")]
        public short DefaultTipoSequenza
        {
            get { return mDefaultTipoSequenza; }
            set
            {
                if (mDefaultTipoSequenza != value)
                {
                    RaiseNotifyPropertyChanging("DefaultTipoSequenza");
                    mDefaultTipoSequenza = value;
                    RaiseNotifyPropertyChanged("DefaultTipoSequenza");
                }
            }
        }

        /// <summary>
        /// This is a short even though its column, CodMetodoPagamento, carries the Cod prefix that
        /// the string code members use.
        /// </summary>
        [DataMember]
        [Column(Name = "CodMetodoPagamento")]
        public short MetodoPagamento
        {
            get { return mMetodoPagamento; }
            set
            {
                // Compared as short values. Its stored name looks like that of a string code, but
                // only a short can be assigned here.
                if (mMetodoPagamento != value)
                {
                    RaiseNotifyPropertyChanging("MetodoPagamento");
                    mMetodoPagamento = value;
                    RaiseNotifyPropertyChanged("MetodoPagamento");
                }
            }
        }

        /// <summary>
        /// The enum starts at its value 0 on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "TipologiaCommissioni")]
        public Enum.TipoCommissioni TipologiaCommissioni
        {
            get { return mTipologiaCommissioni; }
            set
            {
                // Accepts any value of the enum's underlying type cast to it, whether or not a
                // member is named for it.
                if (mTipologiaCommissioni != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaCommissioni");
                    mTipologiaCommissioni = value;
                    RaiseNotifyPropertyChanged("TipologiaCommissioni");
                }
            }
        }

        /// <summary>
        /// This short is stored as CodIndicazionePriorita.
        /// </summary>
        [DataMember]
        [Column(Name = "CodIndicazionePriorita")]
        public short IndicazionePriorita
        {
            get { return mIndicazionePriorita; }
            set
            {
                // Any short passes, including negative values.
                if (mIndicazionePriorita != value)
                {
                    RaiseNotifyPropertyChanging("IndicazionePriorita");
                    mIndicazionePriorita = value;
                    RaiseNotifyPropertyChanged("IndicazionePriorita");
                }
            }
        }

        /// <summary>
        /// This is stored as CodFinalita.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFinalita")]
        public string Finalita
        {
            get { return mFinalita; }
            set
            {
                // The setter checks the code against nothing but the value already stored.
                if (mFinalita != value)
                {
                    RaiseNotifyPropertyChanging("Finalita");
                    mFinalita = value;
                    RaiseNotifyPropertyChanged("Finalita");
                }
            }
        }

        /// <summary>
        /// This is stored as CodRegime.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRegime")]
        public string Regime
        {
            get { return mRegime; }
            set
            {
                // Codes are compared ordinally, so a trailing space makes a different value.
                if (mRegime != value)
                {
                    RaiseNotifyPropertyChanging("Regime");
                    mRegime = value;
                    RaiseNotifyPropertyChanged("Regime");
                }
            }
        }

        /// <summary>
        /// An int id starting at 0, with no range check.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipoSocieta")]
        public int IdTipoSocieta
        {
            get { return mIdTipoSocieta; }
            set
            {
                if (mIdTipoSocieta != value)
                {
                    RaiseNotifyPropertyChanging("IdTipoSocieta");
                    mIdTipoSocieta = value;
                    RaiseNotifyPropertyChanged("IdTipoSocieta");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, and the flag is false on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "SocioUnico")]
        public bool SocioUnico
        {
            get { return mSocioUnico; }
            set
            {
                // Only true-to-false and false-to-true assignments reach listeners.
                if (mSocioUnico != value)
                {
                    RaiseNotifyPropertyChanging("SocioUnico");
                    mSocioUnico = value;
                    RaiseNotifyPropertyChanged("SocioUnico");
                }
            }
        }

        /// <summary>
        /// Independent of SocioUnico. Each flag has its own field.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoLiquidazione")]
        public bool StatoLiquidazione
        {
            get { return mStatoLiquidazione; }
            set
            {
                // EmitDefaultValue is left at its default, so a false value is still written when
                // the entity is serialized.
                if (mStatoLiquidazione != value)
                {
                    RaiseNotifyPropertyChanging("StatoLiquidazione");
                    mStatoLiquidazione = value;
                    RaiseNotifyPropertyChanged("StatoLiquidazione");
                }
            }
        }

        /// <summary>
        /// Setting this updates only this field. OldGestioneSplitPayment and TipoSplitModificato
        /// stay as they were. Enum != compares underlying values, so a cast such as
        /// (Enum.TipoGestioneSplitPayment)99 is accepted and stored even if no named member has
        /// that value.
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneSplitPayment")]
        public Enum.TipoGestioneSplitPayment GestioneSplitPayment
        {
            get { return mGestioneSplitPayment; }
            set
            {
                // Worked case: with the value 0 stored, assigning any other value raises one pair,
                // while OldGestioneSplitPayment still reads 0.
                if (mGestioneSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging("GestioneSplitPayment");
                    // The previous value is not saved anywhere, so a caller that needs it must
                    // read the getter before assigning.
                    mGestioneSplitPayment = value;
                    RaiseNotifyPropertyChanged("GestioneSplitPayment");
                }
            }
        }

        /// <summary>
        /// This member has no Column attribute, so it is serialized but not bound to a stored
        /// field. Nothing in this class copies GestioneSplitPayment into it. Whoever changes
        /// GestioneSplitPayment must fill this in if the earlier value is needed later.
        /// </summary>
        [DataMember]
        public Enum.TipoGestioneSplitPayment OldGestioneSplitPayment
        {
            get { return mOldGestioneSplitPayment; }
            set
            {
                // The guard compares only against this field's own previous content, not against
                // GestioneSplitPayment.
                if (mOldGestioneSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging("OldGestioneSplitPayment");
                    mOldGestioneSplitPayment = value;
                    RaiseNotifyPropertyChanged("OldGestioneSplitPayment");
                }
            }
        }

        /// <summary>
        /// This is the counterpart of OldGestioneSplitPayment for GestioneSplitPaymentPassivo. It
        /// is not bound to a column, and the GestioneSplitPaymentPassivo setter never writes it, so
        /// it holds only what a caller assigns.
        /// </summary>
        [DataMember]
        public Enum.TipoGestioneSplitPayment OldGestioneSplitPaymentPAS
        {
            get { return mOldGestioneSplitPaymentPAS; }
            set
            {
                // Worked case: a fresh instance holds 0 here, so copying a passive value of 0
                // raises nothing.
                if (mOldGestioneSplitPaymentPAS != value)
                {
                    RaiseNotifyPropertyChanging("OldGestioneSplitPaymentPAS");
                    mOldGestioneSplitPaymentPAS = value;
                    RaiseNotifyPropertyChanged("OldGestioneSplitPaymentPAS");
                }
            }
        }

        /// <summary>
        /// The GestioneSplitPayment setter never sets this flag; it stays false until a caller
        /// assigns it. It has no Column attribute, so only the data contract carries it between
        /// processes.
        /// </summary>
        [DataMember]
        public bool TipoSplitModificato
        {
            get { return mTipoSplitModificato; }
            set
            {
                // Setting true twice raises one pair, and nothing in this class resets the flag to
                // false.
                if (mTipoSplitModificato != value)
                {
                    RaiseNotifyPropertyChanging("TipoSplitModificato");
                    mTipoSplitModificato = value;
                    RaiseNotifyPropertyChanged("TipoSplitModificato");
                }
            }
        }

        /// <summary>
        /// This flag is not bound to a column and is never set by the GestioneSplitPaymentPassivo
        /// setter. It is independent of TipoSplitModificato, so each must be maintained on its own.
        /// </summary>
        [DataMember]
        public bool TipoSplitPassivoModificato
        {
            get { return mTipoSplitPassivoModificato; }
            set
            {
                // Only this flag is compared. TipoSplitModificato is not read.
                if (mTipoSplitPassivoModificato != value)
                {
                    RaiseNotifyPropertyChanging("TipoSplitPassivoModificato");
                    mTipoSplitPassivoModificato = value;
                    RaiseNotifyPropertyChanged("TipoSplitPassivoModificato");
                }
            }
        }

        /// <summary>
        /// Stored under its own name. No split-payment setter reads it.
        /// </summary>
        [DataMember]
        [Column(Name = "AziendaSplitPayment")]
        public bool AziendaSplitPayment
        {
            get { return mAziendaSplitPayment; }
            set
            {
                // A flip raises a pair regardless of the split-payment enums, which keep their
                // values.
                if (mAziendaSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging("AziendaSplitPayment");
                    mAziendaSplitPayment = value;
                    RaiseNotifyPropertyChanged("AziendaSplitPayment");
                }
            }
        }

        /// <summary>
        /// This defaults to DateTime.MinValue. An "on or after this date" test against the default
        /// matches every date, so a test alone does not tell an unset start from a real one.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioSplitPayment")]
        public System.DateTime DataInizioSplitPayment
        {
            get { return mDataInizioSplitPayment; }
            set
            {
                // Compared by ticks, so a start moved by one second counts as a change.
                if (mDataInizioSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioSplitPayment");
                    mDataInizioSplitPayment = value;
                    RaiseNotifyPropertyChanged("DataInizioSplitPayment");
                }
            }
        }

        /// <summary>
        /// This is stored as GestioneSplitPaymentPAS and shares its enum type with
        /// GestioneSplitPayment, but the two values are independent. Setting one leaves the other
        /// and the OldGestioneSplitPaymentPAS member untouched.
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneSplitPaymentPAS")]
        public Enum.TipoGestioneSplitPayment GestioneSplitPaymentPassivo
        {
            get { return mGestioneSplitPaymentPassivo; }
            set
            {
                // Compared against this field only. GestioneSplitPayment is not read, even though
                // both share a type.
                if (mGestioneSplitPaymentPassivo != value)
                {
                    RaiseNotifyPropertyChanging("GestioneSplitPaymentPassivo");
                    mGestioneSplitPaymentPassivo = value;
                    RaiseNotifyPropertyChanged("GestioneSplitPaymentPassivo");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, and the account code is stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "ContoDebitoFornitoreSplitPayment")]
        public string ContoDebitoFornitoreSplitPayment
        {
            get { return mContoDebitoFornitoreSplitPayment; }
            set
            {
                if (mContoDebitoFornitoreSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging("ContoDebitoFornitoreSplitPayment");
                    mContoDebitoFornitoreSplitPayment = value;
                    RaiseNotifyPropertyChanged("ContoDebitoFornitoreSplitPayment");
                }
            }
        }

        /// <summary>
        /// This is stored as CodCausaleSplitPaymentPAS.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleSplitPaymentPAS")]
        public string CausaleContabileSplitPaymentPassivo
        {
            get { return mCausaleContabileSplitPaymentPassivo; }
            set
            {
                // Independent of CausaleContabileSplitPayment. Each causale has its own stored
                // name.
                if (mCausaleContabileSplitPaymentPassivo != value)
                {
                    RaiseNotifyPropertyChanging("CausaleContabileSplitPaymentPassivo");
                    mCausaleContabileSplitPaymentPassivo = value;
                    RaiseNotifyPropertyChanged("CausaleContabileSplitPaymentPassivo");
                }
            }
        }

        /// <summary>
        /// A string despite Numero in the name, so leading zeros such as "007" survive and differ
        /// from "7".
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroBollo")]
        public string NumeroBollo
        {
            get { return mNumeroBollo; }
            set
            {
                if (mNumeroBollo != value)
                {
                    RaiseNotifyPropertyChanging("NumeroBollo");
                    mNumeroBollo = value;
                    RaiseNotifyPropertyChanged("NumeroBollo");
                }
            }
        }

        /// <summary>
        /// The CodContoRatei and CodContoRisconti members from here share one pattern: stored under
        /// the property name, null until assigned and compared ordinally.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoRateiAttivi")]
        public string CodContoRateiAttivi
        {
            get { return mCodContoRateiAttivi; }
            set
            {
                if (mCodContoRateiAttivi != value)
                {
                    RaiseNotifyPropertyChanging("CodContoRateiAttivi");
                    mCodContoRateiAttivi = value;
                    RaiseNotifyPropertyChanged("CodContoRateiAttivi");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodContoRateiPassivi")]
        public string CodContoRateiPassivi
        {
            get { return mCodContoRateiPassivi; }
            set
            {
                // Independent of CodContoRateiAttivi. Setting one leaves the other unchanged.
                if (mCodContoRateiPassivi != value)
                {
                    RaiseNotifyPropertyChanging("CodContoRateiPassivi");
                    mCodContoRateiPassivi = value;
                    RaiseNotifyPropertyChanged("CodContoRateiPassivi");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodContoRiscontiAttivi")]
        public string CodContoRiscontiAttivi
        {
            get { return mCodContoRiscontiAttivi; }
            set
            {
                // Assigning the same code as CodContoRateiAttivi is allowed, since no uniqueness
                // check runs across members.
                if (mCodContoRiscontiAttivi != value)
                {
                    RaiseNotifyPropertyChanging("CodContoRiscontiAttivi");
                    mCodContoRiscontiAttivi = value;
                    RaiseNotifyPropertyChanged("CodContoRiscontiAttivi");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodContoRiscontiPassivi")]
        public string CodContoRiscontiPassivi
        {
            get { return mCodContoRiscontiPassivi; }
            set
            {
                // Clearing this code to null raises a pair only if a code was held.
                if (mCodContoRiscontiPassivi != value)
                {
                    RaiseNotifyPropertyChanging("CodContoRiscontiPassivi");
                    mCodContoRiscontiPassivi = value;
                    RaiseNotifyPropertyChanged("CodContoRiscontiPassivi");
                }
            }
        }

        /// <summary>
        /// The anticipi and posticipi account members that follow are independent strings with
        /// matching stored names.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoAnticipiCosti")]
        public string CodContoAnticipiCosti
        {
            get { return mCodContoAnticipiCosti; }
            set
            {
                if (mCodContoAnticipiCosti != value)
                {
                    RaiseNotifyPropertyChanging("CodContoAnticipiCosti");
                    mCodContoAnticipiCosti = value;
                    RaiseNotifyPropertyChanged("CodContoAnticipiCosti");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodContoAnticipiRicavi")]
        public string CodContoAnticipiRicavi
        {
            get { return mCodContoAnticipiRicavi; }
            set
            {
                // Writes only this code. CodContoAnticipiCosti is not touched.
                if (mCodContoAnticipiRicavi != value)
                {
                    RaiseNotifyPropertyChanging("CodContoAnticipiRicavi");
                    mCodContoAnticipiRicavi = value;
                    RaiseNotifyPropertyChanged("CodContoAnticipiRicavi");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodContoPosticipiCosti")]
        public string CodContoPosticipiCosti
        {
            get { return mCodContoPosticipiCosti; }
            set
            {
                // A case-only change such as "c01" to "C01" passes this test and is notified.
                if (mCodContoPosticipiCosti != value)
                {
                    RaiseNotifyPropertyChanging("CodContoPosticipiCosti");
                    mCodContoPosticipiCosti = value;
                    RaiseNotifyPropertyChanged("CodContoPosticipiCosti");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodContoPosticipiRicavi")]
        public string CodContoPosticipiRicavi
        {
            get { return mCodContoPosticipiRicavi; }
            set
            {
                // Compared by content, so an equal code arriving as a new string instance is
                // silent.
                if (mCodContoPosticipiRicavi != value)
                {
                    RaiseNotifyPropertyChanging("CodContoPosticipiRicavi");
                    mCodContoPosticipiRicavi = value;
                    RaiseNotifyPropertyChanged("CodContoPosticipiRicavi");
                }
            }
        }

        /// <summary>
        /// The declared length is 6. The setter does not check it, and the stored column is
        /// CodAttivita rather than the property name.
        /// </summary>
        [DataMember]
        [StringLen(6)]
        [Column(Name = "CodAttivita")]
        public string CodiceAttivita
        {
            // Returns null on a fresh instance. The StringLen value does not supply a default.
            get { return mCodiceAttivita; }
            set
            {
                if (mCodiceAttivita != value)
                {
                    RaiseNotifyPropertyChanging("CodiceAttivita");
                    mCodiceAttivita = value;
                    RaiseNotifyPropertyChanged("CodiceAttivita");
                }
            }
        }

        [DataMember]
        [Column(Name = "IscrizioneRegistroImprese")]
        public bool IscrizioneRegistroImprese
        {
            get { return mIscrizioneRegistroImprese; }
            set
            {
                // Worked case: with false stored, assigning true raises one pair and assigning
                // true again raises none.
                if (mIscrizioneRegistroImprese != value)
                {
                    RaiseNotifyPropertyChanging("IscrizioneRegistroImprese");
                    mIscrizioneRegistroImprese = value;
                    RaiseNotifyPropertyChanged("IscrizioneRegistroImprese");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, and the flag starts false.
        /// </summary>
        [DataMember]
        [Column(Name = "DuplicaMovimentiAnaliticiCom")]
        public bool DuplicaMovimentiAnaliticiCom
        {
            get { return mDuplicaMovimentiAnaliticiCom; }
            set
            {
                // If the Changing call throws, the flag is left as it was.
                if (mDuplicaMovimentiAnaliticiCom != value)
                {
                    RaiseNotifyPropertyChanging("DuplicaMovimentiAnaliticiCom");
                    mDuplicaMovimentiAnaliticiCom = value;
                    RaiseNotifyPropertyChanged("DuplicaMovimentiAnaliticiCom");
                }
            }
        }

        /// <summary>
        /// The enum starts at its value 0, and undefined casts are stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoScontoListino")]
        public Enum.TipoScontoListino TipoScontoListino
        {
            get { return mTipoScontoListino; }
            set
            {
                if (mTipoScontoListino != value)
                {
                    RaiseNotifyPropertyChanging("TipoScontoListino");
                    // The write keeps the enum's numeric value. No mapping to a member name
                    // happens here.
                    mTipoScontoListino = value;
                    RaiseNotifyPropertyChanged("TipoScontoListino");
                }
            }
        }

        /// <summary>
        /// Stored under its own name. Nothing here relates it to TipoScontoListino.
        /// </summary>
        [DataMember]
        [Column(Name = "ScontoAValoreUnitario")]
        public bool ScontoAValoreUnitario
        {
            get { return mScontoAValoreUnitario; }
            set
            {
                // The setter compares only this flag, so TipoScontoListino can change without
                // affecting it.
                if (mScontoAValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ScontoAValoreUnitario");
                    mScontoAValoreUnitario = value;
                    RaiseNotifyPropertyChanged("ScontoAValoreUnitario");
                }
            }
        }

        /// <summary>
        /// This is stored as CodContoPagAnticipati.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoPagAnticipati")]
        public string ContoPagamentiAnticipati
        {
            get { return mContoPagamentiAnticipati; }
            set
            {
                // Compared and written like any code string. Equal content is silent.
                if (mContoPagamentiAnticipati != value)
                {
                    RaiseNotifyPropertyChanging("ContoPagamentiAnticipati");
                    mContoPagamentiAnticipati = value;
                    RaiseNotifyPropertyChanged("ContoPagamentiAnticipati");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "ApriPrimeNoteConDettaglioConti")]
        public bool ApriPrimeNoteConDettaglioConti
        {
            get { return mApriPrimeNoteConDettaglioConti; }
            set
            {
                // Only a flip reaches listeners. Repeating the current value does nothing.
                if (mApriPrimeNoteConDettaglioConti != value)
                {
                    RaiseNotifyPropertyChanging("ApriPrimeNoteConDettaglioConti");
                    mApriPrimeNoteConDettaglioConti = value;
                    RaiseNotifyPropertyChanged("ApriPrimeNoteConDettaglioConti");
                }
            }
        }

        /// <summary>
        /// Property and stored name match. The code is not compared with ContoPagamentiAnticipati
        /// or any other member.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoPrepagato")]
        public string CodContoPrepagato
        {
            get { return mCodContoPrepagato; }
            set
            {
                if (mCodContoPrepagato != value)
                {
                    RaiseNotifyPropertyChanging("CodContoPrepagato");
                    mCodContoPrepagato = value;
                    RaiseNotifyPropertyChanged("CodContoPrepagato");
                }
            }
        }

        /// <summary>
        /// This is stored as GestisciPNInfragruppo.
        /// </summary>
        [DataMember]
        [Column(Name = "GestisciPNInfragruppo")]
        public bool GestisciPrimeNoteInfragruppo
        {
            get { return mGestisciPrimeNoteInfragruppo; }
            set
            {
                // Only this flag is read and written by its setter.
                if (mGestisciPrimeNoteInfragruppo != value)
                {
                    RaiseNotifyPropertyChanging("GestisciPrimeNoteInfragruppo");
                    mGestisciPrimeNoteInfragruppo = value;
                    RaiseNotifyPropertyChanged("GestisciPrimeNoteInfragruppo");
                }
            }
        }

        /// <summary>
        /// This is a separate column from CodAziendaDF behind CodiceAziendaDF, and no length is
        /// declared here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodAzienda")]
        public string CodAzienda
        {
            // Returns null until assigned, whatever CodiceAziendaDF holds.
            get { return mCodAzienda; }
            set
            {
                if (mCodAzienda != value)
                {
                    RaiseNotifyPropertyChanging("CodAzienda");
                    mCodAzienda = value;
                    RaiseNotifyPropertyChanged("CodAzienda");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodContoSplitPayment")]
        public string CodContoSplitPayment
        {
            get { return mCodContoSplitPayment; }
            set
            {
                // Null and empty differ, so "" after null is a change.
                if (mCodContoSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging("CodContoSplitPayment");
                    mCodContoSplitPayment = value;
                    RaiseNotifyPropertyChanged("CodContoSplitPayment");
                }
            }
        }

        /// <summary>
        /// This is stored as CodCausaleSplitPayment. It is independent of the passive causale
        /// above.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleSplitPayment")]
        public string CausaleContabileSplitPayment
        {
            get { return mCausaleContabileSplitPayment; }
            set
            {
                // Writes only this causale, leaving CausaleContabileSplitPaymentPassivo unchanged.
                if (mCausaleContabileSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging("CausaleContabileSplitPayment");
                    mCausaleContabileSplitPayment = value;
                    RaiseNotifyPropertyChanged("CausaleContabileSplitPayment");
                }
            }
        }

        /// <summary>
        /// This int defaults to 0. The setter accepts any value, including zero and negatives.
        /// </summary>
        [DataMember]
        [Column(Name = "IdIndSpedMerceDefault")]
        public int IdIndSpedMerceDefault
        {
            get { return mIdIndSpedMerceDefault; }
            set
            {
                // Assigning 0 to a fresh instance is silent, so an explicit 0 and an untouched id
                // look the same to listeners.
                if (mIdIndSpedMerceDefault != value)
                {
                    RaiseNotifyPropertyChanging("IdIndSpedMerceDefault");
                    mIdIndSpedMerceDefault = value;
                    RaiseNotifyPropertyChanged("IdIndSpedMerceDefault");
                }
            }
        }

        /// <summary>
        /// This int defaults to 0 and is independent of IdIndSpedMerceDefault.
        /// </summary>
        [DataMember]
        [Column(Name = "IdIndSpedFatturaDefault")]
        public int IdIndSpedFatturaDefault
        {
            get { return mIdIndSpedFatturaDefault; }
            set
            {
                // Worked case: with both ids at 0, setting this one to 5 raises one pair named
                // IdIndSpedFatturaDefault and leaves IdIndSpedMerceDefault at 0.
                if (mIdIndSpedFatturaDefault != value)
                {
                    RaiseNotifyPropertyChanging("IdIndSpedFatturaDefault");
                    mIdIndSpedFatturaDefault = value;
                    RaiseNotifyPropertyChanged("IdIndSpedFatturaDefault");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "SplittaRateScadenzeEffetto")]
        public bool SplittaRateScadenzeEffetto
        {
            get { return mSplittaRateScadenzeEffetto; }
            set
            {
                // A flip here raises one pair and affects no scadenza data, since none is held by
                // this class.
                if (mSplittaRateScadenzeEffetto != value)
                {
                    RaiseNotifyPropertyChanging("SplittaRateScadenzeEffetto");
                    mSplittaRateScadenzeEffetto = value;
                    RaiseNotifyPropertyChanged("SplittaRateScadenzeEffetto");
                }
            }
        }

        /// <summary>
        /// Property and stored name match. The flag starts false.
        /// </summary>
        [DataMember]
        [Column(Name = "NonProporreScostamento")]
        public bool NonProporreScostamento
        {
            get { return mNonProporreScostamento; }
            set
            {
                // Unlike the NuovaAttivazioneDF auto-property, this setter notifies on every real
                // change.
                if (mNonProporreScostamento != value)
                {
                    RaiseNotifyPropertyChanging("NonProporreScostamento");
                    mNonProporreScostamento = value;
                    RaiseNotifyPropertyChanged("NonProporreScostamento");
                }
            }
        }

        /// <summary>
        /// Independent of PercentualeRitenutaAccontoAttiva. Turning this off does not zero the
        /// percentage.
        /// </summary>
        [DataMember]
        [Column(Name = "SoggettoARitenutaAccontoAttiva")]
        public bool SoggettoARitenutaAccontoAttiva
        {
            get { return mSoggettoARitenutaAccontoAttiva; }
            set
            {
                // Setting true leaves both ritenuta codes and the percentage as they were.
                if (mSoggettoARitenutaAccontoAttiva != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoARitenutaAccontoAttiva");
                    mSoggettoARitenutaAccontoAttiva = value;
                    RaiseNotifyPropertyChanged("SoggettoARitenutaAccontoAttiva");
                }
            }
        }

        /// <summary>
        /// A decimal with no range check. Equal values of different scale, such as 20.0m and
        /// 20.00m, are treated as no change.
        /// </summary>
        [DataMember]
        [Column(Name = "PercentualeRitenutaAccontoAttiva")]
        public decimal PercentualeRitenutaAccontoAttiva
        {
            get { return mPercentualeRitenutaAccontoAttiva; }
            set
            {
                // Worked case: with 20m stored, assigning 20.00m keeps 20m and is silent, while
                // assigning -1m is stored and notified.
                if (mPercentualeRitenutaAccontoAttiva != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRitenutaAccontoAttiva");
                    mPercentualeRitenutaAccontoAttiva = value;
                    RaiseNotifyPropertyChanged("PercentualeRitenutaAccontoAttiva");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, null until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRitenutaAccontoAttivaDaAccertare")]
        public string CodRitenutaAccontoAttivaDaAccertare
        {
            get { return mCodRitenutaAccontoAttivaDaAccertare; }
            set
            {
                if (mCodRitenutaAccontoAttivaDaAccertare != value)
                {
                    RaiseNotifyPropertyChanging("CodRitenutaAccontoAttivaDaAccertare");
                    mCodRitenutaAccontoAttivaDaAccertare = value;
                    RaiseNotifyPropertyChanged("CodRitenutaAccontoAttivaDaAccertare");
                }
            }
        }

        /// <summary>
        /// Independent of CodRitenutaAccontoAttivaDaAccertare, so the two codes may be equal or
        /// differ.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRitenutaAccontoAttivaAccertata")]
        public string CodRitenutaAccontoAttivaAccertata
        {
            get { return mCodRitenutaAccontoAttivaAccertata; }
            set
            {
                if (mCodRitenutaAccontoAttivaAccertata != value)
                {
                    RaiseNotifyPropertyChanging("CodRitenutaAccontoAttivaAccertata");
                    mCodRitenutaAccontoAttivaAccertata = value;
                    RaiseNotifyPropertyChanged("CodRitenutaAccontoAttivaAccertata");
                }
            }
        }

        /// <summary>
        /// The three Visualizza flags starting here are independent, so any combination of them can
        /// be set.
        /// </summary>
        [DataMember]
        [Column(Name = "VisualizzaDisponibile")]
        public bool VisualizzaDisponibile
        {
            get { return mVisualizzaDisponibile; }
            set
            {
                // A flip raises one pair named VisualizzaDisponibile and leaves the other two
                // flags untouched.
                if (mVisualizzaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaDisponibile");
                    mVisualizzaDisponibile = value;
                    RaiseNotifyPropertyChanged("VisualizzaDisponibile");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, and the flag starts false.
        /// </summary>
        [DataMember]
        [Column(Name = "VisualizzaPresuntoDisponibile")]
        public bool VisualizzaPresuntoDisponibile
        {
            get { return mVisualizzaPresuntoDisponibile; }
            set
            {
                // Only this field is read by the guard.
                if (mVisualizzaPresuntoDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaPresuntoDisponibile");
                    mVisualizzaPresuntoDisponibile = value;
                    RaiseNotifyPropertyChanged("VisualizzaPresuntoDisponibile");
                }
            }
        }

        /// <summary>
        /// The last of the three Visualizza flags, with its own field and notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "VisualizzaVendibile")]
        public bool VisualizzaVendibile
        {
            get { return mVisualizzaVendibile; }
            set
            {
                // Assigning the stored value again is silent.
                if (mVisualizzaVendibile != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaVendibile");
                    mVisualizzaVendibile = value;
                    RaiseNotifyPropertyChanged("VisualizzaVendibile");
                }
            }
        }

        /// <summary>
        /// The type is Enum.TipoControlloDisponibilita, not an enum named after the property. It
        /// starts at that enum's value 0.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoIndiceScaricoAutomatico")]
        public Enum.TipoControlloDisponibilita TipoIndiceScaricoAutomatico
        {
            get { return mTipoIndiceScaricoAutomatico; }
            set
            {
                // Compared by underlying value. The stored name is TipoIndiceScaricoAutomatico
                // even though the enum type is TipoControlloDisponibilita.
                if (mTipoIndiceScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("TipoIndiceScaricoAutomatico");
                    mTipoIndiceScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("TipoIndiceScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Stored as CodProprietaPN, separate from ProprietaPrimaNotaDF in the first group.
        /// </summary>
        [DataMember]
        [Column(Name = "CodProprietaPN")]
        public string ProprietaPrimaNotaIVA
        {
            get { return mProprietaPrimaNotaIVA; }
            set
            {
                // A change here raises a pair named ProprietaPrimaNotaIVA only.
                if (mProprietaPrimaNotaIVA != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaPrimaNotaIVA");
                    mProprietaPrimaNotaIVA = value;
                    RaiseNotifyPropertyChanged("ProprietaPrimaNotaIVA");
                }
            }
        }

        /// <summary>
        /// This is an int, not a code string like the other integration settings beside it. It
        /// defaults to 0.
        /// </summary>
        [DataMember]
        [Column(Name = "ClienteIntegrazione")]
        public int ClienteIntegrazione
        {
            get { return mClienteIntegrazione; }
            set
            {
                // Assigning 0 on a fresh instance is silent, and any nonzero int passes.
                if (mClienteIntegrazione != value)
                {
                    RaiseNotifyPropertyChanging("ClienteIntegrazione");
                    mClienteIntegrazione = value;
                    RaiseNotifyPropertyChanged("ClienteIntegrazione");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, null until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "CausaleIntegrazione")]
        public string CausaleIntegrazione
        {
            get { return mCausaleIntegrazione; }
            set
            {
                if (mCausaleIntegrazione != value)
                {
                    RaiseNotifyPropertyChanging("CausaleIntegrazione");
                    mCausaleIntegrazione = value;
                    RaiseNotifyPropertyChanged("CausaleIntegrazione");
                }
            }
        }

        /// <summary>
        /// This is stored as CausaleIntegrazioneNoteCred.
        /// </summary>
        [DataMember]
        [Column(Name = "CausaleIntegrazioneNoteCred")]
        public string CausaleIntegrazioneNC
        {
            get { return mCausaleIntegrazioneNC; }
            set
            {
                // Independent of CausaleIntegrazione. Each holds its own code.
                if (mCausaleIntegrazioneNC != value)
                {
                    RaiseNotifyPropertyChanging("CausaleIntegrazioneNC");
                    mCausaleIntegrazioneNC = value;
                    RaiseNotifyPropertyChanged("CausaleIntegrazioneNC");
                }
            }
        }

        /// <summary>
        /// Property and stored name match. The code is stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "CodPagamentoIntegrazione")]
        public string CodPagamentoIntegrazione
        {
            get { return mCodPagamentoIntegrazione; }
            set
            {
                if (mCodPagamentoIntegrazione != value)
                {
                    RaiseNotifyPropertyChanging("CodPagamentoIntegrazione");
                    mCodPagamentoIntegrazione = value;
                    RaiseNotifyPropertyChanged("CodPagamentoIntegrazione");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "ConsideraProvvisorie")]
        public bool ConsideraProvvisorie
        {
            get { return mConsideraProvvisorie; }
            set
            {
                // A flip raises one pair. No other member is recomputed.
                if (mConsideraProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraProvvisorie");
                    mConsideraProvvisorie = value;
                    RaiseNotifyPropertyChanged("ConsideraProvvisorie");
                }
            }
        }

        /// <summary>
        /// Stored under its own name. No other member here reads it.
        /// </summary>
        [DataMember]
        [Column(Name = "TimesheetMensile")]
        public bool TimesheetMensile
        {
            get { return mTimesheetMensile; }
            set
            {
                // Worked case: a fresh instance reads false, so assigning true raises one pair and
                // setting false later raises a second.
                if (mTimesheetMensile != value)
                {
                    RaiseNotifyPropertyChanging("TimesheetMensile");
                    mTimesheetMensile = value;
                    RaiseNotifyPropertyChanged("TimesheetMensile");
                }
            }
        }

        /// <summary>
        /// This int has no range check. The setter stores 0, negative values and values above 31 as
        /// given, and a fresh instance holds 0.
        /// </summary>
        [DataMember]
        [Column(Name = "GiornoChiusuraMese")]
        public int GiornoChiusuraMese
        {
            get { return mGiornoChiusuraMese; }
            set
            {
                // Worked case: with 0 stored, assigning 31 raises one pair, and assigning 31 again
                // is silent.
                if (mGiornoChiusuraMese != value)
                {
                    RaiseNotifyPropertyChanging("GiornoChiusuraMese");
                    mGiornoChiusuraMese = value;
                    RaiseNotifyPropertyChanged("GiornoChiusuraMese");
                }
            }
        }

        /// <summary>
        /// The column name TipoOrarioTimesheet differs from the property only in letter case. The
        /// enum defaults to its value 0.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoOrarioTimesheet")]
        public Enum.TipologiaOrarioTimeSheet TipoOrarioTimeSheet
        {
            get { return mTipoOrarioTimeSheet; }
            set
            {
                // Compared by underlying enum value, so the guard cannot tell named from unnamed
                // values.
                if (mTipoOrarioTimeSheet != value)
                {
                    RaiseNotifyPropertyChanging("TipoOrarioTimeSheet");
                    mTipoOrarioTimeSheet = value;
                    RaiseNotifyPropertyChanged("TipoOrarioTimeSheet");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraAnalitica")]
        public bool GeneraAnalitica
        {
            get { return mGeneraAnalitica; }
            set
            {
                // Only this flag is compared. None of the TimeSheet class or causale codes below
                // is read.
                if (mGeneraAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("GeneraAnalitica");
                    mGeneraAnalitica = value;
                    RaiseNotifyPropertyChanged("GeneraAnalitica");
                }
            }
        }

        /// <summary>
        /// This is stored as CodCausaleComTimeSheetDefault.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleComTimeSheetDefault")]
        public string CausaleComTimeSheetDefault
        {
            get { return mCausaleComTimeSheetDefault; }
            set
            {
                // Independent of CausaleComNotaSpeseDefault. Each setter reads only its own field.
                if (mCausaleComTimeSheetDefault != value)
                {
                    RaiseNotifyPropertyChanging("CausaleComTimeSheetDefault");
                    mCausaleComTimeSheetDefault = value;
                    RaiseNotifyPropertyChanged("CausaleComTimeSheetDefault");
                }
            }
        }

        /// <summary>
        /// This is stored as CodCausaleComNotaSpeseDefault.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleComNotaSpeseDefault")]
        public string CausaleComNotaSpeseDefault
        {
            get { return mCausaleComNotaSpeseDefault; }
            set
            {
                // Writes this code alone, leaving CausaleComTimeSheetDefault unchanged.
                if (mCausaleComNotaSpeseDefault != value)
                {
                    RaiseNotifyPropertyChanging("CausaleComNotaSpeseDefault");
                    mCausaleComNotaSpeseDefault = value;
                    RaiseNotifyPropertyChanged("CausaleComNotaSpeseDefault");
                }
            }
        }

        /// <summary>
        /// This is stored as CodClasseTimeSheetDefault.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseTimeSheetDefault")]
        public string ClasseTimeSheetDefault
        {
            get { return mClasseTimeSheetDefault; }
            set
            {
                // Null and empty differ here, so "" after null is a change.
                if (mClasseTimeSheetDefault != value)
                {
                    RaiseNotifyPropertyChanging("ClasseTimeSheetDefault");
                    mClasseTimeSheetDefault = value;
                    RaiseNotifyPropertyChanged("ClasseTimeSheetDefault");
                }
            }
        }

        /// <summary>
        /// This is stored as CodClasseNotaSpeseDefault.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseNotaSpeseDefault")]
        public string ClasseNotaSpeseDefault
        {
            get { return mClasseNotaSpeseDefault; }
            set
            {
                // Independent of ClasseTimeSheetDefault and ClasseTrasfertaDefault.
                if (mClasseNotaSpeseDefault != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNotaSpeseDefault");
                    mClasseNotaSpeseDefault = value;
                    RaiseNotifyPropertyChanged("ClasseNotaSpeseDefault");
                }
            }
        }

        /// <summary>
        /// This is stored as CodClasseTrasfertaDefault.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseTrasfertaDefault")]
        public string ClasseTrasfertaDefault
        {
            get { return mClasseTrasfertaDefault; }
            set
            {
                // Writes only this class code.
                if (mClasseTrasfertaDefault != value)
                {
                    RaiseNotifyPropertyChanging("ClasseTrasfertaDefault");
                    mClasseTrasfertaDefault = value;
                    RaiseNotifyPropertyChanged("ClasseTrasfertaDefault");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, null until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseDefaultMovimentiCDCTimeSheet")]
        public string ClasseDefaultMovimentiCDCTimeSheet
        {
            get { return mClasseDefaultMovimentiCDCTimeSheet; }
            set
            {
                if (mClasseDefaultMovimentiCDCTimeSheet != value)
                {
                    RaiseNotifyPropertyChanging("ClasseDefaultMovimentiCDCTimeSheet");
                    mClasseDefaultMovimentiCDCTimeSheet = value;
                    RaiseNotifyPropertyChanged("ClasseDefaultMovimentiCDCTimeSheet");
                }
            }
        }

        /// <summary>
        /// Independent of ClasseDefaultMovimentiCDCTimeSheet, so the two class codes may differ.
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseDefaultMovimentiComTimeSheet")]
        public string ClasseDefaultMovimentiComTimeSheet
        {
            get { return mClasseDefaultMovimentiComTimeSheet; }
            set
            {
                if (mClasseDefaultMovimentiComTimeSheet != value)
                {
                    RaiseNotifyPropertyChanging("ClasseDefaultMovimentiComTimeSheet");
                    mClasseDefaultMovimentiComTimeSheet = value;
                    RaiseNotifyPropertyChanged("ClasseDefaultMovimentiComTimeSheet");
                }
            }
        }

        /// <summary>
        /// Property and stored name match. The flag starts false.
        /// </summary>
        [DataMember]
        [Column(Name = "CompetenzaDaDocumentoTimeSheet")]
        public bool CompetenzaDaDocumentoTimeSheet
        {
            get { return mCompetenzaDaDocumentoTimeSheet; }
            set
            {
                // Independent of RegistrazioneDaDocumentoTimeSheet. Each flag has its own setter.
                if (mCompetenzaDaDocumentoTimeSheet != value)
                {
                    RaiseNotifyPropertyChanging("CompetenzaDaDocumentoTimeSheet");
                    mCompetenzaDaDocumentoTimeSheet = value;
                    RaiseNotifyPropertyChanged("CompetenzaDaDocumentoTimeSheet");
                }
            }
        }

        /// <summary>
        /// Stored under its own name, false on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "RegistrazioneDaDocumentoTimeSheet")]
        public bool RegistrazioneDaDocumentoTimeSheet
        {
            get { return mRegistrazioneDaDocumentoTimeSheet; }
            set
            {
                // If the Changing call throws, the flag keeps its old state.
                if (mRegistrazioneDaDocumentoTimeSheet != value)
                {
                    RaiseNotifyPropertyChanging("RegistrazioneDaDocumentoTimeSheet");
                    mRegistrazioneDaDocumentoTimeSheet = value;
                    RaiseNotifyPropertyChanged("RegistrazioneDaDocumentoTimeSheet");
                }
            }
        }

        /// <summary>
        /// This short defaults to 0. The setter accepts negative values as given.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroMesiStoricoPrezzi")]
        public short NumeroMesiStoricoPrezzi
        {
            get { return mNumeroMesiStoricoPrezzi; }
            set
            {
                // Worked case: with 0 stored, assigning 12 raises one pair, and assigning
                // (short)12 again is silent.
                if (mNumeroMesiStoricoPrezzi != value)
                {
                    RaiseNotifyPropertyChanging("NumeroMesiStoricoPrezzi");
                    mNumeroMesiStoricoPrezzi = value;
                    RaiseNotifyPropertyChanged("NumeroMesiStoricoPrezzi");
                }
            }
        }

        /// <summary>
        /// This is stored as CodRegimeOrarioDefault.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRegimeOrarioDefault")]
        public string RegimeOrarioDefault
        {
            get { return mRegimeOrarioDefault; }
            set
            {
                // Compared ordinally and stored as given.
                if (mRegimeOrarioDefault != value)
                {
                    RaiseNotifyPropertyChanging("RegimeOrarioDefault");
                    mRegimeOrarioDefault = value;
                    RaiseNotifyPropertyChanged("RegimeOrarioDefault");
                }
            }
        }

        /// <summary>
        /// This is stored as CodRegimeViaggioDefault, without the Orario part of the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRegimeViaggioDefault")]
        public string RegimeOrarioViaggioDefault
        {
            get { return mRegimeOrarioViaggioDefault; }
            set
            {
                // Independent of RegimeOrarioDefault, so the two codes may differ.
                if (mRegimeOrarioViaggioDefault != value)
                {
                    RaiseNotifyPropertyChanging("RegimeOrarioViaggioDefault");
                    mRegimeOrarioViaggioDefault = value;
                    RaiseNotifyPropertyChanged("RegimeOrarioViaggioDefault");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "BloccoInviatoSDI")]
        public bool BloccoInviatoSDI
        {
            get { return mBloccoInviatoSDI; }
            set
            {
                // A flip raises one pair named BloccoInviatoSDI.
                if (mBloccoInviatoSDI != value)
                {
                    RaiseNotifyPropertyChanging("BloccoInviatoSDI");
                    mBloccoInviatoSDI = value;
                    RaiseNotifyPropertyChanged("BloccoInviatoSDI");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, and the flag starts false.
        /// </summary>
        [DataMember]
        [Column(Name = "AttivitaSeparate")]
        public bool AttivitaSeparate
        {
            get { return mAttivitaSeparate; }
            set
            {
                // Only this flag is compared and written.
                if (mAttivitaSeparate != value)
                {
                    RaiseNotifyPropertyChanging("AttivitaSeparate");
                    mAttivitaSeparate = value;
                    RaiseNotifyPropertyChanged("AttivitaSeparate");
                }
            }
        }

        /// <summary>
        /// This is stored as CodCalendario.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCalendario")]
        public string Calendario
        {
            get { return mCalendario; }
            set
            {
                // Stored as given, and equal content is silent.
                if (mCalendario != value)
                {
                    RaiseNotifyPropertyChanging("Calendario");
                    mCalendario = value;
                    RaiseNotifyPropertyChanged("Calendario");
                }
            }
        }

        /// <summary>
        /// The declared length is 1. The setter itself does not trim or reject a longer string,
        /// null, or the empty string, so any such limit applies only where the attribute is read.
        /// </summary>
        [DataMember]
        [StringLen(1)]
        [Column(Name = "GenerazioneArticoliSeparatore1")]
        public string GenerazioneArticoliSeparatore1
        {
            // Returns null on a fresh instance, not a one-character default.
            get { return mGenerazioneArticoliSeparatore1; }
            set
            {
                if (mGenerazioneArticoliSeparatore1 != value)
                {
                    RaiseNotifyPropertyChanging("GenerazioneArticoliSeparatore1");
                    mGenerazioneArticoliSeparatore1 = value;
                    RaiseNotifyPropertyChanged("GenerazioneArticoliSeparatore1");
                }
            }
        }

        /// <summary>
        /// This member is not bound to a column and is not derived from
        /// GenerazioneArticoliSeparatore1. Assigning the separator leaves this flag as it was, so
        /// the two can disagree unless a caller sets both.
        /// </summary>
        [DataMember]
        public bool GenerazioneArticoliSeparatore1Utilizzato
        {
            get { return mGenerazioneArticoliSeparatore1Utilizzato; }
            set
            {
                if (mGenerazioneArticoliSeparatore1Utilizzato != value)
                {
                    RaiseNotifyPropertyChanging("GenerazioneArticoliSeparatore1Utilizzato");
                    mGenerazioneArticoliSeparatore1Utilizzato = value;
                    RaiseNotifyPropertyChanged("GenerazioneArticoliSeparatore1Utilizzato");
                }
            }
        }

        /// <summary>
        /// The two GerarchiaCategorieClassificazioni flags are independent, one each for clienti
        /// and fornitori.
        /// </summary>
        [DataMember]
        [Column(Name = "GerarchiaCategorieClassificazioniClienti")]
        public bool GerarchiaCategorieClassificazioniClienti
        {
            get { return mGerarchiaCategorieClassificazioniClienti; }
            set
            {
                // Setting this leaves GerarchiaCategorieClassificazioniFornitori unchanged.
                if (mGerarchiaCategorieClassificazioniClienti != value)
                {
                    RaiseNotifyPropertyChanging("GerarchiaCategorieClassificazioniClienti");
                    mGerarchiaCategorieClassificazioniClienti = value;
                    RaiseNotifyPropertyChanged("GerarchiaCategorieClassificazioniClienti");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "GerarchiaCategorieClassificazioniFornitori")]
        public bool GerarchiaCategorieClassificazioniFornitori
        {
            get { return mGerarchiaCategorieClassificazioniFornitori; }
            set
            {
                // A flip raises one pair. The clienti flag is not read.
                if (mGerarchiaCategorieClassificazioniFornitori != value)
                {
                    RaiseNotifyPropertyChanging("GerarchiaCategorieClassificazioniFornitori");
                    mGerarchiaCategorieClassificazioniFornitori = value;
                    RaiseNotifyPropertyChanged("GerarchiaCategorieClassificazioniFornitori");
                }
            }
        }

        /// <summary>
        /// This is stored as CodLivelloIspezione.
        /// </summary>
        [DataMember]
        [Column(Name = "CodLivelloIspezione")]
        public string LivelloIspezione
        {
            get { return mLivelloIspezione; }
            set
            {
                // Codes are compared ordinally, so case and whitespace count.
                if (mLivelloIspezione != value)
                {
                    RaiseNotifyPropertyChanging("LivelloIspezione");
                    mLivelloIspezione = value;
                    RaiseNotifyPropertyChanged("LivelloIspezione");
                }
            }
        }

        /// <summary>
        /// This uses the same enum type as DataCalcoloIndiciMagazzino but is stored separately as
        /// TipoDataCalcoloDettagli. Changing one never changes the other.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDataCalcoloDettagli")]
        public Enum.TipoDataCalcoloIndiciMagazzino DataCalcoloDisponibileDettagli
        {
            // Returns the value 0 until assigned.
            get { return mDataCalcoloDisponibileDettagli; }
            set
            {
                if (mDataCalcoloDisponibileDettagli != value)
                {
                    RaiseNotifyPropertyChanging("DataCalcoloDisponibileDettagli");
                    mDataCalcoloDisponibileDettagli = value;
                    RaiseNotifyPropertyChanged("DataCalcoloDisponibileDettagli");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "PromozioniScontoMerce")]
        public bool PromozioniScontoMerce
        {
            get { return mPromozioniScontoMerce; }
            set
            {
                // Only real flips reach listeners.
                if (mPromozioniScontoMerce != value)
                {
                    RaiseNotifyPropertyChanging("PromozioniScontoMerce");
                    mPromozioniScontoMerce = value;
                    RaiseNotifyPropertyChanged("PromozioniScontoMerce");
                }
            }
        }

        /// <summary>
        /// Stored under its own name, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "BloccaDocIvaDefinitiva")]
        public bool BloccaDocIvaDefinitiva
        {
            get { return mBloccaDocIvaDefinitiva; }
            set
            {
                // If code run by the Changing call assigns this flag too, the outer write still
                // lands last.
                if (mBloccaDocIvaDefinitiva != value)
                {
                    RaiseNotifyPropertyChanging("BloccaDocIvaDefinitiva");
                    mBloccaDocIvaDefinitiva = value;
                    RaiseNotifyPropertyChanged("BloccaDocIvaDefinitiva");
                }
            }
        }

        /// <summary>
        /// Property and stored name match. It is independent of GerarchiaMarcaModello.
        /// </summary>
        [DataMember]
        [Column(Name = "GerarchiaFamigliaClasseNatura")]
        public bool GerarchiaFamigliaClasseNatura
        {
            get { return mGerarchiaFamigliaClasseNatura; }
            set
            {
                // Only this field is compared.
                if (mGerarchiaFamigliaClasseNatura != value)
                {
                    RaiseNotifyPropertyChanging("GerarchiaFamigliaClasseNatura");
                    mGerarchiaFamigliaClasseNatura = value;
                    RaiseNotifyPropertyChanged("GerarchiaFamigliaClasseNatura");
                }
            }
        }

        /// <summary>
        /// Independent of GerarchiaFamigliaClasseNatura. Each flag notifies on its own.
        /// </summary>
        [DataMember]
        [Column(Name = "GerarchiaMarcaModello")]
        public bool GerarchiaMarcaModello
        {
            get { return mGerarchiaMarcaModello; }
            set
            {
                // A flip raises one pair named GerarchiaMarcaModello.
                if (mGerarchiaMarcaModello != value)
                {
                    RaiseNotifyPropertyChanging("GerarchiaMarcaModello");
                    mGerarchiaMarcaModello = value;
                    RaiseNotifyPropertyChanged("GerarchiaMarcaModello");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "ConsentiBarcodeDuplicati")]
        public bool ConsentiBarcodeDuplicati
        {
            get { return mConsentiBarcodeDuplicati; }
            set
            {
                // The setter stores the flag only. No barcode data is held in this class.
                if (mConsentiBarcodeDuplicati != value)
                {
                    RaiseNotifyPropertyChanging("ConsentiBarcodeDuplicati");
                    mConsentiBarcodeDuplicati = value;
                    RaiseNotifyPropertyChanged("ConsentiBarcodeDuplicati");
                }
            }
        }

        /// <summary>
        /// This is stored as CalcoloIndiciInserimentoMultiploProdotti, without the Abilita prefix.
        /// </summary>
        [DataMember]
        [Column(Name = "CalcoloIndiciInserimentoMultiploProdotti")]
        public bool AbilitaCalcoloIndiciInserimentoMultiploProdotti
        {
            get { return mAbilitaCalcoloIndiciInserimentoMultiploProdotti; }
            set
            {
                // Only this flag is compared. The Dettagliato flag below is not read.
                if (mAbilitaCalcoloIndiciInserimentoMultiploProdotti != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaCalcoloIndiciInserimentoMultiploProdotti");
                    mAbilitaCalcoloIndiciInserimentoMultiploProdotti = value;
                    RaiseNotifyPropertyChanged("AbilitaCalcoloIndiciInserimentoMultiploProdotti");
                }
            }
        }

        /// <summary>
        /// This is stored as CalcoloIndiciInserimentoMultiploProdottiDettagliato. It is independent
        /// of the flag above, so this one can be true while that one is false.
        /// </summary>
        [DataMember]
        [Column(Name = "CalcoloIndiciInserimentoMultiploProdottiDettagliato")]
        public bool AbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato
        {
            get { return mAbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato; }
            set
            {
                // Worked case: with both flags false, setting this one true raises one pair and
                // leaves the other false.
                if (mAbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato");
                    mAbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato = value;
                    RaiseNotifyPropertyChanged("AbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "AbilitaGestioneAttributiDettagli")]
        public bool AbilitaGestioneAttributiDettagli
        {
            get { return mAbilitaGestioneAttributiDettagli; }
            set
            {
                // A flip raises one pair. Repeating the current value does nothing.
                if (mAbilitaGestioneAttributiDettagli != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneAttributiDettagli");
                    mAbilitaGestioneAttributiDettagli = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneAttributiDettagli");
                }
            }
        }

        /// <summary>
        /// This is stored as SiOrdiniSoloSegueFattura.
        /// </summary>
        [DataMember]
        [Column(Name = "SiOrdiniSoloSegueFattura")]
        public bool IncludiOrdiniSoloSegueFattura
        {
            get { return mIncludiOrdiniSoloSegueFattura; }
            set
            {
                // The notification carries IncludiOrdiniSoloSegueFattura, not the Si-prefixed
                // stored name.
                if (mIncludiOrdiniSoloSegueFattura != value)
                {
                    RaiseNotifyPropertyChanging("IncludiOrdiniSoloSegueFattura");
                    mIncludiOrdiniSoloSegueFattura = value;
                    RaiseNotifyPropertyChanged("IncludiOrdiniSoloSegueFattura");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "AssociaFidoCliente")]
        public bool AssociaFidoCliente
        {
            get { return mAssociaFidoCliente; }
            set
            {
                // Only this field is compared and written.
                if (mAssociaFidoCliente != value)
                {
                    RaiseNotifyPropertyChanging("AssociaFidoCliente");
                    mAssociaFidoCliente = value;
                    RaiseNotifyPropertyChanged("AssociaFidoCliente");
                }
            }
        }

        /// <summary>
        /// Stored under its own name, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "BloccaModificaRigaOrdineProdotta")]
        public bool BloccaModificaRigaOrdineProdotta
        {
            get { return mBloccaModificaRigaOrdineProdotta; }
            set
            {
                // If the Changing call throws, the flag keeps its previous state.
                if (mBloccaModificaRigaOrdineProdotta != value)
                {
                    RaiseNotifyPropertyChanging("BloccaModificaRigaOrdineProdotta");
                    mBloccaModificaRigaOrdineProdotta = value;
                    RaiseNotifyPropertyChanged("BloccaModificaRigaOrdineProdotta");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, and the flag starts false.
        /// </summary>
        [DataMember]
        [Column(Name = "ModificaQtaRigaQtaDettagli")]
        public bool ModificaQtaRigaQtaDettagli
        {
            get { return mModificaQtaRigaQtaDettagli; }
            set
            {
                // A flip raises one pair named ModificaQtaRigaQtaDettagli.
                if (mModificaQtaRigaQtaDettagli != value)
                {
                    RaiseNotifyPropertyChanging("ModificaQtaRigaQtaDettagli");
                    mModificaQtaRigaQtaDettagli = value;
                    RaiseNotifyPropertyChanged("ModificaQtaRigaQtaDettagli");
                }
            }
        }

        /// <summary>
        /// Independent of ControlloSottoscortaSalvataggio at the end of the class, whose name
        /// differs in letter case.
        /// </summary>
        [DataMember]
        [Column(Name = "ControlloSottoScortaObbligatorio")]
        public bool ControlloSottoScortaObbligatorio
        {
            get { return mControlloSottoScortaObbligatorio; }
            set
            {
                // Only this flag is compared. The other sottoscorta flag is not read.
                if (mControlloSottoScortaObbligatorio != value)
                {
                    RaiseNotifyPropertyChanging("ControlloSottoScortaObbligatorio");
                    mControlloSottoScortaObbligatorio = value;
                    RaiseNotifyPropertyChanged("ControlloSottoScortaObbligatorio");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, null until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoStornoIvaBeniUsati")]
        public string CodContoStornoIvaBeniUsati
        {
            get { return mCodContoStornoIvaBeniUsati; }
            set
            {
                if (mCodContoStornoIvaBeniUsati != value)
                {
                    RaiseNotifyPropertyChanging("CodContoStornoIvaBeniUsati");
                    mCodContoStornoIvaBeniUsati = value;
                    RaiseNotifyPropertyChanged("CodContoStornoIvaBeniUsati");
                }
            }
        }

        /// <summary>
        /// This int defaults to 0, and any value is stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTemplateAutorizzazione")]
        public int IdTemplateAutorizzazione
        {
            get { return mIdTemplateAutorizzazione; }
            set
            {
                // Assigning 0 to a fresh instance is silent, and negative ids pass too.
                if (mIdTemplateAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("IdTemplateAutorizzazione");
                    mIdTemplateAutorizzazione = value;
                    RaiseNotifyPropertyChanged("IdTemplateAutorizzazione");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "AutorizzazioniDistintaPagamenti")]
        public bool AutorizzazioniDistintaPagamenti
        {
            get { return mAutorizzazioniDistintaPagamenti; }
            set
            {
                // A flip raises one pair. IdTemplateAutorizzazione and ClasseAutorizzazioneDefault
                // are untouched.
                if (mAutorizzazioniDistintaPagamenti != value)
                {
                    RaiseNotifyPropertyChanging("AutorizzazioniDistintaPagamenti");
                    mAutorizzazioniDistintaPagamenti = value;
                    RaiseNotifyPropertyChanged("AutorizzazioniDistintaPagamenti");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, and the code is stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseAutorizzazioneDefault")]
        public string ClasseAutorizzazioneDefault
        {
            get { return mClasseAutorizzazioneDefault; }
            set
            {
                if (mClasseAutorizzazioneDefault != value)
                {
                    RaiseNotifyPropertyChanging("ClasseAutorizzazioneDefault");
                    mClasseAutorizzazioneDefault = value;
                    RaiseNotifyPropertyChanged("ClasseAutorizzazioneDefault");
                }
            }
        }

        /// <summary>
        /// The four CodCausale members that follow are independent strings with matching stored
        /// names.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleScaricoDepQualita")]
        public string CodCausaleScaricoDepQualita
        {
            get { return mCodCausaleScaricoDepQualita; }
            set
            {
                if (mCodCausaleScaricoDepQualita != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleScaricoDepQualita");
                    mCodCausaleScaricoDepQualita = value;
                    RaiseNotifyPropertyChanged("CodCausaleScaricoDepQualita");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausaleCaricoDepOperativo")]
        public string CodCausaleCaricoDepOperativo
        {
            get { return mCodCausaleCaricoDepOperativo; }
            set
            {
                // Writes only this causale, leaving CodCausaleScaricoDepQualita unchanged.
                if (mCodCausaleCaricoDepOperativo != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleCaricoDepOperativo");
                    mCodCausaleCaricoDepOperativo = value;
                    RaiseNotifyPropertyChanged("CodCausaleCaricoDepOperativo");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausaleCaricoDepDifettosita")]
        public string CodCausaleCaricoDepDifettosita
        {
            get { return mCodCausaleCaricoDepDifettosita; }
            set
            {
                // Null and empty differ here, so "" after null is a change.
                if (mCodCausaleCaricoDepDifettosita != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleCaricoDepDifettosita");
                    mCodCausaleCaricoDepDifettosita = value;
                    RaiseNotifyPropertyChanged("CodCausaleCaricoDepDifettosita");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausaleCaricoDepRicondizionamento")]
        public string CodCausaleCaricoDepRicondizionamento
        {
            get { return mCodCausaleCaricoDepRicondizionamento; }
            set
            {
                // Compared by content, so an equal code in a new string instance is silent.
                if (mCodCausaleCaricoDepRicondizionamento != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleCaricoDepRicondizionamento");
                    mCodCausaleCaricoDepRicondizionamento = value;
                    RaiseNotifyPropertyChanged("CodCausaleCaricoDepRicondizionamento");
                }
            }
        }

        /// <summary>
        /// The CodDep members that follow hold codes only. None of them is compared with the
        /// CodCausale members above.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDepQualita")]
        public string CodDepQualita
        {
            get { return mCodDepQualita; }
            set
            {
                if (mCodDepQualita != value)
                {
                    RaiseNotifyPropertyChanging("CodDepQualita");
                    mCodDepQualita = value;
                    RaiseNotifyPropertyChanged("CodDepQualita");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodDepOperativo")]
        public string CodDepOperativo
        {
            get { return mCodDepOperativo; }
            set
            {
                // Independent of CodDepQualita, so both may hold the same code.
                if (mCodDepOperativo != value)
                {
                    RaiseNotifyPropertyChanging("CodDepOperativo");
                    mCodDepOperativo = value;
                    RaiseNotifyPropertyChanged("CodDepOperativo");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodDepRicondizionamento")]
        public string CodDepRicondizionamento
        {
            get { return mCodDepRicondizionamento; }
            set
            {
                // Writes only this code.
                if (mCodDepRicondizionamento != value)
                {
                    RaiseNotifyPropertyChanging("CodDepRicondizionamento");
                    mCodDepRicondizionamento = value;
                    RaiseNotifyPropertyChanged("CodDepRicondizionamento");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodDepDifettosita")]
        public string CodDepDifettosita
        {
            get { return mCodDepDifettosita; }
            set
            {
                // Clearing to null raises a pair only if a code was held.
                if (mCodDepDifettosita != value)
                {
                    RaiseNotifyPropertyChanging("CodDepDifettosita");
                    mCodDepDifettosita = value;
                    RaiseNotifyPropertyChanged("CodDepDifettosita");
                }
            }
        }

        /// <summary>
        /// This is stored as CodClasseRapportoCollaudo.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseRapportoCollaudo")]
        public string ClasseRapportoCollaudo
        {
            get { return mClasseRapportoCollaudo; }
            set
            {
                // Compared ordinally and stored as given.
                if (mClasseRapportoCollaudo != value)
                {
                    RaiseNotifyPropertyChanging("ClasseRapportoCollaudo");
                    mClasseRapportoCollaudo = value;
                    RaiseNotifyPropertyChanged("ClasseRapportoCollaudo");
                }
            }
        }

        /// <summary>
        /// This is stored as CodOperatoreDefaultQualita.
        /// </summary>
        [DataMember]
        [Column(Name = "CodOperatoreDefaultQualita")]
        public string OperatoreDefaultQualita
        {
            get { return mOperatoreDefaultQualita; }
            set
            {
                // Writes only this code. RepartoDefaultQualita is not read.
                if (mOperatoreDefaultQualita != value)
                {
                    RaiseNotifyPropertyChanging("OperatoreDefaultQualita");
                    mOperatoreDefaultQualita = value;
                    RaiseNotifyPropertyChanged("OperatoreDefaultQualita");
                }
            }
        }

        /// <summary>
        /// This is stored as CodRepartoDefaultQualita.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRepartoDefaultQualita")]
        public string RepartoDefaultQualita
        {
            get { return mRepartoDefaultQualita; }
            set
            {
                // Independent of OperatoreDefaultQualita.
                if (mRepartoDefaultQualita != value)
                {
                    RaiseNotifyPropertyChanging("RepartoDefaultQualita");
                    mRepartoDefaultQualita = value;
                    RaiseNotifyPropertyChanged("RepartoDefaultQualita");
                }
            }
        }

        /// <summary>
        /// This is stored as DividiRigheEsitazEffetti.
        /// </summary>
        [DataMember]
        [Column(Name = "DividiRigheEsitazEffetti")]
        public bool DividiRigheEsitazioneEffetti
        {
            get { return mDividiRigheEsitazioneEffetti; }
            set
            {
                // A flip raises one pair named DividiRigheEsitazioneEffetti, not the stored name.
                if (mDividiRigheEsitazioneEffetti != value)
                {
                    RaiseNotifyPropertyChanging("DividiRigheEsitazioneEffetti");
                    mDividiRigheEsitazioneEffetti = value;
                    RaiseNotifyPropertyChanged("DividiRigheEsitazioneEffetti");
                }
            }
        }

        /// <summary>
        /// A decimal with no range check. Assigning the same number at a different scale keeps the
        /// old scale.
        /// </summary>
        [DataMember]
        [Column(Name = "CoefficienteIncidenzaReso")]
        public decimal CoefficienteIncidenzaReso
        {
            get { return mCoefficienteIncidenzaReso; }
            set
            {
                // Worked case: with 0.5m stored, assigning 0.50m is silent, while assigning -0.5m
                // is stored and notified.
                if (mCoefficienteIncidenzaReso != value)
                {
                    RaiseNotifyPropertyChanging("CoefficienteIncidenzaReso");
                    mCoefficienteIncidenzaReso = value;
                    RaiseNotifyPropertyChanged("CoefficienteIncidenzaReso");
                }
            }
        }

        /// <summary>
        /// A decimal with no range check, independent of CoefficienteIncidenzaReso.
        /// </summary>
        [DataMember]
        [Column(Name = "CoefficienteIncidenzaRilavorabile")]
        public decimal CoefficienteIncidenzaRilavorabile
        {
            get { return mCoefficienteIncidenzaRilavorabile; }
            set
            {
                // Only this coefficient is compared, so CoefficienteIncidenzaReso keeps its value.
                if (mCoefficienteIncidenzaRilavorabile != value)
                {
                    RaiseNotifyPropertyChanging("CoefficienteIncidenzaRilavorabile");
                    mCoefficienteIncidenzaRilavorabile = value;
                    RaiseNotifyPropertyChanged("CoefficienteIncidenzaRilavorabile");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "BloccoCausaleDaDepADep")]
        public bool BloccoCausaleDaDepADep
        {
            get { return mBloccoCausaleDaDepADep; }
            set
            {
                // Only real flips reach listeners.
                if (mBloccoCausaleDaDepADep != value)
                {
                    RaiseNotifyPropertyChanging("BloccoCausaleDaDepADep");
                    mBloccoCausaleDaDepADep = value;
                    RaiseNotifyPropertyChanged("BloccoCausaleDaDepADep");
                }
            }
        }

        /// <summary>
        /// This is stored as PreservaCostiEsPrecedente.
        /// </summary>
        [DataMember]
        [Column(Name = "PreservaCostiEsPrecedente")]
        public bool PreservaCostiEsercizioPrecedente
        {
            get { return mPreservaCostiEsercizioPrecedente; }
            set
            {
                // Only a flip passes, and nothing else is written.
                if (mPreservaCostiEsercizioPrecedente != value)
                {
                    RaiseNotifyPropertyChanging("PreservaCostiEsercizioPrecedente");
                    mPreservaCostiEsercizioPrecedente = value;
                    RaiseNotifyPropertyChanged("PreservaCostiEsercizioPrecedente");
                }
            }
        }

        /// <summary>
        /// The enum defaults to its value 0. It is independent of
        /// CriterioScaricoManualeDiscendente, which is set on its own.
        /// </summary>
        [DataMember]
        [Column(Name = "CriterioScaricoManuale")]
        public Enum.CriterioScaricoManuale CriterioScaricoManuale
        {
            get { return mCriterioScaricoManuale; }
            set
            {
                // Only the criterion is compared. CriterioScaricoManualeDiscendente is not read.
                if (mCriterioScaricoManuale != value)
                {
                    RaiseNotifyPropertyChanging("CriterioScaricoManuale");
                    mCriterioScaricoManuale = value;
                    RaiseNotifyPropertyChanged("CriterioScaricoManuale");
                }
            }
        }

        /// <summary>
        /// This flag only orders the criterion above. Setting it leaves CriterioScaricoManuale
        /// unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "CriterioScaricoManualeDiscendente")]
        public bool CriterioScaricoManualeDiscendente
        {
            get { return mCriterioScaricoManualeDiscendente; }
            set
            {
                // A flip raises one pair and leaves the criterion's enum value as it was.
                if (mCriterioScaricoManualeDiscendente != value)
                {
                    RaiseNotifyPropertyChanging("CriterioScaricoManualeDiscendente");
                    mCriterioScaricoManualeDiscendente = value;
                    RaiseNotifyPropertyChanged("CriterioScaricoManualeDiscendente");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "DisattivaSostituzioneDettagli")]
        public bool DisattivaSostituzioneDettagli
        {
            get { return mDisattivaSostituzioneDettagli; }
            set
            {
                // Only this flag is compared and written.
                if (mDisattivaSostituzioneDettagli != value)
                {
                    RaiseNotifyPropertyChanging("DisattivaSostituzioneDettagli");
                    mDisattivaSostituzioneDettagli = value;
                    RaiseNotifyPropertyChanged("DisattivaSostituzioneDettagli");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, null until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoIndetraibile")]
        public string CodContoIndetraibile
        {
            get { return mCodContoIndetraibile; }
            set
            {
                if (mCodContoIndetraibile != value)
                {
                    RaiseNotifyPropertyChanging("CodContoIndetraibile");
                    mCodContoIndetraibile = value;
                    RaiseNotifyPropertyChanged("CodContoIndetraibile");
                }
            }
        }

        /// <summary>
        /// Stored under its own name, false on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "NonCopiareCommentoPN")]
        public bool NonCopiareCommentoPN
        {
            get { return mNonCopiareCommentoPN; }
            set
            {
                // A flip raises one pair named NonCopiareCommentoPN.
                if (mNonCopiareCommentoPN != value)
                {
                    RaiseNotifyPropertyChanging("NonCopiareCommentoPN");
                    mNonCopiareCommentoPN = value;
                    RaiseNotifyPropertyChanged("NonCopiareCommentoPN");
                }
            }
        }

        /// <summary>
        /// Independent of ConsideraRDO. Each flag has its own field.
        /// </summary>
        [DataMember]
        [Column(Name = "ConsideraRDA")]
        public bool ConsideraRDA
        {
            get { return mConsideraRDA; }
            set
            {
                // Setting this leaves ConsideraRDO as it was.
                if (mConsideraRDA != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraRDA");
                    mConsideraRDA = value;
                    RaiseNotifyPropertyChanged("ConsideraRDA");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "ConsideraRDO")]
        public bool ConsideraRDO
        {
            get { return mConsideraRDO; }
            set
            {
                // Only this flag is compared.
                if (mConsideraRDO != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraRDO");
                    mConsideraRDO = value;
                    RaiseNotifyPropertyChanged("ConsideraRDO");
                }
            }
        }

        /// <summary>
        /// Stored under its own name, and the flag starts false.
        /// </summary>
        [DataMember]
        [Column(Name = "RicalcolaRigheDocumento")]
        public bool RicalcolaRigheDocumento
        {
            get { return mRicalcolaRigheDocumento; }
            set
            {
                // A flip raises one pair. No document rows are held or touched here.
                if (mRicalcolaRigheDocumento != value)
                {
                    RaiseNotifyPropertyChanging("RicalcolaRigheDocumento");
                    mRicalcolaRigheDocumento = value;
                    RaiseNotifyPropertyChanged("RicalcolaRigheDocumento");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "CheckDigitBarCodeManuale")]
        public bool CheckDigitBarCodeManuale
        {
            get { return mCheckDigitBarCodeManuale; }
            set
            {
                // Only real flips reach listeners.
                if (mCheckDigitBarCodeManuale != value)
                {
                    RaiseNotifyPropertyChanging("CheckDigitBarCodeManuale");
                    mCheckDigitBarCodeManuale = value;
                    RaiseNotifyPropertyChanged("CheckDigitBarCodeManuale");
                }
            }
        }

        /// <summary>
        /// Stored under its own name, false on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "ANASegueCOGE")]
        public bool ANASegueCOGE
        {
            get { return mANASegueCOGE; }
            set
            {
                // If the Changing call throws, the flag keeps its previous state.
                if (mANASegueCOGE != value)
                {
                    RaiseNotifyPropertyChanging("ANASegueCOGE");
                    mANASegueCOGE = value;
                    RaiseNotifyPropertyChanged("ANASegueCOGE");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "ContoCDCDaPianoDeiConti")]
        public bool ContoCDCDaPianoDeiConti
        {
            get { return mContoCDCDaPianoDeiConti; }
            set
            {
                // A flip raises one pair named ContoCDCDaPianoDeiConti.
                if (mContoCDCDaPianoDeiConti != value)
                {
                    RaiseNotifyPropertyChanging("ContoCDCDaPianoDeiConti");
                    mContoCDCDaPianoDeiConti = value;
                    RaiseNotifyPropertyChanged("ContoCDCDaPianoDeiConti");
                }
            }
        }

        /// <summary>
        /// Stored under its own name, and the flag starts false.
        /// </summary>
        [DataMember]
        [Column(Name = "VerificaEsistenzaAnalitica")]
        public bool VerificaEsistenzaAnalitica
        {
            get { return mVerificaEsistenzaAnalitica; }
            set
            {
                // Only this flag is compared and written.
                if (mVerificaEsistenzaAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("VerificaEsistenzaAnalitica");
                    mVerificaEsistenzaAnalitica = value;
                    RaiseNotifyPropertyChanged("VerificaEsistenzaAnalitica");
                }
            }
        }

        /// <summary>
        /// Independent of RecuperaAnaCdcAperture, so the two flags can differ.
        /// </summary>
        [DataMember]
        [Column(Name = "RecuperaAnaComAperture")]
        public bool RecuperaAnaComAperture
        {
            get { return mRecuperaAnaComAperture; }
            set
            {
                // Setting this leaves RecuperaAnaCdcAperture unchanged.
                if (mRecuperaAnaComAperture != value)
                {
                    RaiseNotifyPropertyChanging("RecuperaAnaComAperture");
                    mRecuperaAnaComAperture = value;
                    RaiseNotifyPropertyChanged("RecuperaAnaComAperture");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "RecuperaAnaCdcAperture")]
        public bool RecuperaAnaCdcAperture
        {
            get { return mRecuperaAnaCdcAperture; }
            set
            {
                // A flip raises one pair. RecuperaAnaComAperture is not read.
                if (mRecuperaAnaCdcAperture != value)
                {
                    RaiseNotifyPropertyChanging("RecuperaAnaCdcAperture");
                    mRecuperaAnaCdcAperture = value;
                    RaiseNotifyPropertyChanged("RecuperaAnaCdcAperture");
                }
            }
        }

        /// <summary>
        /// Property and stored name match, false on a fresh instance.
        /// </summary>
        [DataMember]
        [Column(Name = "UtilizzaFormattazioneCampiTelefonici")]
        public bool UtilizzaFormattazioneCampiTelefonici
        {
            get { return mUtilizzaFormattazioneCampiTelefonici; }
            set
            {
                // Only real flips reach listeners, and repeats are silent.
                if (mUtilizzaFormattazioneCampiTelefonici != value)
                {
                    RaiseNotifyPropertyChanging("UtilizzaFormattazioneCampiTelefonici");
                    mUtilizzaFormattazioneCampiTelefonici = value;
                    RaiseNotifyPropertyChanged("UtilizzaFormattazioneCampiTelefonici");
                }
            }
        }

        /// <summary>
        /// Stored as NuovaRigaQtaZeroVend, a shortened form of the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "NuovaRigaQtaZeroVend")]
        public bool NuovaRigaQtaZeroVendite
        {
            get { return mNuovaRigaQtaZeroVendite; }
            set
            {
                // Independent of NuovaRigaQtaZeroAcquisti and NuovaRigaQtaZeroMagazzino.
                if (mNuovaRigaQtaZeroVendite != value)
                {
                    RaiseNotifyPropertyChanging("NuovaRigaQtaZeroVendite");
                    mNuovaRigaQtaZeroVendite = value;
                    RaiseNotifyPropertyChanged("NuovaRigaQtaZeroVendite");
                }
            }
        }

        /// <summary>
        /// This is stored as NuovaRigaQtaZeroAcq.
        /// </summary>
        [DataMember]
        [Column(Name = "NuovaRigaQtaZeroAcq")]
        public bool NuovaRigaQtaZeroAcquisti
        {
            get { return mNuovaRigaQtaZeroAcquisti; }
            set
            {
                // Only this flag is compared. The Vendite flag is not read.
                if (mNuovaRigaQtaZeroAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("NuovaRigaQtaZeroAcquisti");
                    mNuovaRigaQtaZeroAcquisti = value;
                    RaiseNotifyPropertyChanged("NuovaRigaQtaZeroAcquisti");
                }
            }
        }

        /// <summary>
        /// This is stored as RegistrazioneRitenuteDett.
        /// </summary>
        [DataMember]
        [Column(Name = "RegistrazioneRitenuteDett")]
        public bool RegistrazioneRitenuteDettagliate
        {
            get { return mRegistrazioneRitenuteDettagliate; }
            set
            {
                // A flip raises one pair named RegistrazioneRitenuteDettagliate.
                if (mRegistrazioneRitenuteDettagliate != value)
                {
                    RaiseNotifyPropertyChanging("RegistrazioneRitenuteDettagliate");
                    mRegistrazioneRitenuteDettagliate = value;
                    RaiseNotifyPropertyChanged("RegistrazioneRitenuteDettagliate");
                }
            }
        }

        /// <summary>
        /// Spelled Sottoscorta with a lower-case s, unlike ControlloSottoScortaObbligatorio, so
        /// notification names must match each spelling exactly.
        /// </summary>
        [DataMember]
        [Column(Name = "ControlloSottoscortaSalvataggio")]
        public bool ControlloSottoscortaSalvataggio
        {
            get { return mControlloSottoscortaSalvataggio; }
            set
            {
                // Only this flag is compared. ControlloSottoScortaObbligatorio is not read.
                if (mControlloSottoscortaSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("ControlloSottoscortaSalvataggio");
                    mControlloSottoscortaSalvataggio = value;
                    RaiseNotifyPropertyChanged("ControlloSottoscortaSalvataggio");
                }
            }
        }

        #endregion DATI PARTE ALFA2

        /// <summary>
        /// DataContractSerializer does not run this constructor when it rebuilds an instance from a
        /// stream. No setup added here would reach deserialized objects. Every field therefore
        /// starts at its language default: null strings, zero numbers, false flags,
        /// DateTime.MinValue, and the enum value 0.
        /// </summary>
        public AltriDatiParametriAzienda() { }
    }
}
