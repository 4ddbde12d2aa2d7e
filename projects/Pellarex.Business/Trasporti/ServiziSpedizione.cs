using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Anagrafica servizi di spedizione
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new String[] { "ServiziSpedizione" })]
    public class ServiziSpedizione : EntityDataInfoBase
    {

        #region PROPERTY

        /// <summary>
        /// Proprietà di CodServizio
        /// </summary>
        [DataMember]
        [Column(Name = "CodServizio")]
        public string CodServizio { get; set; }

        /// <summary>
        /// Proprietà di Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// Proprietà di TipoCalcolo
        /// </summary>
        [DataMember]
        [Column(Name = "TipoCalcolo")]
        public TipoCalcoloServiziTrasporto TipoCalcolo { get; set; }
        /// <summary>
        /// Proprietà di calcola su
        /// </summary>
        [DataMember]
        [Column(Name = "CalcolatoSu")]
        public TipoCalcolatoSuServiziTrasporto CalcolatoSu { get; set; }
        /// <summary>
        /// Proprietà di FineValidita
        /// </summary>
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita { get; set; }
        /// <summary>
        /// Proprietà di Costo
        /// </summary>
        [DataMember]
        [Column(Name = "Costo")]
        public decimal Costo { get; set; }
        /// <summary>
        /// Proprietà di CostoMinimo
        /// </summary>
        [DataMember]
        [Column(Name = "CostoMinimo")]
        public decimal CostoMinimo { get; set; }
        /// <summary>
        /// Proprietà di Percentuale
        /// </summary>
        [DataMember]
        [Column(Name = "Percentuale")]
        public decimal Percentuale { get; set; }
        /// <summary>
        /// Proprietà di Accorpabile
        /// </summary>
        [DataMember]
        [Column(Name = "Accorpabile")]
        public bool Accorpabile { get; set; }
        #endregion
    }
}
