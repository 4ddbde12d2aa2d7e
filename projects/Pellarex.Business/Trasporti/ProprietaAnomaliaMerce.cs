namespace Pellarex.Trasporti
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    /// <summary>
    /// Entity di anagrafica anomalia merce.
    /// </summary>
    [DataContract]
    public class ProprietaAnomaliaMerce : EntityDataInfoBase
    {
        #region Proprietà
        /// <summary>
        /// Proprietà di CodProprieta
        /// </summary>
        [DataMember]
        [Column(Name = "CodProprieta")]
        public string CodProprieta { get; set; }

        /// <summary>
        /// Proprietà di Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// Proprietà di NumeraDDT
        /// </summary>
        [DataMember]
        [Column(Name = "NumeraDDT")]
        public bool NumeraDDT { get; set; }

        /// <summary>
        /// Proprietà di RegistraDDT
        /// </summary>
        [DataMember]
        [Column(Name = "RegistraDDT")]
        public bool RegistraDDT { get; set; }

        /// <summary>
        /// Proprietà di CodCausaleGiacenza
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleGiacenza")]
        public string CodCausaleGiacenza { get; set; }

        #endregion
    }
}
