/*
 * Carries one result row as a data-contract entity: document type, number, dates and id,
 * RagioneSociale, item code and description, quantity to produce, and IdProposta. Each property
 * reads its private field. Its setter leaves the field alone when the value is equal; otherwise it
 * raises the changing notification with the property name, assigns, and raises the changed
 * notification. Several column names differ from the property names, so the storage names and the
 * serialized names are not the same.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.ProduzioneAvanzata
{
	#region RigaEsitoPositivoMRP

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaEsitoPositivoMRP: AbstractTempTableItem
	{
		#region Properties
		private TipologiaDocumento mTipoDocumento;
		[DataMember()]
		[Column(Name="TipoDocumento")]
		public TipologiaDocumento TipoDocumento
		{
			get
			{
				return mTipoDocumento;
			}
			set
			{
				if(mTipoDocumento!= value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					
					mTipoDocumento=value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}
		
		private string mRagioneSociale;
		[DataMember()]
		[Column(Name="RagioneSociale")]
		public string RagioneSociale
		{
			get
			{
				return mRagioneSociale;
			}
			set
			{
				// String comparison is by value and case-sensitive, and null and empty count as
				// different, so replacing null with an empty string raises both notifications.
				if(mRagioneSociale!= value)
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					
					mRagioneSociale=value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}
		
		private int mIdDocumento;
		/// <summary>
		/// The column is IdDoc while the member and the notification use IdDocumento; renaming the
		/// property leaves the column name intact but changes the serialized name and the
		/// notification string.
		/// </summary>
		[DataMember()]
		[Column(Name="IdDoc")]
		public int IdDocumento
		{
			get
			{
				return mIdDocumento;
			}
			set
			{
				if(mIdDocumento!= value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");
					
					mIdDocumento=value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}
		
		private string mArticolo;
		[DataMember()]
		[Column(Name="CodArt")]
		public string Articolo
		{
			get
			{
				return mArticolo;
			}
			set
			{
				if(mArticolo!= value)
				{
					RaiseNotifyPropertyChanging("Articolo");
					
					mArticolo=value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}
		
		private string mDescrizione;
		[DataMember()]
		[Column(Name="Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
			set
			{
				if(mDescrizione!= value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					
					mDescrizione=value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		
		private DateTime mDataDocumento;
		[DataMember()]
		[Column(Name="DataDocumento")]
		public DateTime DataDocumento
		{
			get
			{
				return mDataDocumento;
			}
			set
			{
				// DateTime equality compares ticks only, so a value with the same ticks but a
				// different Kind counts as equal: no notification fires and the stored Kind stays
				// as it was.
				if(mDataDocumento!= value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					
					mDataDocumento=value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}
		
		private DateTime mDataPresuntaConsegna;
		[DataMember()]
		[Column(Name="DataPresuntaConsegna")]
		public DateTime DataPresuntaConsegna
		{
			get
			{
				return mDataPresuntaConsegna;
			}
			set
			{
				if(mDataPresuntaConsegna!= value)
				{
					RaiseNotifyPropertyChanging("DataPresuntaConsegna");
					
					mDataPresuntaConsegna=value;
					RaiseNotifyPropertyChanged("DataPresuntaConsegna");
				}
			}
		}
		
		private string mNumeroDocumento;
		[DataMember()]
		[Column(Name="NumeroDocumento")]
		public string NumeroDocumento
		{
			get
			{
				return mNumeroDocumento;
			}
			set
			{
				if(mNumeroDocumento!= value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					
					mNumeroDocumento=value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}
		
		private decimal mQuantitaDaProdurre;
		/// <summary>
		/// The column is QtaDaProdurre, but serialization and notifications use QuantitaDaProdurre,
		/// because DataMember without a Name takes the property name.
		/// </summary>
		[DataMember()]
		[Column(Name="QtaDaProdurre")]
		public decimal QuantitaDaProdurre
		{
			get
			{
				return mQuantitaDaProdurre;
			}
			set
			{
				// Decimal comparison ignores scale: with 2.5 stored, assigning 2.50 counts as
				// equal, so the field keeps 2.5 and nothing is raised.
				if(mQuantitaDaProdurre!= value)
				{
					RaiseNotifyPropertyChanging("QuantitaDaProdurre");
					
					mQuantitaDaProdurre=value;
					RaiseNotifyPropertyChanged("QuantitaDaProdurre");
				}
			}
		}
		
		private int mIdProposta;
		[DataMember()]
		[Column(Name="IdProposta")]
		public int IdProposta
		{
			get
			{
				return mIdProposta;
			}
			set
			{
				if(mIdProposta!= value)
				{
					RaiseNotifyPropertyChanging("IdProposta");
					
					mIdProposta=value;
					RaiseNotifyPropertyChanged("IdProposta");
				}
			}
		}

		#endregion
	
	}
	#endregion
}
