/*
 * Holds one value of a variant category: the category code, the variant id and its description.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract()]
	public class ValoriCategoriaVariante : EntityDataInfoBase
	{
		public ValoriCategoriaVariante() { }

		/// <summary>
		/// The property is named CategoriaVariante but maps to the column CodCategoriaVariante.
		/// </summary>
		[DataMember()]
		[Column(Name = "CodCategoriaVariante")]
		public string CategoriaVariante { get; set; }

		[DataMember()]
		[Column(Name = "IdVariante")]
		public int IdVariante { get; set; }

		[DataMember()]
		[Column(Name = "Descrizione")]
		public string Descrizione { get; set; }
	}
}
