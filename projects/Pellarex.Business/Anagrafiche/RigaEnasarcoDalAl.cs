/*
 * A row entity holding three ids (IdParametri, IdValidita, IdDettaglio) and a pair of dates, Dal
 * and Al. Each is mapped to a same-named column, and the setters notify only on real changes.
 * RigaMassimaliMinimaliEnasarco derives from this class, reusing its ids and dates and adding two
 * amounts.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[DataContract()]
	public class RigaEnasarcoDalAl : AbstractUpdatableEntity
	{
		/// <summary>
		/// Backing fields. Ids default to 0 and dates to DateTime.MinValue until assigned.
		/// </summary>
		int mIdParametri;
		int mIdValidita;
		int mIdDettaglio;
		DateTime mDal;
		DateTime mAl;
		#region BASE PROPERTY
		[DataMember()]
		[Column(Name = "IdParametri")]
		public int IdParametri
		{
			get { return mIdParametri; }
			set
			{
				if (mIdParametri != value)
				{
					RaiseNotifyPropertyChanging("IdParametri");
					mIdParametri = value;
					RaiseNotifyPropertyChanged("IdParametri");
				}
			}
		}

		[DataMember()]
		[Column(Name = "IdValidita")]
		public int IdValidita
		{
			get { return mIdValidita; }
			set
			{
				if (mIdValidita != value)
				{
					RaiseNotifyPropertyChanging("IdValidita");
					mIdValidita = value;
					RaiseNotifyPropertyChanged("IdValidita");
				}
			}
		}

		[DataMember()]
		[Column(Name = "IdDettaglio")]
		public int IdDettaglio
		{
			get { return mIdDettaglio; }
			set
			{
				if (mIdDettaglio != value)
				{
					RaiseNotifyPropertyChanging("IdDettaglio");
					mIdDettaglio = value;
					RaiseNotifyPropertyChanged("IdDettaglio");
				}
			}
		}

		[DataMember()]
		[Column(Name = "Dal")]
		public DateTime Dal
		{
			get { return mDal; }
			set
			{
				// DateTime comparison includes the time part, so changing only the hour of Dal
				// still raises notifications.
				if (mDal != value)
				{
					RaiseNotifyPropertyChanging("Dal");
					mDal = value;
					RaiseNotifyPropertyChanged("Dal");
				}
			}
		}

		[DataMember()]
		[Column(Name = "Al")]
		public DateTime Al
		{
			get { return mAl; }
			set
			{
				if (mAl != value)
				{
					RaiseNotifyPropertyChanging("Al");
					mAl = value;
					RaiseNotifyPropertyChanged("Al");
				}
			}
		}
		#endregion
	}

}
