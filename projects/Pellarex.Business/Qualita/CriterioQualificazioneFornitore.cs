/*
 * Data-contract entity for a supplier qualification criterion, which
 * GetCriterioQualificazioneFornitore returns.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[EDICachable(CardItemNames = new string[] { "CriterioQualificazioneFornitore" })]
	public class CriterioQualificazioneFornitore : EntityDataInfoBase
	{
		public CriterioQualificazioneFornitore()
			: base()
		{ }

		[DataMember]
		[Column(Name = "CodClasse")]
		public string CodClasse { get; set; }

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione { get;set; }

		[DataMember]
		[Column(Name = "QuestionariAnagrafici")]
		public bool QuestionariAnagrafici { get; set; }

		// The three PuntiIndice* values are separate ints, and no total is computed here.
		[DataMember]
		[Column(Name = "PuntiIndicePrezzo")]
		public int PuntiIndicePrezzo { get;set; }

		[DataMember]
		[Column(Name = "PuntiIndicePuntualita")]
		public int PuntiIndicePuntualita { get; set; }

		[DataMember]
		[Column(Name = "PuntiIndiceQualita")]
		public int PuntiIndiceQualita { get; set; }

		// The property name differs from its column: CategoriaFornitore is bound to
		// CodCatFornitore, so anything that works by column name must use the latter.
		[DataMember]
		[Column(Name = "CodCatFornitore")]
		public string CategoriaFornitore { get; set; }

	}
}
