/*
 * Defines a serializable row type with a report id, an error id, an error text and a MessageType,
 * each mapped to a column of the same name; every setter returns without notifying when the value
 * is unchanged.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{
	#region RigaEsitoNegativo
	[DataContract(Namespace = "http://www.entity-schema.example/entity")]
	public class RigaEsitoNegativo : AbstractTempTableItem
	{
		#region Fields
		private Int32 mIdRapporto;
		private Int32 mIdErrore;
		private String mErrore;
		private MessageType mTipoErrore;
		#endregion
		                
		#region Properties
		[DataMemberAttribute]
		[ColumnAttribute(Name = "IdRapporto")]
		public System.Int32 IdRapporto
		{ 
			get { return mIdRapporto; }
			set
			{
				if (mIdRapporto != value)
				{
					// The changing notification is raised before the field is written and the
					// changed one after, so handlers see the old and new value in turn; the string
					// must match the property name.
					RaiseNotifyPropertyChanging("IdRapporto");
					mIdRapporto = value;
					RaiseNotifyPropertyChanged("IdRapporto");
				}
			}
		}

		[DataMemberAttribute]
		[ColumnAttribute(Name = "IdErrore")]
		public System.Int32 IdErrore
		{ 
			get { return mIdErrore; }
			set
			{
				if (mIdErrore != value)
				{
					RaiseNotifyPropertyChanging("IdErrore");
					mIdErrore = value;
					RaiseNotifyPropertyChanged("IdErrore");
				}
			}
		}

		[DataMemberAttribute]
		[ColumnAttribute(Name = "Errore")]
		public System.String Errore
		{ 
			get { return mErrore; }
			set
			{
				// Strings compare by content, so assigning an equal string raises nothing, while
				// null and an empty string count as different.
				if (mErrore != value)
				{
					RaiseNotifyPropertyChanging("Errore");
					mErrore = value;
					RaiseNotifyPropertyChanged("Errore");
				}
			}
		}

		[DataMemberAttribute]
		[ColumnAttribute(Name = "TipoErrore")]
		public MessageType TipoErrore
		{ 
			get { return mTipoErrore; }
			set
			{
				if (mTipoErrore != value)
				{
					RaiseNotifyPropertyChanging("TipoErrore");
					mTipoErrore = value;
					RaiseNotifyPropertyChanged("TipoErrore");
				}
			}
		}
		#endregion
	}
	#endregion
}
