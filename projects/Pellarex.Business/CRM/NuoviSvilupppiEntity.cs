/*
 * Three serializable entity classes extend planning-row and planning-outcome base types with extra
 * values for activity handling, each exposed as a property over a private backing field. Every
 * setter follows the same order: compare with the current value, raise the changing notification
 * with the property name, store the value, then raise the changed notification. Assigning an equal
 * value therefore produces no notification. The data-member attributes include the properties in
 * the data contract, and the column attributes pair each property with a column name. The
 * negative-outcome class inherits from the positive-outcome one, so it carries the operation type
 * as well as its own error identifier.
 */
namespace Pellarex.CRM
{
    using System;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using DevExpress.XtraScheduler;

    /// <summary>
    /// Simulation row that adds identifiers, two descriptions and two flags to the inherited
    /// planning row.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
    public class RigaSimulazioneGestioneAttivita : RigaSimulazionePianificazioneAttivita
    {
        #region Membri privati
        /// <summary>
        /// These backing fields are written only by the setters below, which keeps notifications in
        /// step with the stored values; assigning a field directly would skip both notifications.
        /// </summary>
        private int mIdAttivita;
        private TipoOperazione mTipoOperazione;
        private int mIdOpportunita;
        private int mIdStatoAttivita;
        private string mOpportunita;
        private string mStatoAttivita;
        private bool mAttivitaCalendario;
        private bool mAttivitaChiusa;
        #endregion

        #region Proprietà
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "IdAttivita")]
        public int IdAttivita
        {
            get
            {
                return this.mIdAttivita;
            }
            set
            {
                // Because of the inequality check, assigning 5 and then 5 again raises nothing,
                // and only a change such as 5 to 7 fires the pair of notifications.
                if ((this.mIdAttivita != value))
                {
                    // Changing is raised before the store, so a listener reading the getter at
                    // that moment still sees the old value; changed follows the store and sees the
                    // new one.
                    RaiseNotifyPropertyChanging("IdAttivita");
                    this.mIdAttivita = value;
                    RaiseNotifyPropertyChanged("IdAttivita");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "TipoOperazione")]
        public global::Pellarex.Enum.TipoOperazione TipoOperazione
        {
            get
            {
                return this.mTipoOperazione;
            }
            set
            {
                if ((this.mTipoOperazione != value))
                {
                    RaiseNotifyPropertyChanging("TipoOperazione");
                    this.mTipoOperazione = value;
                    RaiseNotifyPropertyChanged("TipoOperazione");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "IdOpportunita")]
        public int IdOpportunita
        {
            get
            {
                return this.mIdOpportunita;
            }
            set
            {
                if ((this.mIdOpportunita != value))
                {
                    RaiseNotifyPropertyChanging("IdOpportunita");
                    this.mIdOpportunita = value;
                    RaiseNotifyPropertyChanged("IdOpportunita");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "IdStatoAttivita")]
        public int IdStatoAttivita
        {
            get
            {
                return this.mIdStatoAttivita;
            }
            set
            {
                if ((this.mIdStatoAttivita != value))
                {
                    RaiseNotifyPropertyChanging("IdStatoAttivita");
                    this.mIdStatoAttivita = value;
                    RaiseNotifyPropertyChanged("IdStatoAttivita");
                }
            }
        }

        /// <summary>
        /// The column name is DescrizioneOpportunita, while the property and its notifications use
        /// Opportunita, so a rename on either side must keep this pairing.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "DescrizioneOpportunita")]
        public string Opportunita
        {
            get
            {
                return this.mOpportunita;
            }
            set
            {
                // For strings, != compares content rather than reference, so assigning equal text
                // from another instance raises nothing; null to null is no change, while null to
                // any text is one.
                if ((this.mOpportunita != value))
                {
                    RaiseNotifyPropertyChanging("Opportunita");
                    this.mOpportunita = value;
                    RaiseNotifyPropertyChanged("Opportunita");
                }
            }
        }

        /// <summary>
        /// As with Opportunita, the column is DescrizioneStatoAttivita but the notifications carry
        /// the property name StatoAttivita.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "DescrizioneStatoAttivita")]
        public string StatoAttivita
        {
            get
            {
                return this.mStatoAttivita;
            }
            set
            {
                if ((this.mStatoAttivita != value))
                {
                    RaiseNotifyPropertyChanging("StatoAttivita");
                    this.mStatoAttivita = value;
                    RaiseNotifyPropertyChanged("StatoAttivita");
                }
            }
        }

        /// <summary>
        /// The flag defaults to false, so setting false on a new instance raises no notification;
        /// the first assignment of true is the first that notifies.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "AttivitaCalendario")]
        public bool AttivitaCalendario
        {
            get
            {
                return this.mAttivitaCalendario;
            }
            set
            {
                if ((this.mAttivitaCalendario != value))
                {
                    RaiseNotifyPropertyChanging("AttivitaCalendario");
                    this.mAttivitaCalendario = value;
                    RaiseNotifyPropertyChanged("AttivitaCalendario");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "AttivitaChiusa")]
        public bool AttivitaChiusa
        {
            get
            {
                return this.mAttivitaChiusa;
            }
            set
            {
                if ((this.mAttivitaChiusa != value))
                {
                    RaiseNotifyPropertyChanging("AttivitaChiusa");
                    this.mAttivitaChiusa = value;
                    RaiseNotifyPropertyChanged("AttivitaChiusa");
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Adds only the operation type to the inherited positive-outcome data.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
    public class GestioneAttivitaEsitoPositivo : PianificazioneAttivitaEsitoPositivo
    {
        #region Membri privati
        private TipoOperazione mTipoOperazione;
        #endregion

        #region Proprietà
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "TipoOperazione")]
        public global::Pellarex.Enum.TipoOperazione TipoOperazione
        {
            get
            {
                return this.mTipoOperazione;
            }
            set
            {
                if ((this.mTipoOperazione != value))
                {
                    RaiseNotifyPropertyChanging("TipoOperazione");
                    this.mTipoOperazione = value;
                    RaiseNotifyPropertyChanged("TipoOperazione");
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Derives from the positive-outcome class rather than directly from the planning base, so it
    /// carries TipoOperazione and the whole inherited chain in addition to IdErrore.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
    public class GestioneAttivitaTestaEsitoNegativo : GestioneAttivitaEsitoPositivo
    {
        #region Membri privati
        private int mIdErrore;
        #endregion

        #region Proprietà
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.ColumnAttribute(Name = "IdErrore")]
        public int IdErrore
        {
            get
            {
                return this.mIdErrore;
            }
            set
            {
                // IdErrore starts at the int default 0, so assigning 0 to a fresh instance is
                // treated as no change and raises nothing.
                if ((this.mIdErrore != value))
                {
                    RaiseNotifyPropertyChanging("IdErrore");
                    this.mIdErrore = value;
                    RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }
        #endregion
    }
}
