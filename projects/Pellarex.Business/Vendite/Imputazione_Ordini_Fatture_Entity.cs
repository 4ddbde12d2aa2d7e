/*
 * Declares two data-carrying entities, both derived from AbstractTempTableItem, that hold values
 * read from named columns: a header record for a contract document and a fee line record that also
 * repeats header-level values. Every public property pairs a DataMember attribute, so
 * DataContractSerializer includes it, with a Column attribute naming its source column; several
 * property names differ from their column names. Each setter compares the new value with the
 * stored one and, only on a difference, raises a changing notification, assigns the field, then
 * raises a changed notification. Neither class computes or validates anything, so values are kept
 * exactly as assigned. The IdDoc column appears in both classes, giving a header and its lines a
 * shared key.
 */
#region using directives

using System;
using System.Data.Common;
using Pellarex.EstroAF;
using System.Transactions;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Pellarex.Enum;

#endregion

namespace Pellarex.Vendite
{
    /// <summary>
    /// Header record for a contract document. Where a property name differs from its column, as
    /// with IdDocumento read from IdDoc, Descrizione from DescrizioneContratto and
    /// TipologiaContratto from CodTipologiaContratto, the Column attribute holds the column name
    /// and the notification strings hold the property name.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TesteDocumentoGenerazioneOrdineFatturazione : AbstractTempTableItem
    {

        #region campi

        /// <summary>
        /// The constructor assigns nothing, so every field starts at its CLR default: 0 for the
        /// ints, null for the strings, false for the flags and DateTime.MinValue for the dates.
        /// </summary>
        private int mIdAnagrafica;
        private int mIdDocumento;
        /// <summary>
        /// StringLen(20) is only an attribute on the property. The field and its setter accept a
        /// string of any length, so a 30-character value is stored whole.
        /// </summary>
        private String mNumeroContratto;
        /// <summary>
        /// Both dates start at DateTime.MinValue rather than null, so an unread date cannot be told
        /// apart from a stored minimum date by these fields alone.
        /// </summary>
        private DateTime mDataRegistrazione;
        private DateTime mDataDecorrenza;
        private String mDescrizione;
        private String mTipologiaContratto;
        private String mDescrizioneTipologiaContratto;
        /// <summary>
        /// These two flags come from the EsisteOrdineAperto and EsisteOrdineParziale columns. They
        /// hold only whether an order exists, not which one; the line class carries the matching
        /// document ids as ints.
        /// </summary>
        private Boolean mOrdineAperto;
        private Boolean mOrdineParziale;
        #endregion

        #region costruttori
        /// <summary>
        /// Only chains to the base constructor; no field is initialised here.
        /// </summary>
        public TesteDocumentoGenerazioneOrdineFatturazione()
            : base()
        {
        }
        #endregion

        #region proprietà normali

        /// <summary>
        /// Campo: IdAnagrafica
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }

