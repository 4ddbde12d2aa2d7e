/*
 * Describes one revision row of a distinta: its id and code, the revision id, a description, a
 * valuation type, a source depot and a source kind, built on AbstractTempTableItem. Each property
 * carries both DataMember, which uses the property name when serialized, and Column with an
 * explicit name. Renaming a property therefore changes the serialized name but leaves the column
 * mapping as it is. Every setter acts only when the value differs, calling
 * RaiseNotifyPropertyChanging before writing the field and RaiseNotifyPropertyChanged after it,
 * each with the property name as a literal string.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaRevisioneDistintaBase : AbstractTempTableItem
    {
        #region private fields

        private int mIdDistina;
        private string mCodiceDistita;
        private int mIdRevisione;
        private string mDescrizione;

        /// <summary>
        /// Backs TipoValorizzazione, stored in the TipoValCostoPF column; as an enum it holds its
        /// zero value until set.
        /// </summary>
        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazione;

        /// <summary>
        /// Backs DepositoProvenienza, mapped to the CodDepProvenienza column. It starts as null
        /// and, like the other strings, changes only when the text differs.
        /// </summary>
        private string mDepositoProvenienza;
        private TipoProvenienza mProvenienza;

        #endregion


        #region public properties

        /// <summary>
        /// Restituisce o imposta l'Id della distinta
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return mIdDistina; }
            set
            {
                if (mIdDistina != value)
                {
                    // The string passed here must match the property name exactly; a rename that
                    // leaves the literal behind would notify under a name that no longer exists.
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistina = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il codice della distinta
        /// </summary>
        [DataMember]
        [Column(Name = "CodDistinta")]
        public string CodiceDistinta
        {
            get { return mCodiceDistita; }
            set
            {
                // Compared by text, so writing the same code from another string instance raises
                // no notification, while going from null to an empty code does.
                if (mCodiceDistita != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDistinta");
                    mCodiceDistita = value;
                    RaiseNotifyPropertyChanged("CodiceDistinta");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta l'Id della revisione
        /// </summary>
        [DataMember]
        [Column(Name = "IdRevisione")]
        public int IdRevisione
        {
            get { return mIdRevisione; }
            set
            {
                if (mIdRevisione != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisione");
                    mIdRevisione = value;
                    RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta la descrizione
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
        /// Restituisce o imposta il tipo di valorizzazione del prodotto finito/semilavorato
        /// </summary>
        [DataMember]
        [Column(Name = "TipoValCostoPF")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione
        {
            get { return mTipoValorizzazione; }
            set
            {
                // Enum values compare by their underlying number, so two enum names sharing one
                // value would count as no change.
                if (mTipoValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazione");
                    mTipoValorizzazione = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazione");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il deposito di provenienza
        /// </summary>
        [DataMember]
        [Column(Name = "CodDepProvenienza")]
        public string DepositoProvenienza
        {
            get { return mDepositoProvenienza; }
            set
            {
                if (mDepositoProvenienza != value)
                {
                    RaiseNotifyPropertyChanging("DepositoProvenienza");
                    mDepositoProvenienza = value;
                    RaiseNotifyPropertyChanged("DepositoProvenienza");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta la provenienza
        /// </summary>
        [DataMember]
        [Column(Name = "Provenienza")]
        public TipoProvenienza Provenienza
        {
            get { return mProvenienza; }
            set
            {
                if (mProvenienza != value)
                {
                    // Provenienza is notified separately from DepositoProvenienza; setting both
                    // raises two changing/changed pairs, in the order the caller writes them.
                    RaiseNotifyPropertyChanging("Provenienza");
                    mProvenienza = value;
                    RaiseNotifyPropertyChanged("Provenienza");
                }
            }
        }
        #endregion
    }
}
