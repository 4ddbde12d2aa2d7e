/*
 * Carries the IDs of the registry entry, ticket, contract and product, plus an insertion date, to
 * generate a document from a ticket; the class holds no logic.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class GenerazioneDocumentoDaTicketParamEntity : GenericParamEntity
	{
		public GenerazioneDocumentoDaTicketParamEntity()
		{
		}

		#region Properties
		[DataMember] public int IdAnagrafica { get; set; }
		[DataMember] public int IdTicket { get; set; }
		[DataMember] public int IdContratto { get; set; }
		/// <summary>
		/// If unset, this stays at DateTime.MinValue, and any unset ID stays at 0.
		/// </summary>
		[DataMember] public DateTime DataInserimento { get; set; }
		[DataMember] public int IdProdotto { get; set; }
		#endregion

	}
}
