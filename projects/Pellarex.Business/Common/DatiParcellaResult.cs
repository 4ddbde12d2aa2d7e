/*
 * Bundles the parcel data, the percipient settings, the VAT summary and the purchase rows into one
 * serializable result. The parameterless constructor gives every member an empty instance. The
 * three-argument constructor leaves RigheAcquisto null, and the four-argument one stores all four
 * values as given.
 */
using Pellarex.EstroAF; 
using Pellarex.Enum;
using System.Collections.Generic; 
using System.Runtime.Serialization; 

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class DatiParcellaResult : ResultEntity
	{
		public DatiParcellaResult() {
			DatiParcella = new DatiParcelle(); 
			ImpostazioniPercipienti = new ImpostazioniPercipienti(); 
			// The empty summary is built for TipoFamigliaDocumento.CicloAttivo, with a null second
			// argument and an empty rate list.
			CastellettoIva = new CastellettoIva(TipoFamigliaDocumento.CicloAttivo, null, new List<AliquotaIva>()); 
			RigheAcquisto = new List<RigaDocumentoOperativoResult>(); 
		}
		public DatiParcellaResult(DatiParcelle parcelle, ImpostazioniPercipienti impostazioni, CastellettoIva castelletto){ 
			DatiParcella = parcelle; 
			ImpostazioniPercipienti = impostazioni; 
			CastellettoIva = castelletto; 
		}
		public DatiParcellaResult(DatiParcelle parcelle, ImpostazioniPercipienti impostazioni, CastellettoIva castelletto, List<RigaDocumentoOperativoResult> righeAcquisto){ 
			DatiParcella = parcelle; 
			ImpostazioniPercipienti = impostazioni; 
			CastellettoIva = castelletto; 
			RigheAcquisto = righeAcquisto; 
		}

		[DataMember]
		public DatiParcelle DatiParcella { get; set; }

		[DataMember]
		public ImpostazioniPercipienti ImpostazioniPercipienti { get; set; }

		[DataMember]
		public CastellettoIva CastellettoIva { get; set; }

		[DataMember]
		public List<RigaDocumentoOperativoResult> RigheAcquisto { get; set; }
	}
}
