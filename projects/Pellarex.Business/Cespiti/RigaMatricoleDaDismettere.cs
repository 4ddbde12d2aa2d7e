/*
 * Holds one row as ten data members on an AbstractTempTableItem: four strings (Cespite, Matricola,
 * Ubicazione, Note), five Int32 ids and series numbers, and a Boolean Dismesso. Six properties
 * carry a column name that differs from the property name; for idMatricola the difference is case
 * only. The notification strings always use the property name, never the column name. Each setter
 * compares the new value with the stored one and, only on a change, wraps the assignment in
 * RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged.
 */
namespace Pellarex.Cespiti
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaMatricoleDaDismettere : AbstractTempTableItem
    {
        #region Fields

        /// <summary>
        /// Backing fields start at language defaults: null for the strings, 0 for the Int32 fields
        /// and false for mDismesso, so a new row reads Dismesso false and all ids 0.
        /// </summary>
        private string mCespite;
        private Int32 mIdMatricola;
        private Int32 mNumeroSerie;
        private string mMatricola;
        private Boolean mDismesso;
        private string mUbicazione;
        private string mNote;
        private Int32 mIdDocumentoDismissioneCespite;
        private Int32 mIdRigaDismissioneCespite;
        private Int32 mNumeroSerieGenerale;
        #endregion
        #region Properties
        /// <summary>
        /// Exposed as Cespite but stored in column CodCespite, the same column name used by
        /// DismissioneCespitiRigaEsitoNegativoMaster and Slave.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCespite")]
        public string Cespite
        {
            get { return mCespite; }
            set
            {
                // String != compares contents exactly, so the same code in different casing counts
                // as a change and raises both notifications.
                if (mCespite != value)
                {
                    RaiseNotifyPropertyChanging("Cespite");
                    mCespite = value;
                    RaiseNotifyPropertyChanged("Cespite");
                }
            }
        }
        /// <summary>
        /// The property name starts lowercase while its column is IdMatricola. Notifications pass
        /// the lowercase idMatricola, so listeners matching on the name must use that spelling.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMatricola")]
        public Int32 idMatricola
        {
            get { return mIdMatricola; }
            set
            {
                if (mIdMatricola != value)
                {
                    RaiseNotifyPropertyChanging("idMatricola");
                    mIdMatricola = value;
                    RaiseNotifyPropertyChanged("idMatricola");
                }
            }
        }
        /// <summary>
        /// Maps to column NrSerie, while NumeroSerieGenerale below is a separate Int32 stored in
        /// NrSerieGenerale.
        /// </summary>
        [DataMember]
        [Column(Name = "NrSerie")]
        public Int32 NumeroSerie
        {
            get { return mNumeroSerie; }
            set
            {
                if (mNumeroSerie != value)
                {
                    RaiseNotifyPropertyChanging("NumeroSerie");
                    mNumeroSerie = value;
                    RaiseNotifyPropertyChanged("NumeroSerie");
                }
            }
        }
        [DataMember]
        [Column(Name = "Matricola")]
        public string Matricola
        {
            get { return mMatricola; }
            set
            {
                if (mMatricola != value)
                {
                    RaiseNotifyPropertyChanging("Matricola");
                    mMatricola = value;
                    RaiseNotifyPropertyChanged("Matricola");
                }
            }
        }
        /// <summary>
        /// Assigning false to a fresh row raises no notification, since the field already defaults
        /// to false.
        /// </summary>
        [DataMember]
        [Column(Name = "Dismesso")]
        public Boolean Dismesso
        {
            get { return mDismesso; }
            set
            {
                if (mDismesso != value)
                {
                    RaiseNotifyPropertyChanging("Dismesso");
                    mDismesso = value;
                    RaiseNotifyPropertyChanged("Dismesso");
                }
            }
        }
        [DataMember]
        [Column(Name = "Ubicazione")]
        public string Ubicazione
        {
            get { return mUbicazione; }
            set
            {
                if (mUbicazione != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione");
                    mUbicazione = value;
                    RaiseNotifyPropertyChanged("Ubicazione");
                }
            }
        }
        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get { return mNote; }
            set
            {
                // Setting null over an empty string, or the reverse, counts as a change, because
                // null and an empty string compare unequal.
                if (mNote != value)
                {
                    RaiseNotifyPropertyChanging("Note");
                    mNote = value;
                    RaiseNotifyPropertyChanged("Note");
                }
            }
        }
        /// <summary>
        /// Mapped to column IdMovCespiteDism. The DataMember has no explicit name, so serialized
        /// data uses the property name IdDocumentoDismissioneCespite.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMovCespiteDism")]
        public Int32 IdDocumentoDismissioneCespite
        {
            get { return mIdDocumentoDismissioneCespite; }
            set
            {
                if (mIdDocumentoDismissioneCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoDismissioneCespite");
                    mIdDocumentoDismissioneCespite = value;
                    RaiseNotifyPropertyChanged("IdDocumentoDismissioneCespite");
                }
            }
        }
        /// <summary>
        /// Mapped to the shorter column IdRigaDism, while notifications still pass the full
        /// property name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRigaDism")]
        public Int32 IdRigaDismissioneCespite
        {
            get { return mIdRigaDismissioneCespite; }
            set
            {
                if (mIdRigaDismissioneCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaDismissioneCespite");
                    mIdRigaDismissioneCespite = value;
                    RaiseNotifyPropertyChanged("IdRigaDismissioneCespite");
                }
            }
        }
        [DataMember]
        [Column(Name = "NrSerieGenerale")]
        public Int32 NumeroSerieGenerale
        {
            get { return mNumeroSerieGenerale; }
            set
            {
                if (mNumeroSerieGenerale != value)
                {
                    RaiseNotifyPropertyChanging("NumeroSerieGenerale");
                    mNumeroSerieGenerale = value;
                    RaiseNotifyPropertyChanged("NumeroSerieGenerale");
                }
            }
        }
        #endregion
    }


}
