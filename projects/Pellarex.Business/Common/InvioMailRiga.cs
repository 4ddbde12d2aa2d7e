namespace Pellarex.Common
{
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// One row of the e-mail sending temp table: a document, its date and currency, and the
    /// customer it goes to. Each setter raises its notifications only when the value really
    /// changes.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioMailRiga : AbstractTempTableItem
    {
        #region MEMBERS

        /// <summary>
        /// Inviato starts false and is set once the mail for this row has been sent.
        /// </summary>
        private bool mInviato;
        private string mDivisa;
        private int mIdDocumento;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        /// <summary>
        /// Holds DateTime.MinValue until a document date is assigned.
        /// </summary>
        private DateTime mDataDocumento;

        #endregion

        #region PROPERTIES
        
        /// <summary>
        /// Get or set the property Inviato.
        /// This property is NOT NULLABLE.
        /// Type of this field is Flag.
        /// </summary>
        [DataMember()]
        [Column(Name = "Inviato")]
        public bool Inviato
        {
            get { return mInviato; }
            set
            {
                // The equality check keeps an assignment of the same value from raising Changing
                // and Changed at all.
                if (mInviato != value)
                {
                    // Changing is raised before the field is written and Changed after it, so
                    // listeners see the old value first and then the new one.
                    this.RaiseNotifyPropertyChanging("Inviato");
                    mInviato = value;
                    this.RaiseNotifyPropertyChanged("Inviato");
                }
            }
        }

        /// <summary>
        /// Get or set the property CodDivisa.
        /// This property is NOT NULLABLE.
        /// Type of this field is CodDivisa.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDivisa")]
        [StringLen(4)]
        public string Divisa
        {
            // StringLen(4) declares at most four characters for the currency code; this setter
            // does not cut or reject longer values.
            get { return mDivisa; }
            set
            {
                // String inequality compares by content, so an equal string from another instance
                // raises no notification.
                if (mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Get or set the property IdDocumento.
        /// This property is NOT NULLABLE.
        /// Type of this field is PrimaryKey.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdDocumento")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Get or set the property IdAnagrafica.
        /// This property is NOT NULLABLE.
        /// Type of this field is PrimaryKey.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Get or set the property RagioneSociale.
        /// This property is NOT NULLABLE.
        /// Type of this field is Descrizione.
        /// </summary>
        [DataMember()]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Get or set the property DataDocumento.
        /// This property is NOT NULLABLE.
        /// Type of this field is Data.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        #endregion
    }
}
