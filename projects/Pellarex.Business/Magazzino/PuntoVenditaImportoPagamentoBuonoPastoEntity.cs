/*
 * Entity with a Versato amount, an ImportoBuonoPasto amount and a BuoniPasto count. Each sits
 * behind a setter that makes the changing and changed calls only when the new value differs from
 * the stored one.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Magazzino;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaImportoPagamentoBuonoPastoEntity : AbstractCodeWindowEntity
	{
		/// <summary>
		/// Decimal != compares value, not scale: after Versato = 1.0m, assigning 1.00m raises
		/// nothing and keeps 1.0m.
		/// </summary>
		private decimal mVersato;
		[DataMember]
		public decimal Versato { get { return mVersato; } set { if (mVersato != value) { RaiseNotifyPropertyChanging("Versato"); mVersato = value; RaiseNotifyPropertyChanged("Versato"); } } }

		private decimal mImportoBuonoPasto;
		[DataMember]
		public decimal ImportoBuonoPasto { get { return mImportoBuonoPasto; } set { if (mImportoBuonoPasto != value) { RaiseNotifyPropertyChanging("ImportoBuonoPasto"); mImportoBuonoPasto = value; RaiseNotifyPropertyChanged("ImportoBuonoPasto"); } } }

		private int mBuoniPasto;
		[DataMember]
		public int BuoniPasto { get { return mBuoniPasto; } set { if (mBuoniPasto != value) { RaiseNotifyPropertyChanging("BuoniPasto"); mBuoniPasto = value; RaiseNotifyPropertyChanged("BuoniPasto"); } } }

	}
}
