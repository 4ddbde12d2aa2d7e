namespace Pellarex.Anagrafiche
{
    using System.Runtime.Serialization;
    using Pellarex.Anagrafiche;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System;

    /// <summary>
    /// Row of an agent's commission shares, keyed by IdAnagrafica, IdValidita and IdRiga. Like the
    /// other records here, each setter raises Changing before and Changed after the store, and only
    /// when the value really differs, so assigning the same value marks nothing as changed.
    /// </summary>
    [DataContract]
    public class RigaQuoteMandati : AbstractUpdatableEntity
    {
        #region Fields
        private Int32 mIdAnagrafica;
        private Int32 mIdValidita;
        private Int32 mIdRiga;
        private Int32 mIdAgente;
        /// <summary>
        /// Share percentage. The column allows 6 digits with 2 decimals, for example 1234.56. The
        /// setter applies no range check.
        /// </summary>
        private decimal mPercQuota;
        /// <summary>
        /// Display name next to IdAgente. It is optional and can be null.
        /// </summary>
        private String mRagioneSociale;
        #endregion Fields


        #region Public Properties
        /// <summary>
        /// Gets or sets Codice della tabella AnagraficaClienti<br></br>
        /// Tipo: Int32. Obbligatorio
        /// Lunghezza: 12. Precisione 0
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica { get { return mIdAnagrafica; } set { if (mIdAnagrafica != value) { RaiseNotifyPropertyChanging("IdAnagrafica"); mIdAnagrafica = value; RaiseNotifyPropertyChanged("IdAnagrafica"); } } }
        /// <summary>
        /// Gets or sets Progressivo della AnagraficaClienti che serve per gestire le Date di Inizio, Fine e Correttiva delle anagrafiche<br></br>
        /// Tipo: Int32. Obbligatorio
        /// Lunghezza: 12. Precisione 0
        /// </summary>
        [DataMember]
        [Column(Name = "IdValidita")]
        public Int32 IdValidita { get { return mIdValidita; } set { if (mIdValidita != value) { RaiseNotifyPropertyChanging("IdValidita"); mIdValidita = value; RaiseNotifyPropertyChanged("IdValidita"); } } }
        /// <summary>
        /// Gets or sets IdRiga della tabella RigaQuote<br></br>
        /// Tipo: Int32. Obbligatorio
        /// Lunghezza: 12. Precisione 0
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga { get { return mIdRiga; } set { if (mIdRiga != value) { RaiseNotifyPropertyChanging("IdRiga"); mIdRiga = value; RaiseNotifyPropertyChanged("IdRiga"); } } }
        /// <summary>
        /// Gets or sets Non nullo. Valore di default: 0. <br></br>
        /// Tipo: Int32. Obbligatorio
        /// Lunghezza: 12. Precisione 0
        /// </summary>
        [DataMember]
        [Column(Name = "IdAgente")]
        public Int32 IdAgente { get { return mIdAgente; } set { if (mIdAgente != value) { RaiseNotifyPropertyChanging("IdAgente"); mIdAgente = value; RaiseNotifyPropertyChanged("IdAgente"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: Decimal. Obbligatorio
        /// Lunghezza: 6. Precisione 2
        /// </summary>
        [DataMember]
        [Column(Name = "PercQuota")]
        public decimal PercQuota { get { return mPercQuota; } set { if (mPercQuota != value) { RaiseNotifyPropertyChanging("PercQuota"); mPercQuota = value; RaiseNotifyPropertyChanged("PercQuota"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 255. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get { return mRagioneSociale; } set { if (mRagioneSociale != value) { RaiseNotifyPropertyChanging("RagioneSociale"); mRagioneSociale = value; RaiseNotifyPropertyChanged("RagioneSociale"); } } }
        #endregion Public properties
    }
}
