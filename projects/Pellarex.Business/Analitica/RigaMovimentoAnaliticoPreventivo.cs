/*
 * Serializable, column-mapped analytic movement row that PreventivazioneEntityBase classifies,
 * fills and links. Each property wraps a private field and maps to a named column. Each setter
 * raises PropertyChanging, writes the field, then raises PropertyChanged, and does nothing when
 * the value is unchanged. TipologiaMovimento and TipoRipartizione carry the classification set by
 * the base entity's SetRighe methods. IdRigaManodoperaLink, RicavoOrario and RigaAutomatica take
 * part in generating a revenue row from a labour row.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class RigaMovimentoAnaliticoPreventivo : RigaMovimentoAnalitico
    {

        #region PROPRIETY 
        [DataMember]
        [Column(Name = "IdSAL")]
        public int IdSAL { get { return mIdSAL; } set { if (mIdSAL != value) { base.RaiseNotifyPropertyChanging("IdSAL"); mIdSAL = value; base.RaiseNotifyPropertyChanged("IdSAL"); } } }
        /// <summary>
        /// Pairs a labour row with its generated revenue row: SetRigaRicavoGenericoImpostaDati sets
        /// it on each side to the other row's IdRiga. As an int field it holds 0 until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRigaManodoperaLink")]
        public int IdRigaManodoperaLink { get { return mIdRigaManodoperaLink; } set { if (mIdRigaManodoperaLink != value) { base.RaiseNotifyPropertyChanging("IdRigaManodoperaLink"); mIdRigaManodoperaLink = value; base.RaiseNotifyPropertyChanged("IdRigaManodoperaLink"); } } }
        /// <summary>
        /// Property RegimeOrario maps to column CodRegimeOrario; the notifications carry the
        /// property name, not the column name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRegimeOrario")]
        public string RegimeOrario { get { return mCodRegimeOrario; } set { if (mCodRegimeOrario != value) { base.RaiseNotifyPropertyChanging("RegimeOrario"); mCodRegimeOrario = value; base.RaiseNotifyPropertyChanged("RegimeOrario"); } } }
        /// <summary>
        /// Multiplied by Ore / PreventivazioneEntityBase.DIVISORE to produce the generated row's
        /// RicavoVB. Decimal equality ignores trailing zeros, so replacing 10.0 with 10.00 raises
        /// no notification.
        /// </summary>
        [DataMember]
        [Column(Name = "RicavoOrario")]
        public decimal RicavoOrario { get { return mRicavoOrario; } set { if (mRicavoOrario != value) { base.RaiseNotifyPropertyChanging("RicavoOrario"); mRicavoOrario = value; base.RaiseNotifyPropertyChanged("RicavoOrario"); } } }
        [DataMember]
        [Column(Name = "DescrizioneSAL")]
        public string DescrizioneSAL { get { return mDescrizioneSAL; } set { if (mDescrizioneSAL != value) { base.RaiseNotifyPropertyChanging("DescrizioneSAL"); mDescrizioneSAL = value; base.RaiseNotifyPropertyChanged("DescrizioneSAL"); } } }
        /// <summary>
        /// Set by the SetRighe methods; a row filled by SetRigaRicavoGenericoImpostaDati always
        /// ends up with Ricavo here.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRipartizione")]
        public TipoRipartoAnalitico TipoRipartizione { get { return mTipoRipartizione; } set { if (mTipoRipartizione != value) { base.RaiseNotifyPropertyChanging("TipoRipartizione"); mTipoRipartizione = value; base.RaiseNotifyPropertyChanged("TipoRipartizione"); } } }
        /// <summary>
        /// Property TipologiaMovimento maps to column TipoMovimento.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoMovimento")]
        public TipoMovimentoAnalitico TipologiaMovimento { get { return mTipologiaMovimento; } set { if (mTipologiaMovimento != value) { base.RaiseNotifyPropertyChanging("TipologiaMovimento"); mTipologiaMovimento = value; base.RaiseNotifyPropertyChanged("TipologiaMovimento"); } } }
        /// <summary>
        /// The string comparison is by value and is case-sensitive, so changing null to "" counts
        /// as a change and raises both notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string CodCommessa { get { return mCodCommessa; } set { if (mCodCommessa != value) { base.RaiseNotifyPropertyChanging("CodCommessa"); mCodCommessa = value; base.RaiseNotifyPropertyChanged("CodCommessa"); } } }
        [DataMember]
        [Column(Name = "CodSottocommessa")]
        public string CodSottocommessa { get { return mCodSottocommessa; } set { if (mCodSottocommessa != value) { base.RaiseNotifyPropertyChanging("CodSottocommessa"); mCodSottocommessa = value; base.RaiseNotifyPropertyChanged("CodSottocommessa"); } } }
        [DataMember]
        [Column(Name = "CriterioValorizzazione")]
        public short CriterioValorizzazione { get { return mCriterioValorizzazione; } set { if (mCriterioValorizzazione != value) { base.RaiseNotifyPropertyChanging("CriterioValorizzazione"); mCriterioValorizzazione = value; base.RaiseNotifyPropertyChanged("CriterioValorizzazione"); } } }
        [DataMember]
        [Column(Name = "IdFornitore")]
        public int IdFornitore { get { return mIdFornitore; } set { if (mIdFornitore != value) { base.RaiseNotifyPropertyChanging("IdFornitore"); mIdFornitore = value; base.RaiseNotifyPropertyChanged("IdFornitore"); } } }
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get { return mRagioneSociale; } set { if (mRagioneSociale != value) { base.RaiseNotifyPropertyChanging("RagioneSociale"); mRagioneSociale = value; base.RaiseNotifyPropertyChanged("RagioneSociale"); } } }
        /// <summary>
        /// Maps to column RigaRicavoAutomatica; set to true on rows filled by
        /// SetRigaRicavoGenericoImpostaDati.
        /// </summary>
        [DataMember]
        [Column(Name = "RigaRicavoAutomatica")]
        public bool RigaAutomatica { get { return mRigaAutomatica; } set { if (mRigaAutomatica != value) { base.RaiseNotifyPropertyChanging("RigaAutomatica"); mRigaAutomatica = value; base.RaiseNotifyPropertyChanged("RigaAutomatica"); } } }
        /// <summary>
        /// Maps to column Rettifica and, unlike the other properties, also carries NoTemplate.
        /// </summary>
        [DataMember]
        [NoTemplate]
        [Column(Name = "Rettifica")]
        public bool RigaRettifica { get { return mRigaRettifica; } set { if (mRigaRettifica != value) { base.RaiseNotifyPropertyChanging("RigaRettifica"); mRigaRettifica = value; base.RaiseNotifyPropertyChanged("RigaRettifica"); } } }
        [DataMember]
        [Column(Name = "DescrizioneMatServLav")]
        public string DescrizioneMatServLav { get { return mDescrizioneMatServLav; } set { if (mDescrizioneMatServLav != value) { base.RaiseNotifyPropertyChanging("DescrizioneMatServLav"); mDescrizioneMatServLav = value; base.RaiseNotifyPropertyChanged("DescrizioneMatServLav"); } } }
        [DataMember]
        [Column(Name = "CodDeposito")]
        public string CodDeposito { get { return mCodDeposito; } set { if (mCodDeposito != value) { base.RaiseNotifyPropertyChanging("CodDeposito"); mCodDeposito = value; base.RaiseNotifyPropertyChanged("CodDeposito"); } } }
        #endregion

        #region FIELDS
        /// <summary>
        /// Backing fields for the properties above; assigning them directly skips the change
        /// notifications that the setters raise.
        /// </summary>
        private int mIdSAL;
        private int mIdRigaManodoperaLink;
        private string mCodRegimeOrario;
        private decimal mRicavoOrario;
        private string mDescrizioneSAL;
        private TipoRipartoAnalitico mTipoRipartizione;
        private TipoMovimentoAnalitico mTipologiaMovimento;
        private string mCodCommessa;
        private string mCodSottocommessa;
        private short mCriterioValorizzazione;
        private int mIdFornitore;
        private string mRagioneSociale;
        private bool mRigaAutomatica;
        private bool mRigaRettifica;
        private string mDescrizioneMatServLav;
        private string mCodDeposito;
        #endregion
    }
}
