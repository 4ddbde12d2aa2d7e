/*
 * A validity row for a parameter set: two ids, a start and end date, and percentage triples for
 * two cases, MonoMandatari and PluriMandatari. Each triple holds the mandante, agente and totale
 * percentages. Every value is stored independently, and the setters notify only when the value
 * actually changes. The two date properties are named differently from their columns.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[DataContract()]
	public class RigaValiditaEnasarco : AbstractUpdatableEntity
	{
		/// <summary>
		/// Backing fields. Ids default to 0, dates to DateTime.MinValue and percentages to 0m until
		/// set.
		/// </summary>
		int mIdParametri;
		int mIdValidita;
		DateTime mInizioValidita;
		DateTime mFineValidita;
		decimal mPercMandanteMonoMandatari;
		decimal mPercAgenteMonoMandatari;
		decimal mPercTotaleMonoMandatari;
		decimal mPercMandantePluriMandatari;
		decimal mPercAgentePluriMandatari;
		decimal mPercTotalePluriMandatari;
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
		[Column(Name = "Dal")]
		public DateTime InizioValidita
		{
			get { return mInizioValidita; }
			set
			{
				if (mInizioValidita != value)
				{
					RaiseNotifyPropertyChanging("InizioValidita");
					mInizioValidita = value;
					RaiseNotifyPropertyChanged("InizioValidita");
				}
			}
		}

		[DataMember()]
		[Column(Name = "Al")]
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
		/// The three MonoMandatari percentages are separate stored values. Changing the mandante or
		/// agente share does not update PercTotaleMonoMandatari.
		/// </summary>
		[DataMember()]
		[Column(Name = "PercMandanteMonoMandatari")]
		public decimal PercMandanteMonoMandatari
		{
			get { return mPercMandanteMonoMandatari; }
			set
			{
				if (mPercMandanteMonoMandatari != value)
				{
					RaiseNotifyPropertyChanging("PercMandanteMonoMandatari");
					mPercMandanteMonoMandatari = value;
					RaiseNotifyPropertyChanged("PercMandanteMonoMandatari");
				}
			}
		}

		[DataMember()]
		[Column(Name = "PercAgenteMonoMandatari")]
		public decimal PercAgenteMonoMandatari
		{
			get { return mPercAgenteMonoMandatari; }
			set
			{
				if (mPercAgenteMonoMandatari != value)
				{
					RaiseNotifyPropertyChanging("PercAgenteMonoMandatari");
					mPercAgenteMonoMandatari = value;
					RaiseNotifyPropertyChanged("PercAgenteMonoMandatari");
				}
			}
		}

		/// <summary>
		/// Stored rather than derived. With mandante 8m and agente 7m, the total stays whatever was
		/// last assigned until a caller sets it, for example to 15m.
		/// </summary>
		[DataMember()]
		[Column(Name = "PercTotaleMonoMandatari")]
		public decimal PercTotaleMonoMandatari
		{
			get { return mPercTotaleMonoMandatari; }
			set
			{
				if (mPercTotaleMonoMandatari != value)
				{
					RaiseNotifyPropertyChanging("PercTotaleMonoMandatari");
					mPercTotaleMonoMandatari = value;
					RaiseNotifyPropertyChanged("PercTotaleMonoMandatari");
				}
			}
		}

		/// <summary>
		/// The PluriMandatari triple mirrors the MonoMandatari one, with its own columns and
		/// notifications, and nothing links values between the two triples.
		/// </summary>
		[DataMember()]
		[Column(Name = "PercMandantePluriMandatari")]
		public decimal PercMandantePluriMandatari
		{
			get { return mPercMandantePluriMandatari; }
			set
			{
				if (mPercMandantePluriMandatari != value)
				{
					RaiseNotifyPropertyChanging("PercMandantePluriMandatari");
					mPercMandantePluriMandatari = value;
					RaiseNotifyPropertyChanged("PercMandantePluriMandatari");
				}
			}
		}

		[DataMember()]
		[Column(Name = "PercAgentePluriMandatari")]
		public decimal PercAgentePluriMandatari
		{
			get { return mPercAgentePluriMandatari; }
			set
			{
				if (mPercAgentePluriMandatari != value)
				{
					RaiseNotifyPropertyChanging("PercAgentePluriMandatari");
					mPercAgentePluriMandatari = value;
					RaiseNotifyPropertyChanged("PercAgentePluriMandatari");
				}
			}
		}

		/// <summary>
		/// Like the other total, PercTotalePluriMandatari is kept in its own field and only changes
		/// when it is assigned directly.
		/// </summary>
		[DataMember()]
		[Column(Name = "PercTotalePluriMandatari")]
		public decimal PercTotalePluriMandatari
		{
			get { return mPercTotalePluriMandatari; }
			set
			{
				if (mPercTotalePluriMandatari != value)
				{
					RaiseNotifyPropertyChanging("PercTotalePluriMandatari");
					mPercTotalePluriMandatari = value;
					RaiseNotifyPropertyChanged("PercTotalePluriMandatari");
				}
			}
		}
		#endregion
	}
}
