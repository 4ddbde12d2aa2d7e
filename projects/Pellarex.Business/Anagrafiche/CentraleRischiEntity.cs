/*
 * Declares a data-contract entity derived from DigitalHubServicesEntity, with a nested plain
 * holder of four string properties that all stay null until assigned.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Tabelle;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class CentraleRischiEntity : DigitalHubServicesEntity
    {
    	public CentraleRischiEntity()
        {
        }

        /// <summary>
        /// Adds nothing to messageList, so this type contributes no validation rules of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

		/// <summary>
		/// Plain parameter holder. It has no DataContract and no change notifications.
		/// </summary>
		public class CFOParam
		{
			#region Proprietà
			public string PartitaIva { get; set; }
			public string CodiceFiscale { get; set; }
			public string User { get; set; }
			public string Password { get; set; }
			#endregion
		}
    }
}
