/*
 * Defines data-contract entities for analytical accounting. They cover a plain row that links
 * analytic movements generated from estimates to a SAL and a movement id, two parameter bags for
 * opening the pages that generate billing or production orders from an estimate, and card entities
 * for statuses, sub-orders, sub-cost-centres, business units, product lines, cost centres and
 * allocation models. Each card property keeps its value in a private field and writes it only when
 * the value differs. On a write it raises PropertyChanging before the assignment and
 * PropertyChanged after it. Validation runs through OnIsValid overrides that append MessageItem
 * entries to a MessageList supplied by the caller. Five overrides are empty; the cost centre
 * override checks its sub-centre rows, and the allocation model override requires at least one
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Entity;
using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Analitica;
using Enum = Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entità dei movimenti analitici generati dai preventivi
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MovimentiAnaliticiGeneratiPreventivi
    {
        #region ITable implementation

        /// <summary>
        /// Tipologia di movimento
        /// </summary>
        [DataMember]
        [Column(Name = "TipoMovimento")]
        public Enum.TipoMovimentoAnalitico TipologiaMovimento
        {
            // Plain auto-property. This class has no base type and raises no change notifications,
            // so bound views are not told of updates. The Column attribute maps the property to
            // TipoMovimento, a name that differs from the property's own.
            get;
            set;
        }

        /// <summary>
        /// Tipo di riparto analitico
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRipartizione")]
        public Enum.TipoRipartoAnalitico TipoRipartizione
        {
            // Uses the same TipoRipartoAnalitico enum as ModelliDiRipartoEntity.TipoRipartizione,
            // so both carry values from one set.
            get;
            set;
        }

        /// <summary>
        /// SAL di riferimento
        /// </summary>
        [DataMember]
        [Column(Name = "IdSAL")]
        public int IdSAL
        {
            // A non-nullable int, so an instance that was never assigned reads 0 here.
            get;
            set;
        }

        /// <summary>
        /// id movimento analitico
        /// </summary>
        [DataMember]
        [Column(Name = "IdMovCommessa")]
        public int IdMovimentoAnalitico
        {
            // Mapped to the column IdMovCommessa, not to a column named after the property, so any
            // query written against the table must use IdMovCommessa.
            get;
            set;
        }
        #endregion //ITable implementation
    }

    #region Entità di appoggio utilizzate SuiteGestionale

    /// <summary>
    /// Entità di configurazione per l'apertura della pagina: ordini di fatturazione del
    /// preventivo
    /// Configurazione ermelrero dall'applicazione esterna
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAperturaGenerazioneOrdiniFatturazionePreventivi
    {
        /// <summary>
        /// None of the four members carries a Column attribute, so this type only travels through
        /// data-contract serialization and is not mapped to a table.
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so if it is never assigned it holds DateTime.MinValue rather
        /// than null.
        /// </summary>
        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public string NumeroPreventivo { get; set; }

        [DataMember]
        public string ClassePreventivo { get; set; }
    }

    /// <summary>
    /// Entità di configurazione per l'apertura della pagina: ordini di produzione del
    /// preventivo
    /// Configurazione ermelrero dall'applicazione esterna
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAperturaGenerazioneOrdiniProduzionePreventivi
    {
        /// <summary>
        /// Has the same four members as the billing parameters class, declared separately. A change
        /// to one contract does not carry over to the other.
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public string NumeroPreventivo { get; set; }

        [DataMember]
        public string ClassePreventivo { get; set; }
    }


    /// <summary>
    /// Riga della tabella Commesse/StatiCommesse
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StatiCommesseEntity : AbstractCardEntity
    {
        #region ITable implementation

        /// <summary>
        /// Backing field for CodStato. The setter below is the only place that assigns it, so every
        /// change goes through the notification pair.
        /// </summary>
        string mCodStato;
        /// <summary>
        /// The attribute marks the column as mandatory. The empty OnIsValid of this class adds no
        /// check of its own for it.
        /// </summary>
        [Required]
        [Column(Name = "CodStato")]
        [DataMember]
        public string CodStato
        {
            get { return mCodStato; }
            set
            {
                // The string != operator compares content, so assigning an equal string raises no
                // events and leaves the field untouched.
                if (mCodStato != value)
                {
                    // PropertyChanging fires before the write so listeners can still read the old
                    // value. PropertyChanged fires after it, once the new value is visible.
                    RaiseNotifyPropertyChanging("CodStato");
                    mCodStato = value;
                    RaiseNotifyPropertyChanged("CodStato");
                }
            }
        }

        string mDescrizione;
        [Required]
        [Column(Name = "Descrizione")]
        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        #region Implementazione delle regole generali di validità delle istanze della classe

        /// <summary>
        /// Empty override, so this entity adds no message of its own to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion //Regole di validità


        #endregion //ITable implementation
    }


    /// <summary>
    /// Riga della tabella Commesse/Sottocommesse, utilizzata per l'apertura
    /// del form di tipo CardList
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SottocommesseEntity : AbstractCardEntity
    {
        #region ITable implementation

        /// <summary>
        /// Uses the same field-plus-notification pattern as StatiCommesseEntity. The code is stored
        /// under the column CodSottocommessa.
        /// </summary>
        string mCodSottocommessa;
        [Required]
        [Column(Name = "CodSottocommessa")]
        [DataMember]
        public string CodSottocommessa
        {
            get { return mCodSottocommessa; }
            set
            {
                if (mCodSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("CodSottocommessa");
                    mCodSottocommessa = value;
                    RaiseNotifyPropertyChanged("CodSottocommessa");
                }
            }
        }

        string mDescrizione;
        [Required]
        [Column(Name = "Descrizione")]
        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        #region Implementazione delle regole generali di validità delle istanze della classe

        /// <summary>
        /// Adds no rule to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion //Regole di validità


        #endregion //ITable implementation
    }

    /// <summary>
    /// Riga della tabella Analitica/SottoCentriDiCosto, utilizzata per l'apertura
    /// del form di tipo CardList
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SottoCentriDiCostoEntity : AbstractCardEntity
    {
        #region ITable implementation

        /// <summary>
        /// Backing field for the sub-cost-centre code. RigaSottocentro.CodSottoCdc uses the same
        /// column name, CodSottoCdc.
        /// </summary>
        string mCodSottoCdc;
        [Required]
        [Column(Name = "CodSottoCdc")]
        [DataMember]
        public string CodSottoCdc
        {
            get { return mCodSottoCdc; }
            set
            {
                if (mCodSottoCdc != value)
                {
                    RaiseNotifyPropertyChanging("CodSottoCdc");
                    mCodSottoCdc = value;
                    RaiseNotifyPropertyChanged("CodSottoCdc");
                }
            }
        }

        string mDescrizione;
        [Required]
        [Column(Name = "Descrizione")]
        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        #region Implementazione delle regole generali di validità delle istanze della classe

        /// <summary>
        /// Adds no rule to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion //Regole di validità


        #endregion //ITable implementation
    }

    /// <summary>
    /// Riga delle unità di business, utilizzata per l'apertura
    /// del form di tipo CardList
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UnitaBusinessEntity : AbstractCardEntity
    {
        #region ITable implementation

        /// <summary>
        /// Backing field for the business unit code. Like every other property of this class, it
        /// changes only through the notifying setter.
        /// </summary>
        string mCodUnitaBusiness;
        [Required]
        [Column(Name = "CodUnitaBusiness")]
        [DataMember]
        public string CodUnitaBusiness
        {
            get { return mCodUnitaBusiness; }
            set
            {
                if (mCodUnitaBusiness != value)
                {
                    RaiseNotifyPropertyChanging("CodUnitaBusiness");
                    mCodUnitaBusiness = value;
                    RaiseNotifyPropertyChanged("CodUnitaBusiness");
                }
            }
        }

        string mDescrizione;
        [Required]
        [Column(Name = "Descrizione")]
        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        #region Implementazione delle regole generali di validità delle istanze della classe

        /// <summary>
        /// Adds no rule to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion //Regole di validità


        #endregion //ITable implementation
    }

    /// <summary>
    /// Riga della tabella Commesse/LineeProdoto, utilizzata per l'apertura
    /// del form di tipo CardList
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class LineeProdottoEntity : AbstractCardEntity
    {
        #region ITable implementation

        /// <summary>
        /// Backing field for the product line code, mapped to the column CodLineaProdotto.
        /// </summary>
        string mCodLineaProdotto;
        [Required]
        [Column(Name = "CodLineaProdotto")]
        [DataMember]
        public string CodLineaProdotto
        {
            get { return mCodLineaProdotto; }
            set
            {
                if (mCodLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("CodLineaProdotto");
                    mCodLineaProdotto = value;
                    RaiseNotifyPropertyChanged("CodLineaProdotto");
                }
            }
        }

        string mDescrizione;
        [Required]
        [Column(Name = "Descrizione")]
        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        #region Implementazione delle regole generali di validità delle istanze della classe

        /// <summary>
        /// Adds no rule to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion //Regole di validità


        #endregion //ITable implementation
    }

    /// <summary>
    /// Riga della tabella Analitica/CentriDiCosto
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CentriDiCostoEntity : AbstractCardEntity
    {
        /// <summary>
        /// Only SottoCdcMovimentati is created here. RigheSottocentri stays null until something
        /// assigns it, and OnIsValid reads it without a null check, so it must be set before
        /// validation runs.
        /// </summary>
        public CentriDiCostoEntity()
        {
            SottoCdcMovimentati = new Dictionary<string, bool>();
        }
        #region ITable implementation

        /// <summary>
        /// The property is named CodiceCdc but is mapped to the column CodCdc.
        /// RigaSottocentro.CodCdc uses that same column name.
        /// </summary>
        string mCodiceCdc;
        [Required]
        [Column(Name = "CodCdc")]
        [DataMember]
        public string CodiceCdc
        {
            get { return mCodiceCdc; }
            set
            {
                if (mCodiceCdc != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCdc");
                    mCodiceCdc = value;
                    RaiseNotifyPropertyChanged("CodiceCdc");
                }
            }
        }

        string mDescrizione;
        [Required]
        [Column(Name = "Descrizione")]
        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Enum value types compare with !=, so reassigning the current value raises nothing. A new
        /// instance holds the enum's default (zero) member until it is set.
        /// </summary>
        Enum.TipoCentroDiCosto mTipoCentroDiCosto;
        /// <summary>
        /// Tipo di centro di costo
        /// </summary>
        [DataMember]
        [Column(Name = "TipoCentroDiCosto")]
        public Enum.TipoCentroDiCosto TipoCentroDiCosto
        {
            get { return mTipoCentroDiCosto; }
            set
            {
                if (mTipoCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("TipoCentroDiCosto");
                    mTipoCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("TipoCentroDiCosto");
                }
            }
        }

        /// <summary>
        /// Same pattern as the other enum-backed properties, applied to TipoRipartoCdcCom.
        /// </summary>
        Enum.TipoRipartoCdcCom mTipoRiparto;
        /// <summary>
        /// Tipo di riparto per commessa del centro di costo/di raccolta
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiparto")]
        public Enum.TipoRipartoCdcCom TipoRiparto
        {
            get { return mTipoRiparto; }
            set
            {
                if (mTipoRiparto != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiparto");
                    mTipoRiparto = value;
                    RaiseNotifyPropertyChanged("TipoRiparto");
                }
            }
        }

        /// <summary>
        /// Unlike the code and description, this property has no Required attribute, so null or
        /// empty is accepted here.
        /// </summary>
        string mResponsabile;
        /// <summary>
        /// Responsabile del centro di costo
        /// </summary>
        [DataMember]
        [Column(Name = "Responsabile")]
        public string Responsabile
        {
            get { return mResponsabile; }
            set
            {
                if (mResponsabile != value)
                {
                    RaiseNotifyPropertyChanging("Responsabile");
                    mResponsabile = value;
                    RaiseNotifyPropertyChanged("Responsabile");
                }
            }
        }


        /// <summary>
        /// Has no Column attribute, so the sub-centre rows are not a column of this table. They
        /// form a child collection of RigaSottocentro items, carried through serialization and
        /// checked by OnIsValid.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaSottocentro> RigheSottocentri { get; set; }

        /// <summary>
        /// Created empty by the constructor and has no Column attribute. No code in this class
        /// reads or writes its entries.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public Dictionary<string, bool> SottoCdcMovimentati { get; set; }

        #region Implementazione delle regole generali di validità delle istanze della classe

        /// <summary>
        /// Runs three checks in this order: a blank code on any row, duplicate codes across rows,
        /// and more than one default row. For example, rows [A default, A, blank default] produce a
        /// blank-code error for row 3 and a duplicate error for A. That set also has two defaults,
        /// so Count is 2 and the third error is added.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Collects the per-row rules so that one CheckValidationRules call can apply them all
            // to the collection.
            Pellarex.EstroAF.RowValidations rowValidations = new Pellarex.EstroAF.RowValidations();

            // A true predicate marks the row as invalid. IsNullOrWhiteSpace treats null, "" and "
            // " alike, and the row position pos is handed to MessageItem along with the "Riga {0}"
            // template.
            rowValidations.Add(new Pellarex.EstroAF.RowValidation<RigaSottocentro>
            {
                Predicate = (row) => string.IsNullOrWhiteSpace(row.CodSottoCdc),
                Message = (row, pos) => new Pellarex.EstroAF.MessageItem("Riga {0}: Inserire un sottocentro di costo", -1, MessageType.Error, pos)
            });

            // Applies every collected rule to each row of RigheSottocentri and appends any
            // resulting messages to messageList.
            RigheSottocentri.CheckValidationRules(rowValidations, messageList);

            // The duplicate check looks the column up by the string "CodSottoCdc". Renaming that
            // property or column without updating this literal would break the match.
            RigheSottocentri.CheckDuplicatedValueRule(
                "CodSottoCdc",
                new MessageItem("Sottocentro di costo duplicato", -1),
                messageList);

            // Deve esserci al massimo un sottocentro di default
            if (RigheSottocentri.Count(r => r.Default) > 1)
                messageList.Add(new MessageItem("Non è possibile inserire due sottocentri di default", -1, MessageType.Error));
        }


        #endregion //Regole di validità


        #endregion //ITable implementation
    }

    /// <summary>
    /// Riga della tabella Analitica/CdcSottocdc
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaSottocentro : AbstractUpdatableEntity
    {
        #region ITable implementation

        /// <summary>
        /// Code of the owning cost centre. It uses the same column name, CodCdc, that
        /// CentriDiCostoEntity.CodiceCdc maps to.
        /// </summary>
        string mCodCdc;
        /// <summary>
        /// Codice centro di costo
        /// </summary>
        [DataMember]
        [Column(Name = "CodCdc")]
        public string CodCdc
        {
            get { return mCodCdc; }
            set
            {
                if (mCodCdc != value)
                {
                    RaiseNotifyPropertyChanging("CodCdc");
                    mCodCdc = value;
                    RaiseNotifyPropertyChanged("CodCdc");
                }
            }
        }

        /// <summary>
        /// A non-nullable int, so a row that was never assigned reads 0.
        /// </summary>
        int mIdRiga;
        /// <summary>
        /// Id riga sottocentro
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Has no Required attribute here. The owning CentriDiCostoEntity rejects blank values and
        /// duplicates of this code among its rows.
        /// </summary>
        string mCodSottoCdc;
        /// <summary>
        /// Codice sottocentro di costo
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCdc")]
        public string CodSottoCdc
        {
            get { return mCodSottoCdc; }
            set
            {
                if (mCodSottoCdc != value)
                {
                    RaiseNotifyPropertyChanging("CodSottoCdc");
                    mCodSottoCdc = value;
                    RaiseNotifyPropertyChanged("CodSottoCdc");
                }
            }
        }

        /// <summary>
        /// Description of the sub-centre row. No rule in this document checks it.
        /// </summary>
        string mDescrizione;
        /// <summary>
        /// Descrizione sottocentro
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// No rule on the row limits this flag. The owning cost centre rejects a row set in which
        /// more than one row has it set to true.
        /// </summary>
        bool mDefault;
        /// <summary>
        /// Seleziona quale sottocentro di default
        /// </summary>
        [DataMember]
        [Column(Name = "Default")]
        public bool Default
        {
            get { return mDefault; }
            set
            {
                if (mDefault != value)
                {
                    RaiseNotifyPropertyChanging("Default");
                    mDefault = value;
                    RaiseNotifyPropertyChanged("Default");
                }
            }
        }

        #endregion //ITable implementation
    }

    /// <summary>
    /// Istanza di una riga di Analitica/ModelliRiparto
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ModelliDiRipartoEntity : AbstractCardEntity
    {
        /// <summary>
        /// Costruttore pubblico dell'entità
        /// </summary>
        public ModelliDiRipartoEntity()
        {
            // Only RigheConti and ListRigheContiAbbinati are created here. RigheModello stays null
            // until assigned, and OnIsValid calls Count() on it, so it must be set first.
            RigheConti = new ObservableList<RigaContiModello>();
            ListRigheContiAbbinati = new List<RigaContiModello>();
        }

        #region Implementazione delle regole generali di validità delle istanze della classe

        /// <summary>
        /// The model is valid only with at least one row: 0 rows adds one message, while 1 or more
        /// rows add nothing. This message is built with the two-argument MessageItem constructor
        /// and no explicit MessageType, unlike the default-row error in CentriDiCostoEntity.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (RigheModello.Count() == 0)
                messageList.Add(new MessageItem("Perché il modello di riparto sia valido occorre inserire almeno una riga", -1));
        }

        #endregion //Regole di validità dell'istanza rispetto all'archivio di database

        /// <summary>
        /// Righe della tabella Analitica/ModelliRiparto
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaModello> RigheModello { get; set; }

        #region ITable implementation

        /// <summary>
        /// Unlike Descrizione, the code has no Required attribute.
        /// </summary>
        string mCodRiparto;
        /// <summary>
        /// Codice modello di riparto
        /// </summary>
        [DataMember]
        [Column(Name = "CodRiparto")]
        public string CodRiparto
        {
            get { return mCodRiparto; }
            set
            {
                if (mCodRiparto != value)
                {
                    RaiseNotifyPropertyChanging("CodRiparto");
                    mCodRiparto = value;
                    RaiseNotifyPropertyChanged("CodRiparto");
                }
            }
        }

        string mDescrizione;
        /// <summary>
        /// Descrizione modello di riparto
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Mapped to the column Tiporipartizione, spelled with a lowercase r, which differs in case
        /// from the property name.
        /// </summary>
        Enum.TipoRipartoAnalitico mTipoRipartizione;
        /// <summary>
        /// tipo di ripartizione analitica
        /// </summary>
        [DataMember]
        [Column(Name = "Tiporipartizione")]
        public Enum.TipoRipartoAnalitico TipoRipartizione
        {
            get { return mTipoRipartizione; }
            set
            {
                if (mTipoRipartizione != value)
                {
                    RaiseNotifyPropertyChanging("TipoRipartizione");
                    mTipoRipartizione = value;
                    RaiseNotifyPropertyChanged("TipoRipartizione");
                }
            }
        }

        /// <summary>
        /// Has neither DataMember nor Column, so this list is not serialized or mapped. It exists
        /// only on the instance that created it.
        /// </summary>
        ObservableList<RigaContiModello> mRigheConti;
        /// <summary>
        /// Serve per la corretta gestione delle validità delle righe dei conti abbinati al modello di riparto
        /// </summary>
        public ObservableList<RigaContiModello> RigheConti
        {
            get { return mRigheConti; }
            set
            {
                // Compares references. Assigning a new list with the same contents still notifies,
                // while adding to or removing from the current list does not fire this setter.
                // Only PropertyChanged is raised here; there is no PropertyChanging.
                if (!ReferenceEquals(this.mRigheConti, value))
                {
                    this.mRigheConti = value;
                    RaiseNotifyPropertyChanged("RigheConti");
                }
            }
        }

        /// <summary>
        /// Marked DataMember but has no Column attribute, so it is serialized but not mapped to a
        /// table column.
        /// </summary>
        bool mAbilitaGestioneDateValidita;
        /// <summary>
        /// Se true il riparto può essere effettuato anche mediante la specifica di date di validità
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get { return mAbilitaGestioneDateValidita; }
            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }

        /// <summary>
        /// A plain List with no change notification. It is serialized, whereas RigheConti, which
        /// has the same element type, is not.
        /// </summary>
        [DataMember]
        public List<RigaContiModello> ListRigheContiAbbinati { get; set; }
        #endregion //ITable implementation
    }
    #endregion //Entità di appoggio utilizzate SuiteGestionale
}
