namespace Pellarex.Common
{
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Header row of a failed send: an error id and a description, with change-only notifications
    /// like the other temp table rows.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioMailTestaEsitoNegativo : AbstractTempTableItem
    {
        #region PRIVATE MEMBERS

        /// <summary>
        /// InvioMailRigaEsitoNegativo has a column with the same name, IdErrore; an int that is
        /// never assigned stays 0.
        /// </summary>
        private int mIdErrore;
        private string mDescrizione;

        #endregion

        #region PROPERTIES
        /// <summary>
        /// Get or set the property IdErrore.
        /// This property is NOT NULLABLE.
        /// Type of this field is PrimaryKey.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return mIdErrore; }
            set
            {
                if (mIdErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("IdErrore");
                    mIdErrore = value;
                    this.RaiseNotifyPropertyChanged("IdErrore");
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

        #endregion
    }
}
