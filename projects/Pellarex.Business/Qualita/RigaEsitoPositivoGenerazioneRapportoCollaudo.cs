/*
 * Defines a serializable row type carrying a report id, a report number, a report date and an
 * article, mapped to named columns; setters notify before and after storing a changed value, so
 * listeners on the changing notification still read the old value.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{
	#region RigaEsitoPositivoGenerazioneRapportoCollaudo
	[DataContract(Namespace = "http://www.entity-schema.example/entity")]
	public class RigaEsitoPositivoGenerazioneRapportoCollaudo : AbstractTempTableItem
	{
		#region Fields
		private Int32 mIdRapporto;
		private String mNumeroRapporto;
		private DateTime mDataRapporto;
		private String mArticolo;
		#endregion
		                
		#region Properties
		/// <summary>
		/// DataMember without an explicit Name serializes under the property name, so renaming a
		/// property changes the data contract.
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "IdRapporto")]
		public System.Int32 IdRapporto
		{ 
			get { return mIdRapporto; }
			set
			{
				if (mIdRapporto != value)
				{
					RaiseNotifyPropertyChanging("IdRapporto");
					mIdRapporto = value;
					RaiseNotifyPropertyChanged("IdRapporto");
				}
			}
		}

		[DataMemberAttribute]
		[ColumnAttribute(Name = "NumeroRapporto")]
		public System.String NumeroRapporto
		{ 
			get { return mNumeroRapporto; }
			set
			{
				if (mNumeroRapporto != value)
				{
					RaiseNotifyPropertyChanging("NumeroRapporto");
					mNumeroRapporto = value;
					RaiseNotifyPropertyChanged("NumeroRapporto");
				}
			}
		}

		[DataMemberAttribute]
		[ColumnAttribute(Name = "DataRapporto")]
		public DateTime DataRapporto
		{ 
			get { return mDataRapporto; }
			set
			{
				// DateTime inequality compares ticks only, so assigning the same instant with a
				// different Kind raises nothing and keeps the old Kind.
				if( mDataRapporto != value )
				{
					RaiseNotifyPropertyChanging("DataRapporto");
					mDataRapporto = value;
					RaiseNotifyPropertyChanged("DataRapporto");
				}
			}
		}

		[DataMemberAttribute]
		[ColumnAttribute(Name = "Articolo")]
		public System.String Articolo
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
		#endregion
	}
	#endregion
}
