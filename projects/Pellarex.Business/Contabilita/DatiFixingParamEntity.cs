/*
 * Carries the parameters for a fixing operation as a serializable data contract: a currency, a
 * date, a document rate and a propagation-check flag, plus whatever GenericParamEntity adds.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// DataFixing stays DateTime.MinValue and FixingDocumento stays 0 until set; nothing here
    /// rejects either.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiFixingParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Sets nothing, so Divisa starts null and ControlloPropagazione starts false.
        /// </summary>
        public DatiFixingParamEntity()
        {
        }

        [DataMember]
        public string Divisa { get; set; }

        [DataMember]
        public DateTime DataFixing { get; set; }

        [DataMember]
        public decimal FixingDocumento { get; set; }

        [DataMember]
        public bool ControlloPropagazione { get; set; }

    }
}
