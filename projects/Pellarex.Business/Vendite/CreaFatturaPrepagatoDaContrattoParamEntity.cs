/*
 * Carries one contract ID as the sole serialized input for creating a prepaid invoice from a
 * contract; left unset, the ID is 0.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CreaFatturaPrepagatoDaContrattoParamEntity: GenericParamEntity
    {
		public CreaFatturaPrepagatoDaContrattoParamEntity()
		{
		}

		#region Properties
		[DataMember] public int IdContratto { get; set; }
		#endregion
	}
}
