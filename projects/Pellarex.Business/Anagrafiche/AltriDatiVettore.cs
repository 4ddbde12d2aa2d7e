/*
 * Holds extra data for a carrier record: a register number, an end-of-validity date, a record id,
 * a transport cost and an old code. Each property is mapped to a same-named column through the
 * Column attribute and marked as a DataMember. Each setter follows one pattern: compare, raise a
 * changing notification, write the field, raise a changed notification.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	public class AltriDatiVettore : AbstractUpdatableEntity
	{
		[DataMember()]
		[Column(Name = "NumeroIscrizioneAlbo")]
		public string NumeroIscrizioneAlbo
		{
			get { return mNumeroIscrizioneAlbo; }
			set
			{
				// The equality guard means assigning the value already held raises neither
				// notification, so listeners only hear about real changes.
				if (mNumeroIscrizioneAlbo != value)
				{
					// The changing notification fires before the field is written, so a handler
					// reading the property at that moment still sees the old value.
					RaiseNotifyPropertyChanging("NumeroIscrizioneAlbo");
					mNumeroIscrizioneAlbo = value;
					RaiseNotifyPropertyChanged("NumeroIscrizioneAlbo");
				}
			}
		}
		string mNumeroIscrizioneAlbo;

		[DataMember()]
		[Column(Name = "FineValidita")]
		public DateTime FineValidita
		{
			get { return mFineValidita; }
			set
			{
				if (mFineValidita != value)
				{
					RaiseNotifyPropertyChanging("FineValidita");
					mFineValidita = value;
					RaiseNotifyPropertyChanged("FineValidita");
				}
			}
		}
		/// <summary>
		/// Until assigned, this holds DateTime.MinValue, the default for the type.
		/// </summary>
		DateTime mFineValidita;

		[DataMember()]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
		int mIdAnagrafica;

		[DataMember()]
		[Column(Name = "SpeseTrasporto")]
		public decimal SpeseTrasporto
		{
			get { return mSpeseTrasporto; }
			set
			{
				// Decimal equality ignores scale, so setting 10.00m over a stored 10.0m counts as
				// no change and raises nothing.
				if (mSpeseTrasporto != value)
				{
					RaiseNotifyPropertyChanging("SpeseTrasporto");
					mSpeseTrasporto = value;
					RaiseNotifyPropertyChanged("SpeseTrasporto");
				}
			}
		}
		decimal mSpeseTrasporto;

		 [DataMember]
        [Column(Name = "VecchioCodice")]
        public string VecchioCodice
        {
            get { return mVecchioCodice; }
            set
            {
                // String != compares contents, so replacing null with an empty string still counts
                // as a change and notifies.
                if (mVecchioCodice != value)
                {
                    RaiseNotifyPropertyChanging("VecchioCodice");
                    mVecchioCodice = value;
                    RaiseNotifyPropertyChanged("VecchioCodice");
                }
            }
        }
        string mVecchioCodice;
    }
}
