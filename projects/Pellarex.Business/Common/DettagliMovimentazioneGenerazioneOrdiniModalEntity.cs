/*
 * Extends the movement-detail modal entity for order generation. It carries a temporary table for
 * the slave detail rows and the order-generation parameters, and both are serialized. The
 * KnownType attribute lets ParametriDettagliGenerazioneOrdini be deserialized where the base
 * parameter type is declared.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(ParametriDettagliGenerazioneOrdini))]
	public class DettagliMovimentazioneGenerazioneOrdiniModalEntity : DettagliMovimentazioneModalEntity
	{
		[DataMember]
		public TempTable TabellaTemporaneaDettagliMovimentazioneSlave { get; set; }

		[DataMember]
		public ParametriDettagliGenerazioneOrdini ParametriDettagliGenerazioneOrdini { get; set; }

		
	}
}
