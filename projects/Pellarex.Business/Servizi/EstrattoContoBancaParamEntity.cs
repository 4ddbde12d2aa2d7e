/*
 * A parameter entity carrying IdEstratto and IdRiga as plain auto-properties that raise no change
 * notifications.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System;


namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EstrattoContoBancaParamEntity : GenericParamEntity
    {
        [DataMember]
        public Int32 IdEstratto { get; set; }
        [DataMember]
        public Int32 IdRiga { get; set; }
	}
}
