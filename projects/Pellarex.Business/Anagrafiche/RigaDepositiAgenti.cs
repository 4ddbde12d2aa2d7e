namespace Pellarex.Anagrafiche
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using System;

    /// <summary>
    /// Row linking a warehouse to an agent record. It has no Namespace on its DataContract, unlike
    /// the card entities in this group.
    /// </summary>
    [DataContract]
    public class RigaDepositiAgenti : AbstractUpdatableEntity
    {
        #region Fields
        private Int32 mIdAnagrafica;
        private Int32 mIdRiga;
        /// <summary>
        /// Stored in column CodDep, not Deposito. Any mapping or query must use the column name,
        /// while change notifications use "Deposito".
        /// </summary>
        private String mDeposito;
        /// <summary>
        /// Required and non-null per the column note, but nothing here rejects null or empty
        /// values.
        /// </summary>
        private String mDescrizione;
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
        /// Gets or sets IdRiga della tabella RigaDepositiAgenti<br></br>
        /// Tipo: Int32. Obbligatorio
        /// Lunghezza: 12. Precisione 0
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga { get { return mIdRiga; } set { if (mIdRiga != value) { RaiseNotifyPropertyChanging("IdRiga"); mIdRiga = value; RaiseNotifyPropertyChanged("IdRiga"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Obbligatorio
        /// Lunghezza: 10. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "CodDep")]
        public string Deposito { get { return mDeposito; } set { if (mDeposito != value) { RaiseNotifyPropertyChanging("Deposito"); mDeposito = value; RaiseNotifyPropertyChanged("Deposito"); } } }
        /// <summary>
        /// Gets or sets Non nullo. Valore di default: . <br></br>
        /// Tipo: String. Obbligatorio
        /// Lunghezza: 50. Precisione 0
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }
        #endregion Public properties
    }
}
