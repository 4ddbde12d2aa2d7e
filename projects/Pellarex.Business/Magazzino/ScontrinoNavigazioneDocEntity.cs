using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// Navigation entity for receipts. It points the shared navigation logic at the MAGScontrini
	/// header, row and fulfilment-detail tables and tags them as TipologiaDocumento.Scontrini.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ScontrinoNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
	{
		public override string TabellaTeste { 
			get {
				return "MAGScontriniTeste";
			}
		}
		public override string TabellaRighe { 
			get {
				return "MAGScontriniRighe";
			}
		}
		public override string TabellaDettaglioEvasione { 
			get {
				return "MAGScontriniDettaglioEvasione";
			}
		}
		public override TipologiaDocumento TipoDocumento { 
			get {
				return TipologiaDocumento.Scontrini;
			}
		}
		public ScontrinoNavigazioneDocEntity() : base()
		{
		}
	}
}
