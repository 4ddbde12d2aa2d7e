/*
 * Describes a document class: identity, name, category, enabling and storage flags, and a SignBook
 * signing setup with two signer slots. Each slot has its own practice type and signer code, and
 * every property is a serialized DataMember with a Column name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ClasseDocumentale : EntityDataInfoBase
	{
		public ClasseDocumentale() { }

		[DataMember()]
		[Column(Name = "IDClasse")]
		public int IDClasse { get; set; }

		[DataMember()]
		[Column(Name = "Nome")]
		public string Nome { get; set; }

		[DataMember()]
		[Column(Name = "Descrizione")]
		public string Descrizione { get; set; }

		/// <summary>
		/// The property is named Abilitato, but its Column name is DescAbilitatorizione, so lookups
		/// by column must use that name.
		/// </summary>
		[DataMember()]
		[Column(Name = "DescAbilitatorizione")]
		public bool Abilitato { get; set; }

		[DataMember()]
		[Column(Name = "ClasseLibera")]
		public bool ClasseLibera { get; set; }

		[DataMember()]
		[Column(Name = "IDCategoria")]
		public int IDCategoria { get; set; }

		[DataMember()]
		[Column(Name = "FlagAzure")]
		public bool FlagAzure { get; set; }

		[DataMember()]
		[Column(Name = "ClassePersonale")]
		public bool ClassePersonale { get; set; }

		[DataMember()]
		[Column(Name = "AbilitaConservSost")]
		public bool AbilitaConservSost { get; set; }

		[DataMember()]
		[Column(Name = "StampaContabile")]
		public bool StampaContabile { get; set; }

		[DataMember()]
		[Column(Name = "GeneraFincato")]
		public bool GeneraFincato { get; set; }

		[DataMember()]
		[Column(Name = "AbilitaSignBook")]
		public bool AbilitaSignBook { get; set; }

		/// <summary>
		/// Signer 1 and signer 2 use different enum types for their practice type, so their values
		/// are not interchangeable.
		/// </summary>
		[DataMember()]
		[Column(Name = "TipoFirmaSignBook1")]
		public TipoPraticaFirmatario1SignBook TipoFirmaSignBook1 { get; set; }

		[DataMember()]
		[Column(Name = "TipoFirmaSignBook2")]
		public TipoPraticaFirmatario2SignBook TipoFirmaSignBook2 { get; set; }

		/// <summary>
		/// The signer codes are plain strings, and this class enforces no link between them and
		/// TipoFirmaSignBook1/2 or AbilitaSignBook.
		/// </summary>
		[DataMember()]
		[Column(Name = "CodFirmatarioSignBook1")]
		public string CodFirmatarioSignBook1 { get; set; }

		[DataMember()]
		[Column(Name = "CodFirmatarioSignBook2")]
		public string CodFirmatarioSignBook2 { get; set; }

		[DataMember()]
		[Column(Name = "InviaMailFirmaSignBook")]
		public bool InviaMailFirmaSignBook { get; set; }

		[DataMember()]
		[Column(Name = "ItemName")]
		public string ItemName { get; set; }
	}
}
