/*
 * Serializable record of a department's code, description and VAT code, with Reparto bound to
 * CodReparto and Iva bound to CodIva.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class RepartoArticolo : EntityDataInfoBase
	{
		[DataMember]
        [Column(Name="CodReparto")]
        public string Reparto { get; set; }

		[DataMember]
        [Column(Name="Descrizione")]
        public string Descrizione { get; set; }

		[DataMember]
        [Column(Name="CodIva")]
        public string Iva { get; set; }
	}
}
