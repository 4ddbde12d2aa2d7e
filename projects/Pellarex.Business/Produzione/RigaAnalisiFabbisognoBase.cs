/*
 * Row type for the requirements-analysis views that adds one serialized, column-mapped string,
 * OrdNode, to AbstractTempTableItem and raises change notifications around each real change.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
	/// <summary>
	/// Oggetto base per i risultati delle viste dell'analisi dei fabbisogni
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaAnalisiFabbisognoBase : AbstractTempTableItem
	{
		#region Private members

		private string mOrdNode;

		#endregion

		#region Public properties
        
		[DataMember]
		[Pellarex.EstroAF.Column(Name = "OrdNode")]
		public string OrdNode
		{
			get { return this.mOrdNode; }
			set
			{
				// Strings compare by value here, so assigning an equal string raises no
				// notifications.
				if (this.mOrdNode != value)
				{
					// Raised before the write, so listeners can still read the old value.
					this.RaiseNotifyPropertyChanging("OrdNode");

					this.mOrdNode = value;

					this.RaiseNotifyPropertyChanged("OrdNode");
				}
			}
		}
		#endregion
	}
}
