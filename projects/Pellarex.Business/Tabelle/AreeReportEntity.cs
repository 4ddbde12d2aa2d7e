/*
 * Report parameter entity holding a from/to range of area codes (DalCodice, AlCodice). Both bounds
 * map from the same "Area" input property. Each setter raises change notifications only when the
 * value actually changes.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class AreeReportEntity : InvioMailBaseReportEntity
	{
		#region Constructors
		public AreeReportEntity()
			: base()
		{

		}

		#endregion

		#region DataMember

		private string mDalCodice;

		/// <summary>
		/// Limited by StringLen to 10 characters. When the value differs, the setter raises
		/// PropertyChanging before storing it and PropertyChanged after. Assigning an equal value
		/// raises neither.
		/// </summary>
		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "Area")]
		public string DalCodice
		{
			get { return mDalCodice; }
			set
			{
				if (mDalCodice != value)
				{
					RaiseNotifyPropertyChanging("DalCodice");
					mDalCodice = value;
					RaiseNotifyPropertyChanged("DalCodice");
				}
			}
		}

		private string mAlCodice;

		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "Area")]
		public string AlCodice
		{
			get { return mAlCodice; }
			set
			{
				if (mAlCodice != value)
				{
					RaiseNotifyPropertyChanging("AlCodice");
					mAlCodice = value;
					RaiseNotifyPropertyChanged("AlCodice");
				}
			}
		}
		
		#endregion
	}
}
