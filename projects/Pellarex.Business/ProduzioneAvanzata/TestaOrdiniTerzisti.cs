/*
 * Extends the production order header with a second set of columns, each prefixed OrdineTerzista_,
 * that describe a linked subcontractor order row, so one instance carries both the inherited
 * header fields and that row. Property names and Column names share the prefix. This keeps them
 * apart from inherited columns with the same base name, such as CodArt versus
 * OrdineTerzista_CodArt. Every setter repeats the base pattern: skip when equal, otherwise raise
 * changing, assign, then raise changed, with the prefixed property name as the notification
 * string. Beyond mirroring the header, it adds row-level data the header lacks: row id, row
 * number, document date, unit of measure and a relation string.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Rappresenta un ordine di materiali verso un terzista
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class TestaOrdiniTerzisti : TestaOrdiniProduzione
    {
        /// <summary>
        /// String read as-is from the OrdineTerzista_Relation column; null until set, and no format
        /// is checked here.
        /// </summary>
        private string mOrdineTerzista_Relation;
        /// <summary>
        /// Ottiene o imposta la relazione
        /// </summary>
        [DataMember(), Column(Name = "OrdineTerzista_Relation")]
        public string OrdineTerzista_Relation
        {
            get { return mOrdineTerzista_Relation; }
            set
            {
                // Reassigning an equal string value raises no notification and keeps the existing
                // instance.
                if (mOrdineTerzista_Relation != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_Relation");
                    mOrdineTerzista_Relation = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_Relation");
                }
            }
        }
        /// <summary>
        /// Subcontractor order document id, separate from the inherited IdDocumento. Both default
        /// to 0, so an unset value and a stored 0 look the same.
        /// </summary>
        private int mOrdineTerzista_IdDocumento;
        /// <summary>
        /// Ottiene o imposta l'id documento
        /// </summary>
        [DataMember(), Column(Name = "OrdineTerzista_IdDoc")]
        public int OrdineTerzista_IdDocumento
        {
            get { return mOrdineTerzista_IdDocumento; }
            set
            {
                if (mOrdineTerzista_IdDocumento != value)
                {
                    // The notification carries the prefixed name, so a listener watching the
                    // inherited IdDocumento is not told when OrdineTerzista_IdDocumento changes,
                    // and the reverse also holds.
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_IdDocumento");
                    mOrdineTerzista_IdDocumento = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_IdDocumento");
                }
            }
        }
        /// <summary>
        /// Row id from OrdineTerzista_IdRiga. The base header has no row-level field, so this and
        /// OrdineTerzista_NrRiga are the row identifiers on the entity.
        /// </summary>
        private int mOrdineTerzista_IdRiga;
        /// <summary>
        /// Ottiene o imposta l'id riga
        /// </summary>
        [DataMember(), Column(Name = "OrdineTerzista_IdRiga")]
        public int OrdineTerzista_IdRiga
        {
            get { return mOrdineTerzista_IdRiga; }
            set
            {
                if (mOrdineTerzista_IdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_IdRiga");
                    mOrdineTerzista_IdRiga = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_IdRiga");
                }
            }
        }
        /// <summary>
        /// Row number, stored independently of the row id above. The two ints are never compared,
        /// so for example id 57 with number 3 is accepted.
        /// </summary>
        private int mOrdineTerzista_NrRiga;
        /// <summary>
        /// Ottiene o imposta il numero riga
        /// </summary>
        [DataMember(), Column(Name = "OrdineTerzista_NrRiga")]
        public int OrdineTerzista_NrRiga
        {
            get { return mOrdineTerzista_NrRiga; }
            set
            {
                if (mOrdineTerzista_NrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_NrRiga");
                    mOrdineTerzista_NrRiga = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_NrRiga");
                }
            }
        }
        /// <summary>
        /// The file has no using System directive, so the type is written fully qualified. Defaults
        /// to DateTime.MinValue until set.
        /// </summary>
        private System.DateTime mOrdineTerzista_DataRegistrazione;
        /// <summary>
        /// Ottiene o imposta la data registrazione
        /// </summary>
        [DataMember(), Column(Name = "OrdineTerzista_DataRegistrazione")]
        public System.DateTime OrdineTerzista_DataRegistrazione
        {
            get { return mOrdineTerzista_DataRegistrazione; }
            set
            {
                // Ticks-only comparison, as in the base: the same instant with a different Kind
                // counts as unchanged and is not stored.
                if (mOrdineTerzista_DataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_DataRegistrazione");
                    mOrdineTerzista_DataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_DataRegistrazione");
                }
            }
        }
        /// <summary>
        /// Document date column with no counterpart in the base entity, which exposes only a
        /// registration date.
        /// </summary>
        private System.DateTime mOrdineTerzista_DataDocumento;
        /// <summary>
        /// Ottiene o imposta la data documento
        /// </summary>
        [DataMember(), Column(Name = "OrdineTerzista_DataDocumento")]
        public System.DateTime OrdineTerzista_DataDocumento
        {
            get { return mOrdineTerzista_DataDocumento; }
            set
            {
                if (mOrdineTerzista_DataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_DataDocumento");
                    mOrdineTerzista_DataDocumento = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_DataDocumento");
                }
            }
        }
        /// <summary>
        /// Null until set. It is kept apart from the inherited NumeroDocumento, so the header
        /// number and the subcontractor order number can both be present on one instance.
        /// </summary>
        private string mOrdineTerzista_NumeroDocumento;
        /// <summary>
        /// Ottiene o imposta il numero documento
        /// </summary>
        [DataMember(), Column(Name = "OrdineTerzista_NumeroDocumento")]
        public string OrdineTerzista_NumeroDocumento
        {
            get { return mOrdineTerzista_NumeroDocumento; }
            set
            {
                if (mOrdineTerzista_NumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_NumeroDocumento");
                    mOrdineTerzista_NumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_NumeroDocumento");
                }
            }
        }
        /// <summary>
        /// Article code from OrdineTerzista_CodArt. The inherited ProdottoFinito reads the
        /// unprefixed CodArt, so the two codes may differ on the same instance.
        /// </summary>
        private string mOrdineTerzista_ProdottoFinito;
        /// <summary>
        /// Ottiene o imposta il codice articolo
        /// </summary>
        [DataMember, Column(Name="OrdineTerzista_CodArt")]
        public string OrdineTerzista_ProdottoFinito
        {
            get { return mOrdineTerzista_ProdottoFinito; }
            set
            {
                if (mOrdineTerzista_ProdottoFinito != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_ProdottoFinito");
                    mOrdineTerzista_ProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_ProdottoFinito");
                }
            }
        }
        private string mOrdineTerzista_Descrizione;
        /// <summary>
        /// Ottiene o imposta la descrizione
        /// </summary>
        [DataMember, Column(Name="OrdineTerzista_Descrizione")]
        public string OrdineTerzista_Descrizione
        {
            get { return mOrdineTerzista_Descrizione; }
            set
            {
                if (mOrdineTerzista_Descrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_Descrizione");
                    mOrdineTerzista_Descrizione = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_Descrizione");
                }
            }
        }
        /// <summary>
        /// Unit of measure code from OrdineTerzista_CodUnMis. Neither this class nor its base
        /// stores any other unit, so the quantities on the entity carry no unit of their own.
        /// </summary>
        private string mOrdineTerzista_UnitaMisura;
        /// <summary>
        /// Ottiene o imposta l'unità di misura
        /// </summary>
        [DataMember, Column(Name="OrdineTerzista_CodUnMis")]
        public string OrdineTerzista_UnitaMisura
        {
            get { return mOrdineTerzista_UnitaMisura; }
            set
            {
                if (mOrdineTerzista_UnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_UnitaMisura");
                    mOrdineTerzista_UnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_UnitaMisura");
                }
            }
        }
        /// <summary>
        /// Starts at 0 until set, independently of the inherited QuantitaDaProdurre.
        /// </summary>
        private decimal mOrdineTerzista_QuantitaDaProdurre;
        /// <summary>
        /// Ottiene o imposta la quantità da produrre
        /// </summary>
        [DataMember, Column(Name="OrdineTerzista_QtaDaProdurre")]
        public decimal OrdineTerzista_QuantitaDaProdurre
        {
            get { return mOrdineTerzista_QuantitaDaProdurre; }
            set
            {
                // Decimal comparison ignores scale. With 10 stored, assigning 10.000 raises
                // nothing, and the stored 10 keeps its scale.
                if (mOrdineTerzista_QuantitaDaProdurre != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_QuantitaDaProdurre");
                    mOrdineTerzista_QuantitaDaProdurre = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_QuantitaDaProdurre");
                }
            }
        }
        /// <summary>
        /// Not tied to OrdineTerzista_QuantitaDaProdurre, so a produced quantity above the quantity
        /// to produce is stored as given.
        /// </summary>
        private decimal mOrdineTerzista_QuantitaProdotta;
        /// <summary>
        /// Ottiene o imposta la quantità prodotta
        /// </summary>
        [DataMember, Column(Name="OrdineTerzista_QtaProdotta")]
        public decimal OrdineTerzista_QuantitaProdotta
        {
            get { return mOrdineTerzista_QuantitaProdotta; }
            set
            {
                if (mOrdineTerzista_QuantitaProdotta != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_QuantitaProdotta");
                    mOrdineTerzista_QuantitaProdotta = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_QuantitaProdotta");
                }
            }
        }
        /// <summary>
        /// DateTime.MinValue until set, and unrelated to the inherited DataPresuntaConsegna.
        /// </summary>
        private System.DateTime mOrdineTerzista_DataPresuntaConsegna;
        /// <summary>
        /// Ottiene o imposta la data presunta di consegna
        /// </summary>
        [DataMember, Column(Name="OrdineTerzista_DataPresConsegna")]
        public System.DateTime OrdineTerzista_DataPresuntaConsegna
        {
            get { return mOrdineTerzista_DataPresuntaConsegna; }
            set
            {
                if (mOrdineTerzista_DataPresuntaConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_DataPresuntaConsegna");
                    mOrdineTerzista_DataPresuntaConsegna = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_DataPresuntaConsegna");
                }
            }
        }
        /// <summary>
        /// Same enum type as the inherited StatoOrdine, so header and subcontractor order states
        /// use one set of values; defaults to underlying value 0.
        /// </summary>
        private StatoChiusuraDocumento mOrdineTerzista_StatoOrdine;
        /// <summary>
        /// Ottiene o imposta lo stato dell'ordine
        /// </summary>
        [DataMember, Column(Name="OrdineTerzista_StatoOrdine")]
        public StatoChiusuraDocumento OrdineTerzista_StatoOrdine
        {
            get { return mOrdineTerzista_StatoOrdine; }
            set
            {
                // Compared on the underlying enum value, like the inherited StatoOrdine setter.
                if (mOrdineTerzista_StatoOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_StatoOrdine");
                    mOrdineTerzista_StatoOrdine = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_StatoOrdine");
                }
            }
        }
        /// <summary>
        /// Revision index from OrdineTerzista_IdRevisioneDistinta, held next to the inherited
        /// IdRevisione read from IdRevisioneDistinta; both start at 0.
        /// </summary>
        private int mOrdineTerzista_IdRevisione;
        /// <summary>
        /// Ottiene o imposta l'indice di revisione
        /// </summary>
        [DataMember, Column(Name="OrdineTerzista_IdRevisioneDistinta")]
        public int OrdineTerzista_IdRevisione
        {
            get { return mOrdineTerzista_IdRevisione; }
            set
            {
                if (mOrdineTerzista_IdRevisione != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineTerzista_IdRevisione");
                    mOrdineTerzista_IdRevisione = value;
                    this.RaiseNotifyPropertyChanged("OrdineTerzista_IdRevisione");
                }
            }
        }

        /// <summary>
        /// Inizializza una nuova istanza della classe TestaOrdiniTerzisti
        /// </summary>
        public TestaOrdiniTerzisti()
            : base()
        { }
    }
}
