/*
 * Stores one row's error code and message as serialisable members bound to named columns. Each
 * setter notifies listeners before and after a change, and stays silent when the new value equals
 * the current one.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaEsitoNegativo : AbstractTempTableItem
	{
		private short mIdErrore;
		private String mMessaggio;

		
		#region Properties

		[DataMember]
		[Column(Name = "IdErrore")]
		public short IdErrore 
		{
		  get
			{
					return mIdErrore;
			}
		  set
			{
				// A new row holds 0, so assigning 0 raises no events. Assigning 5 raises both
				// events, and assigning 5 again raises none.
				if (mIdErrore != value)
				{
					RaiseNotifyPropertyChanging("IdErrore");
					mIdErrore = value;
					RaiseNotifyPropertyChanged("IdErrore");
				}	
			}
		}


		[DataMember]
		[Column(Name = "Messaggio")]
		public String Messaggio 
		{
		  get
			{
					return mMessaggio;
			}
		  set
			{
				// String != compares contents, so null and an empty string count as different and
				// swapping one for the other raises both events.
				if (mMessaggio != value)
				{
					RaiseNotifyPropertyChanging("Messaggio");
					mMessaggio = value;
					RaiseNotifyPropertyChanged("Messaggio");
				}	
			}
		}


		#endregion Properties

		#region Constructors
		public RigaEsitoNegativo()
		{
		} //RigaEsitoNegativo
		#endregion Constructors
	} //RigaEsitoNegativo
} //Pellarex.Contabilita
