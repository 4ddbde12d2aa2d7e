namespace Pellarex.ProduzioneAvanzata
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The namespace is part of the serialized contract. Sender and receiver must use the same
    /// value, or the members will not be matched.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EsportaGanttControlloAvanzamentoProduzioneParamEntity : Pellarex.EstroAF.GenericParamEntity
    {
        #region Implicite

        /// <summary>
        /// DataContractSerializer does not run this constructor when deserializing, so defaults set
        /// here would never reach received objects.
        /// </summary>
        public EsportaGanttControlloAvanzamentoProduzioneParamEntity()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets PercorsoNomeFile
        /// </summary>
        [DataMember]
        public string PercorsoNomeFile
        {
            get;
            set;
        }

        /// <summary>
        /// Tipo di Analisi
        /// </summary>
        [DataMember]
        public Pellarex.Enum.TipoAnalisi TipoAnalisi
        {
            get;
            set;
        }

        /// <summary>
        /// Id Anagrafica
        /// </summary>
        [DataMember]
        public int IdAnagrafica
        {
            // An int cannot be absent, so this is 0 when the caller leaves it unset.
            get;
            set;
        }

        /// <summary>
        /// N Documento Da
        /// </summary>
        [DataMember]
        public string NumeroDocumentoDa
        {
            get;
            set;
        }

        /// <summary>
        /// N Documento A
        /// </summary>
        [DataMember]
        public string NumeroDocumentoA
        {
            get;
            set;
        }

        /// <summary>
        /// Data Registrazione Da
        /// </summary>
        [DataMember]
        public DateTime DataRegistrazioneDa
        {
            // DateTime is not nullable. A bound left unset travels as DateTime.MinValue, and the
            // same holds for the other date bounds.
            get;
            set;
        }

        /// <summary>
        /// Data Registrazione A
        /// </summary>
        [DataMember]
        public DateTime DataRegistrazioneA
        {
            get;
            set;
        }

        /// <summary>
        /// Data Presunta Consega Da
        /// </summary>
        [DataMember]
        public DateTime DataPresuntaConsegnaDa
        {
            get;
            set;
        }

        /// <summary>
        /// Data Presunta Consegna A
        /// </summary>
        [DataMember]
        public DateTime DataPresuntaConsegnaA
        {
            get;
            set;
        }

        /// <summary>
        /// Commessa
        /// </summary>
        [DataMember]
        public string Commessa
        {
            get;
            set;
        }

        /// <summary>
        /// Sotto Commessa
        /// </summary>
        [DataMember]
        public string SottoCommessa
        {
            get;
            set;
        }

        #endregion
    }
}
