/*
 * Represents one barcode row of an article: article code, row id, barcode type and code text. Each
 * is exposed as a serializable property named after its column. The setters raise the changing and
 * changed notifications around the store only when the value actually changes.
 */
using System.Data.SqlTypes;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public sealed class RigaBarCode : AbstractUpdatableEntity
	{
		#region Proprieta'

		private string mArticolo;
		[DataMember, Column(Name = "CodArt")]
		public string Articolo
		{
			get { return mArticolo; }
			set
			{
				if (mArticolo != value)
				{
					RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		private int mIdRiga;
		[DataMember, Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		private TipoBarCode mTipoBarCode;
		/// <summary>
		/// The property uses the TipoBarCode enum while its column is named BarCodeType. The enum
		/// comparison is on the underlying value, so any integer cast to TipoBarCode is stored as
		/// given, with no range check.
		/// </summary>
		[DataMember, Column(Name = "BarCodeType")]
		public TipoBarCode TipoBarCode
		{
			get { return mTipoBarCode; }
			set
			{
				if (mTipoBarCode != value)
				{
					RaiseNotifyPropertyChanging("TipoBarCode");
					mTipoBarCode = value;
					RaiseNotifyPropertyChanged("TipoBarCode");
				}
			}
		}

		private string mBarCode;
		[DataMember, Column(Name = "TextCode")]
		public string BarCode
		{
			get { return mBarCode; }
			set
			{
				if (mBarCode != value)
				{
					RaiseNotifyPropertyChanging("BarCode");
					mBarCode = value;
					RaiseNotifyPropertyChanged("BarCode");
				}
			}
		}
		#endregion
	}
}
