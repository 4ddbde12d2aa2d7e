/*
 * Holds one temp-table row of three serialized values: the integer IdErrore, the string Errore and
 * TipoErrore of type MessageType, each paired through Column with a column of the same name. A
 * setter raises the changing notification, writes the field and raises the changed notification,
 * and it does so only when the new value differs from the stored one.
 */
namespace Pellarex.CRM
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ImportazioneLeadsRigaEsitoNegativo : AbstractTempTableItem
    {
        #region Properties

        #region Entity
        #region IdErrore
        /// <summary>
        /// Starts at 0; assigning 0 to a fresh row raises no notification.
        /// </summary>
        private int mIdErrore;
        /// <summary>
        /// Proprietà per la memorizzazione di IdErrore
        /// </summary>
        [DataMember()]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return this.mIdErrore; }
            set
            {
                if (this.mIdErrore != value)
                {
                    RaiseNotifyPropertyChanging("IdErrore");
                    this.mIdErrore = value;
                    RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }
        #endregion
        #region Errore
        private string mErrore;
        /// <summary>
        /// Proprietà per la memorizzazione di Errore
        /// </summary>
        [DataMember()]
        [Column(Name = "Errore")]
        public string Errore
        {
            get { return this.mErrore; }
            set
            {
                // Ordinal, case-sensitive comparison: a change only in letter case still raises
                // both notifications, while null over null raises none.
                if (this.mErrore != value)
                {
                    RaiseNotifyPropertyChanging("Errore");
                    this.mErrore = value;
                    RaiseNotifyPropertyChanged("Errore");
                }
            }
        }
        #endregion
        #region TipoErrore
        /// <summary>
        /// Holds the default of MessageType until assigned; the setter's != decides whether the
        /// notifications fire.
        /// </summary>
        private MessageType mTipoErrore;
        /// <summary>
        /// Proprietà per la memorizzazione di TipoErrore
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get { return this.mTipoErrore; }
            set
            {
                if (this.mTipoErrore != value)
                {
                    RaiseNotifyPropertyChanging("TipoErrore");
                    this.mTipoErrore = value;
                    RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
        #endregion

        #endregion

        #region Computed property
        #endregion
        #endregion

        #region Constructor
        #endregion
    }
}
