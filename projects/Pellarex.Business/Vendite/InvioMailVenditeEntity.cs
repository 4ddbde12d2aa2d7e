/*
 * Extends the operational mail entity for the sales cycle. ItemNameReport turns the inherited
 * document type into the report item name used for the mail. Agente adds one serialized filter
 * value whose setter reports changes.
 */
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
			// TipoDocumento is read again at each call, so the result follows its current value
			// rather than one fixed when the object was built.
			switch (TipoDocumento)
			{
				case TipologiaDocumento.OffertaDiVendita:
					return "RptStampaOfferteDiVendita";
				case TipologiaDocumento.OrdineDaCliente:
					return "RptStampaOrdiniCliente";
				case TipologiaDocumento.DDTEmesso:
					return "RptStampaDDTEmessi";
				case TipologiaDocumento.FatturaEmessa:
					return "RptStampaFattureEmesse";
				case TipologiaDocumento.FatturaEmessaProvvisoria:
					return "RptStampaFattureEmesseProvvisorie";
				case TipologiaDocumento.NotaDiCreditoEmessa:
					return "RptStampaNoteAccredito";
				case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
					return "RptStampaNoteAccreditoProvvisorie";
				case TipologiaDocumento.RicevutaFiscale:
					return "RptStampaRicevuteFiscali";
				case TipologiaDocumento.RicevutaFiscaleProvvisoria:
					return "RptStampaRicevuteFiscaliProvvisorie";
				case TipologiaDocumento.DDTEmessoAFornitore:
					return "RptStampaDdtEmessiaFornitore";
				case TipologiaDocumento.RapportoIntervento:
					return "RptStampaInterventi";
				// Every other document type yields String.Empty, so callers must handle an empty
				// name.
				default:
					return String.Empty;
			}

		}

		/// <summary>
		/// Backing field for Agente. A new instance starts at 0, so assigning 0 first raises no
		/// notification.
		/// </summary>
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
					// Changing fires while mAgente still holds the old value, and Changed fires
					// only after the assignment.
					this.RaiseNotifyPropertyChanging("Agente");
					mAgente = value;
					this.RaiseNotifyPropertyChanged("Agente");
				}
			}
		}
	}

}
