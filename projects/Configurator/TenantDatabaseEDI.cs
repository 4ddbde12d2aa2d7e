using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    #region TenantDatabaseEDI

    /// <summary>
    /// Result entity holding a count and one flag. Both are plain auto-properties with no range
    /// check and no change notifications.
    /// </summary>
    [DataContract]
	public class TenantDatabaseEDI : EntityDataInfoBase
	{
		[DataMember]
		public int Count { get; set; }

		/// <summary>
		/// Indica se è stato erogato un servizio su Zalnolio.
		/// In questo caso per il cambio di stato da Lavorazione a Chiusa bisogna: 
		/// - inviare le credenziali di accesso a Zalnolio
		/// - chiedere conferma all'operatore che le credenziali siano state girate
		/// </summary>
		[DataMember]
		public bool HasZalnolio { get; set; }
	}

	#endregion
}
