/*
 * Serializable record of an article brand's code and description, with Marca bound to the CodMarca
 * column.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class MarcaArticolo : EntityDataInfoBase
	{
		[DataMember]
        [Column(Name="CodMarca")]
        public string Marca { get; set; }

		[DataMember]
        [Column(Name="Descrizione")]
        public string Descrizione { get; set; }
	}
}
