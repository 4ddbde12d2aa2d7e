/*
 * Holds four service codes for one article as a serializable entity. Each public property is a
 * data contract member with its own column name. Every setter follows the same path: it compares
 * the new value with the stored field. Only when they differ does it raise the changing
 * notification, store the value and then raise the changed notification. Assigning an equal value
 * leaves the entity untouched and silent.
 */
using System.Data.SqlTypes;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public class DatiRaee : AbstractUpdatableEntity
	{
		#region Proprieta':

		private string mArticolo;
		/// <summary>
		/// Codice Articolo a cui abbinare identificativo AEE
		/// </summary>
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

		private string mCodServizio1;
		/// <summary>
		/// String comparison with != is by value, so assigning a new string with the same
		/// characters raises nothing, while null and an empty string count as different and do
		/// notify.
		/// </summary>
		[DataMember, Column(Name = "CodServizio1")]
		public string Servizio1
		{
			get { return mCodServizio1; }
			set
			{
				if (mCodServizio1 != value)
				{
					RaiseNotifyPropertyChanging("Servizio1");
					mCodServizio1 = value;
					RaiseNotifyPropertyChanged("Servizio1");
				}
			}
		}

		private string mCodServizio2;
		[DataMember, Column(Name = "CodServizio2")]
		public string Servizio2
		{
			get { return mCodServizio2; }
			set
			{
				if (mCodServizio2 != value)
				{
					RaiseNotifyPropertyChanging("Servizio2");
					mCodServizio2 = value;
					RaiseNotifyPropertyChanged("Servizio2");
				}
			}
		}

		private string mCodServizio3;
		[DataMember, Column(Name = "CodServizio3")]
		public string Servizio3
		{
			get { return mCodServizio3; }
			set
			{
				if (mCodServizio3 != value)
				{
					RaiseNotifyPropertyChanging("Servizio3");
					mCodServizio3 = value;
					RaiseNotifyPropertyChanged("Servizio3");
				}
			}
		}

		private string mCodServizio4;
		[DataMember, Column(Name = "CodServizio4")]
		public string Servizio4
		{
			get { return mCodServizio4; }
			set
			{
				if (mCodServizio4 != value)
				{
					RaiseNotifyPropertyChanging("Servizio4");
					mCodServizio4 = value;
					RaiseNotifyPropertyChanged("Servizio4");
				}
			}
		}
		#endregion
	}

}
