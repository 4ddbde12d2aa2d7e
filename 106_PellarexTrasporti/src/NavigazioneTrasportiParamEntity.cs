using Pellarex.Core.Entity;
using Pellarex.EstroAF;
using Pellarex.Gestionale.Commons;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
	#region using

	using System;

	using Pellarex.Core.Entity;
	using Pellarex.Core.Entity.Access;
	using Pellarex.Core.Entity.Logic;
	using Pellarex.EstroAF;
	using Pellarex.Gestionale.Commons;
    using Pellarex.Provvigioni.Entity;
    using Pellarex.Logistica.Entity;
    using Pellarex.Commons.Entity;

	#endregion

	/// <summary>
	/// Classe di gestione della navigazione dei documenti trasporti
	/// </summary>
	[DataContract()]
	public class NavigazioneTrasportiParamEntity : GenericParamEntity
	{
		#region Proprietà

		/// <summary>
		/// This contract uses the default namespace, unlike the explicit entity namespace used
		/// elsewhere. An IdRitiro that is never set reads as 0.
		/// </summary>
		[DataMember()]
		public Int32 IdRitiro { get; set; }

	
		[DataMember()]
		public TipoFamigliaDocumento TipoFamiglia { get; set; }

		#endregion
		
		#region Costruttore

		public NavigazioneTrasportiParamEntity() : base() { }

		#endregion

	}
}
