/*
 * Holds five plain values keyed by IdDocRelationInfo, each mapped to a named column; it derives
 * from EntityDataInfoBase, and its auto-properties raise no change notifications when set.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
	public class GenerazioneOrdiniFatturazioneDatiModificabili : EntityDataInfoBase
	{
		#region Public Properties
		
		[Column(Name = "IdDocRelationInfo")]
		public int IdDocRelationInfo { get; set; }

		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica { get; set; }

		[Column(Name = "DataDocumento")]
		public DateTime DataDocumento { get; set; }

		[Column(Name = "ClasseNumerazione")]
		public string ClasseNumerazione { get; set; }

		[Column(Name = "Proprieta")]
		public string Proprieta { get; set; }
		#endregion
	}
}
