using System.Collections.Generic;

using System.Runtime.Serialization;
using Pellarex.Servizi;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Contenitore di esito spedizione che contiene la testa e gli eventuali documenti
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class EsitoSpedizione
	{
		/// <summary>
		/// Both members are created here so a new container has a head and an empty list.
		/// DataContract deserialization skips constructors, so a payload that omits either member
		/// leaves it null.
		/// </summary>
		public EsitoSpedizione()
		{
			this.EsitoSpedizioneTesta = new EsitoSpedizioneTesta();
			this.EsitoSpedizioneDocumenti = new List<EsitoSpedizioneDocumento>();
		}

		/// <summary>
		/// Testa esito spedizione
		/// </summary>
		[DataMember()]
		public EsitoSpedizioneTesta EsitoSpedizioneTesta { get; set; }

		/// <summary>
		/// Documenti esito spedizione
		/// </summary>
		[DataMember()]
		public List<EsitoSpedizioneDocumento> EsitoSpedizioneDocumenti { get; set; }
	}
}
