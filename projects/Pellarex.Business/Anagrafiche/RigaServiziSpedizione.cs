/*
 * Holds one shipping-service row for a registry record, with the service's id, code, description
 * and two flags. Each property maps to a named column and reports edits through the base class's
 * changing and changed notifications. Every setter compares first, so assigning the current value
 * raises nothing, and it raises Changing before and Changed after the field is written.
 */
using Pellarex.EstroAF;
using Pellarex.Tabelle;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    public class RigaServiziSpedizione : AbstractUpdatableEntity
    {

		/// <summary>
		/// The backing fields are meant to be written only through the setters below, because
		/// direct assignment would bypass the change notifications.
		/// </summary>
		int mIdAnagrafica;
		int mIdRiga;
		int mNrRiga;
		int mIdServizio;
		string mCodServizio;
		string mDescrizione;
		bool mGratuito;
		bool mAccorpabile;

		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica {
			get { return mIdAnagrafica; } 
			set
			{
				if ( mIdAnagrafica != value) {
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga {
			get { return mIdRiga; } 
			set
			{
				if ( mIdRiga != value) {
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}
		
		/// <summary>
		/// This row number is an int, and its notification name matches its column name NrRiga.
		/// </summary>
		[DataMember]
		[Column(Name = "NrRiga")]
		public int NrRiga {
			get { return mNrRiga; } 
			set
			{
				if ( mNrRiga != value) {
					RaiseNotifyPropertyChanging("NrRiga");
					mNrRiga = value;
					RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "IdServizio")]
		public int IdServizio {
			get { return mIdServizio; } 
			set
			{
				// Setting IdServizio does not touch CodServizio or Descrizione, so keeping the
				// three consistent with one another is up to the caller.
				if ( mIdServizio != value) {
					RaiseNotifyPropertyChanging("IdServizio");
					mIdServizio = value;
					RaiseNotifyPropertyChanged("IdServizio");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "CodServizio")]
		public string CodServizio {
			get { return mCodServizio; } 
			set
			{
				// String != compares contents, so reassigning an equal code raises nothing, while
				// a change between null and an empty string does raise both notifications.
				if ( mCodServizio != value) {
					RaiseNotifyPropertyChanging("CodServizio");
					mCodServizio = value;
					RaiseNotifyPropertyChanged("CodServizio");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione {
			get { return mDescrizione; } 
			set
			{
				if ( mDescrizione != value) {
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "Gratuito")]
		public bool Gratuito {
			get { return mGratuito; } 
			set
			{
				// Only a real flip between true and false raises notifications, and the same holds
				// for Accorpabile below.
				if ( mGratuito != value) {
					RaiseNotifyPropertyChanging("Gratuito");
					mGratuito = value;
					RaiseNotifyPropertyChanged("Gratuito");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "Accorpabile")]
		public bool Accorpabile {
			get { return mAccorpabile; } 
			set
			{
				if ( mAccorpabile != value) {
					RaiseNotifyPropertyChanging("Accorpabile");
					mAccorpabile = value;
					RaiseNotifyPropertyChanged("Accorpabile");
				}
			}
		}		

	}
}
