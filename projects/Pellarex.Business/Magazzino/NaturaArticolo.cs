/*
 * Serializable record of an article nature with its description. It also holds the family and
 * class codes the nature is tied to, and an end-of-validity date for each of those two.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class NaturaArticolo : EntityDataInfoBase
	{
		[DataMember]
        [Column(Name="CodNatura")]
        public string Natura { get; set; }

        [DataMember]
        [Column(Name="Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name="CodFamiglia")]
        public string Famiglia { get; set; }

        /// <summary>
        /// This is a non-nullable DateTime, as is FineValiditaClasse, so an unset date reads as
        /// default(DateTime) rather than null.
        /// </summary>
        [DataMember]
        [Column(Name="FineValiditaFamiglia")]
        public DateTime FineValiditaFamiglia { get; set; }

        [DataMember]
        [Column(Name="CodClasse")]
        public string Classe { get; set; }

        [DataMember]
        [Column(Name="FineValiditaClasse")]
        public DateTime FineValiditaClasse { get; set; }
	}
}
