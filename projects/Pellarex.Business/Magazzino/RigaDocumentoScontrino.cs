#pragma warning disable 1591

using System;
using System.Runtime.Serialization;
namespace Pellarex.Magazzino
{
	using Pellarex.Common;
	using Pellarex.Enum;
	using Pellarex.EstroAF;

	/// <summary>
	/// Every setter below compares the new value with the stored one. Only on a difference does it
	/// raise Changing, assign, then raise Changed, so reassigning an equal value fires no
	/// notification. The RSnn DataMember names are the serialized names and the Column names are
	/// the stored ones. Renaming either breaks data already exchanged or stored under them.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaDocumentoScontrino : RigaDocumentoBase
	{
		#region [ Variabili Locali ]

		/// <summary>
		/// Each field below is the only storage for the property with the matching name. Assigning
		/// a field directly skips both notifications, so code inside the class that wants listeners
		/// told must go through the property.
		/// </summary>
		private int mIdDocumento;
		private Int32 mNumeroRiga;
		private TipoRigaDocumento mTipoRiga;
		private Decimal mImportoSconto;
		private String mIva;
		private Decimal mScontoAValore;
		private Decimal mImponibile;
		private Decimal mImposta;
		private Decimal mTotale;
		private Decimal mTotaleNetto;
		private Decimal mImponibileNetto;
		private Decimal mValoreUnitarioScontato;
		private String mReparto;
		/// <summary>
		/// The three Boolean flags mReso, mRigaContabilizzata and mStorno start false, and nothing
		/// here sets them together, so any combination can be stored, including Reso and Storno
		/// both true.
		/// </summary>
		private Boolean mReso;
		private Boolean mRigaContabilizzata;
		private Int32 mIdListinoAcquisto;
		private TipoPrezzoListino mTipoPrezzoListino;
		private String mDescrizioneListinoAcquisto;
		private String mRagioneSociale;
		private Int32 mIdAnagraficaFornitore;
		private TipoListino mTipoListinoAcquisto;
		private Decimal mQuantitaPagata;
		private Decimal mQuantitaTotale;
		private String mCategoriaMerceologica;
		private Decimal mValoreUnitario;
		private Boolean mStorno;
		private Decimal mValoreAcquistoVB;
		/// <summary>
		/// The explicit false matches the Boolean default, so the field starts false whether or not
		/// this initializer runs, and DataContractSerializer builds objects without running
		/// constructors or field initializers.
		/// </summary>
		private Boolean mGestioneBarCodeVarianti = false;

		#endregion

		/// <summary>
		/// There is no DataMember here, nor on TipoRiga and ImportoSconto, so these three are
		/// outside the data contract and keep their default values after deserialization.
		/// </summary>
		[NoTemplate]
		[Column(Name = "IdDoc")]
		public override Int32 IdDocumento
		{
			get { return mIdDocumento; }
			set
			{
				if(mIdDocumento != value) 
				{
					// Changing is raised before the field is written, so a handler that reads
					// IdDocumento at that point still sees the old value. Changed follows the
					// write, so its handlers see the new one. Moving either call to the other side
					// of the assignment would change what those handlers observe.
					this.RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					this.RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		/// <summary>
		/// NumeroRiga, like IdDocumento, TipoRiga, ImportoSconto, ScontoAValore and ValoreUnitario,
		/// overrides a base member. Code typed against RigaDocumentoBase therefore reaches these
		/// setters and their notifications.
		/// </summary>
		[DataMember(Name = "RS01")]
		[Column(Name = "NrRiga")]
		public override Int32 NumeroRiga
		{
			get { return mNumeroRiga; }
			set
			{
				if(mNumeroRiga != value) 
				{
					// The string must match the property name exactly. The compiler does not check
					// it, so a misspelt name would leave listeners that wait for "NumeroRiga"
					// without a notification.
					this.RaiseNotifyPropertyChanging("NumeroRiga");
					mNumeroRiga = value;
					this.RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}

		[Column(Name = "TipoRiga")]
		public override TipoRigaDocumento TipoRiga
		{
			get { return mTipoRiga; }
			set
			{
				// Enum inequality compares the underlying numbers, so any numeric value cast to
				// TipoRigaDocumento is accepted and stored, whether or not it is a named member.
				if(mTipoRiga != value) 
				{
					this.RaiseNotifyPropertyChanging("TipoRiga");
					mTipoRiga = value;
					this.RaiseNotifyPropertyChanged("TipoRiga");
				}
			}
		}

		[Column(Name = "ImportoSconto")]
		public override Decimal ImportoSconto
		{
			get { return mImportoSconto; }
			set
			{
				// Decimal inequality compares by value, not by scale. With 2.5m stored, assigning
				// 2.50m counts as equal, so no event fires and the stored value keeps one decimal
				// place.
				if(mImportoSconto != value) 
				{
					this.RaiseNotifyPropertyChanging("ImportoSconto");
					mImportoSconto = value;
					this.RaiseNotifyPropertyChanged("ImportoSconto");
				}
			}
		}

		/// <summary>
		/// Iva is stored in the CodIva column. Strings compare by content, so the same text in a
		/// new string instance raises no event.
		/// </summary>
		[DataMember(Name = "RS02")]
		[Column(Name = "CodIva")]
		public String Iva
		{
			get { return mIva; }
			set
			{
				// Null and the empty string count as different here. With mIva null, assigning ""
				// raises both events and stores "", while assigning null again raises neither.
				if(mIva != value) 
				{
					this.RaiseNotifyPropertyChanging("Iva");
					mIva = value;
					this.RaiseNotifyPropertyChanged("Iva");
				}
			}
		}

		[DataMember(Name = "RS03")]
		[Column(Name = "ScontoAValore")]
		public override Decimal ScontoAValore
		{
			get { return mScontoAValore; }
			set
			{
				if(mScontoAValore != value) 
				{
					this.RaiseNotifyPropertyChanging("ScontoAValore");
					mScontoAValore = value;
					this.RaiseNotifyPropertyChanged("ScontoAValore");
				}
			}
		}

		[DataMember(Name = "RS04")]
		[Column(Name = "Imponibile")]
		public Decimal Imponibile
		{
			get { return mImponibile; }
			set
			{
				// Setting Imponibile leaves Imposta, Totale and the Netto amounts as they were.
				// For example, changing Imponibile from 100 to 120 with Totale at 122 still leaves
				// Totale at 122 until a caller sets it.
				if(mImponibile != value) 
				{
					this.RaiseNotifyPropertyChanging("Imponibile");
					mImponibile = value;
					this.RaiseNotifyPropertyChanged("Imponibile");
				}
			}
		}

		[DataMember(Name = "RS05")]
		[Column(Name = "Imposta")]
		public Decimal Imposta
		{
			get { return mImposta; }
			set
			{
				if(mImposta != value) 
				{
					this.RaiseNotifyPropertyChanging("Imposta");
					mImposta = value;
					this.RaiseNotifyPropertyChanged("Imposta");
				}
			}
		}

		[DataMember(Name = "RS06")]
		[Column(Name = "Totale")]
		public Decimal Totale
		{
			get { return mTotale; }
			set
			{
				if(mTotale != value) 
				{
					this.RaiseNotifyPropertyChanging("Totale");
					mTotale = value;
					this.RaiseNotifyPropertyChanged("Totale");
				}
			}
		}

		[DataMember(Name = "RS07")]
		[Column(Name = "TotaleNetto")]
		public Decimal TotaleNetto
		{
			get { return mTotaleNetto; }
			set
			{
				if(mTotaleNetto != value) 
				{
					this.RaiseNotifyPropertyChanging("TotaleNetto");
					mTotaleNetto = value;
					this.RaiseNotifyPropertyChanged("TotaleNetto");
				}
			}
		}

		[DataMember(Name = "RS08")]
		[Column(Name = "ImponibileNetto")]
		public Decimal ImponibileNetto
		{
			get { return mImponibileNetto; }
			set
			{
				if(mImponibileNetto != value) 
				{
					this.RaiseNotifyPropertyChanging("ImponibileNetto");
					mImponibileNetto = value;
					this.RaiseNotifyPropertyChanged("ImponibileNetto");
				}
			}
		}

		[DataMember(Name = "RS09")]
		[Column(Name = "ValoreUnitarioScontato")]
		public Decimal ValoreUnitarioScontato
		{
			get { return mValoreUnitarioScontato; }
			set
			{
				if(mValoreUnitarioScontato != value) 
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitarioScontato");
					mValoreUnitarioScontato = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitarioScontato");
				}
			}
		}

		/// <summary>
		/// Reparto is stored in the CodReparto column.
		/// </summary>
		[DataMember(Name = "RS10")]
		[Column(Name = "CodReparto")]
		public String Reparto
		{
			get { return mReparto; }
			set
			{
				if(mReparto != value) 
				{
					this.RaiseNotifyPropertyChanging("Reparto");
					mReparto = value;
					this.RaiseNotifyPropertyChanged("Reparto");
				}
			}
		}

		[DataMember(Name = "RS11")]
		[Column(Name = "Reso")]
		public Boolean Reso
		{
			get { return mReso; }
			set
			{
				// A Boolean setter fires only when the flag flips. Setting Reso to true twice in a
				// row gives one Changing and Changed pair, and setting it back to false gives a
				// second pair.
				if(mReso != value) 
				{
					this.RaiseNotifyPropertyChanging("Reso");
					mReso = value;
					this.RaiseNotifyPropertyChanged("Reso");
				}
			}
		}

		[DataMember(Name = "RS12")]
		[Column(Name = "RigaContabilizzata")]
		public Boolean RigaContabilizzata
		{
			get { return mRigaContabilizzata; }
			set
			{
				if(mRigaContabilizzata != value) 
				{
					this.RaiseNotifyPropertyChanging("RigaContabilizzata");
					mRigaContabilizzata = value;
					this.RaiseNotifyPropertyChanged("RigaContabilizzata");
				}
			}
		}

		[DataMember(Name = "RS13")]
		[Column(Name = "IdListinoAcquisto")]
		public Int32 IdListinoAcquisto
		{
			get { return mIdListinoAcquisto; }
			set
			{
				// Zero is the Int32 default, so a line whose purchase list was never set reads
				// IdListinoAcquisto as 0. Nothing in this class tells that apart from an
				// explicitly assigned 0.
				if(mIdListinoAcquisto != value) 
				{
					this.RaiseNotifyPropertyChanging("IdListinoAcquisto");
					mIdListinoAcquisto = value;
					this.RaiseNotifyPropertyChanged("IdListinoAcquisto");
				}
			}
		}

		[DataMember(Name = "RS14")]
		[Column(Name = "TipoPrezzoListino")]
		public TipoPrezzoListino TipoPrezzoListino
		{
			get { return mTipoPrezzoListino; }
			set
			{
				// Until it is set, this property holds the TipoPrezzoListino value whose number is
				// 0, whether or not that number is a named member.
				if(mTipoPrezzoListino != value) 
				{
					this.RaiseNotifyPropertyChanging("TipoPrezzoListino");
					mTipoPrezzoListino = value;
					this.RaiseNotifyPropertyChanged("TipoPrezzoListino");
				}
			}
		}

		[DataMember(Name = "RS15")]
		[Column(Name = "DescrizioneListinoAcquisto")]
		public String DescrizioneListinoAcquisto
		{
			get { return mDescrizioneListinoAcquisto; }
			set
			{
				if(mDescrizioneListinoAcquisto != value) 
				{
					this.RaiseNotifyPropertyChanging("DescrizioneListinoAcquisto");
					mDescrizioneListinoAcquisto = value;
					this.RaiseNotifyPropertyChanged("DescrizioneListinoAcquisto");
				}
			}
		}

		[DataMember(Name = "RS16")]
		[Column(Name = "RagioneSociale")]
		public String RagioneSociale
		{
			get { return mRagioneSociale; }
			set
			{
				if(mRagioneSociale != value) 
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		[DataMember(Name = "RS17")]
		[Column(Name = "IdAnagraficaFornitore")]
		public Int32 IdAnagraficaFornitore
		{
			get { return mIdAnagraficaFornitore; }
			set
			{
				if(mIdAnagraficaFornitore != value) 
				{
					this.RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
					mIdAnagraficaFornitore = value;
					this.RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
				}
			}
		}

		[DataMember(Name = "RS18")]
		[Column(Name = "TipoListinoAcquisto")]
		public TipoListino TipoListinoAcquisto
		{
			get { return mTipoListinoAcquisto; }
			set
			{
				if(mTipoListinoAcquisto != value) 
				{
					this.RaiseNotifyPropertyChanging("TipoListinoAcquisto");
					mTipoListinoAcquisto = value;
					this.RaiseNotifyPropertyChanged("TipoListinoAcquisto");
				}
			}
		}

		/// <summary>
		/// QuantitaPagata and QuantitaTotale are stored as QtaPagata and QtaTotale. This class
		/// enforces no rule between the two.
		/// </summary>
		[DataMember(Name = "RS19")]
		[Column(Name = "QtaPagata")]
		public Decimal QuantitaPagata
		{
			get { return mQuantitaPagata; }
			set
			{
				// Being Decimal, a fractional quantity such as 0.5 is stored as given. Negative
				// values are accepted too, because the setter checks nothing but equality.
				if(mQuantitaPagata != value) 
				{
					this.RaiseNotifyPropertyChanging("QuantitaPagata");
					mQuantitaPagata = value;
					this.RaiseNotifyPropertyChanged("QuantitaPagata");
				}
			}
		}

		[DataMember(Name = "RS20")]
		[Column(Name = "QtaTotale")]
		public Decimal QuantitaTotale
		{
			get { return mQuantitaTotale; }
			set
			{
				if(mQuantitaTotale != value) 
				{
					this.RaiseNotifyPropertyChanging("QuantitaTotale");
					mQuantitaTotale = value;
					this.RaiseNotifyPropertyChanged("QuantitaTotale");
				}
			}
		}

		/// <summary>
		/// CategoriaMerceologica is stored in the CodMerc column.
		/// </summary>
		[DataMember(Name = "RS21")]
		[Column(Name = "CodMerc")]
		public String CategoriaMerceologica
		{
			get { return mCategoriaMerceologica; }
			set
			{
				if(mCategoriaMerceologica != value) 
				{
					this.RaiseNotifyPropertyChanging("CategoriaMerceologica");
					mCategoriaMerceologica = value;
					this.RaiseNotifyPropertyChanged("CategoriaMerceologica");
				}
			}
		}

		[DataMember(Name = "RS22")]
		[Column(Name = "ValoreUnitario")]
		public override Decimal ValoreUnitario
		{
			get { return mValoreUnitario; }
			set
			{
				// ValoreUnitario and ValoreUnitarioScontato are independent. Lowering
				// ValoreUnitario from 10 to 8 leaves ValoreUnitarioScontato unchanged, and
				// ScontoAValore feeds into neither of them.
				if(mValoreUnitario != value) 
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitario");
					mValoreUnitario = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitario");
				}
			}
		}

		[DataMember(Name = "RS23")]
		[Column(Name = "Storno")]
		public Boolean Storno
		{
			get { return mStorno; }
			set
			{
				if(mStorno != value) 
				{
					this.RaiseNotifyPropertyChanging("Storno");
					mStorno = value;
					this.RaiseNotifyPropertyChanged("Storno");
				}
			}
		}

		[DataMember(Name = "RS24")]
		[Column(Name = "ValoreAcquistoVB")]
		public Decimal ValoreAcquistoVB
		{
			get { return mValoreAcquistoVB; }
			set
			{
				if(mValoreAcquistoVB != value) 
				{
					this.RaiseNotifyPropertyChanging("ValoreAcquistoVB");
					mValoreAcquistoVB = value;
					this.RaiseNotifyPropertyChanged("ValoreAcquistoVB");
				}
			}
		}
		/// <summary>
		/// RS25 follows RS24. A new member needs a fresh RSnn name so that existing names keep
		/// their meaning in data already serialized.
		/// </summary>
		[DataMember(Name = "RS25")]
		[Column(Name = "GestioneBarCodeVarianti")]
		public Boolean GestioneBarCodeVarianti
        {
			get { return mGestioneBarCodeVarianti; }
			set
            {
				// Serialized data written without an RS25 element deserializes with this flag
				// false, because the member is not marked IsRequired and the field default is
				// false.
				if(mGestioneBarCodeVarianti != value)
                {
					this.RaiseNotifyPropertyChanging("GestioneBarCodeVarianti");
					mGestioneBarCodeVarianti = value;
					this.RaiseNotifyPropertyChanged("GestioneBarCodeVarianti");
				}
            }
        }
    }
}

#pragma warning restore 1591
