/*
 * Serializable record of an article model: its code, its description and the brand code it belongs
 * to. Modello and Marca map to the CodModello and CodMarca columns.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class ModelloArticolo : EntityDataInfoBase
	{
		[DataMember]
        [Column(Name="CodModello")]
        public string Modello { get; set; }

		[DataMember]
        [Column(Name="Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name="CodMarca")]
        public string Marca { get; set; }
	}
}
