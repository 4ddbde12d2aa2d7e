/*
 * Serializable record of an article class, with its description, family code and end-of-validity
 * date; Classe and Famiglia map to the CodClasse and CodFamiglia columns.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class ClasseArticolo : EntityDataInfoBase
	{
		[DataMember]
        [Column(Name="CodClasse")]
        public string Classe { get; set; }

		[DataMember]
        [Column(Name="Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
		[Column(Name = "CodFamiglia")]
		public string Famiglia { get; set; }

		/// <summary>
		/// DateTime is non-nullable, so a date that was never set reads as default(DateTime) rather
		/// than null.
		/// </summary>
		[DataMember]
		[Column(Name = "FineValidita")]
		public DateTime FineValidita { get; set; }
	}
}
