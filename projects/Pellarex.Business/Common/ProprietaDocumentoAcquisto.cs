/*
 * Extends ProprietaDocumentoOperativo with settings for purchase documents: a
 * CondizionePagamentoFE, the DuplicaParcelle, ChiusuraAValore and ContoLavoro flags, a
 * Provenienza, and a ContropartitaPercipiente code with four default slots. Each value maps to a
 * storage column through Column and, where marked, to a short PA-prefixed contract name. The two
 * overrides reuse base contract members and bind them to their own column names.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	[EDICachable(CardItemNames = new[] { "ProprietaDocRic","CausaliMagazzino","StatoOfferta","StatoRichiestaOffertaFornitore" })]
	public class ProprietaDocumentoAcquisto : ProprietaDocumentoOperativo
	{
		// Has Column but no DataMember, so a data-contract serializer leaves it out and it travels
		// only through the column mapping.
		[Column(Name = nameof(CondizionePagamentoFE))]
		public CondizionePagamentoFE CondizionePagamentoFE { get; protected set; }
		
		// In the base class this property has no Column, so this override is what binds it to the
		// NoteFornitoriInTesta column for this type.
		[Column(Name = "NoteFornitoriInTesta")]
		public override bool NoteInTesta { get; protected set; }

		// Same pattern as NoteInTesta: the override supplies the UtilizzaDataRegInConsegna column
		// that the base property lacks.
		[Column(Name = "UtilizzaDataRegInConsegna")]
		public override bool UtilizzaDataRegistrazioneInConsegna { get; protected set; }

		[DataMember(Name="PA02")]
		[Column(Name = nameof(DuplicaParcelle))]
		public bool DuplicaParcelle { get; protected set; }

		[DataMember(Name = "PA04")]
		[Column(Name = "TipoContropartitaPercipiente")]
		public TipoDefaultContropartitaPercipiente PrimoDefaultContropartitaPercipiente { get; protected set; }

		[DataMember(Name = "PA05")]
		[Column(Name = "TipoContropartitaPercipiente2")]
		public TipoDefaultContropartitaPercipiente SecondoDefaultContropartitaPercipiente { get; protected set; }

		[DataMember(Name = "PA06")]
		[Column(Name = "TipoContropartitaPercipiente3")]
		public TipoDefaultContropartitaPercipiente TerzoDefaultContropartitaPercipiente { get; protected set; }

		// Holds a code, unlike the four TipoDefaultContropartitaPercipiente slots around it, which
		// hold enum values; nothing here checks the code against those slots.
		[DataMember(Name = "PA07")]
		[Column(Name = "CodContropartitaPercipiente")]
		public string ContropartitaPercipiente { get; protected set; }

		[DataMember(Name = "PA08")]
		[Column(Name = "TipoContropartitaPercipiente4")]
		public TipoDefaultContropartitaPercipiente QuartoDefaultContropartitaPercipiente { get; protected set; }

		[DataMember(Name = "PA09")]
		[Column(Name = nameof(ChiusuraAValore))]
		public bool ChiusuraAValore { get; protected set; }

		[DataMember(Name = "PA10")]
		[Column(Name = nameof(Provenienza))]
		public TipoProvenienza Provenienza { get; protected set; }

		[DataMember(Name = "PA11")]
		[Column(Name = nameof(ContoLavoro))]
		public bool ContoLavoro { get; protected set; }

    }
}
