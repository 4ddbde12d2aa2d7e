using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// Navigation entity for stock movements. It points the shared navigation logic at the MAGMov
	/// header, row and fulfilment-detail tables and tags them as
	/// TipologiaDocumento.MovimentoDiMagazzino.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class MovimentoMagazzinoNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
	{
		public override string TabellaTeste { 
			get {
				return "MAGMovTeste";
			}
		}
		public override string TabellaRighe { 
			get {
				return "MAGMovRighe";
			}
		}
		public override string TabellaDettaglioEvasione { 
			get {
				return "MAGMovDettaglioEvasione";
			}
		}
		public override TipologiaDocumento TipoDocumento { 
			get {
				return TipologiaDocumento.MovimentoDiMagazzino;
			}
		}
		public MovimentoMagazzinoNavigazioneDocEntity() : base()
		{
		}
	}
}
