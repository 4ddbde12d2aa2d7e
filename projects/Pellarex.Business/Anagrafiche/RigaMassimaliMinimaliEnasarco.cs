/*
 * Adds two decimal amounts, MonoMandatari and PluriMandatari, to the ids and Dal/Al dates
 * inherited from RigaEnasarcoDalAl. Both amounts use the same notify-on-change setter pattern.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[DataContract()]
	public class RigaMassimaliMinimaliEnasarco : RigaEnasarcoDalAl
	{
		decimal mMonoMandatari;
		decimal mPluriMandatari;
		#region BASE PROPERTY
		[DataMember()]
		[Column(Name = "MonoMandatari")]
		public decimal MonoMandatari
		{
			get { return mMonoMandatari; }
			set
			{
				// Both amounts start at 0m and notify only when a different value is assigned.
				if (mMonoMandatari != value)
				{
					RaiseNotifyPropertyChanging("MonoMandatari");
					mMonoMandatari = value;
					RaiseNotifyPropertyChanged("MonoMandatari");
				}
			}
		}

		[DataMember()]
		[Column(Name = "PluriMandatari")]
		public decimal PluriMandatari
		{
			get { return mPluriMandatari; }
			set
			{
				if (mPluriMandatari != value)
				{
					RaiseNotifyPropertyChanging("PluriMandatari");
					mPluriMandatari = value;
					RaiseNotifyPropertyChanged("PluriMandatari");
				}
			}
		}
		#endregion
	}

}
