/*
 * Serializable result for one sales document row, extending the operative row with purchase value,
 * Conai fields, agent commissions, prepaid service, ticket link, withholding flag, configuration
 * and priority.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Agenti;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoVenditaResult : RigaDocumentoOperativoResult
    {
        /// <summary>
        /// The default constructor starts with an empty list. The other constructor keeps the
        /// caller's list reference, so later changes made by the caller show through, and a null
        /// argument stays null.
        /// </summary>
        public RigaDocumentoVenditaResult() { ProvvigioniAgenti = new List<ProvvigioneAgente>(); }
        public RigaDocumentoVenditaResult(List<ProvvigioneAgente> provvigioniAgenti) { ProvvigioniAgenti = provvigioniAgenti; }
        /// <summary>
        /// The short Name values are the serialized member names. Changing them breaks
        /// compatibility with existing payloads, while renaming the properties does not.
        /// </summary>
        [DataMember(Name = "RV01")]
        public decimal ValoreAcquisto { get; set; }
        [DataMember(Name = "RV02")]
        public bool RigaConai { get; set; }
        [DataMember(Name = "RV03")]
        public decimal EsenzioneConai { get; set; }
        [DataMember(Name = "RV04")]
        public decimal QuantitaConai { get; set; }
        [DataMember(Name = "RV05")]
        public decimal ImportoContributoConaiTONEURO { get; set; }
        /// <summary>
        /// DataContractSerializer does not run constructors, so after deserialization this is null
        /// if the payload omits it.
        /// </summary>
        [DataMember(Name = "RV06")]
        public List<ProvvigioneAgente> ProvvigioniAgenti {get;set;}
        [DataMember(Name = "RV09")]
        public string ServizioPrepagato { get; set; }
        [DataMember(Name = "RV10")]
        public int LinkIdTicket { get; set; }
        [DataMember(Name="RV11")]
        public bool SoggettoARitenutaAccontoAttiva { get; set; }
        [DataMember(Name="RV12")]
        public int IdConfigurazione { get; set; }
        [DataMember(Name="RV13")]
        public Int16 Priorita { get; set; }
    }
}
