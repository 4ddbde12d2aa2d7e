namespace Pellarex.Common
{
    using Pellarex.EstroAF;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Preview row of a mail still to be sent: customer, document, description and reminder type,
    /// plus the document's EDI attachments carried alongside.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioMailSimulazione : AbstractTempTableItem
    {
        #region MEMBERS

        private int mIdAnagrafica;
        private int mIdDocumento;
        private string mDescrizione;
        private string mEntita;
        private DateTime mDataDocumento;
        /// <summary>
        /// TipoSollecito is kept as a plain int; any value is accepted.
        /// </summary>
        private int mTipoSollecito;
        private string mDivisa;
        /// <summary>
        /// Modificato starts false, and like the other flags it notifies only when it flips.
        /// </summary>
        private bool mModificato;

        /// <summary>
        /// This field has no Column attribute, so it is not a column of the temp table; it travels
        /// only through the DataMember on AllegatiDocumentoEDI.
        /// </summary>
        protected List<AllegatiDocumento> mAllegatiDocumentoEDI;
        #endregion

        #region PROPERTIES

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
                // Same change-only notification rule as every mapped property in this class.
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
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
        /// Get or set the property Descrizione.
        /// This property is NOT NULLABLE.
        /// Type of this field is Descrizione.
        /// </summary>
        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Get or set the property Entita.
        /// This property is NOT NULLABLE.
        /// Type of this field is Descrizione.
        /// </summary>
        [DataMember()]
        [Column(Name = "Entita")]
        public string Entita
        {
            get { return mEntita; }
            set
            {
                if (mEntita != value)
                {
                    this.RaiseNotifyPropertyChanging("Entita");
                    mEntita = value;
                    this.RaiseNotifyPropertyChanged("Entita");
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

        /// <summary>
        /// Get or set the property TipoSollecito.
        /// This property is NOT NULLABLE.
        /// Type of this field is PrimaryKey.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoSollecito")]
        public int TipoSollecito
        {
            get { return mTipoSollecito; }
            set
            {
                if (mTipoSollecito != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSollecito");
                    mTipoSollecito = value;
                    this.RaiseNotifyPropertyChanged("TipoSollecito");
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
        public string Divisa
        {
            // Unlike InvioMailRiga.Divisa, this property carries no StringLen attribute.
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        /// <summary>
        /// Get or set the property Modificato.
        /// This property is NOT NULLABLE.
        /// Type of this field is Flag.
        /// </summary>
        [DataMember()]
        [Column(Name = "Modificato")]
        public bool Modificato
        {
            get { return mModificato; }
            set
            {
                if (mModificato != value)
                {
                    this.RaiseNotifyPropertyChanging("Modificato");
                    mModificato = value;
                    this.RaiseNotifyPropertyChanged("Modificato");
                }
            }
        }

        /// <summary>
        /// Get the property AllegatiDocumentoEDI.
        /// </summary>
        [DataMember()]
        public List<AllegatiDocumento> AllegatiDocumentoEDI
        {
            get
            {
                // Returns the stored list itself, not a copy. It is null until
                // SetAllegatiDocumentoEDI is called or deserialization fills it.
                return mAllegatiDocumentoEDI;
            }
            // The setter is protected, so outside code must go through SetAllegatiDocumentoEDI to
            // replace the list.
            protected set
            {
                mAllegatiDocumentoEDI = value;
            }
        }

        /// <summary>
        /// Keeps the caller's list reference, so later edits to that list show up here. No property
        /// change notification is raised, unlike the mapped properties.
        /// </summary>
        public void SetAllegatiDocumentoEDI(List<AllegatiDocumento> allegatiMailEDI)
        {
            mAllegatiDocumentoEDI = allegatiMailEDI;
        }

        #endregion
    }
}
