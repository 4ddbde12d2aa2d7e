/*
 * Holds an anomaly reason code and its description as two column-mapped properties, with changing
 * and changed notifications around each real change; its validation adds no messages of its own.
 */
using Pellarex.EstroAF;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class CodiciMotivazioniAnomalieEntity : AbstractCardEntity
    {
        #region Member

        string mCodMotivazione;
        string mDescrizione;

        #endregion

        /// <summary>
        /// Overrides the base hook with no checks, so any code and description, null included,
        /// produce no messages from this class.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }


        #region Colonne del Database

        [DataMember]
        [Column(Name = "CodMotivazione")]
        public String CodMotivazione
        {
            get
            {
                return this.mCodMotivazione;
            }
            set
            {
                // Equal strings skip both events, so assigning the same code again raises no
                // notification.
                if (this.mCodMotivazione != value)
                {
                    RaiseNotifyPropertyChanging("CodMotivazione");
                    this.mCodMotivazione = value;
                    RaiseNotifyPropertyChanged("CodMotivazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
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
    }
}
