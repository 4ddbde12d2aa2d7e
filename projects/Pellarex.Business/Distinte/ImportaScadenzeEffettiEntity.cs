/*
 * A data-contract entity derived from AbstractModalEntity that carries two row tables, filter
 * values, running totals and counts, and two flags. Every property works the same way: the getter
 * returns its backing field. The setter compares the new value with the field and, only when they
 * differ, raises the changing notification with the property name, stores the value, then raises
 * the changed notification. Properties tagged DataParameter belong to the group Refresh, several
 * under an explicit Name that differs from the property name. No setter checks ranges or relations
 * between fields.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
	/// <summary>
	/// The Namespace fixes the XML namespace of the serialized contract, so changing it changes the
	/// wire format expected by peers.
	/// </summary>
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class ImportaScadenzeEffettiEntity : AbstractModalEntity
	{
		/// <summary>
		/// Not tagged DataParameter, unlike the filter values. The setter uses the type's !=
		/// operator; for a class without an overload that means reference identity, so assigning
		/// the same table instance again raises nothing even if its rows changed.
		/// </summary>
		[DataMember]
		public TempTable1N RigheDistintaEsistenti
		{
			get
			{
				return mRigheDistintaEsistenti;
			}
			set
			{
				if(this.mRigheDistintaEsistenti != value)
				{
					// Every setter keeps this order, so handlers of the first event still read the
					// old value and handlers of the second read the new one.
					RaiseNotifyPropertyChanging("RigheDistintaEsistenti");
					mRigheDistintaEsistenti = value;
					RaiseNotifyPropertyChanged("RigheDistintaEsistenti");
				}
			}
		}
		private TempTable1N mRigheDistintaEsistenti;
		/// <summary>
		/// The attribute names this value daData rather than DallaDataScadenza, so renaming the
		/// property leaves that name unchanged.
		/// </summary>
		[DataParameter(Group="Refresh", Name="daData")]
		[DataMember]
		public  System.DateTime DallaDataScadenza
		{
			get
			{
				return mDallaDataScadenza;
			}
			set
			{
				// DateTime inequality compares ticks only, not Kind, so assigning a UTC value with
				// the same tick count as the stored local one raises nothing and keeps the old
				// Kind.
				if(this.mDallaDataScadenza != value)
				{
					RaiseNotifyPropertyChanging("DallaDataScadenza");
					mDallaDataScadenza = value;
					RaiseNotifyPropertyChanged("DallaDataScadenza");
				}
			}
		}
		/// <summary>
		/// Stays DateTime.MinValue until assigned, and nothing here requires it to precede
		/// AllaDataScadenza.
		/// </summary>
		private  System.DateTime mDallaDataScadenza;
		[DataParameter(Group="Refresh", Name="aData")]
		[DataMember]
		public  System.DateTime AllaDataScadenza
		{
			get
			{
				return mAllaDataScadenza;
			}
			set
			{
				if(this.mAllaDataScadenza != value)
				{
					RaiseNotifyPropertyChanging("AllaDataScadenza");
					mAllaDataScadenza = value;
					RaiseNotifyPropertyChanged("AllaDataScadenza");
				}
			}
		}
		private  System.DateTime mAllaDataScadenza;
		/// <summary>
		/// Starts at 0, so assigning 0 to a fresh entity raises no notification.
		/// </summary>
		[DataParameter(Group="Refresh")]
		[DataMember]
		public  int IdAnagrafica
		{
			get
			{
				return mIdAnagrafica;
			}
			set
			{
				if(this.mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
		private  int mIdAnagrafica;
		/// <summary>
		/// Exposed under the name IdBancaDitta although the property is BancaDitta.
		/// </summary>
		[DataParameter(Group="Refresh", Name="IdBancaDitta")]
		[DataMember]
		public  int BancaDitta
		{
			get
			{
				return mBancaDitta;
			}
			set
			{
				if(this.mBancaDitta != value)
				{
					RaiseNotifyPropertyChanging("BancaDitta");
					mBancaDitta = value;
					RaiseNotifyPropertyChanged("BancaDitta");
				}
			}
		}
		private  int mBancaDitta;
		[DataParameter(Group="Refresh", Name="TipoIncasso")]
		[DataMember]
		public  Pellarex.Enum.TipoIncassoRID TipoIncasso
		{
			get
			{
				return mTipoIncasso;
			}
			set
			{
				// Enum values compare by underlying number, so a cast of an undefined number is
				// stored and notified like a named member.
				if(this.mTipoIncasso != value)
				{
					RaiseNotifyPropertyChanging("TipoIncasso");
					mTipoIncasso = value;
					RaiseNotifyPropertyChanged("TipoIncasso");
				}
			}
		}
		private  Pellarex.Enum.TipoIncassoRID mTipoIncasso;
		[DataParameter(Group="Refresh")]
		[DataMember]
		public  string Partita
		{
			get
			{
				return mPartita;
			}
			set
			{
				// String != compares content, so an equal string from another instance raises
				// nothing, while null and an empty string differ and switching between them raises
				// both events.
				if(this.mPartita != value)
				{
					RaiseNotifyPropertyChanging("Partita");
					mPartita = value;
					RaiseNotifyPropertyChanged("Partita");
				}
			}
		}
		private  string mPartita;
		/// <summary>
		/// Exposed under the name idTipologia.
		/// </summary>
		[DataParameter(Group="Refresh", Name="idTipologia")]
		[DataMember]
		public  int TipologiaPagamento
		{
			get
			{
				return mTipologiaPagamento;
			}
			set
			{
				if(this.mTipologiaPagamento != value)
				{
					RaiseNotifyPropertyChanging("TipologiaPagamento");
					mTipologiaPagamento = value;
					RaiseNotifyPropertyChanged("TipologiaPagamento");
				}
			}
		}
		private  int mTipologiaPagamento;
		/// <summary>
		/// Serialized but carries no DataParameter, so it is outside the Refresh group.
		/// </summary>
		[DataMember]
		public  int IdDistinta
		{
			get
			{
				return mIdDistinta;
			}
			set
			{
				if(this.mIdDistinta != value)
				{
					RaiseNotifyPropertyChanging("IdDistinta");
					mIdDistinta = value;
					RaiseNotifyPropertyChanged("IdDistinta");
				}
			}
		}
		private  int mIdDistinta;
		[DataParameter(Group="Refresh")]
		[DataMember]
		public  string Abi
		{
			get
			{
				return mAbi;
			}
			set
			{
				if(this.mAbi != value)
				{
					RaiseNotifyPropertyChanging("Abi");
					mAbi = value;
					RaiseNotifyPropertyChanged("Abi");
				}
			}
		}
		private  string mAbi;
		[DataParameter(Group="Refresh")]
		[DataMember]
		public  string Cab
		{
			get
			{
				return mCab;
			}
			set
			{
				if(this.mCab != value)
				{
					RaiseNotifyPropertyChanging("Cab");
					mCab = value;
					RaiseNotifyPropertyChanged("Cab");
				}
			}
		}
		private  string mCab;
		/// <summary>
		/// Decimal equality ignores scale: with 10.5 stored, assigning 10.50 counts as equal,
		/// raises nothing and keeps 10.5, so its text form keeps one decimal place.
		/// </summary>
		[DataMember]
		public  decimal TotaleSelezioneDistinta
		{
			get
			{
				return mTotaleSelezioneDistinta;
			}
			set
			{
				if(this.mTotaleSelezioneDistinta != value)
				{
					RaiseNotifyPropertyChanging("TotaleSelezioneDistinta");
					mTotaleSelezioneDistinta = value;
					RaiseNotifyPropertyChanged("TotaleSelezioneDistinta");
				}
			}
		}
		private  decimal mTotaleSelezioneDistinta;
		[DataMember]
		public  decimal TotaleSelezione
		{
			get
			{
				return mTotaleSelezione;
			}
			set
			{
				if(this.mTotaleSelezione != value)
				{
					RaiseNotifyPropertyChanging("TotaleSelezione");
					mTotaleSelezione = value;
					RaiseNotifyPropertyChanged("TotaleSelezione");
				}
			}
		}
		private  decimal mTotaleSelezione;
		[DataMember]
		public  decimal TotaleDistinta
		{
			get
			{
				return mTotaleDistinta;
			}
			set
			{
				if(this.mTotaleDistinta != value)
				{
					RaiseNotifyPropertyChanging("TotaleDistinta");
					mTotaleDistinta = value;
					RaiseNotifyPropertyChanged("TotaleDistinta");
				}
			}
		}
		private  decimal mTotaleDistinta;
		/// <summary>
		/// The counts and totals are plain stored values; no setter here recomputes them from Righe
		/// or from each other, so they change only when assigned.
		/// </summary>
		[DataMember]
		public  int NrScadenzeSelezionate
		{
			get
			{
				return mNrScadenzeSelezionate;
			}
			set
			{
				if(this.mNrScadenzeSelezionate != value)
				{
					RaiseNotifyPropertyChanging("NrScadenzeSelezionate");
					mNrScadenzeSelezionate = value;
					RaiseNotifyPropertyChanged("NrScadenzeSelezionate");
				}
			}
		}
		private  int mNrScadenzeSelezionate;
		[DataMember]
		public  int NrScadenzeSelezioneDistinta
		{
			get
			{
				return mNrScadenzeSelezioneDistinta;
			}
			set
			{
				if(this.mNrScadenzeSelezioneDistinta != value)
				{
					RaiseNotifyPropertyChanging("NrScadenzeSelezioneDistinta");
					mNrScadenzeSelezioneDistinta = value;
					RaiseNotifyPropertyChanged("NrScadenzeSelezioneDistinta");
				}
			}
		}
		private  int mNrScadenzeSelezioneDistinta;
		/// <summary>
		/// Typed TempTable, unlike RigheDistintaEsistenti, which is a TempTable1N.
		/// </summary>
		[DataMember]
		public  TempTable Righe
		{
			get
			{
				return mRighe;
			}
			set
			{
				if(this.mRighe != value)
				{
					RaiseNotifyPropertyChanging("Righe");
					mRighe = value;
					RaiseNotifyPropertyChanged("Righe");
				}
			}
		}
		private  TempTable mRighe;
		/// <summary>
		/// Name repeats the property name, so a rename of the property leaves the parameter name
		/// Divisa unchanged.
		/// </summary>
		[DataParameter(Group="Refresh", Name="Divisa")]
		[DataMember]
		public  string Divisa
		{
			get
			{
				return mDivisa;
			}
			set
			{
				if(this.mDivisa != value)
				{
					RaiseNotifyPropertyChanging("Divisa");
					mDivisa = value;
					RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}
		private  string mDivisa;
		[DataMember]
		public  decimal TotaleDaChiudere
		{
			get
			{
				return mTotaleDaChiudere;
			}
			set
			{
				if(this.mTotaleDaChiudere != value)
				{
					RaiseNotifyPropertyChanging("TotaleDaChiudere");
					mTotaleDaChiudere = value;
					RaiseNotifyPropertyChanged("TotaleDaChiudere");
				}
			}
		}
		private  decimal mTotaleDaChiudere;
		/// <summary>
		/// Both flags start false and are outside the Refresh group.
		/// </summary>
		[DataMember]
		public  bool GestisciPrimeNoteInfragruppo
		{
			get
			{
				return mGestisciPrimeNoteInfragruppo;
			}
			set
			{
				if(this.mGestisciPrimeNoteInfragruppo != value)
				{
					RaiseNotifyPropertyChanging("GestisciPrimeNoteInfragruppo");
					mGestisciPrimeNoteInfragruppo = value;
					RaiseNotifyPropertyChanged("GestisciPrimeNoteInfragruppo");
				}
			}
		}
		private  bool mGestisciPrimeNoteInfragruppo;
		[DataMember]
		public  bool Accorpata
		{
			get
			{
				return mAccorpata;
			}
			set
			{
				if(this.mAccorpata != value)
				{
					RaiseNotifyPropertyChanging("Accorpata");
					mAccorpata = value;
					RaiseNotifyPropertyChanged("Accorpata");
				}
			}
		}
		private  bool mAccorpata;
		/// <summary>
		/// No setter compares NrScadenzeDistinta with this limit, so either value can exceed the
		/// other.
		/// </summary>
		[DataMember]
		public  int MaxNrScadenzeDistinta
		{
			get
			{
				return mMaxNrScadenzeDistinta;
			}
			set
			{
				if(this.mMaxNrScadenzeDistinta != value)
				{
					RaiseNotifyPropertyChanging("MaxNrScadenzeDistinta");
					mMaxNrScadenzeDistinta = value;
					RaiseNotifyPropertyChanged("MaxNrScadenzeDistinta");
				}
			}
		}
		private  int mMaxNrScadenzeDistinta;
		[DataMember]
		public  int NrScadenzeDistinta
		{
			get
			{
				return mNrScadenzeDistinta;
			}
			set
			{
				if(this.mNrScadenzeDistinta != value)
				{
					RaiseNotifyPropertyChanging("NrScadenzeDistinta");
					mNrScadenzeDistinta = value;
					RaiseNotifyPropertyChanged("NrScadenzeDistinta");
				}
			}
		}
		private  int mNrScadenzeDistinta;
	}
}
