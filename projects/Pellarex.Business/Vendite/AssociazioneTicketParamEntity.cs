/*
 * A serializable parameter set for associating tickets with a registry entry and a contract
 * document. The only logic is the constructor, which prepares the ticket ID list.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AssociazioneTicketParamEntity : GenericParamEntity
	{
		public AssociazioneTicketParamEntity()
		{
			// The list starts empty so callers can add IDs without a null check.
			// DataContractSerializer does not run constructors when it deserializes, so a payload
			// without this member leaves the list null.
			IdTicketAssociati = new List<int>();
		}

		#region Properties
		[DataMember] public int IdAnagrafica { get; set; }
		[DataMember] public TipoAnagrafica TipoAnagrafica { get; set; }
		[DataMember] public String CondizioneGeneraleFornitura { get; set; }
		[DataMember] public string Proprieta { get; set; }
		[DataMember] public DateTime DataRegistrazione { get; set; }
		[DataMember] public DateTime DataDocumento { get; set; }
		[DataMember] public TipologiaDocumento TipoDocumento { get; set; }
		[DataMember] public TipoFamigliaDocumento TipoFamigliaDocumento { get; set; }
		[DataMember] public int IdDocContratto { get; set; }
		/// <summary>
		/// Duplicate IDs are not filtered here; the list keeps whatever the caller adds, in that
		/// order.
		/// </summary>
		[DataMember] public List<int> IdTicketAssociati { get; set; }
		[DataMember] public Cambio CambioDocumentoEDI { get; set; }
		#endregion
	}
}
