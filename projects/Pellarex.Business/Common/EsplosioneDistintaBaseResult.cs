/*
 * Abstract result of a bill-of-materials explosion. It holds the component rows and phase rows
 * next to header values for the finished product: unit, conversion factor, quantity, costs and the
 * lot, serial and variant settings. No constructor is declared, so both row lists stay null until
 * a setter or SetRigheResult assigns them.
 */
using Pellarex.EstroAF;
 using System.Collections.Generic;
 using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public abstract class EsplosioneDistintaBaseResult : ResultEntity
	{
		/// <summary>
		/// SetRigheResult assigns this list, so readers must expect null on a fresh instance.
		/// </summary>
		[DataMember]
		public List<RigaDocumentoBaseResult> RigheDocumentoResult { get; set; }

		[DataMember]
		public List<RigaFaseDistintaBaseResult> RigheFasiDocumentoResult { get; set; }

		[DataMember]
		public string ProdottoFinito { get; set; }

		[DataMember]
		public int IdRevisione { get; set; }

		[DataMember]
		public string UnitaMisura { get; set; }

		[DataMember]
		public decimal FattoreConversione { get; set; }

		[DataMember]
		public decimal Quantita { get; set; }

		[DataMember]
		public decimal CostoUnitario { get; set; }

		[DataMember]
		public decimal Costo { get; set; }

		[DataMember]
		public decimal ValoreProdottoFinito { get; set; }

		[DataMember]
		public decimal QuantitaRapportoDistinta { get; set; }

		[DataMember]
		public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito { get; set; }

		[DataMember]
		public  bool GestitoLotti { get; set; }

		[DataMember]
		public  bool LottiAutomatici { get; set; }

		[DataMember]
		public  bool LottiCaricoAutomatico { get; set; }

		[DataMember]
		public  bool LottiScaricoAutomatico { get; set; }

		[DataMember]
		public  bool GeneraCodiceLottoPreSalvataggio { get; set; }

		[DataMember]
		public  string ClasseNumerazioneLotti { get; set; }

		[DataMember]
		public  bool GestitoMatricole { get; set; }

		[DataMember]
		public  bool MatricoleAutomatiche { get; set; }

		[DataMember]
		public  bool MatricoleCaricoAutomatico { get; set; }

		[DataMember]
		public  bool MatricoleScaricoAutomatico { get; set; }

		[DataMember]
		public  bool GeneraCodiceMatricolaPreSalvataggio { get; set; }

		[DataMember]
		public  string ClasseNumerazioneMatricole { get; set; }

		[DataMember]
		public  bool GestitoVarianti { get; set; }

		/// <summary>
		/// Declared as short, so the variant count cannot go above 32767.
		/// </summary>
		[DataMember]
		public  short NumeroVarianti { get; set; }

		[DataMember]
		public bool TrasformaArticoloInNota { get; set; }

		/// <summary>
		/// Stores the given list reference as it is, so later changes to that list show through
		/// RigheDocumentoResult. The method is virtual, so derived classes can override it to add
		/// their own handling.
		/// </summary>
		public virtual void SetRigheResult(List<RigaDocumentoBaseResult> righeResult){
			RigheDocumentoResult = righeResult;
		}
		
	}
}
