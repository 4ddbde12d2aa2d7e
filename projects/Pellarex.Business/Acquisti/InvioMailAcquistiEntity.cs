/*
 * Supplies the purchasing-side mail-sending entity, which the serializer exposes under the entity
 * data-contract namespace. The constructor marks each instance as belonging to the passive
 * document cycle. ItemNameReport turns the inherited TipoDocumento into the name of a report to
 * print. All other state and behaviour come from the operational base entity.
 */
using System;

using System.Runtime.Serialization;



using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;


namespace Pellarex.Acquisti
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class InvioMailAcquistiEntity : Operativi.InvioMailOperativiEntity
	{
		#region Constants	
		#endregion //Constants

		#region Nested Classes
		#endregion //Nested Classes
		
		#region	Delegate and Events
		#endregion //Delegate and Events
		
		#region Constructors

		/// <summary>
		/// The base constructor runs first, so any TipoFamiglia it sets is replaced here by
		/// CicloPassivo.
		/// </summary>
		public InvioMailAcquistiEntity():base()
		{
			TipoFamiglia = Enum.TipoFamigliaDocumento.CicloPassivo;
		}
		#endregion //Constructors
		
		#region Properties
		#endregion //Properties

		#region Methods		
		/// <summary>
		/// Four request types share the offer-request report: supplier offer requests, purchase
		/// requests and the two provisional purchase requests. DocumentoInterno breaks out of the
		/// switch, so it gets the same empty result as any type not listed.
		/// </summary>
		public override String ItemNameReport()
		{
			switch(TipoDocumento)
			{
				case TipologiaDocumento.RichiestaDiOffertaFornitore:
					return "RptStampaRichOffertaFornitore";
				case TipologiaDocumento.OrdineAFornitore:
					return "RptStampaOrdiniFornitore";
				case TipologiaDocumento.DDTRicevuto:
					return "RptStampaDDTRicevuti";
				case TipologiaDocumento.FatturaRicevuta:
					return "RptStampaFattureRicevute";
				case TipologiaDocumento.FatturaRicevutaProvvisoria:
					return "RptStampaFattureRicevuteProvvisorie";
				case TipologiaDocumento.DocumentoInterno:
					break;
				case Enum.TipologiaDocumento.RichiestaDiAcquisto:
					return "RptStampaRichOffertaFornitore";
				case Enum.TipologiaDocumento.AcquistoRichiestaInternaProvvisoria:
					return "RptStampaRichOffertaFornitore";
				case Enum.TipologiaDocumento.AcquistoRichiestaOffertaProvvisoria:
					return "RptStampaRichOffertaFornitore";
				case Enum.TipologiaDocumento.OrdineLavorazione:
					return "RptStampaOrdineLavorazione";
			}
			// An empty string, not null, means no report is mapped. Callers must test for it
			// before using the name.
			return String.Empty;
		}
		#endregion //Methods
	}
}
