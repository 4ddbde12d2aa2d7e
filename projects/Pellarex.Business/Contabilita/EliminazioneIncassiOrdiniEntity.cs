/*
 * Holds the data a wizard entity carries across its steps: a registration date range (Dal and Al),
 * an integer IdPrimaNota, a blocking-warning flag, and four temporary tables named Incassi,
 * DaEliminare, Eliminate and EsitoNegativo. Every property setter compares the new value with the
 * stored one. Only when they differ does it raise a changing notification, store the value and
 * raise a changed notification, in that order. GetEntityStates supplies five names, from Filtri
 * through EsitoEliminazione.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class EliminazioneIncassiOrdiniEntity : AbstractWizardEntity
	{ 
		/// <summary>
		/// Starts at DateTime.MinValue until assigned.
		/// </summary>
		private System.DateTime mDataRegistrazioneDal;
		private System.DateTime mDataRegistrazioneAl;
		private int mIdPrimaNota;
		private bool mWarningBloccanti;
		private TempTable1N mIncassi;
		private TempTable mDaEliminare;
		private TempTable mEliminate;
		private TempTable1N mEsitoNegativo;
	
		public EliminazioneIncassiOrdiniEntity()
		{ 
		
		}

		[DataMember]
		[DynamicDate(DefaultValue=DynamicDateValues.FirstDayOfMonth)]
		[Required(Title="Dalla Data Registrazione")]
		public System.DateTime DataRegistrazioneDal
		{
			get	{ return mDataRegistrazioneDal; }
			set
			{ 
			  // DateTime != compares ticks only, so assigning the same instant with a different
			  // Kind raises no notification and keeps the old Kind.
			  if (mDataRegistrazioneDal != value)
			  { 
				RaiseNotifyPropertyChanging("DataRegistrazioneDal");
				mDataRegistrazioneDal = value;
				RaiseNotifyPropertyChanged("DataRegistrazioneDal");
		      }		
		  }
		}

		[DataMember]
		[DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
		[Required(Title="Alla Data Registrazione")]
		public System.DateTime DataRegistrazioneAl
		{
			get	{ return mDataRegistrazioneAl; }
			set
			{ 
			  if (mDataRegistrazioneAl != value)
			  { 
				RaiseNotifyPropertyChanging("DataRegistrazioneAl");
				mDataRegistrazioneAl = value;
				RaiseNotifyPropertyChanged("DataRegistrazioneAl");
		      }		
		  }
		}

		[DataMember]
		public int IdPrimaNota
		{
			get	{ return mIdPrimaNota; }
			set
			{ 
			  if (mIdPrimaNota != value)
			  { 
				RaiseNotifyPropertyChanging("IdPrimaNota");
				mIdPrimaNota = value;
				RaiseNotifyPropertyChanged("IdPrimaNota");
		      }		
		  }
		}

		[DataMember]
		public bool WarningBloccanti { 
			get { return mWarningBloccanti; }
			set
			{
				if (mWarningBloccanti != value)
				{
					RaiseNotifyPropertyChanging("WarningBloccanti");
					mWarningBloccanti = value;
					RaiseNotifyPropertyChanged("WarningBloccanti");
				}
			}
		}

		[DataMember]
		public TempTable1N Incassi
		{
			get { return mIncassi; }
			set
			{
				// The != operator of TempTable1N decides here; unless that type overloads it,
				// re-assigning the same instance raises nothing, while a different instance with
				// equal contents still raises both events.
				if (mIncassi != value)
				{
					RaiseNotifyPropertyChanging("Incassi");
					mIncassi = value;
					RaiseNotifyPropertyChanged("Incassi");
				}
			}
		}

		[DataMember]
		public TempTable DaEliminare
		{
			get { return mDaEliminare; }
			set 
			{
				if (mDaEliminare != value)
				{
					RaiseNotifyPropertyChanging("DaEliminare");
					mDaEliminare = value;
					RaiseNotifyPropertyChanged("DaEliminare");
				}
			}
		}

		[DataMember]
		public TempTable Eliminate
		{
			get { return mEliminate; }
			set
			{
				if (mEliminate != value)
				{
					RaiseNotifyPropertyChanging("Eliminate");
					mEliminate = value;
					RaiseNotifyPropertyChanged("Eliminate");
				}
			}
		}

		[DataMember]
		public TempTable1N EsitoNegativo
		{
			get { return mEsitoNegativo; }
			set
			{
				if (mEsitoNegativo != value)
				{
					RaiseNotifyPropertyChanging("EsitoNegativo");
					mEsitoNegativo = value;
					RaiseNotifyPropertyChanged("EsitoNegativo");
				}
			}
		}

		protected override List<string> GetEntityStates()
		{
			// A fresh list is returned on every call, so a caller that edits it does not alter the
			// next result.
			return new List<string>(new string[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "EsitoEliminazione" });
		}			
	}
}
