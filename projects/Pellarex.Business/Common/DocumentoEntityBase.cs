/*
 * Serves as the abstract base for document header entities. Derived classes supply the key, dates,
 * number, party, protocol and the registry, numbering and type values. This class adds the
 * change-notifying NumeroDocumentoModificato flag, derives NumerazioneGiaAssegnata from
 * EntityState and DocumentoContabile from TipoDocumento, and carries three analytic-posting
 * settings. Serialized members use the short contract names TB1 to TB10.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class DocumentoEntityBase : AbstractCardEntity
    {
        #region Campi privati

        /// <summary>
        /// Backing field for NumeroDocumentoModificato; writing it directly skips the change
        /// notifications the property raises.
        /// </summary>
        private bool mNumeroDocumentoModificato;

        #endregion

        #region Proprietà testata - Chiave

        [DataMember(Name = "TB1")]
        public abstract int IdDocumento { get; set; }

        #endregion

        #region Proprietà testata - Documento

        [DataMember(Name = "TB2")]
        public abstract DateTime DataRegistrazione { get; set; }

        [DataMember(Name = "TB3")]
        public abstract DateTime DataDocumento { get; set; }

        [DataMember(Name = "TB4")]
        public abstract string NumeroDocumento { get; set; }

        [DataMember(Name = "TB5")]
        public abstract int IdAnagrafica { get; set; }

        [DataMember(Name = "TB6")]
        public abstract int Protocollo { get; set; }

        /// <summary>
        /// The get-only abstract members from here through TipoDocumento carry no DataMember, so
        /// this data contract does not serialize them.
        /// </summary>
        public abstract TipoRegistro TipoRegistro { get; }

        public abstract string CodiceNumerazione { get; }

        public abstract TipoFamigliaDocumento TipoFamiglia { get; }

        public abstract bool NumerazioneDaAssegnare { get; }

        [IgnorePropertyInXML]
        public abstract TipologiaDocumento TipoDocumento { get; }

        #endregion

        #region Costruttori

        public DocumentoEntityBase()
        {
        }

        #endregion

        #region Proprietà Testata - Documento

        [DataMember(Name = "TB7")]
        public bool NumeroDocumentoModificato 
        {
            get
            {
                return mNumeroDocumentoModificato;
            }
            set
            {
                // Notifies only when the value really changes: Changing is raised before the
                // assignment and Changed after it, so a listener on Changing still reads the old
                // value.
                if (mNumeroDocumentoModificato != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoModificato");
                    this.mNumeroDocumentoModificato = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoModificato");
                }
            }
        }

        public virtual bool NumerazioneGiaAssegnata
        {
            get
            {
                // Any state other than Added counts as already numbered; a newly created document
                // still in the Added state returns false.
                return this.EntityState != CardEntityState.Added;
            }
        }

        #endregion

        public bool DocumentoContabile
        {
            get
            {
                // Passes the derived class's TipoDocumento to UtilityGestionale and returns its
                // answer unchanged.
                return UtilityGestionale.DocumentoContabile(TipoDocumento);
            }
        }

        public TipologiaDocumento TipoDocumentoNavigazione
        {
            get
            {
                return this.TipoDocumento;
            }
        }

        /// <summary>
        /// Plain auto-properties: unlike NumeroDocumentoModificato, changing these three raises no
        /// notification.
        /// </summary>
        [DataMember(Name = "TB8")]
        public bool GeneraMovimentoCommessa { get; set; }

        [DataMember(Name = "TB9")]
        public bool GeneraMovimentoCentroDiCosto { get; set; }

        [DataMember(Name = "TB10")]
        [ColumnAttribute(Name="TipoRipartoCausaleAnalitica")]
        public TipoRipartoAnalitico TipoRipartoCausaleAnalitica { get; set; }

        /// <summary>
        /// Adds no messages to messageList at this level.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            
        }
    }
}
