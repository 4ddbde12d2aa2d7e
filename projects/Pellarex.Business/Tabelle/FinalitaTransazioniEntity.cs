/*
 * Holds one transaction-purpose record: a code, description, default flag, user and last-change
 * time, each mapped to a column and serialized through the data contract. Every setter raises the
 * changing and changed notifications around the assignment, and only when the value really
 * differs. OnIsValid adds no cross-field rules, so the Required attribute on Descrizione is the
 * only constraint declared here.
 */
using System;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// No constructor is declared, so every field starts at its type default: null strings, false,
    /// and DateTime.MinValue.
    /// </summary>
    [DataContract(Namespace = "http://www.entity-vendor.example/entity")]
    public class FinalitaTransazioniEntity : AbstractCardEntity
    {

        #region Member Fields
        private string mCodice;
        private string mDescrizione;
        private bool mPredefinito;
        private string mUtente;
        private DateTime mUltimaModifica;
        #endregion
        #region Validation
        /// <summary>
        /// This override is empty, so a record passes this class's own check with any combination
        /// of values.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion
        #region Member Properties
        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;Codice</B> relativo 
        /// alla &lt;Tabella&gt;Finalità Transazioni</b>
        /// </summary>
        [DataMember]
        [Column(Name = "Codice")]
        public string Codice
        {
            get
            {
                return mCodice;
            }
            set
            {
                // String != compares contents, so reassigning an equal string raises nothing; null
                // and empty still count as different.
                if (mCodice != value)
                {
                    RaiseNotifyPropertyChanging("Codice");
                    mCodice = value;
                    RaiseNotifyPropertyChanged("Codice");
                }
            }

        }
        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;Descrizione</B> relativo 
        /// alla &lt;Tabella&gt;Finalità Transazioni</b>
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        /// <summary>
        /// Rappresenta un il <b>&lt;Tab&gt;Predefinito</B> relativo al
        /// &lt;Campo&gt;Finalità Transazioni</b>
        /// </summary>
        [DataMember]
        [Column(Name = "Predefinito")]
        public bool Predefinito
        {
            get
            {
                return mPredefinito;
            }
            set
            {
                // Predefinito is a plain per-record flag; nothing in this class clears it on other
                // records when it is set.
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }

        }
        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;Utente</B> relativo 
        /// alla &lt;Tabella&gt;Finalità Transazioni</b>
        /// </summary>
        [DataMember]
        [Column(Name = "Utente")]
        public string Utente
        {
            get
            {
                return mUtente;
            }
            set
            {
                if (mUtente != value)
                {
                    // The user is stored exactly as given; nothing in this class fills it or
                    // UltimaModifica automatically.
                    RaiseNotifyPropertyChanging("Utente");
                    mUtente = value;
                    RaiseNotifyPropertyChanged("Utente");
                }
            }

        }
        /// <summary>
        /// Rappresenta un il &lt;Campo&gt;Ultima Modifica</B> relativo 
        /// alla &lt;Tabella&gt;Finalità Transazioni</b>
        /// </summary>
        [DataMember]
        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica
        {
            get
            {
                return mUltimaModifica;
            }
            set
            {
                // DateTime inequality compares ticks only, so a value that differs only in Kind
                // raises no notification.
                if (mUltimaModifica != value)
                {
                    RaiseNotifyPropertyChanging("UltimaModifica");
                    mUltimaModifica = value;
                    RaiseNotifyPropertyChanged("UltimaModifica");
                }
            }

        }
        #endregion
        #region Methods
        #endregion
    }
}
