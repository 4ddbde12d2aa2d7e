/*
 * Data-contract entity for a supplier qualification class, which GetClasseQualificazioneFornitore
 * returns when given its code.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[EDICachable(CardItemNames = new string[] { "ClasseQualificazioneFornitore" })]
	public class ClasseQualificazioneFornitore : EntityDataInfoBase
	{
		public ClasseQualificazioneFornitore()
			: base()
		{ }

		[DataMember]
		[Column(Name = "CodClasse")]
		public string CodClasse { get; set; }

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione { get; set; }

		// Holds an inspection level as a string, the same kind of code GetLivelloIspezione takes.
		[DataMember]
		[Column(Name = "LivelloIspezione")]
		public string LivelloIspezione { get; set; }

		// PunteggioMinimo and MinimoForniture are plain ints, so they are 0 when not set.
		[DataMember]
		[Column(Name = "PunteggioMinimo")]
		public int PunteggioMinimo { get; set; }

		[DataMember]
		[Column(Name = "MinimoForniture")]
		public int MinimoForniture { get; set; }

		[DataMember]
		[Column(Name = "Qualificato")]
		public bool Qualificato { get; set; }

		[DataMember]
		[Column(Name = "AmmetteRDO")]
		public bool AmmetteRDO { get; set; }

		[DataMember]
		[Column(Name = "AmmetteOrdini")]
		public bool AmmetteOrdini { get; set; }

		[DataMember]
		[Column(Name = "NonRivalutare")]
		public bool NonRivalutare { get; set; }

		// This is a non-nullable DateTime, so an unset value stays DateTime.MinValue rather than
		// null.
		[DataMember]
		[Column(Name = "FineValidita")]
		public DateTime FineValidita { get; set; }
	}
}
