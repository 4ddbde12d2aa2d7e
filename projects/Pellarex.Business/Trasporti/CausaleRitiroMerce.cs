namespace Pellarex.Trasporti
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    /// <summary>
    /// Entità di anagrafica causali ritiro merce.
    /// </summary>
    [DataContract]
    public class CausaleRitiroMerce : EntityDataInfoBase
    {
        #region Proprietà
        /// <summary>
        /// Proprietà di CodCausale
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CodCausale { get; set; }

        /// <summary>
        /// Proprietà di Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// Proprietà di GeneraDDTRicevutoCliente
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraDDTRicevutoCliente")]
        public bool GeneraDDTRicevutoCliente { get; set; }

        /// <summary>
        /// Proprietà di GeneraOrdineSostituzione
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraOrdineSostituzione")]
        public bool GeneraOrdineSostituzione { get; set; }

        /// <summary>
        /// Proprietà di GeneraNC
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraNC")]
        public bool GeneraNC { get; set; }

        /// <summary>
        /// Proprietà di GeneraNCProvvisoria
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraNCProvvisoria")]
        public bool GeneraNCProvvisoria { get; set; }

        /// <summary>
        /// Proprietà di Sostituzione
        /// </summary>
        [DataMember]
        [Column(Name = "Sostituzione")]
        public bool Sostituzione { get; set; }

        /// <summary>
        /// Proprietà di CodCausaleCollegata
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleCollegata")]
        public string CodCausaleCollegata { get; set; }

        /// <summary>
        /// Proprietà di CodCausaleNC
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleNC")]
        public string CodCausaleNC { get; set; }

        /// <summary>
        /// Proprietà di CodMotivazione
        /// </summary>
        [DataMember]
        [Column(Name = "CodMotivazione")]
        public string CodMotivazione { get; set; }

        #endregion
    }
}
