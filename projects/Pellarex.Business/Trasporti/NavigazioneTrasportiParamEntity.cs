/*
 * Parameter entity for navigating transport documents, holding an IdRitiro and a TipoFamiglia,
 * both serialized as DataMembers.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
	#region using

	using System;

	using Pellarex.EstroAF;

	#endregion

	/// <summary>
	/// Classe di gestione della navigazione dei documenti trasporti
	/// </summary>
	[DataContract()]
	public class NavigazioneTrasportiParamEntity : GenericParamEntity
	{
		#region Proprietà

		[DataMember()]
		public Int32 IdRitiro { get; set; }

	
		[DataMember()]
		public TipoFamigliaDocumento TipoFamiglia { get; set; }

		#endregion
		
		#region Costruttore

		/// <summary>
		/// Chains to the base constructor, leaving IdRitiro at 0 and TipoFamiglia at its enum
		/// default.
		/// </summary>
		public NavigazioneTrasportiParamEntity() : base() { }

		#endregion

	}
}
