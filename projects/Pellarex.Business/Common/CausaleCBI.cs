/*
 * Describes a CBI reason code as a serializable entity registered under the CausaliCBI cache item.
 * It holds a description, the counterpart account and accounting reason it maps to, a payment
 * type, and flags for exclusion from reading and for bill-type entries.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[EDICachable(CardItemNames = new string[] { "CausaliCBI" })]
	public class CausaleCBI : EntityDataInfoBase
	{
		public CausaleCBI() { }

		[DataMember()]
		[Column(Name = "CodCausaleCBI")]
		public string CodCausaleCBI { get; set; }

		[DataMember()]
		[Column(Name = "Descrizione")]
		public string Descrizione { get; set; }

		[DataMember()]
		[Column(Name = "CodContoContropartita")]
		public string CodContoContropartita { get; set; }

		[DataMember()]
		[Column(Name = "CodCausale")]
		public string CodCausale { get; set; }

		[DataMember()]
		[Column(Name = "Commento")]
		public string Commento { get; set; }

		// ContropartitaAnagrafica is a plain flag kept beside CodContoContropartita; this class
		// enforces no rule between the two.
		[DataMember()]
		[Column(Name = "ContropartitaAnagrafica")]
		public bool ContropartitaAnagrafica { get; set; }

		[DataMember()]
		[Column(Name = "IdTipologiaPagamento")]
		public short IdTipologiaPagamento { get; set; }

		[DataMember()]
		[Column(Name = "EscludiDaLettura")]
		public bool EscludiDaLettura { get; set; }

		[DataMember()]
		[Column(Name = "Effetto")]
		public bool Effetto { get; set; }

		// TipoEffetto is an enum kept next to the Effetto flag, and this class does not tie one to
		// the other.
		[DataMember()]
		[Column(Name = "TipoEffetto")]
		public TipoCausaleCBIEffetto TipoEffetto { get; set; }
	}
}
