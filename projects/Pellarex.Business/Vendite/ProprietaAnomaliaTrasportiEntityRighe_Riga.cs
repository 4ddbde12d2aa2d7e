/*
 * Represents one settings row held in ProprietaDocumentiResiEntity.Righe, carrying a TipoDocumento
 * code with its description, row ids, two property codes, the CodCausaleMagazzino and CodDep
 * fields, TipoLista, CodPagamentoNC and SezionaleIva. Every property follows one pattern: a
 * private backing field, DataMember for data-contract serialization, Column naming its column, and
 * a setter that raises changing, stores the value and raises changed only when the value differs.
 * The owning entity validates these rows: CodProprietaDoc must not be blank, and TipoDocumento
 * must be non-zero and not repeated across rows.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProprietaAnomaliaTrasportiEntityRighe_Riga : AbstractUpdatableEntity
    {
        /// <summary>
        /// Zero means not set: ProprietaDocumentiResiEntity.OnIsValid reports an error for a row
        /// still holding 0, and it also checks that no two rows share a value.
        /// </summary>
        private short mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public short TipoDocumento
        {
            get => mTipoDocumento;
            set
            {
                // Equal values are skipped, so assigning 5 to a row that already holds 5 raises
                // neither event.
                if (mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    // The field changes between the two events, so changing handlers still read
                    // the old value and changed handlers read the new one.
                    mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Stored and serialized on its own; nothing in this class keeps it in step with
        /// TipoDocumento.
        /// </summary>
        private string mDescrTipoDocumento;
        [DataMember]
        [Column(Name = "DescrTipoDocumento")]
        public string DescrTipoDocumento
        {
            set
            {
                // String inequality compares content, so assigning an equal string from another
                // instance raises no events, while null and an empty string count as different
                // values.
                if (mDescrTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrTipoDocumento");
                    mDescrTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("DescrTipoDocumento");
                }
            }
            get => mDescrTipoDocumento;
        }

        /// <summary>
        /// IdRiga and NrRiga are plain stored integers; nothing in this class assigns, renumbers or
        /// checks them.
        /// </summary>
        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            set
            {
                if (mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
            get => mIdRiga;
        }

        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            set
            {
                if (mNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
            get => mNrRiga;
        }

        /// <summary>
        /// The one string a row must carry: OnIsValid flags the row when this value is null, empty
        /// or whitespace only, so a single space still fails.
        /// </summary>
        private string mCodProprietaDoc;
        [DataMember]
        [Column(Name = "CodProprietaDoc")]
        public string CodProprietaDoc
        {
            set
            {
                if (mCodProprietaDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("CodProprietaDoc");
                    mCodProprietaDoc = value;
                    this.RaiseNotifyPropertyChanged("CodProprietaDoc");
                }
            }
            get => mCodProprietaDoc;
        }

        /// <summary>
        /// Shares its column name with ProprietaDocumentiResiEntity.CodProprieta, but nothing here
        /// copies the owner's value into the row.
        /// </summary>
        private string mCodProprieta;
        [DataMember]
        [Column(Name = "CodProprieta")]
        public string CodProprieta
        {
            set
            {
                if (mCodProprieta != value)
                {
                    this.RaiseNotifyPropertyChanging("CodProprieta");
                    mCodProprieta = value;
                    this.RaiseNotifyPropertyChanged("CodProprieta");
                }
            }
            get => mCodProprieta;
        }

        /// <summary>
        /// The four CodCausaleMagazzino and CodDep fields are stored as independent strings; no
        /// code here requires a 1 or 2 pair to be filled together.
        /// </summary>
        private string mCodCausaleMagazzino1;
        [DataMember]
        [Column(Name = "CodCausaleMagazzino1")]
        public string CodCausaleMagazzino1
        {
            set
            {
                if (mCodCausaleMagazzino1 != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausaleMagazzino1");
                    mCodCausaleMagazzino1 = value;
                    this.RaiseNotifyPropertyChanged("CodCausaleMagazzino1");
                }
            }
            get => mCodCausaleMagazzino1;
        }

        private string mCodDep1;
        [DataMember]
        [Column(Name = "CodDep1")]
        public string CodDep1
        {
            set
            {
                if (mCodDep1 != value)
                {
                    this.RaiseNotifyPropertyChanging("CodDep1");
                    mCodDep1 = value;
                    this.RaiseNotifyPropertyChanged("CodDep1");
                }
            }
            get => mCodDep1;
        }

        private string mCodCausaleMagazzino2;
        [DataMember]
        [Column(Name = "CodCausaleMagazzino2")]
        public string CodCausaleMagazzino2
        {
            set
            {
                if (mCodCausaleMagazzino2 != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausaleMagazzino2");
                    mCodCausaleMagazzino2 = value;
                    this.RaiseNotifyPropertyChanged("CodCausaleMagazzino2");
                }
            }
            get => mCodCausaleMagazzino2;
        }

        private string mCodDep2;
        [DataMember]
        [Column(Name = "CodDep2")]
        public string CodDep2
        {
            set
            {
                if (mCodDep2 != value)
                {
                    this.RaiseNotifyPropertyChanging("CodDep2");
                    mCodDep2 = value;
                    this.RaiseNotifyPropertyChanged("CodDep2");
                }
            }
            get => mCodDep2;
        }

        /// <summary>
        /// TipoLista, CodPagamentoNC and SezionaleIva are free strings with no rule in OnIsValid,
        /// so null is accepted.
        /// </summary>
        private string mTipoLista;
        [DataMember]
        [Column(Name = "TipoLista")]
        public string TipoLista
        {
            set
            {
                if (mTipoLista != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoLista");
                    mTipoLista = value;
                    this.RaiseNotifyPropertyChanged("TipoLista");
                }
            }
            get => mTipoLista;
        }

        private string mCodPagamentoNC;
        [DataMember]
        [Column(Name = "CodPagamentoNC")]
        public string CodPagamentoNC
        {
            set
            {
                if (mCodPagamentoNC != value)
                {
                    this.RaiseNotifyPropertyChanging("CodPagamentoNC");
                    mCodPagamentoNC = value;
                    this.RaiseNotifyPropertyChanged("CodPagamentoNC");
                }
            }
            get => mCodPagamentoNC;
        }

        private string mSezionaleIva;
        [DataMember]
        [Column(Name = "SezionaleIva")]
        public string SezionaleIva
        {
            get => mSezionaleIva;
            set
            {
                if (mSezionaleIva != value)
                {
                    this.RaiseNotifyPropertyChanging("SezionaleIva");
                    mSezionaleIva = value;
                    this.RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }
    }
}
