/*
 * Binds the shared navigation base to RapportoCollaudo documents by supplying the header and row
 * table names and the TipologiaDocumento value the base works with.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RapportoCollaudoNavigazioneEntity : DocumentoCommonNavigazioneDocEntity
	{
		public override string TabellaTeste { get { return "QLTRapportoCollaudoTesta"; } }

		/// <summary>
		/// Unlike TabellaTeste, this name carries the schema and brackets, so the two table strings
		/// are not in the same form.
		/// </summary>
		public override string TabellaRighe { get { return @"[dbo].[QLTRapportoCollaudoRighe]"; } }

		public override string TabellaDettaglioEvasione { get { return ""; } }

		public override TipologiaDocumento TipoDocumento { get { return TipologiaDocumento.RapportoCollaudo; } }
	}
}
