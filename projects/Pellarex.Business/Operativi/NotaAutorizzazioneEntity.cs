/*
 * Defines a serializable modal entity for an authorization note. Only Utente and
 * NotaAutorizzazione are field-backed, and they call RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged when their value changes. The operation type, document id, document
 * family, the InserimentoNota, EsistePratica and EsisteAllegato flags, the row to authorize, the
 * selected rows, the signer type and an error message list are plain auto-properties that raise
 * nothing.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Operativi
{
    [DataContract]
    public class NotaAutorizzazioneEntity : AbstractModalEntity
    {
        #region Dichiarazioni variabili

        private String mUtente;
        private String mNotaAutorizzazione;
        #endregion

        #region Metodi

        // Metodi per la convalida

        /// <summary>
        /// Base method for validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion

        #region Proprietà

        [DataMember]
        public string Utente
        {
            get { return this.mUtente; }
            set
            {
                if (this.mUtente != value)
                {
                    this.RaiseNotifyPropertyChanging("Utente");
                    this.mUtente = value;
                    this.RaiseNotifyPropertyChanged("Utente");
                }
            }
        }
        [DataMember]
        public string NotaAutorizzazione
        { get
            {
                return this.mNotaAutorizzazione;
            }
          set
            {
                // String comparison is by content, so re-entering the same note text raises no
                // notification. Switching from null to an empty string does.
                if(this.mNotaAutorizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("NotaAutorizzazione");
                    this.mNotaAutorizzazione = value;
                    this.RaiseNotifyPropertyChanged("NotaAutorizzazione");
                }
            }
        }
        [DataMember]
        public TipoOperazioneAutorizzazione TipoOperazione { get; set; }
        [DataMember]
        public int IdDoc { get; set; }
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }
        [DataMember]
        public bool InserimentoNota { get; set; }
        /// <summary>
        /// RigaDocdaAutorizzare holds one row and DocumentiSelezionati a list of the same type.
        /// Both start null, and assigning them raises no notification.
        /// </summary>
        [DataMember]
        public RigaDocumentoDaAutorizzare RigaDocdaAutorizzare { get; set; }
        [DataMember]
        public MessageList ErrorePratica { get; set; }
        [DataMember]
        public ObservableList<RigaDocumentoDaAutorizzare> DocumentiSelezionati { get; set; }
        [DataMember]
        public TipoFirmatarioSignBook TipoFirmatarioSignBook { get; set; }
        [DataMember]
        public bool EsistePratica { get; set; }
        [DataMember]
        public bool EsisteAllegato { get; set; }
        #endregion

        #region Costruttori
        public NotaAutorizzazioneEntity()
        {
        }
        #endregion
    }
}
