/*
 * Represents the header of a carrier export run as a data-contract entity: an export id, a carrier
 * category id, a date, a separate Int32 hour value, a description and a child collection of export
 * rows. Its OnIsValid override is empty, so validating through it adds no messages. Each property
 * raises changing and changed notifications around the assignment, but only when the new value
 * differs from the stored one.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;


namespace Pellarex.Trasporti
{
    /// <summary>
    /// Classe di tipo Entity e di tabella InviiEsportazioneVettori
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InviiEsportazioneVettoriEntity : AbstractCardEntity
    {
        #region Class Variables
        /// <summary>
        /// Backing fields. The Int32 fields default to 0, the date to default(DateTime) and the
        /// description to null.
        /// </summary>
        private Int32 mIdEsportazione;
        private Int32 mIdCategoriaVettori;
        private Int32 mOraEsportazione;
        private DateTime mDataEsportazione;
        private String mDescrizione;
        #endregion

        #region Validation Logic
        /// <summary>
        /// Adds nothing to messageList, so no combination of header fields or rows is rejected by
        /// this entity's own validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Liste di RigheEsportazioneVettori
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigheEsportazioneVettori> InviiEsportazioneVettoriRighe { get; set; }
        /// <summary>
        /// Il nuovo campo IdEsportazione
        /// </summary>
        [DataMember()]
        [Column(Name = "IdEsportazione")]
        public Int32 IdEsportazione
        {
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
        /// Il nuovo campo IdCategoriaVettori
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCategoriaVettori")]
        public Int32 IdCategoriaVettori
        {
            // A plain Int32. The setter does not check that it refers to an existing category.
            get { return mIdCategoriaVettori; }
            set
            {
                if (mIdCategoriaVettori != value)
                {
                    RaiseNotifyPropertyChanging("IdCategoriaVettori");
                    mIdCategoriaVettori = value;
                    RaiseNotifyPropertyChanged("IdCategoriaVettori");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo OraEsportazione
        /// </summary>
        [DataMember()]
        [Column(Name = "OraEsportazione")]
        public Int32 OraEsportazione
        {
            // OraEsportazione is kept as an Int32 separate from DataEsportazione. Nothing here
            // combines the two or limits the range of the hour value.
            get { return mOraEsportazione; }
            set
            {
                if (mOraEsportazione != value)
                {
                    RaiseNotifyPropertyChanging("OraEsportazione");
                    mOraEsportazione = value;
                    RaiseNotifyPropertyChanged("OraEsportazione");
                }
            }
        }

        /// <summary>
        /// Il nuovo campo DataEsportazione
        /// </summary>
        [DataMember()]
        [Column(Name = "DataEsportazione")]
        public DateTime DataEsportazione
        {
            // Compared with != in the setter, so changing only the time part of the DateTime also
            // counts as a change and raises notifications.
            get { return mDataEsportazione; }
            set
            {
                if (mDataEsportazione != value)
                {
                    RaiseNotifyPropertyChanging("DataEsportazione");
                    mDataEsportazione = value;
                    RaiseNotifyPropertyChanged("DataEsportazione");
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
