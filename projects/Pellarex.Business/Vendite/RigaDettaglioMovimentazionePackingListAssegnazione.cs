/*
 * Carries one stock movement row, with item handling flags, package data and order and customer
 * data, as a WCF data contract. Most properties follow one pattern: the setter compares the new
 * value with its private field and, only when they differ, raises the changing notification,
 * stores the value, then raises the changed notification. The names passed to those raise calls
 * are literal strings, so they must be kept equal to the property names when renaming, or
 * listeners are notified under a stale name. The last five properties are plain auto-properties
 * and take no part in the notification pattern.
 */
using System;
using System.Runtime.Serialization;
using Pellarex;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
	#region Entity RigaDettaglioMovimentazionePackingListAssegnazione

	/// <summary>
	/// A stock movement line offered for package assignment. It extends the base row with
	/// description, volume, the lot, serial, location and variant flags, and order and customer
	/// data.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaDettaglioMovimentazionePackingListAssegnazione: Pellarex.Common.RigaDettaglioMovimentazioneBase
	{
		#region Members

		/// <summary>
		/// These backing fields are not serialized themselves; the DataMember properties below
		/// carry the data.
		/// </summary>
		private string mDescrizione;
		private decimal mVolume;
		private bool mGestitoLotti;
		private bool mGestitoMatricole;
		private bool mGestisceUbicazioni;
		/// <summary>
		/// Stored as a short, so assigning an int needs an explicit cast and values outside -32768
		/// to 32767 cannot be held.
		/// </summary>
		private short mNumeroCoordinate;
		private bool mGestitoVarianti;
		private short mNumeroVarianti;
		private bool mArticoloCollo;
		private int mNumeroRiga;
		private string mCodUnMis;
		private string mClasseNumerazioneLotti;
		private string mClasseNumerazioneMatricole;
		private bool mAddebitaArticolo;
		private string mTipologiaConfezione;
		private string mNumeroOrdine;
		private DateTime mDataOrdine;
		private string mRagioneSociale;
		/// <summary>
		/// Starts at 0 like every numeric field here, so an unassigned row and a row explicitly
		/// given 0 look the same.
		/// </summary>
		private int mIdAnagrafica;

		#endregion

		#region Constructors

		/// <summary>
		/// Sets nothing, so every field starts at its type default: null strings, false flags, zero
		/// numbers and DateTime.MinValue for the order date. DataContractSerializer builds
		/// instances without calling constructors, so logic placed here would not run for rows
		/// received over the wire.
		/// </summary>
		public RigaDettaglioMovimentazionePackingListAssegnazione( ) { }

		#endregion

		#region Public Properties

		/// <summary>
		/// Same notification pattern as the other entities: Changing, write, Changed, skipped on
		/// equal values. String comparison is ordinal and handles null.
		/// </summary>
		[DataMember]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				// The equality guard keeps repeated assignments silent; setting "A" over an
				// existing "A" raises neither event.
				if( mDescrizione != value )
				{
					// Changing is raised before the write so handlers can still read the old value
					// through the getter.
					RaiseNotifyPropertyChanging( "Descrizione" );
					mDescrizione = value;
					// Changed is raised only after the field holds the new value, so handlers
					// reading the property see the update.
					RaiseNotifyPropertyChanged( "Descrizione" );
				}
			}
		}

		/// <summary>
		/// Decimal equality compares values, so 2.50 replacing 2.5 raises no notification and keeps
		/// the stored scale.
		/// </summary>
		[DataMember]
		public decimal Volume
		{
			get { return mVolume; }
			set
			{
				if( mVolume != value )
				{
					RaiseNotifyPropertyChanging( "Volume" );
					mVolume = value;
					RaiseNotifyPropertyChanged( "Volume" );
				}
			}
		}

		[DataMember]
		public bool GestitoLotti
		{
			get { return mGestitoLotti; }
			set
			{
				// A new row already holds false, so assigning false to it raises no notification;
				// only the first true does.
				if( mGestitoLotti != value )
				{
					RaiseNotifyPropertyChanging( "GestitoLotti" );
					mGestitoLotti = value;
					RaiseNotifyPropertyChanged( "GestitoLotti" );
				}
			}
		}

		[DataMember]
		public bool GestitoMatricole
		{
			get { return mGestitoMatricole; }
			set
			{
				if( mGestitoMatricole != value )
				{
					RaiseNotifyPropertyChanging( "GestitoMatricole" );
					mGestitoMatricole = value;
					RaiseNotifyPropertyChanged( "GestitoMatricole" );
				}
			}
		}

		[DataMember]
		public bool GestisceUbicazioni
		{
			get { return mGestisceUbicazioni; }
			set
			{
				if( mGestisceUbicazioni != value )
				{
					RaiseNotifyPropertyChanging( "GestisceUbicazioni" );
					mGestisceUbicazioni = value;
					RaiseNotifyPropertyChanged( "GestisceUbicazioni" );
				}
			}
		}

		[DataMember]
		public short NumeroCoordinate
		{
			get { return mNumeroCoordinate; }
			set
			{
				// With the default 0, assigning 3 raises both events once, and assigning 3 again
				// raises nothing.
				if( mNumeroCoordinate != value )
				{
					RaiseNotifyPropertyChanging( "NumeroCoordinate" );
					mNumeroCoordinate = value;
					RaiseNotifyPropertyChanged( "NumeroCoordinate" );
				}
			}
		}

		[DataMember]
		public bool GestitoVarianti
		{
			get { return mGestitoVarianti; }
			set
			{
				if( mGestitoVarianti != value )
				{
					RaiseNotifyPropertyChanging( "GestitoVarianti" );
					mGestitoVarianti = value;
					RaiseNotifyPropertyChanged( "GestitoVarianti" );
				}
			}
		}

		[DataMember]
		public short NumeroVarianti
		{
			get { return mNumeroVarianti; }
			set
			{
				// Same short range limit as NumeroCoordinate applies to this count.
				if( mNumeroVarianti != value )
				{
					RaiseNotifyPropertyChanging( "NumeroVarianti" );
					mNumeroVarianti = value;
					RaiseNotifyPropertyChanged( "NumeroVarianti" );
				}
			}
		}

		[DataMember]
		public bool ArticoloCollo
		{
			get { return mArticoloCollo; }
			set
			{
				if( mArticoloCollo != value )
				{
					RaiseNotifyPropertyChanging( "ArticoloCollo" );
					mArticoloCollo = value;
					RaiseNotifyPropertyChanged( "ArticoloCollo" );
				}
			}
		}

		[DataMember]
		public int NumeroRiga
		{
			get { return mNumeroRiga; }
			set
			{
				// Assigning 0 on a fresh row is treated as no change and raises nothing, because 0
				// is already stored.
				if( mNumeroRiga != value )
				{
					RaiseNotifyPropertyChanging( "NumeroRiga" );
					mNumeroRiga = value;
					RaiseNotifyPropertyChanged( "NumeroRiga" );
				}
			}
		}

		[DataMember]
		public string CodUnMis
		{
			get { return mCodUnMis; }
			set
			{
				if( mCodUnMis != value )
				{
					RaiseNotifyPropertyChanging( "CodUnMis" );
					mCodUnMis = value;
					RaiseNotifyPropertyChanged( "CodUnMis" );
				}
			}
		}

		[DataMember]
		public string ClasseNumerazioneLotti
		{
			get { return mClasseNumerazioneLotti; }
			set
			{
				if( mClasseNumerazioneLotti != value )
				{
					RaiseNotifyPropertyChanging( "ClasseNumerazioneLotti" );
					mClasseNumerazioneLotti = value;
					RaiseNotifyPropertyChanged( "ClasseNumerazioneLotti" );
				}
			}
		}

		[DataMember]
		public string ClasseNumerazioneMatricole
		{
			get { return mClasseNumerazioneMatricole; }
			set
			{
				if( mClasseNumerazioneMatricole != value )
				{
					RaiseNotifyPropertyChanging( "ClasseNumerazioneMatricole" );
					mClasseNumerazioneMatricole = value;
					RaiseNotifyPropertyChanged( "ClasseNumerazioneMatricole" );
				}
			}
		}

		[DataMember]
		public bool AddebitaArticolo
		{
			get { return mAddebitaArticolo; }
			set
			{
				if( mAddebitaArticolo != value )
				{
					RaiseNotifyPropertyChanging( "AddebitaArticolo" );
					mAddebitaArticolo = value;
					RaiseNotifyPropertyChanged( "AddebitaArticolo" );
				}
			}
		}

		[DataMember]
		public string TipologiaConfezione
		{
			get { return mTipologiaConfezione; }
			set
			{
				if( mTipologiaConfezione != value )
				{
					RaiseNotifyPropertyChanging( "TipologiaConfezione" );
					mTipologiaConfezione = value;
					RaiseNotifyPropertyChanged( "TipologiaConfezione" );
				}
			}
		}

		[DataMember]
		public string NumeroOrdine
		{
			get { return mNumeroOrdine; }
			set
			{
				if( mNumeroOrdine != value )
				{
					RaiseNotifyPropertyChanging( "NumeroOrdine" );
					mNumeroOrdine = value;
					RaiseNotifyPropertyChanged( "NumeroOrdine" );
				}
			}
		}

		/// <summary>
		/// DateTime equality compares ticks only, so a value that differs only in Kind is not
		/// stored. When unset, the value is DateTime.MinValue and is still serialized.
		/// </summary>
		[DataMember]
		public DateTime DataOrdine
		{
			get { return mDataOrdine; }
			set
			{
				// Comparison uses the == operator on DateTime, so equal instants with different
				// Kind are treated as unchanged.
				if( mDataOrdine != value )
				{
					RaiseNotifyPropertyChanging( "DataOrdine" );
					mDataOrdine = value;
					RaiseNotifyPropertyChanged( "DataOrdine" );
				}
			}
		}

		[DataMember]
		public string RagioneSociale
		{
			get { return mRagioneSociale; }
			set
			{
				if( mRagioneSociale != value )
				{
					RaiseNotifyPropertyChanging( "RagioneSociale" );
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged( "RagioneSociale" );
				}
			}
		}

		[DataMember]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				// A fresh row holds 0, so only a non-zero value triggers the first notification.
				if( mIdAnagrafica != value )
				{
					RaiseNotifyPropertyChanging( "IdAnagrafica" );
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged( "IdAnagrafica" );
				}
			}
		}

        #endregion
        #region Additional Properties
        /// <summary>
        /// These auto-properties raise no change notifications, unlike those above. Bindings on the
        /// split, closed-row or weight values won't refresh by themselves.
        /// </summary>
        [DataMember]
        public int NrDettaglioMovimentazioneSplit { get; set; }
        /// <summary>
        /// Defaults to false and, being an auto-property, changes here are not announced to
        /// listeners.
        /// </summary>
        [DataMember]
        public bool RigaChiusa { get; set; }
        /// <summary>
        /// Starts at 0 like the split counter above; nothing in this class links the two values.
        /// </summary>
        [DataMember] public int IdRigaSplit { get; set; }
        /// <summary>
        /// Both weights are set independently; this class applies no check that ties one to the
        /// other.
        /// </summary>
        [DataMember]
        public decimal PesoNetto { get; set; }
        /// <summary>
        /// Default is 0, so a row whose gross weight was never set serializes with 0 rather than
        /// being left out.
        /// </summary>
        [DataMember]
        public decimal PesoLordo { get; set; }
        #endregion
    }

    #endregion
}
