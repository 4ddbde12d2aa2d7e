/*
 * Stores one row of an exploded bill of materials as a flat set of private fields. Each field is
 * exposed through a property that both the data contract serializer and the column mapper reach
 * through attributes. No method here computes or checks anything: values enter only through the
 * setters and leave only through the getters, and no setter reads or writes another field. Each
 * setter skips equal values and otherwise calls the inherited RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged around the write. Until assigned, each field holds its type's
 * default: zero, false, DateTime.MinValue, a null string or enum value 0.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Row of an exploded bill of materials, stored as a temp-table item. Every public property
    /// carries [DataMember] and [Column], so renaming a property changes the serialized contract,
    /// while the Column Name (not the property name) drives the column mapping. The DataContract
    /// namespace is part of the wire contract too, and both sides of an exchange must use the same
    /// one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EsplosioneDistintaBaseRigheLegami : AbstractTempTableItem
    {
        #region Proprietà Private
        /// <summary>
        /// Int16 rather than Int32, unlike the other numeric codes here, so this member only holds
        /// values from -32768 to 32767.
        /// </summary>
        private Int16 mTipoValoreCostoMateriaPrima;
        /// <summary>
        /// The Int32 backing fields all start at 0. On a fresh row, assigning 0 through a property
        /// counts as unchanged and raises no events.
        /// </summary>
        private Int32 mNumeroDistinta;
        private Int32 mIdDistintaPadre;
        private Int32 mIdRevisione;
        private Int32 mIdRiga;
        private Int32 mLivello;
        private Int32 mSequenza;
        private Int32 mTipoValorizzazione;
        private Int32 mIdDistintaSemilavorato;
        private Int32 mIdRevisioneFineValidita;
        private Int32 mIdRevisioneSemilavorato;
        private Int32 mOrdinamentoId;
        /// <summary>
        /// Holds the enum's underlying value. Before any assignment it is 0, whether or not the
        /// enum defines a member with that value.
        /// </summary>
        private TipoRigaLegameDistintaBase mTipoFiglio;
        /// <summary>
        /// This code and mProvenienza, mTipoMovimentazione and mTipoQuantita are plain integers
        /// rather than enums. Any Int32 is accepted, and no named set limits them.
        /// </summary>
        private Int32 mTipoRigaDocumento;
        private Int32 mIdDistintaFiglio;
        private Int32 mProvenienza;
        private Int32 mTipoMovimentazione;
        private Int32 mTipoQuantita;
        /// <summary>
        /// Decimal fields start at 0m. The setters apply no rounding, precision or range rule, so a
        /// negative or very large value is kept exactly as assigned.
        /// </summary>
        private Decimal mPercentualeSfrido;
        private Decimal mQuantitaPercentuale;
        /// <summary>
        /// Both validity dates are non-nullable and start at DateTime.MinValue. An unset date
        /// cannot be told apart from one deliberately set to that value.
        /// </summary>
        private DateTime mDataInizioValidita;
        private DateTime mDataFineValidita;
        /// <summary>
        /// Boolean flags start false, so setting false on a new row changes nothing and raises no
        /// events.
        /// </summary>
        private Boolean mStopEsplosione;
        private Boolean mStopEsplosionePadre;
        private Decimal mQuantita;
        private Decimal mQuantitaUnitaria;
        private Decimal mCoefficiente;
        private Decimal mCostoUnitario;
        private Decimal mValoreLegameUnitario;
        /// <summary>
        /// String fields start null. On a fresh row, assigning null raises nothing, while assigning
        /// "" counts as a change and raises both events.
        /// </summary>
        private string mCodDistinta;
        private string mCodPadre;
        private string mCodiceFiglio;
        private string mDescrizione;
        private string mUnitaMisura;
        private string mDepositoProvenienza;
        private string mNota;
        /// <summary>
        /// The phase fields come last but follow the same defaults: 0 for the three Int32 fields
        /// and null for mCodiceFase.
        /// </summary>
        private Int32 mIdDistintaFase;
        private Int32 mIdRigaFase;
        private Int32 mSequenzaFase;
        private string mCodiceFase;
        #endregion
        #region Proprietà Pubbliche
        /// <summary>
        /// The column name is abbreviated ("TipoValCostoMP") and differs from the property name.
        /// Map by the Column attribute, not by the property.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoValCostoMP")]
        public Int16 TipoValoreCostoMateriaPrima
        {
            // Returns the backing field as stored. No getter in this class converts, caches or
            // computes anything, so reading a property never raises events.
            get
            {
                return this.mTipoValoreCostoMateriaPrima;
            }
            // The setter takes an Int16, so an int needs an explicit cast. An unchecked cast
            // wraps: for example, (short)40000 stores -25536 (40000 minus 65536), and nothing here
            // reports it.
            set
            {
                // Every setter in this class follows the same pattern. It does nothing when the
                // value is equal, so repeated assignment raises no events.
                if (this.mTipoValoreCostoMateriaPrima != value)
                {
                    // Changing fires before the field is written, so its handlers still read the
                    // old value. Changed fires after, when the new value is visible. Keep this
                    // order in every setter.
                    this.RaiseNotifyPropertyChanging("TipoValoreCostoMateriaPrima");
                    // The write sits between the two notification calls. If the Changing call
                    // throws, this assignment and the Changed call are both skipped, and the old
                    // value remains.
                    this.mTipoValoreCostoMateriaPrima = value;
                    this.RaiseNotifyPropertyChanged("TipoValoreCostoMateriaPrima");
                }
            }
        }
        /// <summary>
        /// The property is NumeroDistinta, but the column is "NrDistinta".
        /// </summary>
        [DataMember]
        [Column(Name = "NrDistinta")]
        public Int32 NumeroDistinta
        {
            get
            {
                return this.mNumeroDistinta;
            }
            set
            {
                if (this.mNumeroDistinta != value)
                {
                    // The string passed is the property name, not the Column name, so a listener
                    // filtering on "NrDistinta" never matches. A literal left unchanged after a
                    // property rename still compiles, but it then reports the old name to
                    // listeners.
                    this.RaiseNotifyPropertyChanging("NumeroDistinta");
                    this.mNumeroDistinta = value;
                    this.RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }
        /// <summary>
        /// [DataMember] sits on the property, not on the field, so the data contract serializer
        /// goes through this getter and setter. Deserializing a row therefore raises events for
        /// each value that differs from the field's default.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistintaPadre")]
        public Int32 IdDistintaPadre
        {
            get
            {
                return this.mIdDistintaPadre;
            }
            set
            {
                if (this.mIdDistintaPadre != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDistintaPadre");
                    // No check ties this id to IdDistintaFiglio or to any other field. Zero,
                    // negative or repeated ids are stored as given.
                    this.mIdDistintaPadre = value;
                    this.RaiseNotifyPropertyChanged("IdDistintaPadre");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdRevisione")]
        public Int32 IdRevisione
        {
            get
            {
                return this.mIdRevisione;
            }
            set
            {
                if (this.mIdRevisione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRevisione");
                    // Changed fires after the write, so a handler reading IdRevisione sees the new
                    // value. A handler that assigns a different value again re-enters this setter
                    // and raises a further pair of events.
                    this.mIdRevisione = value;
                    this.RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    // Nothing in this class makes IdRiga unique across rows. Two rows can hold the
                    // same value without any error.
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        [DataMember]
        [Column(Name = "Livello")]
        public Int32 Livello
        {
            get
            {
                return this.mLivello;
            }
            set
            {
                if (this.mLivello != value)
                {
                    this.RaiseNotifyPropertyChanging("Livello");
                    // Any Int32 is accepted, including negative values, because the setter applies
                    // no bound.
                    this.mLivello = value;
                    this.RaiseNotifyPropertyChanged("Livello");
                }
            }
        }
        [DataMember]
        [Column(Name = "Sequenza")]
        public Int32 Sequenza
        {
            get
            {
                return this.mSequenza;
            }
            set
            {
                if (this.mSequenza != value)
                {
                    this.RaiseNotifyPropertyChanging("Sequenza");
                    // Stored as given. This class neither renumbers rows nor derives Sequenza from
                    // any other field.
                    this.mSequenza = value;
                    this.RaiseNotifyPropertyChanged("Sequenza");
                }
            }
        }
        /// <summary>
        /// Declared as int while its neighbours use Int32. They are the same type, so serialization
        /// and mapping are unaffected.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoValorizzazione")]
        public int TipoValorizzazione
        {
            get
            {
                return this.mTipoValorizzazione;
            }
            set
            {
                if (this.mTipoValorizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoValorizzazione");
                    this.mTipoValorizzazione = value;
                    this.RaiseNotifyPropertyChanged("TipoValorizzazione");
                }
            }
        }
        /// <summary>
        /// The column is "IdDistintaSL", shortened from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistintaSL")]
        public Int32 IdDistintaSemilavorato
        {
            get
            {
                return this.mIdDistintaSemilavorato;
            }
            set
            {
                if (this.mIdDistintaSemilavorato != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDistintaSemilavorato");
                    // IdDistintaSemilavorato and IdRevisioneSemilavorato are separate fields.
                    // Changing one leaves the other at whatever value it already held.
                    this.mIdDistintaSemilavorato = value;
                    this.RaiseNotifyPropertyChanged("IdDistintaSemilavorato");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdRevisioneFineValidita")]
        public Int32 IdRevisioneFineValidita
        {
            get
            {
                return this.mIdRevisioneFineValidita;
            }
            set
            {
                if (this.mIdRevisioneFineValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRevisioneFineValidita");
                    // IdRevisioneFineValidita is independent of IdRevisione. No ordering or
                    // relation between the two is checked.
                    this.mIdRevisioneFineValidita = value;
                    this.RaiseNotifyPropertyChanged("IdRevisioneFineValidita");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdRevisioneSemilavorato")]
        public Int32 IdRevisioneSemilavorato
        {
            get
            {
                return this.mIdRevisioneSemilavorato;
            }
            set
            {
                if (this.mIdRevisioneSemilavorato != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRevisioneSemilavorato");
                    this.mIdRevisioneSemilavorato = value;
                    this.RaiseNotifyPropertyChanged("IdRevisioneSemilavorato");
                }
            }
        }
        /// <summary>
        /// Maps to the column "OrdId". Only the property name spells out "Ordinamento".
        /// </summary>
        [DataMember]
        [Column(Name = "OrdId")]
        public Int32 OrdinamentoId
        {
            get
            {
                return this.mOrdinamentoId;
            }
            set
            {
                if (this.mOrdinamentoId != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdinamentoId");
                    // OrdinamentoId accepts any Int32. It is not derived from Sequenza or IdRiga.
                    this.mOrdinamentoId = value;
                    this.RaiseNotifyPropertyChanged("OrdinamentoId");
                }
            }
        }
        /// <summary>
        /// The only enum-typed member. The guard compares enum values, so a numeric value with no
        /// defined name is still stored and notified.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoFiglio")]
        public TipoRigaLegameDistintaBase TipoFiglio
        {
            get
            {
                return this.mTipoFiglio;
            }
            set
            {
                // Enum inequality compares underlying numbers. Two enum names sharing one number
                // therefore count as equal, and switching between them raises no events.
                if (this.mTipoFiglio != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFiglio");
                    this.mTipoFiglio = value;
                    this.RaiseNotifyPropertyChanged("TipoFiglio");
                }
            }
        }
        [DataMember]
        [Column(Name = "TipoRigaDocumento")]
        public Int32 TipoRigaDocumento
        {
            get
            {
                return this.mTipoRigaDocumento;
            }
            set
            {
                if (this.mTipoRigaDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRigaDocumento");
                    // Like the other code fields, this one stores any integer. It is not converted
                    // to or checked against a named set in this class.
                    this.mTipoRigaDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoRigaDocumento");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdDistintaFiglio")]
        public Int32 IdDistintaFiglio
        {
            get
            {
                return this.mIdDistintaFiglio;
            }
            set
            {
                if (this.mIdDistintaFiglio != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDistintaFiglio");
                    // IdDistintaFiglio and CodiceFiglio are kept apart. Setting the id does not
                    // look up or change the code, and setting the code does not change the id.
                    this.mIdDistintaFiglio = value;
                    this.RaiseNotifyPropertyChanged("IdDistintaFiglio");
                }
            }
        }
        [DataMember]
        [Column(Name = "Provenienza")]
        public Int32 Provenienza
        {
            get
            {
                return this.mProvenienza;
            }
            set
            {
                if (this.mProvenienza != value)
                {
                    this.RaiseNotifyPropertyChanging("Provenienza");
                    // Provenienza and DepositoProvenienza are separate fields, and setting one
                    // never sets or clears the other.
                    this.mProvenienza = value;
                    this.RaiseNotifyPropertyChanged("Provenienza");
                }
            }
        }
        [DataMember]
        [Column(Name = "TipoMovimentazione")]
        public Int32 TipoMovimentazione
        {
            get
            {
                return this.mTipoMovimentazione;
            }
            set
            {
                if (this.mTipoMovimentazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoMovimentazione");
                    this.mTipoMovimentazione = value;
                    this.RaiseNotifyPropertyChanged("TipoMovimentazione");
                }
            }
        }
        [DataMember]
        [Column(Name = "TipoQuantita")]
        public int TipoQuantita
        {
            get
            {
                return this.mTipoQuantita;
            }
            set
            {
                if (this.mTipoQuantita != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoQuantita");
                    this.mTipoQuantita = value;
                    this.RaiseNotifyPropertyChanged("TipoQuantita");
                }
            }
        }
        /// <summary>
        /// Decimal equality ignores scale. For example, after setting 5.0, assigning 5.00 counts as
        /// equal: the stored value keeps scale 1 and no notification fires. The same applies to
        /// every Decimal property below.
        /// </summary>
        [DataMember]
        [Column(Name = "PercentualeSfrido")]
        public decimal PercentualeSfrido
        {
            get
            {
                return this.mPercentualeSfrido;
            }
            set
            {
                if (this.mPercentualeSfrido != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeSfrido");
                    // No range check applies here or on QuantitaPercentuale. Values such as 150 or
                    // -5 are stored and notified like any other.
                    this.mPercentualeSfrido = value;
                    this.RaiseNotifyPropertyChanged("PercentualeSfrido");
                }
            }
        }
        [DataMember]
        [Column(Name = "QuantitaPercentuale")]
        public decimal QuantitaPercentuale
        {
            get
            {
                return this.mQuantitaPercentuale;
            }
            set
            {
                if (this.mQuantitaPercentuale != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaPercentuale");
                    this.mQuantitaPercentuale = value;
                    this.RaiseNotifyPropertyChanged("QuantitaPercentuale");
                }
            }
        }
        /// <summary>
        /// DateTime equality compares Ticks only and ignores Kind. A value that differs only in
        /// Kind (Local or Utc) is treated as unchanged, is not stored and raises no events. This
        /// applies to both validity dates.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioValidita")]
        public DateTime DataInizioValidita
        {
            get
            {
                return this.mDataInizioValidita;
            }
            set
            {
                if (this.mDataInizioValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizioValidita");
                    // DataInizioValidita is never compared with DataFineValidita, so an end date
                    // earlier than the start date is accepted.
                    this.mDataInizioValidita = value;
                    this.RaiseNotifyPropertyChanged("DataInizioValidita");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataFineValidita")]
        public DateTime DataFineValidita
        {
            get
            {
                return this.mDataFineValidita;
            }
            set
            {
                if (this.mDataFineValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFineValidita");
                    // The time of day is kept with the date. For example, 10:00 and 11:00 on the
                    // same day count as different values, and changing between them notifies.
                    this.mDataFineValidita = value;
                    this.RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
        }
        /// <summary>
        /// StopEsplosione and StopEsplosionePadre are independent columns. Setting one never
        /// touches the other.
        /// </summary>
        [DataMember]
        [Column(Name = "StopEsplosione")]
        public Boolean StopEsplosione
        {
            get
            {
                return this.mStopEsplosione;
            }
            set
            {
                if (this.mStopEsplosione != value)
                {
                    this.RaiseNotifyPropertyChanging("StopEsplosione");
                    // A plain flag. Setting it changes no other field of this row and nothing in
                    // any other row.
                    this.mStopEsplosione = value;
                    this.RaiseNotifyPropertyChanged("StopEsplosione");
                }
            }
        }
        [DataMember]
        [Column(Name = "StopEsplosionePadre")]
        public Boolean StopEsplosionePadre
        {
            get
            {
                return this.mStopEsplosionePadre;
            }
            set
            {
                if (this.mStopEsplosionePadre != value)
                {
                    this.RaiseNotifyPropertyChanging("StopEsplosionePadre");
                    this.mStopEsplosionePadre = value;
                    this.RaiseNotifyPropertyChanged("StopEsplosionePadre");
                }
            }
        }
        /// <summary>
        /// Quantita, QuantitaUnitaria and Coefficiente are plain stored values. Nothing in this
        /// class derives one from another, so whoever fills the row must keep them consistent.
        /// </summary>
        [DataMember]
        [Column(Name = "Quantita")]
        public Decimal Quantita
        {
            get
            {
                return this.mQuantita;
            }
            set
            {
                if (this.mQuantita != value)
                {
                    this.RaiseNotifyPropertyChanging("Quantita");
                    this.mQuantita = value;
                    this.RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }
        [DataMember]
        [Column(Name = "QuantitaUnitaria")]
        public Decimal QuantitaUnitaria
        {
            get
            {
                return this.mQuantitaUnitaria;
            }
            set
            {
                if (this.mQuantitaUnitaria != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaUnitaria");
                    // Setting QuantitaUnitaria after Quantita triggers no recalculation. Each
                    // assignment raises events only under its own property name.
                    this.mQuantitaUnitaria = value;
                    this.RaiseNotifyPropertyChanged("QuantitaUnitaria");
                }
            }
        }
        [DataMember]
        [Column(Name = "Coefficiente")]
        public Decimal Coefficiente
        {
            get
            {
                return this.mCoefficiente;
            }
            set
            {
                if (this.mCoefficiente != value)
                {
                    this.RaiseNotifyPropertyChanging("Coefficiente");
                    this.mCoefficiente = value;
                    this.RaiseNotifyPropertyChanged("Coefficiente");
                }
            }
        }
        [DataMember]
        [Column(Name = "CostoUnitario")]
        public Decimal CostoUnitario
        {
            get
            {
                return this.mCostoUnitario;
            }
            set
            {
                if (this.mCostoUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoUnitario");
                    // CostoUnitario and ValoreLegameUnitario are stored separately. Neither is
                    // computed from the other or from the quantity fields.
                    this.mCostoUnitario = value;
                    this.RaiseNotifyPropertyChanged("CostoUnitario");
                }
            }
        }
        [DataMember]
        [Column(Name = "ValoreLegameUnitario")]
        public Decimal ValoreLegameUnitario
        {
            get
            {
                return this.mValoreLegameUnitario;
            }
            set
            {
                if (this.mValoreLegameUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreLegameUnitario");
                    this.mValoreLegameUnitario = value;
                    this.RaiseNotifyPropertyChanged("ValoreLegameUnitario");
                }
            }
        }
        /// <summary>
        /// String != is an ordinal value comparison. Null and "" count as different and do notify.
        /// An equal string held in another instance does not. Casing differences count as changes.
        /// This holds for all string properties here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDistinta")]
        public string CodDistinta
        {
            get
            {
                return this.mCodDistinta;
            }
            set
            {
                if (this.mCodDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("CodDistinta");
                    // The setter stores the string with no trimming, case change or length limit.
                    // For example, " A1" and "A1" are different values and both notify.
                    this.mCodDistinta = value;
                    this.RaiseNotifyPropertyChanged("CodDistinta");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodPadre")]
        public string CodPadre
        {
            get
            {
                return this.mCodPadre;
            }
            set
            {
                if (this.mCodPadre != value)
                {
                    this.RaiseNotifyPropertyChanging("CodPadre");
                    // CodPadre is not checked against CodDistinta or IdDistintaPadre, so the three
                    // can disagree without any error here.
                    this.mCodPadre = value;
                    this.RaiseNotifyPropertyChanged("CodPadre");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodiceFiglio")]
        public string CodiceFiglio
        {
            get
            {
                return this.mCodiceFiglio;
            }
            set
            {
                if (this.mCodiceFiglio != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiglio");
                    this.mCodiceFiglio = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiglio");
                }
            }
        }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    // Any length of text is accepted. No column width limit is enforced in this
                    // setter.
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        [DataMember]
        [Column(Name = "UnitaMisura")]
        public string UnitaMisura
        {
            get
            {
                return this.mUnitaMisura;
            }
            set
            {
                if (this.mUnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisura");
                    // UnitaMisura is free text. This class checks it against no list of units.
                    this.mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }
        [DataMember]
        [Column(Name = "DepositoProvenienza")]
        public string DepositoProvenienza
        {
            get
            {
                return this.mDepositoProvenienza;
            }
            set
            {
                if (this.mDepositoProvenienza != value)
                {
                    this.RaiseNotifyPropertyChanging("DepositoProvenienza");
                    this.mDepositoProvenienza = value;
                    this.RaiseNotifyPropertyChanged("DepositoProvenienza");
                }
            }
        }
        [DataMember]
        [Column(Name = "Nota")]
        public string Nota
        {
            get
            {
                return this.mNota;
            }
            set
            {
                if (this.mNota != value)
                {
                    this.RaiseNotifyPropertyChanging("Nota");
                    // Nota accepts any text, including null and whitespace, and keeps it exactly
                    // as assigned.
                    this.mNota = value;
                    this.RaiseNotifyPropertyChanged("Nota");
                }
            }
        }

        /// <summary>
        /// The four phase members (IdDistintaFase, IdRigaFase, SequenzaFase, CodiceFase) are set
        /// separately. This class does not keep them in step.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistintaFase")]
        public Int32 IdDistintaFase
        {
            get
            {
                return this.mIdDistintaFase;
            }
            set
            {
                if (this.mIdDistintaFase != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDistintaFase");
                    // Phase fields start at 0 and null. A row with no phase therefore looks the
                    // same as one whose phase values were explicitly set to 0 and null.
                    this.mIdDistintaFase = value;
                    this.RaiseNotifyPropertyChanged("IdDistintaFase");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRigaFase")]
        public Int32 IdRigaFase
        {
            get
            {
                return this.mIdRigaFase;
            }
            set
            {
                if (this.mIdRigaFase != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaFase");
                    this.mIdRigaFase = value;
                    this.RaiseNotifyPropertyChanged("IdRigaFase");
                }
            }
        }

        [DataMember]
        [Column(Name = "SequenzaFase")]
        public Int32 SequenzaFase
        {
            get
            {
                return this.mSequenzaFase;
            }
            set
            {
                if (this.mSequenzaFase != value)
                {
                    this.RaiseNotifyPropertyChanging("SequenzaFase");
                    // SequenzaFase is independent of Sequenza. Neither is updated when the other
                    // changes.
                    this.mSequenzaFase = value;
                    this.RaiseNotifyPropertyChanged("SequenzaFase");
                }
            }
        }

        /// <summary>
        /// The property is CodiceFase, but the column is "CodFase". Keep the attribute when
        /// renaming.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFase")]
        public string CodiceFase
        {
            get
            {
                return this.mCodiceFase;
            }
            set
            {
                if (this.mCodiceFase != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFase");
                    // This is the last property. A new member needs its own field, a property with
                    // [DataMember] and [Column] carrying the exact column name, and the same guard
                    // and notification pair, to be serialized, mapped and observed like the
                    // others.
                    this.mCodiceFase = value;
                    this.RaiseNotifyPropertyChanged("CodiceFase");
                }
            }
        }
        #endregion
    }
}
