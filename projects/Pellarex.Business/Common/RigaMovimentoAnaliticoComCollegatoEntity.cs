/*
 * Holds one analytic movement row together with the identifiers and numbers of a linked row, as a
 * set of properties over private backing fields. Each property is bound to a storage column
 * through its Column attribute and, except TipoMovimento, to a short serialized member name
 * through DataMember. Most setters compare the incoming value with the stored one and, only when
 * they differ, call the inherited RaiseNotifyPropertyChanging, assign the field, then call
 * RaiseNotifyPropertyChanged. The two Segno properties are auto-properties and raise no
 * notifications. TipoMovimento is serialized through its backing field rather than through the
 * property.
 */
using System;

using Pellarex.Enum;
using Pellarex.EstroAF;

using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// The serialized member names are opaque codes numbered RMACom01 to RMACom33, so a property
    /// can be renamed without changing the wire format. Changing a Name or this Namespace changes
    /// what a peer must send and expect.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaMovimentoAnaliticoComCollegatoEntity : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields start at their type defaults until a setter runs. That means 0 for the
        /// int and decimal fields and null for the strings, so an unset code cannot be told apart
        /// from a null one.
        /// </summary>
        private int mIdMovCommessa;
        private int mIdRiga;
        private int mNrRiga;
        /// <summary>
        /// The four Link fields form two id/number pairs. Nothing in this class keeps a pair
        /// consistent, so each value is set on its own.
        /// </summary>
        private int mLinkIdRigaPrimaNota;
        private int mLinkNrRigaPrimaNota;
        private int mLinkIdRiga;
        private int mLinkNrRiga;
        private string mCodCommessa;
        private string mCodSottoCommessa;
        private string mContoAnalitico;
        private string mDescrizioneContoAnalitico;
        private decimal mCostoVB;
        private decimal mRicavoVB;
        private string mCommento;
        private string mCodUnitaBusiness;
        private string mCodLineaProdotto;
        private string mCodUnitaMisura;
        private decimal mQuantita;
        private string mArticolo;
        private string mOperaio;
        private string mRuolo;
        private string mMacchina;
        private string mLavorazioneInterna;
        private string mLavorazioneEsterna;
        private decimal mCostoUnitario;
        private int mOre;
        private string mCategoriaMerceologica;
        private string mDescrizioneLinkIdRiga;
        /// <summary>
        /// An unset competence date holds DateTime.MinValue, not null, because the field is a
        /// non-nullable DateTime.
        /// </summary>
        private DateTime mDataCompetenza;
        private string mCausaleAnalitica;
        /// <summary>
        /// DataMember sits on this private field, not on the TipoMovimento property. The serializer
        /// therefore reads and writes the field directly, and deserialization fills it without
        /// raising any change notification.
        /// </summary>
        [DataMember(Name = "RMACom33")]
        private Pellarex.Enum.TipoMovimentoAnalitico mTipoMovimento;
        /// <summary>
        /// Every notifying property follows this shape, and a new property should copy it to keep
        /// notifications consistent. A value equal to the current one is ignored entirely, so
        /// assigning the same id twice raises no events.
        /// </summary>
        [DataMember(Name = "RMACom01", IsRequired = false)]
        [Column(Name = "IdMovCommessa")]
        public int IdMovCommessa
        {
            get { return this.mIdMovCommessa; }
            set
            {
                // Without this guard, every assignment would raise both notifications, even when
                // nothing changed.
                if (this.mIdMovCommessa != value)
                {
                    // Changing is raised before the field is written, so a listener that reads
                    // IdMovCommessa at that point still sees the old value. Changed is raised
                    // after the write, when the getter returns the new one.
                    this.RaiseNotifyPropertyChanging("IdMovCommessa");
                    this.mIdMovCommessa = value;
                    this.RaiseNotifyPropertyChanged("IdMovCommessa");
                }
            }
        }

        /// <summary>
        /// Whenever this entity is populated from the mapped source, IdRiga holds whatever that
        /// source supplies. The class itself assigns no identifiers and checks no uniqueness.
        /// </summary>
        [DataMember(Name = "RMACom02", IsRequired = false)]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return this.mIdRiga; }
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

        [DataMember(Name = "RMACom03", IsRequired = false)]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return this.mNrRiga; }
            set
            {
                if (this.mNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        [DataMember(Name = "RMACom04", IsRequired = false)]
        [Column(Name = "LinkIdRigaPrimaNota")]
        public int LinkIdRigaPrimaNota
        {
            get { return this.mLinkIdRigaPrimaNota; }
            set
            {
                if (this.mLinkIdRigaPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("LinkIdRigaPrimaNota");
                    this.mLinkIdRigaPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("LinkIdRigaPrimaNota");
                }
            }
        }

        [DataMember(Name = "RMACom05", IsRequired = false)]
        [Column(Name = "LinkNrRigaPrimaNota")]
        public int LinkNrRigaPrimaNota
        {
            get { return this.mLinkNrRigaPrimaNota; }
            set
            {
                if (this.mLinkNrRigaPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("LinkNrRigaPrimaNota");
                    this.mLinkNrRigaPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("LinkNrRigaPrimaNota");
                }
            }
        }

        [DataMember(Name = "RMACom06", IsRequired = false)]
        [Column(Name = "LinkIdRiga")]
        public int LinkIdRiga
        {
            get { return this.mLinkIdRiga; }
            set
            {
                if (this.mLinkIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("LinkIdRiga");
                    this.mLinkIdRiga = value;
                    this.RaiseNotifyPropertyChanged("LinkIdRiga");
                }
            }
        }

        [DataMember(Name = "RMACom07", IsRequired = false)]
        [Column(Name = "LinkNrRiga")]
        public int LinkNrRiga
        {
            get { return this.mLinkNrRiga; }
            set
            {
                if (this.mLinkNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("LinkNrRiga");
                    this.mLinkNrRiga = value;
                    this.RaiseNotifyPropertyChanged("LinkNrRiga");
                }
            }
        }

        /// <summary>
        /// IsRequired = false on every member lets a serialized payload omit this code. In that
        /// case the field keeps its default, null.
        /// </summary>
        [DataMember(Name = "RMACom08", IsRequired = false)]
        [Column(Name = "CodCommessa")]
        public string CodCommessa
        {
            get { return this.mCodCommessa; }
            set
            {
                // String != compares by value, ordinally and case-sensitively. Changing "ABC" to
                // "abc", or null to "", therefore raises both notifications, while assigning an
                // equal string built elsewhere raises none.
                if (this.mCodCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCommessa");
                    this.mCodCommessa = value;
                    this.RaiseNotifyPropertyChanged("CodCommessa");
                }
            }
        }

       
        [DataMember(Name = "RMACom09", IsRequired = false)]
        [Column(Name = "CodSottoCommessa")]
        public string CodSottoCommessa
        {
            get { return this.mCodSottoCommessa; }
            set
            {
                if (this.mCodSottoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodSottoCommessa");
                    this.mCodSottoCommessa = value;
                    this.RaiseNotifyPropertyChanged("CodSottoCommessa");
                }
            }
        }

        /// <summary>
        /// The column name CodContoAnalitico differs from the property name. Notifications carry
        /// the property name "ContoAnalitico", so listeners must not key on column names.
        /// </summary>
        [DataMember(Name = "RMACom10", IsRequired = false)]
        [Column(Name = "CodContoAnalitico")]
        public string ContoAnalitico
        {
            get { return this.mContoAnalitico; }
            set
            {
                if (this.mContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnalitico");
                    this.mContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged("ContoAnalitico");
                }
            }
        }
        
        /// <summary>
        /// This property maps to the column Descrizione, while its notifications use
        /// "DescrizioneContoAnalitico".
        /// </summary>
        [DataMember(Name = "RMACom11", IsRequired = false)]
        [Column(Name = "Descrizione")]
        public string DescrizioneContoAnalitico
        {
            get { return this.mDescrizioneContoAnalitico; }
            set
            {
                if (this.mDescrizioneContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneContoAnalitico");
                    this.mDescrizioneContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneContoAnalitico");
                }
            }
        }

        /// <summary>
        /// Decimal comparison is numeric and ignores scale. Setting 1.00m over a stored 1.0m counts
        /// as no change, so the field keeps 1.0m and no notification fires.
        /// </summary>
        [DataMember(Name = "RMACom12", IsRequired = false)]
        [Column(Name = "CostoVB")]
        public decimal CostoVB
        {
            get { return this.mCostoVB; }
            set
            {
                if (this.mCostoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoVB");
                    this.mCostoVB = value;
                    this.RaiseNotifyPropertyChanged("CostoVB");
                }
            }
        }

        /// <summary>
        /// Cost and revenue are independent fields. No setter here checks their sign or requires
        /// one of them to be zero.
        /// </summary>
        [DataMember(Name = "RMACom13", IsRequired = false)]
        [Column(Name = "RicavoVB")]
        public decimal RicavoVB
        {
            get { return this.mRicavoVB; }
            set
            {
                if (this.mRicavoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("RicavoVB");
                    this.mRicavoVB = value;
                    this.RaiseNotifyPropertyChanged("RicavoVB");
                }
            }
        }

        /// <summary>
        /// StringLen(50) is only metadata: this setter itself accepts a string of any length and
        /// stores it unchanged.
        /// </summary>
        [DataMember(Name = "RMACom14", IsRequired = false)]
        [Column(Name = "Commento")]
        [StringLen(50)]
        public string Commento
        {
            get { return this.mCommento; }
            set
            {
                if (this.mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    this.mCommento = value;
                    this.RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// The business unit, product line and unit-of-measure codes follow the same
        /// notify-on-change pattern. None of their values is checked against anything inside this
        /// class.
        /// </summary>
        [DataMember(Name = "RMACom15", IsRequired = false)]
        [Column(Name = "CodUnitaBusiness")]
        public string CodUnitaBusiness
        {
            get { return this.mCodUnitaBusiness; }
            set
            {
                if (this.mCodUnitaBusiness != value)
                {
                    this.RaiseNotifyPropertyChanging("CodUnitaBusiness");
                    this.mCodUnitaBusiness = value;
                    this.RaiseNotifyPropertyChanged("CodUnitaBusiness");
                }
            }
        }

        [DataMember(Name = "RMACom16", IsRequired = false)]
        [Column(Name = "CodLineaProdotto")]
        public string CodLineaProdotto
        {
            get { return this.mCodLineaProdotto; }
            set
            {
                if (this.mCodLineaProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodLineaProdotto");
                    this.mCodLineaProdotto = value;
                    this.RaiseNotifyPropertyChanged("CodLineaProdotto");
                }
            }
        }

        [DataMember(Name = "RMACom17", IsRequired = false)]
        [Column(Name = "CodUnitaMisura")]
        public string CodUnitaMisura
        {
            get { return this.mCodUnitaMisura; }
            set
            {
                if (this.mCodUnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("CodUnitaMisura");
                    this.mCodUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("CodUnitaMisura");
                }
            }
        }

        /// <summary>
        /// The property Quantita is bound to the column Qta. As with the other decimals, a change
        /// of scale alone, such as 5m to 5.000m, is not treated as a change.
        /// </summary>
        [DataMember(Name = "RMACom18", IsRequired = false)]
        [Column(Name = "Qta")]
        public decimal Quantita
        {
            get { return this.mQuantita; }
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
        /// The Articolo, Operaio, Ruolo, Macchina and both Lavorazione properties map to columns
        /// named Cod plus an abbreviation. Their notifications still use the property names.
        /// </summary>
        [DataMember(Name = "RMACom19", IsRequired = false)]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return this.mArticolo; }
            set
            {
                if (this.mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember(Name = "RMACom20", IsRequired = false)]
        [Column(Name = "CodOperaio")]
        public string Operaio
        {
            get { return this.mOperaio; }
            set
            {
                if (this.mOperaio != value)
                {
                    this.RaiseNotifyPropertyChanging("Operaio");
                    this.mOperaio = value;
                    this.RaiseNotifyPropertyChanged("Operaio");
                }
            }
        }

        [DataMember(Name = "RMACom21", IsRequired = false)]
        [Column(Name = "CodRuolo")]
        public string Ruolo
        {
            get { return this.mRuolo; }
            set
            {
                if (this.mRuolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Ruolo");
                    this.mRuolo = value;
                    this.RaiseNotifyPropertyChanged("Ruolo");
                }
            }
        }

        [DataMember(Name = "RMACom22", IsRequired = false)]
        [Column(Name = "CodMacchina")]
        public string Macchina
        {
            get { return this.mMacchina; }
            set
            {
                if (this.mMacchina != value)
                {
                    this.RaiseNotifyPropertyChanging("Macchina");
                    this.mMacchina = value;
                    this.RaiseNotifyPropertyChanged("Macchina");
                }
            }
        }

        [DataMember(Name = "RMACom23", IsRequired = false)]
        [Column(Name = "CodLavInterna")]
        public string LavorazioneInterna
        {
            get { return this.mLavorazioneInterna; }
            set
            {
                if (this.mLavorazioneInterna != value)
                {
                    this.RaiseNotifyPropertyChanging("LavorazioneInterna");
                    this.mLavorazioneInterna = value;
                    this.RaiseNotifyPropertyChanged("LavorazioneInterna");
                }
            }
        }

        [DataMember(Name = "RMACom24", IsRequired = false)]
        [Column(Name = "CodLavEsterna")]
        public string LavorazioneEsterna
        {
            get { return this.mLavorazioneEsterna; }
            set
            {
                if (this.mLavorazioneEsterna != value)
                {
                    this.RaiseNotifyPropertyChanging("LavorazioneEsterna");
                    this.mLavorazioneEsterna = value;
                    this.RaiseNotifyPropertyChanged("LavorazioneEsterna");
                }
            }
        }

        /// <summary>
        /// CostoUnitario is stored separately from Quantita and CostoVB. No property here derives
        /// one from the others, so updating Quantita does not recompute any cost.
        /// </summary>
        [DataMember(Name = "RMACom25", IsRequired = false)]
        [Column(Name = "CostoUnitario")]
        public decimal CostoUnitario
        {
            get { return this.mCostoUnitario; }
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
        /// Ore is an int, so the field cannot hold fractional hours. A caller with 7.5 hours must
        /// round or truncate before assigning.
        /// </summary>
        [DataMember(Name = "RMACom26", IsRequired = false)]
        [Column(Name = "Ore")]
        public int Ore
        {
            get { return this.mOre; }
            set
            {
                if (this.mOre != value)
                {
                    this.RaiseNotifyPropertyChanging("Ore");
                    this.mOre = value;
                    this.RaiseNotifyPropertyChanged("Ore");
                }
            }
        }
        
        /// <summary>
        /// The property CategoriaMerceologica is bound to the column CodMerc, with notifications
        /// under the full property name.
        /// </summary>
        [DataMember(Name = "RMACom27", IsRequired = false)]
        [Column(Name = "CodMerc")]
        public string CategoriaMerceologica
        {
            get { return this.mCategoriaMerceologica; }
            set
            {
                if (this.mCategoriaMerceologica != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaMerceologica");
                    this.mCategoriaMerceologica = value;
                    this.RaiseNotifyPropertyChanged("CategoriaMerceologica");
                }
            }
        }
        
        /// <summary>
        /// This descriptive text for the linked row is kept separately from LinkIdRiga. Changing
        /// LinkIdRiga does not update it.
        /// </summary>
        [DataMember(Name = "RMACom28", IsRequired = false)]
        [Column(Name = "DescrizioneLinkIdRiga")]
        public string DescrizioneLinkIdRiga
        {
            get { return this.mDescrizioneLinkIdRiga; }
            set
            {
                if (this.mDescrizioneLinkIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneLinkIdRiga");
                    this.mDescrizioneLinkIdRiga = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneLinkIdRiga");
                }
            }
        }

        /// <summary>
        /// DateTime comparison looks only at ticks and ignores Kind. Reassigning the same instant
        /// with a different DateTimeKind is therefore treated as unchanged, and the stored Kind
        /// stays as before.
        /// </summary>
        [DataMember(Name = "RMACom29", IsRequired = false)]
        [Column(Name = "DataCompetenza")]
        public DateTime DataCompetenza
        {
            get { return this.mDataCompetenza; }
            set
            {
                if (this.mDataCompetenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenza");
                    this.mDataCompetenza = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }

        /// <summary>
        /// The analytic reason code is a plain string. Its sign is carried separately by
        /// SegnoCausaleAnaliticaRigaOriginale, and nothing here keeps the two in step.
        /// </summary>
        [DataMember(Name = "RMACom30", IsRequired = false)]
        [Column(Name = "CodCausaleAnalitica")]
        public string CausaleAnalitica
        {
            get { return this.mCausaleAnalitica; }
            set
            {
                if (this.mCausaleAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    this.mCausaleAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// As auto-properties, this one and SegnoImportoRigaOriginale assign directly and never
        /// raise Changing or Changed. A listener relying on notifications will not observe their
        /// updates.
        /// </summary>
        [DataMember(Name = "RMACom31", IsRequired = false)]
        [Column(Name = "SegnoCausaleAnaliticaRigaOriginale")]
        public Segno SegnoCausaleAnaliticaRigaOriginale { get; set; }

        /// <summary>
        /// The row's amount sign is kept only in this value. The CostoVB and RicavoVB setters do
        /// not read or adjust it.
        /// </summary>
        [DataMember(Name = "RMACom32", IsRequired = false)]
        [Column(Name = "SegnoImportoRigaOriginale")]
        public Segno SegnoImportoRigaOriginale { get; set; }

        /// <summary>
        /// This property has no DataMember, so serialization skips it and uses the mTipoMovimento
        /// field under the name RMACom33. Storage mapping still goes through the property's Column
        /// attribute.
        /// </summary>
        [Column(Name = "TipoMovimento")]
        public Pellarex.Enum.TipoMovimentoAnalitico TipoMovimento
        {
            get { return mTipoMovimento; }
            set
            {
                // Enum values are compared by their underlying numbers, so two names sharing one
                // number count as equal and raise nothing.
                if (mTipoMovimento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoMovimento");
                    mTipoMovimento = value;
                    this.RaiseNotifyPropertyChanged("TipoMovimento");
                }
            }
        }
    }
}
