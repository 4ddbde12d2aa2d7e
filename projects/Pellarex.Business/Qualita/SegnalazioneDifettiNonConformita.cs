/*
 * Data-contract entity for a defect and non-conformity record, linked to a report row through
 * IdRapportoLink and IdRigaRapportoLink. GetSegnalazioneDifettiNonConformita fetches it by exactly
 * those two ints. Several properties are named differently from their columns, and quantities are
 * kept as five separate decimals.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class SegnalazioneDifettiNonConformita : EntityDataInfoBase
	{
		public SegnalazioneDifettiNonConformita()
			: base()
		{ }

		[DataMember]
		[Column(Name = "IdSegnalazioneDifetto")]
		public int IdSegnalazioneDifetto { get; set; }

		[DataMember]
		[Column(Name = "DataSegnalazione")]
		public DateTime DataSegnalazione { get; set; }

		[DataMember]
		[Column(Name = "CodClasse")]
		public string CodClasse { get; set; }

		[DataMember]
		[Column(Name = "NumeroSegnalazione")]
		public string NumeroSegnalazione { get; set; }

		/// <summary>
		/// TipoCollaudo and Provenienza are enums from Pellarex.Enum, bound to columns of the same
		/// names.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoCollaudo")]
		public TipoRapportoCollaudo TipoCollaudo { get; set; }

		[DataMember]
		[Column(Name = "NumeroRapporto")]
		public string NumeroRapporto { get; set; }

		[DataMember]
		[Column(Name = "Provenienza")]
		public TipoProvenienzaRapportoCollaudo Provenienza { get; set; }

		/// <summary>
		/// IdAnagrafica is bound to column IdFornitore. Further down, Articolo is bound to CodArt
		/// and each Quantita* property to the matching Qta* column.
		/// </summary>
		[DataMember]
		[Column(Name = "IdFornitore")]
		public int IdAnagrafica { get; set; }

		[DataMember]
		[Column(Name = "CodReparto")]
		public string CodReparto { get; set; }

		[DataMember]
		[Column(Name = "Operatore")]
		public string Operatore { get; set; }

		[DataMember]
		[Column(Name = "CodArt")]
		public string Articolo { get; set; }

		[DataMember]
		[Column(Name = "NumeroParte")]
		public string NumeroParte { get; set; }

		[DataMember]
		[Column(Name = "CodUnMis")]
		public string CodUnMis { get; set; }

		/// <summary>
		/// The five quantity fields are independent decimals, and no sum or check against
		/// QuantitaDifettosa is made here.
		/// </summary>
		[DataMember]
		[Column(Name = "QtaDifettosa")]
		public decimal QuantitaDifettosa { get; set; }

		[DataMember]
		[Column(Name = "QtaResa")]
		public decimal QuantitaResa { get; set; }

		[DataMember]
		[Column(Name = "QtaRecuperata")]
		public decimal QuantitaRecuperata { get; set; }

		[DataMember]
		[Column(Name = "QtaInConcessione")]
		public decimal QuantitaInConcessione { get; set; }

		[DataMember]
		[Column(Name = "QtaDistrutta")]
		public decimal QuantitaDistrutta { get; set; }

		/// <summary>
		/// These two ids are the keys GetSegnalazioneDifettiNonConformita sends, so they are how a
		/// report row leads to this record.
		/// </summary>
		[DataMember]
		[Column(Name = "IdRapportoLink")]
		public int IdRapportoLink { get; set; }

		[DataMember]
		[Column(Name = "IdRigaRapportoLink")]
		public int IdRigaRapportoLink { get; set; }

		[DataMember]
		[Column(Name = "AddebitoAlFornitore")]
		public bool AddebitoAlFornitore { get; set; }

		/// <summary>
		/// Cause and action are each kept twice, once plain and once with the Fornitore suffix, as
		/// four independent strings.
		/// </summary>
		[DataMember]
		[Column(Name = "CausaDifettosita")]
		public string CausaDifettosita { get; set; }

		[DataMember]
		[Column(Name = "AzioneIntrapresaRecupero")]
		public string AzioneIntrapresaRecupero { get; set; }

		[DataMember]
		[Column(Name = "CausaDifettositaFornitore")]
		public string CausaDifettositaFornitore { get; set; }

		[DataMember]
		[Column(Name = "AzioneIntrapresaRecuperoFornitore")]
		public string AzioneIntrapresaRecuperoFornitore { get; set; }

		[DataMember]
		[Column(Name = "TrasmessoA")]
		public string TrasmessoA { get; set; }

		/// <summary>
		/// DataTrasmissione and DataRisposta are non-nullable DateTime values, so an unset date
		/// holds DateTime.MinValue rather than null.
		/// </summary>
		[DataMember]
		[Column(Name = "DataTrasmissione")]
		public DateTime DataTrasmissione { get; set; }

		[DataMember]
		[Column(Name = "RispostoDa")]
		public string RispostoDa { get; set; }

		[DataMember]
		[Column(Name = "DataRisposta")]
		public DateTime DataRisposta { get; set; }

	}
}
