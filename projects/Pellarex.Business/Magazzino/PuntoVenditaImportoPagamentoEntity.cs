/*
 * Entity with a single decimal Versato. Its setter calls RaiseNotifyPropertyChanging, assigns and
 * calls RaiseNotifyPropertyChanged only when the value changes, so assigning an equal amount again
 * raises nothing.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Magazzino;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaImportoPagamentoEntity : AbstractCodeWindowEntity
	{
		private decimal mVersato;
		[DataMember]
		public decimal Versato { get { return mVersato; } set { if (mVersato != value) { RaiseNotifyPropertyChanging("Versato"); mVersato = value; RaiseNotifyPropertyChanged("Versato"); } } }

	}
}
