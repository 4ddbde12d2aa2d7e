/*
 * Specializes the common serial-tracing row for rows of documents identified by IdDoc. It
 * overrides IdDocumento, ValoreUnitario and Imponibile to bind them to IdDoc, ValoreUnitario and
 * Imponibile. It adds a row type, VAT and account codes, tax, a total and an offer status.
 * Articolo and Descrizione are declared again without override, so they hide the base properties
 * rather than replacing them. All setters follow the base pattern: compare, raise changing, store,
 * raise changed.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// Members serialize as RC01 to RC11. These short names are the contract and must stay in step
	/// on both ends.
	/// </summary>
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class RigaDocumentoTracciabilitaMatricole : RigaDocumentoCommonTracciabilitaMatricole
	{
		#region Members

		private int mIdDocumento;
		/// <summary>
		/// Backing store for the row-type enum. The value is not checked here, so any value,
		/// including one that no enum member names, is stored as assigned.
		/// </summary>
		private Pellarex.Enum.TipoRigaDocumento mTipoRiga;
		/// <summary>
		/// These two fields back the Articolo and Descrizione declared in this class. Those
		/// properties hide the base class properties of the same name instead of overriding them,
		/// because the base ones are not virtual.
		/// </summary>
		private string mArticolo;
		private string mDescrizione;
		private decimal mValoreUnitario;
		private string mIva;
		private string mConto;
		private decimal mImponibile;
		private decimal mImposta;
		private decimal mTotale;
		private string mStatoOfferta;

		#endregion

		#region Properties

		/// <summary>
        /// Get or set the IdDocumento property
        /// </summary>
		[DataMember(Name="RC01")]
		[Column(Name="IdDoc")]
		public override int IdDocumento
		{
			get
			{
				return mIdDocumento;
			}
			set
			{
				if (mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		/// <summary>
        /// Determina il tipo dati salvato nella property : Tipo Riga Documento
        ///  ( Primario / Merce / Sconto/Spesa / Imposta / Conto / Commento / Instradamento / Separatore
        /// </summary>
        [DataMember(Name="RC02")]
        [Column(Name="TipoRiga")]
        public Pellarex.Enum.TipoRigaDocumento TipoRiga
        {
            get
            {
                return mTipoRiga;
            }
            set
            {
                // Enum != compares the underlying values, so reassigning the same row type raises
                // no notification.
                if (mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

		/// <summary>
        /// Get or set the Articolo property
        /// </summary>
        [DataMember(Name="RC03")]
        [Column(Name="CodArt")]
        public string Articolo
        {
            // Hides the base Articolo. A reference typed as this class reads mArticolo here, while
            // one typed as RigaDocumentoCommonTracciabilitaMatricole reads the base field, so the
            // same object can hold two different codes.
            get
            {
                return mArticolo;
            }
            set
            {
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
        [DataMember(Name="RC04")]
        [Column(Name="Descrizione")]
        public string Descrizione
        {
            // Same hiding as Articolo: which Descrizione is read or written depends on the static
            // type of the reference.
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
        /// Get or set the ValoreUnitario property
        /// </summary>
		[DataMember(Name="RC05")]
		[Column(Name="ValoreUnitario")]
		public override decimal ValoreUnitario
		{
			// Overrides the virtual base property, so every caller gets this field, whatever the
			// reference type.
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
        /// Get or set the Iva property
        /// </summary>
        [DataMember(Name="RC06")]
        [Column(Name="CodIva")]
        public string Iva
        {
            // The VAT code is bound to CodIva. Nothing here looks up a rate or computes Imposta
            // from it.
            get
            {
                return mIva;
            }
            set
            {
                if (mIva != value)
                {
                    RaiseNotifyPropertyChanging("Iva");
                    mIva = value;
                    RaiseNotifyPropertyChanged("Iva");
                }
            }
        }

		/// <summary>
        /// Get or set the Conto property
        /// </summary>
        [DataMember(Name="RC07")]
        [Column(Name="CodConto")]
        public string Conto
        {
            get
            {
                return mConto;
            }
            set
            {
                if (mConto != value)
                {
                    RaiseNotifyPropertyChanging("Conto");
                    mConto = value;
                    RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

		/// <summary>
        /// Get or set the Imponibile property
        /// </summary>
		[DataMember(Name="RC08")]
		[Column(Name="Imponibile")]
		public override decimal Imponibile
		{
			// Overrides the base property and binds it to the Imponibile column. Imposta and
			// Totale are separate fields and are not recalculated when this value changes.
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
        /// Get or set the Imposta property
        /// </summary>
        [DataMember(Name="RC09")]
        [Column(Name="Imposta")]
        public decimal Imposta
        {
            get
            {
                return mImposta;
            }
            set
            {
                if (mImposta != value)
                {
                    RaiseNotifyPropertyChanging("Imposta");
                    mImposta = value;
                    RaiseNotifyPropertyChanged("Imposta");
                }
            }
        }

		/// <summary>
        /// Get or set the Totale property
        /// </summary>
        [DataMember(Name="RC10")]
        [Column(Name="Totale")]
        public decimal Totale
        {
            get
            {
                return mTotale;
            }
            set
            {
                // The total is stored exactly as assigned. No check here ties it to Imponibile
                // plus Imposta, so whoever sets the three keeps them consistent if they must
                // agree.
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

		/// <summary>
        /// Get or set the StatoOfferta property
        /// </summary>
        [DataMember(Name="RC11")]
        [Column(Name="StatoOfferta")]
        public string StatoOfferta
        {
            // Kept as a free string bound to the StatoOfferta column, with no set of allowed
            // values enforced here.
            get
            {
                return mStatoOfferta;
            }
            set
            {
                if (mStatoOfferta != value)
                {
                    RaiseNotifyPropertyChanging("StatoOfferta");
                    mStatoOfferta = value;
                    RaiseNotifyPropertyChanged("StatoOfferta");
                }
            }
        }



		#endregion
	}
}
