/*
 * Holds one input line of a production plan as a data-contract entity: the plan and line
 * identifiers, a link to a source document row, that document's header data, the item, and the
 * requested quantity. Each property is serialized under a short name and mapped to a named column.
 * Every setter follows the same sequence: it compares the new value with the stored one, and only
 * when they differ does it raise the changing notification, store the value and raise the changed
 * notification. Assigning an equal value is therefore a silent no-op.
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
	/// Sealed, so the notification pattern below cannot be overridden. The namespace string is part
	/// of the serialized contract identity, so peers must use the same string.
	/// </summary>
	[DataContract( Namespace = "http://www.pellarex.example/entity" )]
	public sealed class RigaInputPianoProduzione : AbstractUpdatableEntity
	{
		#region [ Fields ]

		/// <summary>
		/// Backing fields keep their CLR defaults until set: numbers are 0, strings are null,
		/// DateTime is DateTime.MinValue and enums hold their zero value.
		/// </summary>
		private Int32				mIdPianoProduzione;
		private Int32				mIdRiga;
		private Int16				mNumeroRiga;
		private TipologiaDocumento	mTipoDocumentoLink;
		private Int32				mIdDocumentoLink;
		private Int32				mIdRigaLink;
		private StatoChiusuraDocumento	mStatoChiusura;

		private String				mNumeroDocumento;
		private DateTime			mDataDocumento;
		private String				mArticolo;
		private String				mDescrizione;
        private Int32				mIdRevisione;
		private String				mUnitaMisura;
		private Decimal				mQuantitaRichiesta;
		private String				mRagioneSociale;
		#endregion

		#region [ Constructor ]

		/// <summary>
		/// The constructor does nothing, so a new instance starts with every field at its default
		/// and no notification has been raised.
		/// </summary>
		public RigaInputPianoProduzione()
		{
		}

		#endregion

		#region [ Properties ]

		/// <summary>
		/// Serialized as "RI1" and read from the IdPianoProduzione column. The notification string
		/// must match the property name exactly, or listeners keyed on the name miss the change.
		/// </summary>
		[ DataMember( Name = "RI1" ) ]
		[ Column( Name = "IdPianoProduzione" ) ]
		public Int32 IdPianoProduzione
		{
			get { return mIdPianoProduzione; }
			set
			{
				// Equality guard: setting 7 on a row that already holds 7 raises neither event and
				// leaves the entity untouched.
				if ( mIdPianoProduzione != value )
				{
					RaiseNotifyPropertyChanging( "IdPianoProduzione" );
					mIdPianoProduzione = value;
					RaiseNotifyPropertyChanged( "IdPianoProduzione" );
				}
			}
		}

		[ DataMember( Name = "RI2" ) ]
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

		/// <summary>
		/// Int16 limits line numbers to -32768..32767, and the column name NrRiga differs from the
		/// property name.
		/// </summary>
		[ DataMember( Name = "RI3" ) ]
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

		/// <summary>
		/// Enum values are compared by their underlying number, so two names sharing a value count
		/// as equal and raise no event.
		/// </summary>
		[ DataMember( Name = "RI4" ) ]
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

        [DataMember(Name = "RI5")]
        [Column(Name = "IdDocumentoLink")]
        public Int32 IdDocumentoLink
        {
            get { return mIdDocumentoLink; }
            set
            {
                if (mIdDocumentoLink != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoLink");
                    mIdDocumentoLink = value;
                    RaiseNotifyPropertyChanged("IdDocumentoLink");
                }
            }
        }

		[ DataMember( Name = "RI6" ) ]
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

        [DataMember(Name = "RI7")]
        [Column(Name = "StatoChiusura")]
        public StatoChiusuraDocumento StatoChiusura
        {
            get { return mStatoChiusura; }
            set
            {
                if (mStatoChiusura != value)
                {
                    RaiseNotifyPropertyChanging("StatoChiusura");
                    mStatoChiusura = value;
                    RaiseNotifyPropertyChanged("StatoChiusura");
                }
            }
        }


		[ DataMember( Name = "RI8" ) ]
		[ Column( Name = "NumeroDocumento" ) ]
		public String NumeroDocumento
		{
			get { return mNumeroDocumento; }
			set
			{
				// For strings, != compares content ordinally. Assigning null over null or "A" over
				// "A" raises nothing, but "" over null does raise both events.
				if ( mNumeroDocumento != value )
				{
					RaiseNotifyPropertyChanging( "NumeroDocumento" );
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged( "NumeroDocumento" );
				}
			}
		}


		[ DataMember( Name = "RI9" ) ]
		[ Column( Name = "DataDocumento" ) ]
		public DateTime DataDocumento
		{
			get { return mDataDocumento; }
			set
			{
				// DateTime equality compares ticks only, so replacing a Local value with a Utc
				// value of the same ticks is ignored and the old Kind is kept.
				if ( mDataDocumento != value )
				{
					RaiseNotifyPropertyChanging( "DataDocumento" );
					mDataDocumento = value;
					RaiseNotifyPropertyChanged( "DataDocumento" );
				}
			}
		}


		/// <summary>
		/// The column is CodArt while the property and the notification use Articolo. Renaming the
		/// property changes the notification string but not the column mapping.
		/// </summary>
		[ DataMember( Name = "RI10" ) ]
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


		[ DataMember( Name = "RI11" ) ]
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

        /// <summary>
        /// Mapped to the IdRevisioneSL column, not to a column named after the property.
        /// </summary>
        [DataMember(Name = "RI12")]
        [Column(Name = "IdRevisioneSL")]
        public Int32 IdRevisione
        {
            get { return mIdRevisione; }
            set
            {
                if (mIdRevisione != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisione");
                    mIdRevisione = value;
                    RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

		[ DataMember( Name = "RI13" ) ]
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

		[ DataMember( Name = "RI14" ) ]
		[ Column( Name = "QuantitaRichiesta" ) ]
		public Decimal QuantitaRichiesta
		{
			get { return mQuantitaRichiesta; }
			set
			{
				// Decimal equality ignores scale, so assigning 5.00 when 5.0 is stored raises no
				// event and the stored value keeps scale 5.0.
				if ( mQuantitaRichiesta != value )
				{
					RaiseNotifyPropertyChanging( "QuantitaRichiesta" );
					mQuantitaRichiesta = value;
					RaiseNotifyPropertyChanged( "QuantitaRichiesta" );
				}
			}
		}

		/// <summary>
		/// The last contract member, RI15. The keys RI1 to RI15 run in sequence, so any new member
		/// needs a key that is not already taken.
		/// </summary>
		[ DataMember( Name = "RI15" ) ]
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
		#endregion
	}
}
