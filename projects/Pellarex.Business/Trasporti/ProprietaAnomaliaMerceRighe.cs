namespace Pellarex.Trasporti
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    /// <summary>
    /// Entity delle righe di anagrafica anomalia merce.
    /// </summary>
    [DataContract]
    public class ProprietaAnomaliaMerceRighe : EntityDataInfoBase
    {
        #region Proprietà
        /// <summary>
        /// Proprietà di CodProprieta
        /// </summary>
        [DataMember]
        [Column(Name = "CodProprieta")]
        public string CodProprieta { get; set; }
        /// <summary>
        /// Proprietà di IdRiga
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }
        /// <summary>
        /// Proprietà di TipoDocumento
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public int TipoDocumento { get; set; }
        /// <summary>
        /// Proprietà di NrRiga
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga { get; set; }

        /// <summary>
        /// Proprietà di CodProprietaDoc
        /// </summary>
        [DataMember]
        [Column(Name = "CodProprietaDoc")]
        public string CodProprietaDoc { get; set; }


        #endregion
    }
}
