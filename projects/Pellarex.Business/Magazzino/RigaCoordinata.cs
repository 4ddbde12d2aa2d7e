/*
 * Holds one coordinate row, an id, a required description and a coordinate type, each mapped to a
 * column, with setters that notify listeners before and after an actual change of value.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    /// <summary>RigaCoordinata class.
    /// </summary>
    public class RigaCoordinata : AbstractUpdatableEntity
    {
        #region [ Attributes ]
        private int mCoordinata;
        private string mDescrizione;
        private Enum.TipoCoordinata mTipoCoordinata;
        #endregion

        [Column(Name = "IdCoordinata")]
        public int Coordinata
		{
			get { return mCoordinata; }
			set
			{
				// An equal value returns early, so reassigning the same id raises neither
				// notification.
				if (mCoordinata != value)
				{
					// Raised before assignment, so listeners handling it still read the old value.
					RaiseNotifyPropertyChanging("Coordinata");
					mCoordinata = value;
					RaiseNotifyPropertyChanged("Coordinata");
				}
			}
		}

        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				// String inequality compares content, so a different instance with the same text
				// raises nothing.
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

        [Column(Name = "TipoCoordinata")]
        public Enum.TipoCoordinata TipoCoordinata
		{
			get { return mTipoCoordinata; }
			set
			{
				if (mTipoCoordinata != value)
				{
					RaiseNotifyPropertyChanging("TipoCoordinata");
					mTipoCoordinata = value;
					RaiseNotifyPropertyChanged("TipoCoordinata");
				}
			}
		}

    }
}
