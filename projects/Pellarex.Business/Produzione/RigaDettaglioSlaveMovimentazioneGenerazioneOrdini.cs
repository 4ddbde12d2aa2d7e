/*
 * Extends the movement detail row base with two serializable, column-mapped values, a relation
 * info string and a sequence number, whose setters raise changing and changed notifications around
 * the store.
 */
using System;
using System.Runtime.Serialization;
using System.Data.SqlClient;
using System.Transactions;
using Pellarex.Common;
using Pellarex.EstroAF;
namespace Pellarex.Produzione
{
	public partial class RigaDettaglioSlaveMovimentazioneGenerazioneOrdini : Common.RigaDettaglioMovimentazioneBase
	{
		#region DataMembers

		[DataMember]
		[Column( Name = "RelationInfo")]
		public String RelationInfo
		{
			get { return mRelationInfo; }
			set
			{
				// Equal assignments return without raising either event, so listeners only see
				// real changes; the string comparison is by value, not reference.
				if ( mRelationInfo != value )
				{					this.RaiseNotifyPropertyChanging( "RelationInfo");
					mRelationInfo = value;
					this.RaiseNotifyPropertyChanged( "RelationInfo");
				}
			}
		}
		[DataMember]
		[Column( Name = "Sequenza")]
		public Int32 Sequenza
		{
			get { return mSequenza; }
			set
			{
				if ( mSequenza != value )
				{					this.RaiseNotifyPropertyChanging( "Sequenza");
					mSequenza = value;
					this.RaiseNotifyPropertyChanged( "Sequenza");
				}
			}
		}
		#endregion

		#region Member variables


		private String mRelationInfo;
				/// <summary>
				/// Starts at zero, so assigning 0 to a new row raises no notification.
				/// </summary>
				private Int32 mSequenza = 0;

		#endregion

		#region Construction

		public RigaDettaglioSlaveMovimentazioneGenerazioneOrdini() :
			base()
		{
		}
		#endregion
	}
}
