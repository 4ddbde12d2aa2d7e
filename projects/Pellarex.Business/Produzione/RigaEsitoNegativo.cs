/*
 * Holds one negative outcome entry as a temp table item: the stock movement id it concerns, an
 * error id, the error text and its message type. Each property is serialized through the data
 * contract and mapped to a same-named column, with setters raising changing and changed events
 * only when the value differs.
 */
using System;
using System.Runtime.Serialization;
using System.Data.SqlClient;
using System.Transactions;
using Pellarex.Common;
using Pellarex.EstroAF;
namespace Pellarex.Produzione
{
	[DataContract( Namespace = "http://www.pellarex.it/entity")]
	public partial class RigaEsitoNegativo : AbstractTempTableItem
	{
		#region DataMembers

		[DataMember]
		[Column( Name = "IdMovMag")]
		public Int32 IdMovMag
		{
			get { return mIdMovMag; }
			set
			{
				if ( mIdMovMag != value )
				{					this.RaiseNotifyPropertyChanging( "IdMovMag");
					mIdMovMag = value;
					this.RaiseNotifyPropertyChanged( "IdMovMag");
				}
			}
		}
		[DataMember]
		[Column( Name = "IdErrore")]
		public Int32 IdErrore
		{
			get { return mIdErrore; }
			set
			{
				if ( mIdErrore != value )
				{					this.RaiseNotifyPropertyChanging( "IdErrore");
					mIdErrore = value;
					this.RaiseNotifyPropertyChanged( "IdErrore");
				}
			}
		}
		[DataMember]
		[Column( Name = "Errore")]
		public String Errore
		{
			get { return mErrore; }
			set
			{
				// Strings compare by value here, so reassigning identical text, or null on a fresh
				// row, raises no events.
				if ( mErrore != value )
				{					this.RaiseNotifyPropertyChanging( "Errore");
					mErrore = value;
					this.RaiseNotifyPropertyChanged( "Errore");
				}
			}
		}
		[DataMember]
		[Column( Name = "TipoErrore")]
		public MessageType TipoErrore
		{
			get { return mTipoErrore; }
			set
			{
				if ( mTipoErrore != value )
				{					this.RaiseNotifyPropertyChanging( "TipoErrore");
					mTipoErrore = value;
					this.RaiseNotifyPropertyChanged( "TipoErrore");
				}
			}
		}
		#endregion

		#region Member variables


		private Int32 mIdMovMag = 0;
				private Int32 mIdErrore = 0;
				private String mErrore;
				/// <summary>
				/// Holds the enum's default value until set, so assigning that value to a new row
				/// raises no notification.
				/// </summary>
				private MessageType mTipoErrore;

		#endregion

		#region Construction

		public RigaEsitoNegativo() :
			base()
		{
		}
		#endregion
	}
}