            set
            {
                // The equality check comes first, so assigning the value already held raises
                // neither event. Setting 5 over 5 does nothing, while setting 6 over 5 raises
                // Changing, stores 6 and raises Changed.
                if (this.mIdAnagrafica != value)
                {
                    // Changing is raised while the field still holds the old value, so a handler
                    // that reads IdAnagrafica at that point sees the previous number. Changed is
                    // raised only after the assignment, so it sees the new one.
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Campo: IdDoc
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }

            set
            {
                if (this.mIdDocumento != value)
                {
                    // The notification string is the property name IdDocumento, not the IdDoc
                    // column name; renaming the property means updating both literals by hand.
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Campo: NumeroContratto
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroContratto")]
        [StringLen(20)]
        public String NumeroContratto
        {
            get
            {
                return mNumeroContratto;
            }

            set
            {
                // String inequality compares content ordinally and case-sensitively. Null and an
                // empty string count as different, so replacing null with "" raises both events.
                if (this.mNumeroContratto != value)
                {
                    RaiseNotifyPropertyChanging("NumeroContratto");
                    mNumeroContratto = value;
                    RaiseNotifyPropertyChanged("NumeroContratto");
                }
            }
        }

        /// <summary>
        /// Campo: DataRegistrazione
        /// </summary>
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }

            set
            {
                // DateTime equality compares only the tick count and ignores Kind. Assigning the
                // same instant with a different Kind raises nothing and keeps the old Kind in the
                // field.
                if (this.mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Campo: DataDecorrenza
        /// </summary>
        [DataMember]
        [Column(Name = "DataDecorrenza")]
        public DateTime DataDecorrenza
        {
            get
            {
                return mDataDecorrenza;
            }

            set
            {
                if (this.mDataDecorrenza != value)
                {
                    RaiseNotifyPropertyChanging("DataDecorrenza");
                    mDataDecorrenza = value;
                    RaiseNotifyPropertyChanged("DataDecorrenza");
                }
            }
        }

        /// <summary>
        /// Campo: DescrizioneContratto
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneContratto")]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }

            set
            {
                // The notification uses Descrizione, the property name, although the value is read
                // from the DescrizioneContratto column.
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Campo: CodTipologiaContratto
        /// </summary>
        [DataMember]
        [Column(Name = "CodTipologiaContratto")]
        public String TipologiaContratto
        {
            get
            {
                return mTipologiaContratto;
            }

            set
            {
                // The comparison is case-sensitive, so changing a code from "ab" to "AB" counts as
                // a change and raises both events.
                if (this.mTipologiaContratto != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaContratto");
                    mTipologiaContratto = value;
                    RaiseNotifyPropertyChanged("TipologiaContratto");
                }
            }
        }

        /// <summary>
        /// Campo: DescrizioneTipologiaContratto
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneTipologiaContratto")]
        public String DescrizioneTipologiaContratto
        {
            get
            {
                return mDescrizioneTipologiaContratto;
            }

            set
            {
                if (this.mDescrizioneTipologiaContratto != value)
                {
                    // As in the other setters, the Changing/assign/Changed order must be kept, or
                    // handlers would see the new value during Changing.
                    RaiseNotifyPropertyChanging("DescrizioneTipologiaContratto");
                    mDescrizioneTipologiaContratto = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipologiaContratto");
                }
            }
        }

        /// <summary>
        /// Campo: EsisteOrdineAperto
        /// </summary>
        [DataMember]
        [Column(Name = "EsisteOrdineAperto")]
        public Boolean OrdineAperto
        {
            get
            {
                return mOrdineAperto;
            }

            set
            {
                // Boolean guard: a notification is raised only when the flag actually flips
                // between true and false.
                if (this.mOrdineAperto != value)
                {
                    RaiseNotifyPropertyChanging("OrdineAperto");
                    mOrdineAperto = value;
                    RaiseNotifyPropertyChanged("OrdineAperto");
                }
            }
        }

        /// <summary>
        /// Campo: EsisteOrdineParziale
        /// </summary>
        [DataMember]
        [Column(Name = "EsisteOrdineParziale")]
        public Boolean OrdineParziale
        {
            get
            {
                return mOrdineParziale;
            }

            set
            {
                // Same flip-only guard as OrdineAperto; the two flags are independent, and nothing
                // here stops both being true.
                if (this.mOrdineParziale != value)
                {
                    RaiseNotifyPropertyChanging("OrdineParziale");
                    mOrdineParziale = value;
                    RaiseNotifyPropertyChanged("OrdineParziale");
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Fee line record that combines per-line values (row ids, fee code, quantities, unit value,
    /// discounts, VAT and account codes, validity dates, flags) with header-level values repeated
    /// on each line, such as contract number, customer id, currency, numbering class, agent and
    /// analytic-accounting codes. The header-level properties share column names with
    /// TesteDocumentoGenerazioneOrdineFatturazione, and IdDoc is the column the two have in common
    /// as a key.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaContrattiCanoniOrigine : AbstractTempTableItem
    {

        #region campi

        /// <summary>
        /// Per-line backing fields. All of them start at their CLR defaults because the constructor
        /// assigns nothing, so an unset line has IdRiga 0, null codes and zero amounts.
        /// </summary>
        private int mIdDoc;
        private int mIdRiga;
        private int mNrRiga;
        private String mCanone;
        private int mPeriodicita;
        /// <summary>
        /// An unset TipoRigaDocumento field holds the enum value 0, whether or not the enum names a
        /// member with that value.
        /// </summary>
        private TipoRigaDocumento mTipoRiga;
        private String mArticolo;
        private String mDescrizione;
        private String mUnitaMisura;
        /// <summary>
        /// Quantity, base quantity and conversion factor are stored independently; no setter in
        /// this class recomputes one from the others.
        /// </summary>
        private decimal mQuantita;
        private decimal mQuantitaBase;
        private decimal mFattoreConversione;
        private decimal mValoreUnitario;
        /// <summary>
        /// The four discount percentages are stored as given, with no range check, so negative
        /// values or values above 100 are accepted.
        /// </summary>
        private decimal mSconto1;
        private decimal mSconto2;
        private decimal mSconto3;
        private decimal mSconto4;
        private decimal mImportoSconto;
        private decimal mScontoAValore;
        /// <summary>
        /// Ids left at 0 when not set; nothing here tells a real id 0 apart from an unset one.
        /// </summary>
        private int mIdListino;
        private int mIdListinoAcquisto;
        private int mIdAnagraficaFornitore;
        private int mIdPromozione;
        private String mIva;
        private String mContoContabile;
        /// <summary>
        /// The instalment amount and the total are plain stored values, not derived here from
        /// quantity, price or discounts.
        /// </summary>
        private decimal mImportoRata;
        private decimal mTotale;
        /// <summary>
        /// Validity dates default to DateTime.MinValue; the setters do not check that the start
        /// date comes before the end date.
        /// </summary>
        private DateTime mDataInizioValidita;
        private DateTime mDataFineValidita;
        private Boolean mDisattivo;
        private Boolean mRigaManuale;
        #endregion

        #region costruttori
        /// <summary>
        /// Only chains to the base constructor; each field, including the header-level ones below,
        /// keeps its default until assigned.
        /// </summary>
        public RigaContrattiCanoniOrigine()
            : base()
        {

        }
        #endregion

        #region campi esterni
        /// <summary>
        /// Header-level values held on every line, so one line object carries its document's
        /// number, dates, customer and accounting codes without a separate header object.
        /// </summary>
        private String mNumeroDocumento;
        private DateTime mDataRegistrazione;
        private DateTime mDataDecorrenza;
        private int mIdAnagrafica;
        private String mTipologiaContratto;
        private String mDivisa;
        private Boolean mFatturazioneFineMese;
        private String mClasseNumerazione;
        private int mIdDocOrdineAperto;
        private int mIdDocOrdineParziale;
        private int mAgente;
        private String mCodCausaleCommessa;
        private String mCommessa;
        private String mSottocommessa;
        private String mCentroDiCosto;
        private String mSottocentroDiCosto;
        private Boolean mDettagliCdc;
        #endregion

        #region proprietà databasearricchite

        /// <summary>
        /// NumeroDocumento is filled from the NumeroContratto column, the same column the header
        /// class exposes as NumeroContratto; the property name is what the notifications use.
        /// </summary>
        [NoTemplate]
        [DataMember]
        [Column(Name = "NumeroContratto")]
        public String NumeroDocumento
        {
            get { return mNumeroDocumento; }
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
        /// Required sits on a DateTime, a value type that cannot be null, so an unassigned
        /// registration date shows up as DateTime.MinValue.
        /// </summary>
        [Required]
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                // Tick-only DateTime comparison, as elsewhere: a change of Kind alone raises
                // nothing.
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataDecorrenza")]
        public DateTime DataDecorrenza
        {
            get { return mDataDecorrenza; }
            set
            {
                if (mDataDecorrenza != value)
                {
                    RaiseNotifyPropertyChanging("DataDecorrenza");
                    mDataDecorrenza = value;
                    RaiseNotifyPropertyChanged("DataDecorrenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Required is an attribute only; the setter itself accepts null and raises both events
        /// when it replaces a non-null code.
        /// </summary>
        [Required]
        [DataMember]
        [Column(Name = "CodTipologiaContratto")]
        public String TipologiaContratto
        {
            get { return mTipologiaContratto; }
            set
            {
                // Ordinal, case-sensitive comparison; null to "" counts as a change.
                if (mTipologiaContratto != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaContratto");
                    mTipologiaContratto = value;
                    RaiseNotifyPropertyChanged("TipologiaContratto");
                }
            }
        }

        /// <summary>
        /// Currency code read from the CodDivisa column under the property name Divisa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        public String Divisa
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
        /// End-of-month invoicing flag, false when unset; notifications are raised only when it
        /// flips.
        /// </summary>
        [DataMember]
        [Column(Name = "FatturazioneFineMese")]
        public Boolean FatturazioneFineMese
        {
            get { return mFatturazioneFineMese; }
            set
            {
                if (mFatturazioneFineMese != value)
                {
                    RaiseNotifyPropertyChanging("FatturazioneFineMese");
                    mFatturazioneFineMese = value;
                    RaiseNotifyPropertyChanged("FatturazioneFineMese");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodClasse")]
        public String ClasseNumerazione
        {
            get { return mClasseNumerazione; }
            set
            {
                if (mClasseNumerazione != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazione");
                    mClasseNumerazione = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazione");
                }
            }
        }

        /// <summary>
        /// Id of a linked document read from IdDocOrdineAperto. An int, so 0 stands for both "no
        /// value" and an unset field.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocOrdineAperto")]

        public int IdDocOrdineAperto
        {
            get { return mIdDocOrdineAperto; }
            set
            {
                if (mIdDocOrdineAperto != value)
                {
                    RaiseNotifyPropertyChanging("IdDocOrdineAperto");
                    mIdDocOrdineAperto = value;
                    RaiseNotifyPropertyChanged("IdDocOrdineAperto");
                }
            }
        }

        /// <summary>
        /// Same convention as IdDocOrdineAperto: 0 when the column holds 0 or the property was
        /// never set.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocOrdineParziale")]

        public int IdDocOrdineParziale
        {
            get { return mIdDocOrdineParziale; }
            set
            {
                if (mIdDocOrdineParziale != value)
                {
                    RaiseNotifyPropertyChanging("IdDocOrdineParziale");
                    mIdDocOrdineParziale = value;
                    RaiseNotifyPropertyChanged("IdDocOrdineParziale");
                }
            }
        }

        /// <summary>
        /// The Agente property holds an int id from the IdAgente column, not an agent code string.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAgente")]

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

        /// <summary>
        /// Read from the CodCausaleAnaCom column; the property name CodCausaleCommessa is what
        /// appears in notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleAnaCom")]

        public string CodCausaleCommessa
        {
            get { return mCodCausaleCommessa; }
            set
            {
                if (mCodCausaleCommessa != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleCommessa");
                    mCodCausaleCommessa = value;
                    RaiseNotifyPropertyChanged("CodCausaleCommessa");
                }
            }
        }

        /// <summary>
        /// Commessa and Sottocommessa are separate strings with no check in this class that the
        /// second belongs to the first.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]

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

        [DataMember]
        [Column(Name = "CodSottoCommessa")]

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

        /// <summary>
        /// The cost-centre codes come from CodCdc and CodSottoCDC and, like the other codes, are
        /// stored unchecked.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCdc")]
        public string CentroDiCosto
        {
            get { return mCentroDiCosto; }
            set
            {
                if (mCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodSottoCDC")]
        public string SottocentroDiCosto
        {
            get { return mSottocentroDiCosto; }
            set
            {
                if (mSottocentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("SottocentroDiCosto");
                    mSottocentroDiCosto = value;
                    RaiseNotifyPropertyChanged("SottocentroDiCosto");
                }
            }
        }

        /// <summary>
        /// Boolean read from the DettagliCdc column, false by default.
        /// </summary>
        [DataMember]
        [Column(Name = "DettagliCdc")]
        public Boolean DettagliCdc
        {
            get { return mDettagliCdc; }
            set
            {
                if (mDettagliCdc != value)
                {
                    RaiseNotifyPropertyChanging("DettagliCdc");
                    mDettagliCdc = value;
                    RaiseNotifyPropertyChanged("DettagliCdc");
                }
            }
        }

        #endregion

        #region proprietà normali

        /// <summary>
        /// Campo: IdDoc
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            // Document id of this line; it is the same IdDoc column the header class exposes as
            // IdDocumento.
            get
            {
                return mIdDoc;
            }

            set
            {
                if (this.mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// Campo: IdRiga
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            // Row id and row number are separate ints; neither setter checks uniqueness or order
            // against other lines.
            get
            {
                return mIdRiga;
            }

            set
            {
                if (this.mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Campo: NrRiga
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return mNrRiga;
            }

            set
            {
                if (this.mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Campo: CodCanone
        /// </summary>
        [DataMember]
        [Column(Name = "CodCanone")]
        public String Canone
        {
            // Fee code read from the CodCanone column under the property name Canone.
            get
            {
                return mCanone;
            }

            set
            {
                if (this.mCanone != value)
                {
                    RaiseNotifyPropertyChanging("Canone");
                    mCanone = value;
                    RaiseNotifyPropertyChanged("Canone");
                }
            }
        }

        /// <summary>
        /// Campo: Periodicita
        /// </summary>
        [DataMember]
        [Column(Name = "Periodicita")]
        public int Periodicita
        {
            // Stored as an int with no range check; 0 when unset.
            get
            {
                return mPeriodicita;
            }

            set
            {
                if (this.mPeriodicita != value)
                {
                    RaiseNotifyPropertyChanging("Periodicita");
                    mPeriodicita = value;
                    RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }

        /// <summary>
        /// Campo: TipoRiga
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga")]
        public TipoRigaDocumento TipoRiga
        {
            get
            {
                return mTipoRiga;
            }

            set
            {
                // Enum inequality compares underlying values, so assigning a cast number equal to
                // the current value raises nothing.
                if (this.mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Campo: CodArt
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public String Articolo
        {
            get
            {
                return mArticolo;
            }

            set
            {
                if (this.mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// Campo: Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [StringLen(1024)]
        public String Descrizione
        {
            // StringLen(1024) is only an attribute; the setter neither truncates nor rejects
            // longer text.
            get
            {
                return mDescrizione;
            }

            set
            {
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Campo: CodUnMis
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public String UnitaMisura
        {
            get
            {
                return mUnitaMisura;
            }

            set
            {
                if (this.mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Campo: Qta
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public decimal Quantita
        {
            get
            {
                return mQuantita;
            }

            set
            {
                // Decimal equality ignores scale: assigning 2.00m over 2m raises nothing and the
                // field keeps 2, so the stored scale can differ from the last value assigned.
                if (this.mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        /// <summary>
        /// Campo: QtaBase
        /// </summary>
        [DataMember]
        [Column(Name = "QtaBase")]
        public decimal QuantitaBase
        {
            get
            {
                return mQuantitaBase;
            }

            set
            {
                if (this.mQuantitaBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaBase");
                    mQuantitaBase = value;
                    RaiseNotifyPropertyChanged("QuantitaBase");
                }
            }
        }

        /// <summary>
        /// Campo: FattoreConversione
        /// </summary>
        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get
            {
                return mFattoreConversione;
            }

            set
            {
                // A factor of 0 is accepted and stored; any division by it would happen outside
                // this class.
                if (this.mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

        /// <summary>
        /// Campo: ValoreUnitario
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreUnitario")]
        public decimal ValoreUnitario
        {
            get
            {
                return mValoreUnitario;
            }

            set
            {
                if (this.mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// Campo: PercSconto1
        /// </summary>
        [DataMember]
        [Column(Name = "PercSconto1")]
        public decimal Sconto1
        {
            get
            {
                return mSconto1;
            }

            set
            {
                // Each discount setter stands alone, so changing Sconto1 raises notifications only
                // for Sconto1.
                if (this.mSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto1");
                    mSconto1 = value;
                    RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }

        /// <summary>
        /// Campo: PercSconto2
        /// </summary>
        [DataMember]
        [Column(Name = "PercSconto2")]
        public decimal Sconto2
        {
            get
            {
                return mSconto2;
            }

            set
            {
                if (this.mSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto2");
                    mSconto2 = value;
                    RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }

        /// <summary>
        /// Campo: PercSconto3
        /// </summary>
        [DataMember]
        [Column(Name = "PercSconto3")]
        public decimal Sconto3
        {
            get
            {
                return mSconto3;
            }

            set
            {
                if (this.mSconto3 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto3");
                    mSconto3 = value;
                    RaiseNotifyPropertyChanged("Sconto3");
                }
            }
        }

        /// <summary>
        /// Campo: PercSconto4
        /// </summary>
        [DataMember]
        [Column(Name = "PercSconto4")]
        public decimal Sconto4
        {
            get
            {
                return mSconto4;
            }

            set
            {
                if (this.mSconto4 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto4");
                    mSconto4 = value;
                    RaiseNotifyPropertyChanged("Sconto4");
                }
            }
        }

        /// <summary>
        /// Campo: ImportoSconto
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoSconto")]
        public decimal ImportoSconto
        {
            get
            {
                return mImportoSconto;
            }

            set
            {
                // ImportoSconto and ScontoAValore are two separate stored amounts; neither is
                // derived from the percentage fields.
                if (this.mImportoSconto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoSconto");
                    mImportoSconto = value;
                    RaiseNotifyPropertyChanged("ImportoSconto");
                }
            }
        }

        /// <summary>
        /// Campo: ScontoAValore
        /// </summary>
        [DataMember]
        [Column(Name = "ScontoAValore")]
        public decimal ScontoAValore
        {
            get
            {
                return mScontoAValore;
            }

            set
            {
                if (this.mScontoAValore != value)
                {
                    RaiseNotifyPropertyChanging("ScontoAValore");
                    mScontoAValore = value;
                    RaiseNotifyPropertyChanged("ScontoAValore");
                }
            }
        }

        /// <summary>
        /// Campo: IdListino
        /// </summary>
        [DataMember]
        [Column(Name = "IdListino")]
        public int IdListino
        {
            get
            {
                return mIdListino;
            }

            set
            {
                // Both price list ids are plain ints, 0 when unset.
                if (this.mIdListino != value)
                {
                    RaiseNotifyPropertyChanging("IdListino");
                    mIdListino = value;
                    RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        /// <summary>
        /// Campo: IdListinoAcquisto
        /// </summary>
        [DataMember]
        [Column(Name = "IdListinoAcquisto")]
        public int IdListinoAcquisto
        {
            get
            {
                return mIdListinoAcquisto;
            }

            set
            {
                if (this.mIdListinoAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("IdListinoAcquisto");
                    mIdListinoAcquisto = value;
                    RaiseNotifyPropertyChanged("IdListinoAcquisto");
                }
            }
        }

        /// <summary>
        /// Campo: IdAnagraficaFornitore
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagraficaFornitore")]
        public int IdAnagraficaFornitore
        {
            get
            {
                return mIdAnagraficaFornitore;
            }

            set
            {
                // Supplier id for the line, separate from the customer IdAnagrafica held among the
                // header-level values.
                if (this.mIdAnagraficaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
                    mIdAnagraficaFornitore = value;
                    RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
                }
            }
        }

        /// <summary>
        /// Campo: IdPromozione
        /// </summary>
        [DataMember]
        [Column(Name = "IdPromozione")]
        public int IdPromozione
        {
            get
            {
                return mIdPromozione;
            }

            set
            {
                if (this.mIdPromozione != value)
                {
                    RaiseNotifyPropertyChanging("IdPromozione");
                    mIdPromozione = value;
                    RaiseNotifyPropertyChanged("IdPromozione");
                }
            }
        }

        /// <summary>
        /// Campo: CodIva
        /// </summary>
        [DataMember]
        [Column(Name = "CodIva")]
        public String Iva
        {
            get
            {
                return mIva;
            }

            set
            {
                // VAT code stored as a string from CodIva; changes in letter case count as
                // changes.
                if (this.mIva != value)
                {
                    RaiseNotifyPropertyChanging("Iva");
                    mIva = value;
                    RaiseNotifyPropertyChanged("Iva");
                }
            }
        }

        /// <summary>
        /// Campo: CodConto
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public String ContoContabile
        {
            get
            {
                return mContoContabile;
            }

            set
            {
                // Account code read from the CodConto column under the property name
                // ContoContabile.
                if (this.mContoContabile != value)
                {
                    RaiseNotifyPropertyChanging("ContoContabile");
                    mContoContabile = value;
                    RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        /// <summary>
        /// Campo: ImportoRata
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoRata")]
        public decimal ImportoRata
        {
            get
            {
                return mImportoRata;
            }

            set
            {
                // Decimal comparison ignores trailing zeros here too, so 10m to 10.0m raises no
                // notification.
                if (this.mImportoRata != value)
                {
                    RaiseNotifyPropertyChanging("ImportoRata");
                    mImportoRata = value;
                    RaiseNotifyPropertyChanged("ImportoRata");
                }
            }
        }

        /// <summary>
        /// Campo: Totale
        /// </summary>
        [DataMember]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            get
            {
                return mTotale;
            }

            set
            {
                // Totale is whatever was last assigned; it is not refreshed when quantity or price
                // change.
                if (this.mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// Campo: DataInizioValidita
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioValidita")]
        public DateTime DataInizioValidita
        {
            get
            {
                return mDataInizioValidita;
            }

            set
            {
                // Start of validity; defaults to DateTime.MinValue when never set.
                if (this.mDataInizioValidita != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioValidita");
                    mDataInizioValidita = value;
                    RaiseNotifyPropertyChanged("DataInizioValidita");
                }
            }
        }

        /// <summary>
        /// Campo: DataFineValidita
        /// </summary>
        [DataMember]
        [Column(Name = "DataFineValidita")]
        public DateTime DataFineValidita
        {
            get
            {
                return mDataFineValidita;
            }

            set
            {
                // End of validity; an end earlier than the start is stored without complaint.
                if (this.mDataFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("DataFineValidita");
                    mDataFineValidita = value;
                    RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
        }

        /// <summary>
        /// Campo: Disattivo
        /// </summary>
        [DataMember]
        [Column(Name = "Disattivo")]
        public Boolean Disattivo
        {
            get
            {
                return mDisattivo;
            }

            set
            {
                // Deactivation flag; false by default, so a new line counts as active.
                if (this.mDisattivo != value)
                {
                    RaiseNotifyPropertyChanging("Disattivo");
                    mDisattivo = value;
                    RaiseNotifyPropertyChanged("Disattivo");
                }
            }
        }

        /// <summary>
        /// Campo: RigaManuale
        /// </summary>
        [DataMember]
        [Column(Name = "RigaManuale")]
        public Boolean RigaManuale
        {
            get
            {
                return mRigaManuale;
            }

            set
            {
                // Manual-line flag; false by default, and notifications are raised only when it
                // flips.
                if (this.mRigaManuale != value)
                {
                    RaiseNotifyPropertyChanging("RigaManuale");
                    mRigaManuale = value;
                    RaiseNotifyPropertyChanged("RigaManuale");
                }
            }
        }

        #endregion
    }
}
