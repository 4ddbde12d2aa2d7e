using System.ComponentModel;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
	/// <summary>
	/// Base for modal dialog data. Result and NoClose have no DataMember, so the data contract
	/// serializer does not carry them.
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public abstract class AbstractModalEntity : AbstractParamEntity
	{
		public AbstractModalEntity()
		{
			Result = null;
		}

		/// <summary>
		/// Risultato dell'elaborazione di una modale
		/// </summary>
		public object Result { get; set; }

		/// <summary>
		/// Se true non viene chiusa in automatico e rimane aperta.
		/// Utilizzabile solo dalle MODAL che vogliono rimanere aperte dopo l'esito del metodo di end.
		/// default false
		/// </summary>
		[EstroJsonIgnore, EditorBrowsable(EditorBrowsableState.Never)]
		public bool NoClose { get; set; }
	}
}
