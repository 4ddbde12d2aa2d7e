/*
 * Holds one document row for serial-number tracing. The row carries an article, a description,
 * depot and reason codes (with a second pair), a unit, a quantity, a unit value, a taxable amount,
 * four discount percentages and a discount amount. It derives from AbstractTempTableItem. Every
 * property pairs a backing field with a setter that, only when the value differs, raises
 * RaiseNotifyPropertyChanging, stores the value, then raises RaiseNotifyPropertyChanged.
 * IdDocumento, ValoreUnitario and Imponibile are virtual and carry no Column attribute here.
 * RigaDocumentoMagazzinoTracciabilitaMatricole and RigaDocumentoTracciabilitaMatricole override
 * them to bind each one to their own column.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// Serialized members use short explicit names, RO1 to RO9 and then R10 to R18. That name, not
	/// the property name, is what appears on the wire, so renaming one changes the contract that
	/// both ends must share.
	/// </summary>
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class RigaDocumentoCommonTracciabilitaMatricole : AbstractTempTableItem
	{
		#region Members

		/// <summary>
		/// This is the backing field for the virtual IdDocumento. An override in a derived class
		/// keeps its own field, so this one holds the value only when the base implementation is in
		/// use.
		/// </summary>
		private int mIdDocumento;
		private int mIdRiga;
		private int mNumeroRiga;
		private string mArticolo;
		private string mDescrizione;
		private string mDeposito;
		private string mCausale;
		/// <summary>
		/// The second depot and reason codes are bound to CodDep2 and CodCausale2 and are stored
		/// independently of Deposito and Causale.
		/// </summary>
		private string mDeposito2;
		private string mCausale2;
		/// <summary>
		/// The unit-of-measure code is bound to CodUnMis. Quantita is stored exactly as given, and
		/// no conversion tied to this code happens here.
		/// </summary>
		private string mUnitaMisura;
		private decimal mQuantita;
		private decimal mValoreUnitario;
		private decimal mImponibile;
		/// <summary>
		/// There are four separate discount percentages, bound to PercSconto1 to PercSconto4.
		/// ImportoSconto is a distinct amount, and nothing in this class derives one from the
		/// others.
		/// </summary>
		private decimal mSconto1;
		private decimal mSconto2;
		private decimal mSconto3;
		private decimal mSconto4;
		private decimal mImportoSconto;

		#endregion

		#region Properties

		/// <summary>
        /// Get or set the IdDocumento property
        /// </summary>
		[DataMember(Name="RO1")]
		public virtual int IdDocumento
		{
			// Returns the base field. A read through a derived instance that overrides the
			// property reaches the override instead, whatever the reference type.
			get
			{
				return mIdDocumento;
			}
			set
			{
				// Because of the equality check, assigning the current value raises neither
				// notification, so handlers fire only on a real change.
				if (mIdDocumento != value)
				{
					// Changing is raised before the field is written, so listeners can still read
					// the old value; Changed is raised afterwards, once the new value is in place.
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		/// <summary>
        /// Get or set the IdRiga property
        /// </summary>
		[DataMember(Name="RO2")]
		[Column(Name="IdRiga")]
		public int IdRiga
		{
			// Unlike IdDocumento, this property is not virtual and is bound directly to the IdRiga
			// column.
			get
			{
				return mIdRiga;
			}
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		/// <summary>
        /// Get or set the NumeroRiga property
        /// </summary>
		[DataMember(Name="RO3")]
		[Column(Name="NrRiga")]
		public int NumeroRiga
		{
			get
			{
				return mNumeroRiga;
			}
			set
			{
				if (mNumeroRiga != value)
				{
					// The string passed to both notifications must match the property name.
					// Renaming the property without changing the literal would report a change to
					// a name that does not exist.
					RaiseNotifyPropertyChanging("NumeroRiga");
					mNumeroRiga = value;
					RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}

		/// <summary>
        /// Get or set the Articolo property
        /// </summary>
        [DataMember(Name="RO4")]
        [Column(Name="CodArt")]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                // String != compares content, so assigning an equal string from another source
                // raises nothing. Null and an empty string count as different, so that change does
                // raise notifications.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

		/// <summary>
        /// Get or set the Descrizione property
        /// </summary>
        [DataMember(Name="RO5")]
        [Column(Name="Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

		/// <summary>
        /// Get or set the Deposito property
        /// </summary>
        [DataMember(Name="RO6")]
        [Column(Name="CodDep")]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

		/// <summary>
        /// Get or set the Causale property
        /// </summary>
        [DataMember(Name="RO7")]
        [Column(Name="CodCausale")]
        public string Causale
        {
            get
            {
                return mCausale;
            }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

		/// <summary>
        /// Get or set the Deposito2 property
        /// </summary>
        [DataMember(Name="RO8")]
        [Column(Name="CodDep2")]
        public string Deposito2
        {
            get
            {
                return mDeposito2;
            }
            set
            {
                if (mDeposito2 != value)
                {
                    RaiseNotifyPropertyChanging("Deposito2");
                    mDeposito2 = value;
                    RaiseNotifyPropertyChanged("Deposito2");
                }
            }
        }

		/// <summary>
        /// Get or set the Causale2 property
        /// </summary>
        [DataMember(Name="RO9")]
        [Column(Name="CodCausale2")]
        public string Causale2
        {
            get
            {
                return mCausale2;
            }
            set
            {
                if (mCausale2 != value)
                {
                    RaiseNotifyPropertyChanging("Causale2");
                    mCausale2 = value;
                    RaiseNotifyPropertyChanged("Causale2");
                }
            }
        }

		/// <summary>
        /// Get or set the UnitaMisura property
        /// </summary>
        [DataMember(Name="R10")]
        [Column(Name="CodUnMis")]
        public string UnitaMisura
        {
            get
            {
                return mUnitaMisura;
            }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

		/// <summary>
        /// Get or set the Quantita property
        /// </summary>
        [DataMember(Name="R11")]
        [Column(Name="Qta")]
        public decimal Quantita
        {
            get
            {
                return mQuantita;
            }
            set
            {
                // Decimal != ignores scale. Replacing 1.0m with 1.00m compares equal, so the field
                // keeps 1.0m and no notification is raised.
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

		/// <summary>
        /// Get or set the ValoreUnitario property
        /// </summary>
		[DataMember(Name="R12")]
		public virtual decimal ValoreUnitario
		{
			// This property is virtual and has no Column attribute here. Each derived row class
			// overrides it and binds it to its own column, ValUnit or ValoreUnitario.
			get
			{
				return mValoreUnitario;
			}
			set
			{
				if (mValoreUnitario != value)
				{
					RaiseNotifyPropertyChanging("ValoreUnitario");
					mValoreUnitario = value;
					RaiseNotifyPropertyChanged("ValoreUnitario");
				}
			}
		}

		/// <summary>
        /// Get or set the Imponibile property
        /// </summary>
		[DataMember(Name="R13")]
		public virtual decimal Imponibile
		{
			// This property is also virtual and unbound here; the overrides map it to ImpRiga or
			// Imponibile.
			get
			{
				return mImponibile;
			}
			set
			{
				if (mImponibile != value)
				{
					RaiseNotifyPropertyChanging("Imponibile");
					mImponibile = value;
					RaiseNotifyPropertyChanged("Imponibile");
				}
			}
		}

		/// <summary>
        /// Get or set the Sconto1 property
        /// </summary>
        [DataMember(Name="R14")]
        [Column(Name="PercSconto1")]
        public decimal Sconto1
        {
            get
            {
                return mSconto1;
            }
            set
            {
                // No range check is made, so any decimal, including a negative value or one above
                // 100, is stored as given.
                if (mSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto1");
                    mSconto1 = value;
                    RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }

		/// <summary>
        /// Get or set the Sconto2 property
        /// </summary>
        [DataMember(Name="R15")]
        [Column(Name="PercSconto2")]
        public decimal Sconto2
        {
            get
            {
                return mSconto2;
            }
            set
            {
                if (mSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto2");
                    mSconto2 = value;
                    RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }

		/// <summary>
        /// Get or set the Sconto3 property
        /// </summary>
        [DataMember(Name="R16")]
        [Column(Name="PercSconto3")]
        public decimal Sconto3
        {
            get
            {
                return mSconto3;
            }
            set
            {
                if (mSconto3 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto3");
                    mSconto3 = value;
                    RaiseNotifyPropertyChanged("Sconto3");
                }
            }
        }

		/// <summary>
        /// Get or set the Sconto4 property
        /// </summary>
        [DataMember(Name="R17")]
        [Column(Name="PercSconto4")]
        public decimal Sconto4
        {
            get
            {
                return mSconto4;
            }
            set
            {
                if (mSconto4 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto4");
                    mSconto4 = value;
                    RaiseNotifyPropertyChanged("Sconto4");
                }
            }
        }

		/// <summary>
        /// Get or set the ImportoSconto property
        /// </summary>
        [DataMember(Name="R18")]
        [Column(Name="ImportoSconto")]
        public decimal ImportoSconto
        {
            get
            {
                return mImportoSconto;
            }
            set
            {
                // This amount is assigned on its own. The setter touches neither the percentages
                // nor Imponibile, and changing those does not update it.
                if (mImportoSconto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoSconto");
                    mImportoSconto = value;
                    RaiseNotifyPropertyChanged("ImportoSconto");
                }
            }
        }



		#endregion

	}
}
