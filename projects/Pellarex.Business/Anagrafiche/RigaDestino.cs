/*
 * Holds one destination row linked to a registry record as a data-contract entity. Each property
 * maps to a named column and reports edits through the base class's changing and changed
 * notifications. Every setter compares first, so assigning the current value raises neither
 * notification.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaDestino : AbstractUpdatableEntity
    {

		/// <summary>
		/// The backing fields are meant to be written only through the setters below, because
		/// assigning them directly would skip the change notifications.
		/// </summary>
		int mIdAnagrafica;
		int mIdRiga;
		short mNumeroRiga;
		int mIdAnagraficaDestino;
		string mRagioneSociale;
		bool mSincronizzaDestino;

		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica {
			get { return mIdAnagrafica; } 
			set
			{
				if ( mIdAnagrafica != value) {
					// Changing fires before the field is written, so handlers can still read the
					// old value; Changed follows once the new value is stored.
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
		/// The column is named NrRiga, but the notifications carry the property name NumeroRiga, so
		/// listeners must match on NumeroRiga. The short type limits values to -32768..32767.
		/// </summary>
		[DataMember]
		[Column(Name = "NrRiga")]
		public short NumeroRiga {
			get { return mNumeroRiga; } 
			set
			{
				if ( mNumeroRiga != value) {
					RaiseNotifyPropertyChanging("NumeroRiga");
					mNumeroRiga = value;
					RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "IdAnagraficaDestino")]
		public int IdAnagraficaDestino {
			get { return mIdAnagraficaDestino; } 
			set
			{
				if ( mIdAnagraficaDestino != value) {
					RaiseNotifyPropertyChanging("IdAnagraficaDestino");
					mIdAnagraficaDestino = value;
					RaiseNotifyPropertyChanged("IdAnagraficaDestino");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "RagioneSociale")]
		public string RagioneSociale {
			get { return mRagioneSociale; } 
			set
			{
				// String != compares contents, so an equal but distinct string instance raises
				// nothing, while a change from null to an empty string counts as a change.
				if ( mRagioneSociale != value) {
					RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "SincronizzaDestino")]
		public bool SincronizzaDestino {
			get { return mSincronizzaDestino; } 
			set
			{
				if ( mSincronizzaDestino != value) {
					RaiseNotifyPropertyChanging("SincronizzaDestino");
					mSincronizzaDestino = value;
					RaiseNotifyPropertyChanged("SincronizzaDestino");
				}
			}
		}		
    }    
}
