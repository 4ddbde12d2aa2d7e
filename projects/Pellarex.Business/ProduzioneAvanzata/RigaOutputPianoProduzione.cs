/*
 * Holds one output line of a production plan: its identifiers, a linked document row and that
 * document's header data, the item and bill revision, the quantities to produce and already
 * produced, the expected dates, a proposal id, a registered flag, a depot code, and the type and
 * ids of an input document row. Every explicit property uses the same compare-then-notify setter,
 * which raises changing, stores, then raises changed only when the value differs. The single
 * auto-property, TipoProvenienza, raises no notifications. Each member carries a serialized name,
 * or none, plus a column mapping.
 */
#region Using Directives


using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.ProduzioneAvanzata
{
	/// <summary>
	/// Sealed entity sharing the contract namespace string used for data-contract serialization.
	/// </summary>
	[DataContract( Namespace = "http://www.pellarex.example/entity" )]
	public sealed class RigaOutputPianoProduzione : AbstractUpdatableEntity
	{
		#region [ Fields ]

		/// <summary>
		/// Fields stay at their CLR defaults until assigned: 0 for numbers, null for strings, false
		/// for the flag and DateTime.MinValue for the three dates.
		/// </summary>
		private Int32					mIdPianoProduzione;
		private Int32					mIdRiga;
		private Int16					mNumeroRiga;
		private TipologiaDocumento		mTipoDocumentoLink;
		private Int32					mIdDocumentoLink;
		private Int32					mIdRigaLink;
		private StatoChiusuraDocumento	mStatoChiusura;

		private String					mNumeroDocumento;
		private DateTime				mDataDocumento;
		private String					mArticolo;
		private String					mDescrizione;
		private String					mUnitaMisura;
		private Int32					mIdRevisioneDistinta;
        private Decimal					mQuantitaDaProdurre;
		private Decimal					mQuantitaProdotta;
		private String					mRagioneSociale;
        private DateTime				mDataPresuntoInizio;
		private DateTime				mDataPresuntaConsegna;
		private Int32					mIdProposta;
		private Boolean					mRegistrato;
		/// <summary>
		/// Backs the Deposito property. The field, column and notification names differ: mCodDep,
		/// CodDep and "Deposito".
		/// </summary>
		private String					mCodDep;
		private Int16					mTipoDocInput;
		private Int32					mIdDocInput;
        private Int32					mIdRigaInput;
		#endregion

		#region [ Constructor ]

		/// <summary>
		/// The empty constructor leaves every field at its default, so a fresh row reads as zero
		/// quantities, null texts and DateTime.MinValue dates.
		/// </summary>
		public RigaOutputPianoProduzione()
		{
		}

		#endregion

		#region [ Properties ]

		/// <summary>
		/// Compare-then-notify setter: assigning the value already held raises nothing. Assigning
		/// 12 over 0 raises changing, stores 12, then raises changed.
		/// </summary>
		[ DataMember( Name = "RO1" ) ]
		[ Column( Name = "IdPianoProduzione" ) ]
		public Int32 IdPianoProduzione
		{
			get { return mIdPianoProduzione; }
			set
			{
				if ( mIdPianoProduzione != value )
				{
					RaiseNotifyPropertyChanging( "IdPianoProduzione" );
					mIdPianoProduzione = value;
					RaiseNotifyPropertyChanged( "IdPianoProduzione" );
				}
			}
		}
		[ DataMember( Name = "RO2" ) ]
		[ Column( Name = "IdRiga" ) ]
		public Int32 IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if ( mIdRiga != value )
				{
					RaiseNotifyPropertyChanging( "IdRiga" );
					mIdRiga = value;
					RaiseNotifyPropertyChanged( "IdRiga" );
				}
			}
		}

		[ DataMember( Name = "RO3" ) ]
		[ Column( Name = "NrRiga" ) ]
		public Int16 NumeroRiga
		{
			get { return mNumeroRiga; }
			set
			{
				if ( mNumeroRiga != value )
				{
					RaiseNotifyPropertyChanging( "NumeroRiga" );
					mNumeroRiga = value;
					RaiseNotifyPropertyChanged( "NumeroRiga" );
				}
			}
		}
		[ DataMember( Name = "RO4" ) ]
		[ Column( Name = "TipoDocumentoLink" ) ]
		public TipologiaDocumento TipoDocumentoLink
		{
			get { return mTipoDocumentoLink; }
			set
			{
				if ( mTipoDocumentoLink != value )
				{
					RaiseNotifyPropertyChanging( "TipoDocumentoLink" );
					mTipoDocumentoLink = value;
					RaiseNotifyPropertyChanged( "TipoDocumentoLink" );
				}
			}
		}
		[ DataMember( Name = "RO5" ) ]
		[ Column( Name = "IdDocumentoLink" ) ]
		public Int32 IdDocumentoLink
		{
			get { return mIdDocumentoLink; }
			set
			{
				if ( mIdDocumentoLink != value )
				{
					RaiseNotifyPropertyChanging( "IdDocumentoLink" );
					mIdDocumentoLink = value;
					RaiseNotifyPropertyChanged( "IdDocumentoLink" );
				}
			}
		}

		[ DataMember( Name = "RO6" ) ]
		[ Column( Name = "IdRigaLink" ) ]
		public Int32 IdRigaLink
		{
			get { return mIdRigaLink; }
			set
			{
				if ( mIdRigaLink != value )
				{
					RaiseNotifyPropertyChanging( "IdRigaLink" );
					mIdRigaLink = value;
					RaiseNotifyPropertyChanged( "IdRigaLink" );
				}
			}
		}

		/// <summary>
		/// Serialized under the exact string "R07". Data-contract matching is by name, so a peer
		/// must use this same key for the value to round-trip.
		/// </summary>
		[ DataMember( Name = "R07" ) ]
		[ Column( Name = "StatoChiusura" ) ]
        public StatoChiusuraDocumento StatoChiusura
        {
        get { return mStatoChiusura; }
        set
		    {
			// Enum comparison is on the underlying number, so only a different numeric state
			// triggers notification.
			if ( mStatoChiusura != value	)
			    {
				RaiseNotifyPropertyChanging( "StatoChiusura" );
				mStatoChiusura = value;
				RaiseNotifyPropertyChanged( "StatoChiusura" );
			    }
		    }
        }


		[ DataMember( Name = "RO8" ) ]
		[ Column( Name = "NumeroDocumento" ) ]
		public String NumeroDocumento
		{
			get { return mNumeroDocumento; }
			set
			{
				// String != is an ordinal content comparison. Null replacing null stays silent,
				// while "" replacing null notifies.
				if ( mNumeroDocumento != value )
				{
					RaiseNotifyPropertyChanging( "NumeroDocumento" );
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged( "NumeroDocumento" );
				}
			}
		}


		[ DataMember( Name = "RO9" ) ]
		[ Column( Name = "DataDocumento" ) ]
		public DateTime DataDocumento
		{
			get { return mDataDocumento; }
			set
			{
				if ( mDataDocumento != value )
				{
					RaiseNotifyPropertyChanging( "DataDocumento" );
					mDataDocumento = value;
					RaiseNotifyPropertyChanged( "DataDocumento" );
				}
			}
		}
		[ DataMember( Name = "RO10" ) ]
		[ Column( Name = "CodArt" ) ]
		public String Articolo
		{
			get { return mArticolo; }
			set
			{
				if ( mArticolo != value )
				{
					RaiseNotifyPropertyChanging( "Articolo" );
					mArticolo = value;
					RaiseNotifyPropertyChanged( "Articolo" );
				}
			}
		}

		[ DataMember( Name = "RO11" ) ]
		[ Column( Name = "Descrizione" ) ]
		public String Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if ( mDescrizione != value )
				{
					RaiseNotifyPropertyChanging( "Descrizione" );
					mDescrizione = value;
					RaiseNotifyPropertyChanged( "Descrizione" );
				}
			}
		}

		[ DataMember( Name = "RO12" ) ]
		[ Column( Name = "CodUnMis" ) ]
		public String UnitaMisura
		{
			get { return mUnitaMisura; }
			set
			{
				if ( mUnitaMisura != value )
				{
					RaiseNotifyPropertyChanging( "UnitaMisura" );
					mUnitaMisura = value;
					RaiseNotifyPropertyChanged( "UnitaMisura" );
				}
			}
		}

		/// <summary>
		/// Mapped to the IdRevisioneDistinta column. Zero, the default, is what an unassigned
		/// revision reads as.
		/// </summary>
		[ DataMember( Name = "RO13" ) ]
		[ Column( Name = "IdRevisioneDistinta" ) ]
		public Int32 IdRevisioneDistinta
		{
			get { return mIdRevisioneDistinta; }
			set
			{
				if ( mIdRevisioneDistinta != value )
				{
					RaiseNotifyPropertyChanging( "IdRevisioneDistinta" );
					mIdRevisioneDistinta = value;
					RaiseNotifyPropertyChanged( "IdRevisioneDistinta" );
				}
			}
		}

		/// <summary>
		/// Decimal equality ignores scale: 10.0 replacing 10.00 raises nothing and keeps 10.00
		/// stored.
		/// </summary>
		[ DataMember( Name = "RO14" ) ]
		[ Column( Name = "QtaDaProdurre" ) ]
		public Decimal QuantitaDaProdurre
		{
			get { return mQuantitaDaProdurre; }
			set
			{
				if ( mQuantitaDaProdurre != value )
				{
					RaiseNotifyPropertyChanging( "QuantitaDaProdurre" );
					mQuantitaDaProdurre = value;
					RaiseNotifyPropertyChanged( "QuantitaDaProdurre" );
				}
			}
		}

		/// <summary>
		/// Held separately from QuantitaDaProdurre. Nothing here relates or bounds the two, so 8
		/// produced against 5 to produce is accepted.
		/// </summary>
		[ DataMember( Name = "RO15" ) ]
		[ Column( Name = "QtaProdotta" ) ]
		public Decimal QuantitaProdotta
		{
			get { return mQuantitaProdotta; }
			set
			{
				if ( mQuantitaProdotta != value )
				{
					RaiseNotifyPropertyChanging( "QuantitaProdotta" );
					mQuantitaProdotta = value;
					RaiseNotifyPropertyChanged( "QuantitaProdotta" );
				}
			}
		}

		[ DataMember( Name = "RO16" ) ]
		[ Column( Name = "RagioneSociale" ) ]
		public String RagioneSociale
		{
			get { return mRagioneSociale; }
			set
			{
				if ( mRagioneSociale != value )
				{
					RaiseNotifyPropertyChanging( "RagioneSociale" );
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged( "RagioneSociale" );
				}
			}
		}
		/// <summary>
		/// The members "R17" to "R20" use these literal keys, which differ in prefix from the RO
		/// members. Changing one breaks exchange with peers using the current key.
		/// </summary>
		[ DataMember( Name = "R17" ) ]
		[ Column( Name = "DataPresuntoInizio" ) ]
		public DateTime DataPresuntoInizio
		{
			get { return mDataPresuntoInizio; }
			set
			{
				// DateTime comparison uses ticks only, so a value differing just in Kind is
				// treated as unchanged and not stored.
				if ( mDataPresuntoInizio != value )
				{
					RaiseNotifyPropertyChanging( "DataPresuntoInizio" );
					mDataPresuntoInizio = value;
					RaiseNotifyPropertyChanged( "DataPresuntoInizio" );
				}
			}
		}

		[ DataMember( Name = "R18" ) ]
		[ Column( Name = "DataPresuntaConsegna" ) ]
		public DateTime DataPresuntaConsegna
		{
			get { return mDataPresuntaConsegna; }
			set
			{
				if ( mDataPresuntaConsegna != value )
				{
					RaiseNotifyPropertyChanging( "DataPresuntaConsegna" );
					mDataPresuntaConsegna = value;
					RaiseNotifyPropertyChanged( "DataPresuntaConsegna" );
				}
			}
		}
		[ DataMember( Name = "R19" ) ]
		[ Column( Name = "IdProposta" ) ]
		public Int32 IdProposta
		{
			get { return mIdProposta; }
			set
			{
				if ( mIdProposta != value )
				{
					RaiseNotifyPropertyChanging( "IdProposta" );
					mIdProposta = value;
					RaiseNotifyPropertyChanged( "IdProposta" );
				}
			}
		}

		/// <summary>
		/// Boolean guard: setting true twice raises events only on the first assignment, when the
		/// value moves from the default false.
		/// </summary>
		[ DataMember( Name = "R20" ) ]
		[ Column( Name = "Registrato" ) ]
		public Boolean Registrato
		{
			get { return mRegistrato; }
			set
			{
				if ( mRegistrato != value )
				{
					RaiseNotifyPropertyChanging( "Registrato" );
					mRegistrato = value;
					RaiseNotifyPropertyChanged( "Registrato" );
				}
			}
		}
		/// <summary>
		/// The property name differs from its backing field and column. Listeners get "Deposito",
		/// while persistence uses CodDep.
		/// </summary>
		[ DataMember( Name = "RO21" ) ]
		[ Column( Name = "CodDep" ) ]
		public String Deposito
		{
			get { return mCodDep; }
			set
			{
				if ( mCodDep != value )
				{
					RaiseNotifyPropertyChanging( "Deposito" );
					mCodDep = value;
					RaiseNotifyPropertyChanged( "Deposito" );
				}
			}
		}
		/// <summary>
		/// A raw Int16 rather than the TipologiaDocumento enum used by TipoDocumentoLink, so no
		/// enum conversion happens here.
		/// </summary>
		[ DataMember( Name = "RO22" ) ]
		[ Column( Name = "TipoDocInput" ) ]
		public Int16 TipoDocInput
		{
			get { return mTipoDocInput; }
			set
			{
				if ( mTipoDocInput != value )
				{
					RaiseNotifyPropertyChanging( "TipoDocInput" );
					mTipoDocInput = value;
					RaiseNotifyPropertyChanged( "TipoDocInput" );
				}
			}
		}

		[ DataMember( Name = "RO23" ) ]
		[ Column( Name = "IdDocInput" ) ]
		public Int32 IdDocInput
		{
			get { return mIdDocInput; }
			set
			{
				if ( mIdDocInput != value )
				{
					RaiseNotifyPropertyChanging( "IdDocInput" );
					mIdDocInput = value;
					RaiseNotifyPropertyChanged( "IdDocInput" );
				}
			}
		}
		/// <summary>
		/// With TipoDocInput and IdDocInput, this stores a second document and row reference
		/// alongside the TipoDocumentoLink/IdDocumentoLink/IdRigaLink triple, with no check tying
		/// them together.
		/// </summary>
		[ DataMember( Name = "RO24" ) ]
		[ Column( Name = "IdRigaInput" ) ]
		public Int32 IdRigaInput
		{
			get { return mIdRigaInput; }
			set
			{
				if ( mIdRigaInput != value )
				{
					RaiseNotifyPropertyChanging( "IdRigaInput" );
					mIdRigaInput = value;
					RaiseNotifyPropertyChanged( "IdRigaInput" );
				}
			}
		}

        /// <summary>
        /// DataMember without a Name, so it is serialized under "TipoProvenienza". As an
        /// auto-property it raises no changing or changed events, and a new instance holds the
        /// enum's zero value.
        /// </summary>
        [DataMember]
        [Column( Name = "TipoProvenienza")]
        public TipoProvenienza TipoProvenienza
        {
            get;
            set;
        }
        #endregion
    }
}
