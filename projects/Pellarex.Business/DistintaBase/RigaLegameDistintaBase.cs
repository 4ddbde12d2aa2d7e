/*
 * Declares the serialized row of a bill-of-materials link, plus extension helpers over collections
 * of such rows. Each property wraps a private field and, only when the new value differs, raises a
 * changing notification, stores the value and raises a changed notification, in that order.
 * DataMember short names and ColumnAttribute names are fixed per property and do not follow the
 * property names. RigheLegameExt reaches the collection through casts to IList or
 * IObservableSlave1N, so it works only on collections that implement those interfaces, such as the
 * one the kit entity validates through CheckValidationRules.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Abstract base for row types such as RigaLegameDistintaBaseKit, which adds no members and
    /// only sets its own contract name. Because subclasses share these data members, changing a
    /// DataMember name here changes the serialized form of every derived row.
    /// </summary>
    [DataContract(Name = "RigaLegameDistintaBase", Namespace = "http://www.pellarex.it/entity")]
    public abstract class RigaLegameDistintaBase : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields start at their type defaults until a setter assigns them: 0 for integers
        /// and decimals, null for strings, false for flags, DateTime.MinValue for dates and the
        /// zero value for enums. DataContract deserialization goes through the property setters, so
        /// it raises the same notifications.
        /// </summary>
        private Int32 mIdDistinta;
        private String mCodicePadre;
        private Int32 mIdRevisione;
        private Int32 mIdRiga;
        private Int32 mSequenza;
        private TipoRigaLegameDistintaBase mTipoFiglio;
        private String mCodiceFiglio;
        private String mDescrizione;
        private TipoQuantitaDistinta mTipoQuantita;
        private String mUnitaMisura;
        private Decimal mQuantita;
        private Decimal mQuantitaPercentuale;
        private String mDepositoProvenienza;
        private TipoProvenienza mTipoProvenienza;
        private TipoMovimentazioneSemilavorati mTipoMovimentazione;
        private Boolean mStopEsplosione;
        private Boolean mEscludiElemento;
        private DateTime mDataInizioValidita;
        private DateTime mDataFineValidita;
        private Decimal mPercentualeSfrido;
        private Decimal mPercentualeScarto;
        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazione;
        private Decimal mCostoUnitario;
        private Int32 mIdRevisioneFineValidita;
        private Int32 mIdDistintaSemilavorato;
        private Int32 mIdRevisioneSemilavorato;
        private Decimal mCoefficiente;
        private Boolean mNoEplosione;
        private Boolean mGestitoMatricole;
        private Int32 mIdDistintaFase;
        private Int32 mIdRigaFase;
        private Int32 mSequenzaFase;
        private String mCodiceFase;
        private Decimal mQuantitaRapportoDistinta;
        private String mNota;

        /// <summary>
        /// Serialized as L0 and mapped to column IdDistinta; every property below repeats this
        /// get/set pattern with its own names.
        /// </summary>
        [DataMember(Name = "L0")]
        [ColumnAttribute(Name = "IdDistinta")]
        public Int32 IdDistinta
        {
            get
            {
                return this.mIdDistinta;
            }
            set
            {
                // The inequality guard means that assigning the current value raises no events;
                // for Int32 this is plain value equality, so assigning 0 to a new row is silent.
                if (this.mIdDistinta != value)
                {
                    // Changing is raised while the field still holds the old value, so handlers
                    // can read it; Changed comes after the assignment, so handlers see the new
                    // one.
                    this.RaiseNotifyPropertyChanging("IdDistinta");
                    this.mIdDistinta = value;
                    this.RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// The property CodicePadre maps to column CodPadre, so the database name and the property
        /// name differ.
        /// </summary>
        [DataMember(Name = "L1")]
        [ColumnAttribute(Name = "CodPadre")]
        public String CodicePadre
        {
            get
            {
                return this.mCodicePadre;
            }
            set
            {
                // String inequality compares contents ordinally, so an equal string in another
                // instance is a no-op, while null and an empty string count as different and raise
                // both events.
                if (this.mCodicePadre != value)
                {
                    this.RaiseNotifyPropertyChanging("CodicePadre");
                    this.mCodicePadre = value;
                    this.RaiseNotifyPropertyChanged("CodicePadre");
                }
            }
        }

        /// <summary>
        /// Like IdDistinta, IdRevisione is a plain Int32 with no range check, so zero or negative
        /// values are stored as given.
        /// </summary>
        [DataMember(Name = "L2")]
        [ColumnAttribute(Name = "IdRevisione")]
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
                    this.mIdRevisione = value;
                    this.RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        /// <summary>
        /// IdRiga is serialized as L3 and is stored as given; nothing here keeps it unique among
        /// rows.
        /// </summary>
        [DataMember(Name = "L3")]
        [ColumnAttribute(Name = "IdRiga")]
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
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Sequenza is only stored; RigheLegameExt.Add takes its own position argument and does not
        /// read or update this property.
        /// </summary>
        [DataMember(Name = "L4")]
        [ColumnAttribute(Name = "Sequenza")]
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
                    this.mSequenza = value;
                    this.RaiseNotifyPropertyChanged("Sequenza");
                }
            }
        }

        /// <summary>
        /// The kit entity's SetRigaLegamiDistintaBase overwrites this when a lookup result is
        /// supplied; the setter itself accepts any enum value, including one the enum does not
        /// define.
        /// </summary>
        [DataMember(Name = "L5")]
        [ColumnAttribute(Name = "TipoFiglio")]
        public TipoRigaLegameDistintaBase TipoFiglio
        {
            get
            {
                return this.mTipoFiglio;
            }
            set
            {
                if (this.mTipoFiglio != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFiglio");
                    this.mTipoFiglio = value;
                    this.RaiseNotifyPropertyChanged("TipoFiglio");
                }
            }
        }

        /// <summary>
        /// Maps to column CodFiglio; the kit validation compares it with the kit code using ordinal
        /// string equality, after skipping null or whitespace codes.
        /// </summary>
        [DataMember(Name = "L6")]
        [ColumnAttribute(Name = "CodFiglio")]
        public String CodiceFiglio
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

        /// <summary>
        /// Descrizione is the only property here that carries StringLen(1024); the setter itself
        /// neither truncates nor rejects longer text.
        /// </summary>
        [DataMember(Name = "L7")]
        [ColumnAttribute(Name = "Descrizione"), StringLen(1024)]
        public String Descrizione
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
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Maps to column TipoQta; the kit entity forces it to QtaFissa on every row before the
        /// base row setup runs.
        /// </summary>
        [DataMember(Name = "L8")]
        [ColumnAttribute(Name = "TipoQta")]
        public TipoQuantitaDistinta TipoQuantita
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
        /// Maps to column CodUnMis; as a string it follows the same null-versus-empty rule as
        /// CodicePadre.
        /// </summary>
        [DataMember(Name = "L9")]
        [ColumnAttribute(Name = "CodUnMis")]
        public String UnitaMisura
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
                    this.mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Maps to column Qta. Decimal inequality ignores trailing zeros: after 1.0 is stored,
        /// assigning 1.00 raises nothing and the stored value keeps scale 1, which shows once the
        /// number is formatted.
        /// </summary>
        [DataMember(Name = "L10")]
        [ColumnAttribute(Name = "Qta")]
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

        /// <summary>
        /// Maps to column PercQta; the setter enforces no bound, so values below 0 or above 100 are
        /// stored as given.
        /// </summary>
        [DataMember(Name = "L11")]
        [ColumnAttribute(Name = "PercQta")]
        public Decimal QuantitaPercentuale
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
        /// Maps to column CodDepProvenienza and is stored as any string, with no check against
        /// other fields.
        /// </summary>
        [DataMember(Name = "L12")]
        [ColumnAttribute(Name = "CodDepProvenienza")]
        public String DepositoProvenienza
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

        /// <summary>
        /// The property and its enum type share the name TipoProvenienza, which C# allows; the
        /// column name is Provenienza.
        /// </summary>
        [DataMember(Name = "L13")]
        [ColumnAttribute(Name = "Provenienza")]
        public TipoProvenienza TipoProvenienza
        {
            get
            {
                return this.mTipoProvenienza;
            }
            set
            {
                if (this.mTipoProvenienza != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoProvenienza");
                    this.mTipoProvenienza = value;
                    this.RaiseNotifyPropertyChanged("TipoProvenienza");
                }
            }
        }

        /// <summary>
        /// Serialized as L14 with enum type TipoMovimentazioneSemilavorati; the setter stores any
        /// value without checking it.
        /// </summary>
        [DataMember(Name = "L14")]
        [ColumnAttribute(Name = "TipoMovimentazione")]
        public TipoMovimentazioneSemilavorati TipoMovimentazione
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

        /// <summary>
        /// Serialized as L15 and mapped to the same-named column; the setter only stores the flag
        /// and raises the notifications.
        /// </summary>
        [DataMember(Name = "L15")]
        [ColumnAttribute(Name = "StopEsplosione")]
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
                    this.mStopEsplosione = value;
                    this.RaiseNotifyPropertyChanged("StopEsplosione");
                }
            }
        }

        /// <summary>
        /// Serialized as L34 even though it sits between L15 and L16; the data contract serializer
        /// orders members by name rather than by position in the source, so moving this property
        /// does not change the serialized form.
        /// </summary>
        [DataMember(Name = "L34")]
        [ColumnAttribute(Name = "EscludiElemento")]
        public Boolean EscludiElemento
        {
            get
            {
                return this.mEscludiElemento;
            }
            set
            {
                if (this.mEscludiElemento != value)
                {
                    this.RaiseNotifyPropertyChanging("EscludiElemento");
                    this.mEscludiElemento = value;
                    this.RaiseNotifyPropertyChanged("EscludiElemento");
                }
            }
        }

        /// <summary>
        /// Maps to the same-named column and holds DateTime.MinValue until it is set.
        /// </summary>
        [DataMember(Name = "L16")]
        [ColumnAttribute(Name = "DataInizioValidita")]
        public DateTime DataInizioValidita
        {
            get
            {
                return this.mDataInizioValidita;
            }
            set
            {
                // DateTime inequality compares ticks only, so a value that differs only in Kind is
                // treated as equal, raises nothing and leaves the old Kind in place.
                if (this.mDataInizioValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizioValidita");
                    this.mDataInizioValidita = value;
                    this.RaiseNotifyPropertyChanged("DataInizioValidita");
                }
            }
        }

        /// <summary>
        /// Follows the same rule as the start date; the setter does not compare it with
        /// DataInizioValidita, so an end earlier than the start is accepted.
        /// </summary>
        [DataMember(Name = "L17")]
        [ColumnAttribute(Name = "DataFineValidita")]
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
                    this.mDataFineValidita = value;
                    this.RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
        }

        /// <summary>
        /// Serialized as L19 and mapped to column PercSfrido; it is stored without a range check,
        /// like the other percentages.
        /// </summary>
        [DataMember(Name = "L19")]
        [ColumnAttribute(Name = "PercSfrido")]
        public Decimal PercentualeSfrido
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
                    this.mPercentualeSfrido = value;
                    this.RaiseNotifyPropertyChanged("PercentualeSfrido");
                }
            }
        }

        /// <summary>
        /// Serialized as L20 and mapped to column PercScarto; decimal equality ignores scale here
        /// as well, as described for Quantita.
        /// </summary>
        [DataMember(Name = "L20")]
        [ColumnAttribute(Name = "PercScarto")]
        public Decimal PercentualeScarto
        {
            get
            {
                return this.mPercentualeScarto;
            }
            set
            {
                if (this.mPercentualeScarto != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeScarto");
                    this.mPercentualeScarto = value;
                    this.RaiseNotifyPropertyChanged("PercentualeScarto");
                }
            }
        }

        /// <summary>
        /// Maps to column TipoValCostoMP, a name unrelated to the property, so a search by property
        /// name will not find the column.
        /// </summary>
        [DataMember(Name = "L21")]
        [ColumnAttribute(Name = "TipoValCostoMP")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione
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
        /// Maps to column CostoUnit; negative values are stored as given, and a change only in
        /// scale is ignored.
        /// </summary>
        [DataMember(Name = "L22")]
        [ColumnAttribute(Name = "CostoUnit")]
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
                    this.mCostoUnitario = value;
                    this.RaiseNotifyPropertyChanged("CostoUnitario");
                }
            }
        }

        /// <summary>
        /// Stored as a plain Int32; it stays 0 until it is set.
        /// </summary>
        [DataMember(Name = "L23")]
        [ColumnAttribute(Name = "IdRevisioneFineValidita")]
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
                    this.mIdRevisioneFineValidita = value;
                    this.RaiseNotifyPropertyChanged("IdRevisioneFineValidita");
                }
            }
        }

        /// <summary>
        /// This and IdRevisioneSemilavorato map to columns ending in SL (IdDistintaSL,
        /// IdRevisioneSL) instead of the full property names.
        /// </summary>
        [DataMember(Name = "L24")]
        [ColumnAttribute(Name = "IdDistintaSL")]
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
                    this.mIdDistintaSemilavorato = value;
                    this.RaiseNotifyPropertyChanged("IdDistintaSemilavorato");
                }
            }
        }

        [DataMember(Name = "L25")]
        [ColumnAttribute(Name = "IdRevisioneSL")]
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
        /// Coefficiente is a Decimal stored as given, with the same scale-insensitive change check
        /// as Quantita.
        /// </summary>
        [DataMember(Name = "L26")]
        [ColumnAttribute(Name = "Coefficiente")]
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

        /// <summary>
        /// The same name NoEplosione appears in the property, the notification string and the
        /// column name; renaming only the property leaves the two string literals unchanged.
        /// </summary>
        [DataMember(Name = "L27")]
        [ColumnAttribute(Name = "NoEplosione")]
        public Boolean NoEplosione
        {
            get
            {
                return this.mNoEplosione;
            }
            set
            {
                if (this.mNoEplosione != value)
                {
                    this.RaiseNotifyPropertyChanging("NoEplosione");
                    this.mNoEplosione = value;
                    this.RaiseNotifyPropertyChanged("NoEplosione");
                }
            }
        }

        /// <summary>
        /// Serialized as L28; a boolean defaults to false, so a new row reports false until it is
        /// set.
        /// </summary>
        [DataMember(Name = "L28")]
        [ColumnAttribute(Name = "GestitoMatricole")]
        public Boolean GestitoMatricole
        {
            get
            {
                return this.mGestitoMatricole;
            }
            set
            {
                if (this.mGestitoMatricole != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoMatricole");
                    this.mGestitoMatricole = value;
                    this.RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }

        /// <summary>
        /// IdDistintaFase, IdRigaFase, SequenzaFase and CodiceFase form a group of L29 to L32
        /// members, each stored as given with no cross-check against the others.
        /// </summary>
        [DataMember(Name = "L29")]
        [ColumnAttribute(Name = "IdDistintaFase")]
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
                    this.mIdDistintaFase = value;
                    this.RaiseNotifyPropertyChanged("IdDistintaFase");
                }
            }
        }

        [DataMember(Name = "L30")]
        [ColumnAttribute(Name = "IdRigaFase")]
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

        [DataMember(Name = "L31")]
        [ColumnAttribute(Name = "SequenzaFase")]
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
                    this.mSequenzaFase = value;
                    this.RaiseNotifyPropertyChanged("SequenzaFase");
                }
            }
        }

        /// <summary>
        /// Maps to column CodFase and follows the same string rule as the other codes.
        /// </summary>
        [DataMember(Name = "L32")]
        [ColumnAttribute(Name = "CodFase")]
        public String CodiceFase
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
                    this.mCodiceFase = value;
                    this.RaiseNotifyPropertyChanged("CodiceFase");
                }
            }
        }

        /// <summary>
        /// Maps to column QtaRapportoDistintaSL, whose suffix does not appear in the property name.
        /// </summary>
        [DataMember(Name = "L33")]
        [ColumnAttribute(Name = "QtaRapportoDistintaSL")]
        public Decimal QuantitaRapportoDistinta
        {
            get
            {
                return this.mQuantitaRapportoDistinta;
            }
            set
            {
                if (this.mQuantitaRapportoDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaRapportoDistinta");
                    this.mQuantitaRapportoDistinta = value;
                    this.RaiseNotifyPropertyChanged("QuantitaRapportoDistinta");
                }
            }
        }

        /// <summary>
        /// Nota has a DataMember without a Name, so it is serialized under the property name Nota,
        /// unlike the L-numbered members.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "Nota")]
        public String Nota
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
                    this.mNota = value;
                    this.RaiseNotifyPropertyChanged("Nota");
                }
            }
        }
    }

    /// <summary>
    /// Lets code that holds rows as IEnumerable&lt;RigaLegameDistintaBase&gt; create, add, remove
    /// and validate them. Each method casts the instance, so a collection that lacks IList or
    /// IObservableSlave1N throws InvalidCastException, and a null instance fails on its first
    /// member access.
    /// </summary>
    public static class RigheLegameExt
    {
        /// <summary>
        /// The row is produced by the collection's own CreateRow and returned untyped, so callers
        /// cast it to the concrete row type.
        /// </summary>
        public static Object CreateRow(this IEnumerable<RigaLegameDistintaBase> instance)
        {
            return ((IObservableSlave1N)instance).CreateRow();
        }
        /// <summary>
        /// Appends through IList.Add; because the row is passed as Object, type checking is left to
        /// the collection's IList implementation.
        /// </summary>
        public static void Add(this IEnumerable<RigaLegameDistintaBase> instance, Object row)
        {
            ((IList)instance).Add(row);
        }
        /// <summary>
        /// Chooses between append and positional insert: with 3 rows, sequenza 5 appends through
        /// the overload above, while sequenza 3 or less goes to IObservableSlave1N.Add(row,
        /// sequenza); a sequenza equal to the count therefore takes the positional path.
        /// </summary>
        public static void Add(this IEnumerable<RigaLegameDistintaBase> instance, Object row, int sequenza)
        {
            // LINQ Count uses the Count property when the instance implements ICollection, and
            // otherwise enumerates the whole collection.
            if (sequenza > instance.Count())
            {
                // This binds to the two-argument extension Add, because IEnumerable has no Add of
                // its own.
                instance.Add(row);
            }
            else
            {
                ((IObservableSlave1N)instance).Add(row, sequenza);
            }
        }
        /// <summary>
        /// Removal goes through IList.Remove, so the collection decides how a row is matched and
        /// what happens when the row is absent.
        /// </summary>
        public static void Remove(this IEnumerable<RigaLegameDistintaBase> instance, Object row)
        {
            ((IList)instance).Remove(row);
        }
        /// <summary>
        /// Used by the kit entity's OnIsValid; the rules and the caller's message list go straight
        /// to the collection, so any messages it adds join those already in the list.
        /// </summary>
        public static void CheckValidationRules(this IEnumerable<RigaLegameDistintaBase> instance, RowValidations rules, MessageList messageList)
        {
            ((IObservableSlave1N)instance).CheckValidationRules(rules, messageList);
        }
    }
}
