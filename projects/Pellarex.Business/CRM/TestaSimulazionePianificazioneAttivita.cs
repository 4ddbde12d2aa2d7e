/*
 * Holds one temp-table row with five serialized properties: IdOperatore, Operatore, Descrizione,
 * Mail and Cellulare. They use the same column names as the matching properties of
 * OperatoriPianificazioneAttivita, including ScheduleID for IdOperatore and CodOperaio for
 * Operatore. They carry none of that class's time, flag, count, calendar or label values. Each
 * setter raises the changing notification, writes the field and raises the changed notification,
 * and does nothing when the value is unchanged.
 */
namespace Pellarex.CRM
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// Serialized under EntityHelper.NAMESPACE; all five properties are DataMembers with Column
    /// mappings.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class TestaSimulazionePianificazioneAttivita : AbstractTempTableItem
    {
        #region Properties

        #region IdOperatore
        /// <summary>
        /// Stored in column ScheduleID and notified as IdOperatore; it starts at 0.
        /// </summary>
        private int mIdOperatore;
        /// <summary>
        /// Proprietà per la memorizzazione di IdOperatore
        /// </summary>
        [DataMember()]
        [Column(Name = "ScheduleID")]
        public int IdOperatore
        {
            get { return this.mIdOperatore; }
            set
            {
                if (this.mIdOperatore != value)
                {
                    RaiseNotifyPropertyChanging("IdOperatore");
                    this.mIdOperatore = value;
                    RaiseNotifyPropertyChanged("IdOperatore");
                }
            }
        }
        #endregion
        #region Operatore
        /// <summary>
        /// Bound to column CodOperaio, the same column name OperatoriPianificazioneAttivita uses
        /// for its Operatore.
        /// </summary>
        private string mOperatore;
        /// <summary>
        /// Proprietà per la memorizzazione di Operatore
        /// </summary>
        [DataMember()]
        [Column(Name = "CodOperaio")]
        public string Operatore
        {
            get { return this.mOperatore; }
            set
            {
                if (this.mOperatore != value)
                {
                    RaiseNotifyPropertyChanging("Operatore");
                    this.mOperatore = value;
                    RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }
        #endregion
        #region Descrizione
        private string mDescrizione;
        /// <summary>
        /// Proprietà per la memorizzazione di Descrizione
        /// </summary>
        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion
        #region Mail
        private string mMail;
        /// <summary>
        /// Proprietà per la memorizzazione di Mail
        /// </summary>
        [DataMember()]
        [Column(Name = "Mail")]
        public string Mail
        {
            get { return this.mMail; }
            set
            {
                // Ordinal, case-sensitive check: text that differs only in letter case still
                // raises both notifications, while null over null raises none.
                if (this.mMail != value)
                {
                    RaiseNotifyPropertyChanging("Mail");
                    this.mMail = value;
                    RaiseNotifyPropertyChanged("Mail");
                }
            }
        }
        #endregion
        #region Cellulare
        private string mCellulare;
        /// <summary>
        /// Proprietà per la memorizzazione di Cellulare
        /// </summary>
        [DataMember()]
        [Column(Name = "Cellulare")]
        public string Cellulare
        {
            get { return this.mCellulare; }
            set
            {
                if (this.mCellulare != value)
                {
                    // Changing fires before the write and changed after it, so handlers see the
                    // old Cellulare first and then the new one.
                    RaiseNotifyPropertyChanging("Cellulare");
                    this.mCellulare = value;
                    RaiseNotifyPropertyChanged("Cellulare");
                }
            }
        }
        #endregion

        #endregion

        #region Constructor
        #endregion
    }
}
