/*
 * Data-contract entity for an inspection level, which GetLivelloIspezione returns by its code. Its
 * fields mirror the LivelloIspezione_* members that
 * GetRigheDettagliRigaGenerazioneRapportiCollaudoResult copies from a selected row.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class LivelloIspezione : EntityDataInfoBase
	{
		public LivelloIspezione()
			: base()
		{ }

		[DataMember]
		[Column(Name = "CodLivello")]
		public string CodLivello { get; set; }

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione { get; set; }

		/// <summary>
		/// The property name and its column differ: TipoLivelloIspezione is bound to GradoSeverita,
		/// the same value a selection row sends as LivelloIspezione_GradoSeverita.
		/// </summary>
		[DataMember]
		[Column(Name = "GradoSeverita")]
		public TipoLivelloIspezione TipoLivelloIspezione { get; set; }

		[DataMember]
		[Column(Name = "TipoCampionamento")]
		public TipoCampionamento TipoCampionamento { get; set; }

		/// <summary>
		/// Percentages and unit quantities are decimal, so a value such as 2.5 keeps its fraction.
		/// </summary>
		[DataMember]
		[Column(Name = "PercCampionamento")]
		public decimal PercCampionamento { get; set; }

		[DataMember]
		[Column(Name = "NumeroCampioni")]
		public int NumeroCampioni { get; set; }

		[DataMember]
		[Column(Name = "CodUnMisUnita")]
		public string CodUnMisUnita { get; set; }

		[DataMember]
		[Column(Name = "QtaUnita")]
		public decimal QtaUnita { get; set; }

		[DataMember]
		[Column(Name = "PercDifettiRifiuto")]
		public decimal PercDifettiRifiuto { get; set; }

		[DataMember]
		[Column(Name = "PercDifettiAccettazione")]
		public decimal PercDifettiAccettazione { get; set; }

		[DataMember]
		[Column(Name = "TipoQuantitaApplicazioneRegole")]
		public TipoQuantitaApplicazioneRegole TipoQuantitaApplicazioneRegole { get; set; }
	}
}
