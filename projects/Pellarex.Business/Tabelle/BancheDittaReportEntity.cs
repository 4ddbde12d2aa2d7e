/*
 * Report parameter entity holding a range of bank ids for the company, from DallaBanca to
 * AllaBanca. Both bounds map from the same "IdBanca" input property. They are ints, so an unset
 * bound is 0 rather than null.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class BancheDittaReportEntity : InvioMailBaseReportEntity
	{
		#region Constructors
		public BancheDittaReportEntity()
			: base()
		{

		}

		#endregion

		#region DataMember

		private int mDallaBanca;

		/// <summary>
		/// Lower bank id. Starts at 0, and the setter raises no notification if 0 is assigned
		/// again.
		/// </summary>
		[DataMember]
		[MapInputProperty(SourcePropertyName = "IdBanca")]
		public int DallaBanca
		{
			get { return mDallaBanca; }
			set
			{
				if (mDallaBanca != value)
				{
					RaiseNotifyPropertyChanging("DallaBanca");
					mDallaBanca = value;
					RaiseNotifyPropertyChanged("DallaBanca");
				}
			}
		}

		private int mAllaBanca;

		[DataMember]
		[MapInputProperty(SourcePropertyName = "IdBanca")]
		public int AllaBanca
		{
			get { return mAllaBanca; }
			set
			{
				if (mAllaBanca != value)
				{
					RaiseNotifyPropertyChanging("AllaBanca");
					mAllaBanca = value;
					RaiseNotifyPropertyChanged("AllaBanca");
				}
			}
		}
		#endregion

	}
}
