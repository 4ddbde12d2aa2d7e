/*
 * Defines a serializable row type with a report id and a description, mapped to columns named like
 * the properties; each setter raises changing and changed notifications around the store, only
 * when the value differs.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{
	#region TestaEsitoNegativo
	[DataContract(Namespace = "http://www.entity-schema.example/entity")]
	public class TestaEsitoNegativo : AbstractTempTableItem
	{
		#region Fields
		private Int32 mIdRapporto;
		private String mDescrizione;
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
					RaiseNotifyPropertyChanging("IdRapporto");
					mIdRapporto = value;
					RaiseNotifyPropertyChanged("IdRapporto");
				}
			}
		}

		[DataMemberAttribute]
		[ColumnAttribute(Name = "Descrizione")]
		public System.String Descrizione
		{ 
			get { return mDescrizione; }
			set
			{
				// Comparison is by string content, and a null and an empty string are treated as
				// different values.
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		#endregion
	}
	#endregion
}
