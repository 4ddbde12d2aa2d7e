using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.entities.example/entity")]
	public class InvioMailVenditeEntity : InvioMailOperativiEntity
	{
		public InvioMailVenditeEntity()
		{
		}

		/// <summary>
		/// Maps the document type to the report item name used when mailing. The strings must match
		/// the report item names exactly.
		/// </summary>
		public override string ItemNameReport()
		{
			switch (TipoDocumento)
			{
				case TipologiaDocumento.OffertaDiVendita:
					return "RptStampaOfferteDiVendita";
				case TipologiaDocumento.OrdineCliente:
					return "RptStampaOrdiniCliente";
				case TipologiaDocumento.DDT:
					return "RptStampaDDTEmessi";
				case TipologiaDocumento.FatturaEmessa:
					return "RptStampaFattureEmesse";
				case TipologiaDocumento.FatturaEmessaProvvisoria:
					return "RptStampaFattureEmesseProvvisorie";
				case TipologiaDocumento.NotaAccredito:
					return "RptStampaNoteAccredito";
				case TipologiaDocumento.NotaAccreditoProvvisoria:
					return "RptStampaNoteAccreditoProvvisorie";
				case TipologiaDocumento.RicevutaFiscale:
					return "RptStampaRicevuteFiscali";
				case TipologiaDocumento.RicevutaFiscaleProvvisoria:
					return "RptStampaRicevuteFiscaliProvvisorie";
				case TipologiaDocumento.DDTFornitore:
					return "RptStampaDdtEmessiaFornitore";
				case TipologiaDocumento.Intervento:
					return "RptStampaInterventi";
				// Every other document type yields String.Empty, so callers must handle an empty
				// name.
				default:
					return String.Empty;
			}

		}

		private int mAgente;
		[DataMember]
		[DataParameter(Group = "Filtri", Name = "Agente")]
		public int Agente
		{
			get
			{
				return mAgente;
			}
			set
			{
				if (mAgente != value)
				{
					this.RaiseNotifyPropertyChanging("Agente");
					mAgente = value;
					this.RaiseNotifyPropertyChanged("Agente");
				}
			}
		}
	}

}
