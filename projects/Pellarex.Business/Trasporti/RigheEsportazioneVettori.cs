/*
 * Represents one row of a carrier export as a data-contract entity. It holds the file content as a
 * string, along with an export id, a row id, a row number and a description. It defines no
 * validation. Each property raises a changing notification, stores the value and raises a changed
 * notification, and skips all three when the value is unchanged.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;


namespace Pellarex.Trasporti
{
    /// <summary>
    /// Classe di tipo Entity e di tabella RigheEsportazioneVettori
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigheEsportazioneVettori : AbstractUpdatableEntity
    {
        #region Class Variables
        /// <summary>
        /// Backing fields. ContenutoFile and Descrizione start as null, and the three Int32 fields
        /// start at 0.
        /// </summary>
        private String mContenutoFile;
        private Int32 mIdEsportazione;
        private Int32 mIdRiga;
        private Int32 mNrRiga;
        private String mDescrizione;
        #endregion

        #region Properties
        /// <summary>
        /// Il nuovo campo ContenutoFile
        /// </summary>
        [DataMember()]
        [Column(Name = "ContenutoFile")]
        public String ContenutoFile
        {
            // The whole content is held in one string and compared by value on each assignment, so
            // assigning identical text raises no notifications.
            get { return mContenutoFile; }
            set
            {
                if (mContenutoFile != value)
                {
                    RaiseNotifyPropertyChanging("ContenutoFile");
                    mContenutoFile = value;
                    RaiseNotifyPropertyChanged("ContenutoFile");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo IdEsportazione
        /// </summary>
        [DataMember()]
        [Column(Name = "IdEsportazione")]
        public Int32 IdEsportazione
        {
            // Uses the same column name as the export header's IdEsportazione. The setter stores
            // the value without checking that such a header exists.
            get { return mIdEsportazione; }
            set
            {
                if (mIdEsportazione != value)
                {
                    RaiseNotifyPropertyChanging("IdEsportazione");
                    mIdEsportazione = value;
                    RaiseNotifyPropertyChanged("IdEsportazione");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo IdRiga
        /// </summary>
        [DataMember()]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo NrRiga
        /// </summary>
        [DataMember()]
        [Column(Name = "NrRiga")]
        public Int32 NrRiga
        {
            // NrRiga is independent of IdRiga, and neither setter checks uniqueness among the rows
            // of an export.
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo Descrizione
        /// </summary>
        [DataMember()]
        [Column(Name = "Descrizione")]
        public String Descrizione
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
        #endregion
    }
}
