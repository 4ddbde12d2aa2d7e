/*
 * Parameter entity for an ABI/CAB search that adds a single Citta string to what
 * GenericParamEntity carries.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Tabelle
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RicercaAbicabParamEntity : GenericParamEntity
    {
		#region Constructors
		public RicercaAbicabParamEntity()
			: base()
		{
		}
		#endregion
		#region Properties

		[DataMember]
		public string Citta { get; set; }
		
		#endregion

	}
}
