/*
 * Specializes the common serial-tracing row for warehouse movements. It overrides IdDocumento,
 * ValoreUnitario and Imponibile to bind them to IdMovMag, ValUnit and ImpRiga, and it adds a base
 * quantity and a conversion factor. The overrides store into fields declared in this class. They
 * keep the same change check and the same changing-then-changed notification order as the base
 * class.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// RM01 to RM05 are the wire names of this class's members, and they must match on both ends of
	/// the serialization.
	/// </summary>
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class RigaDocumentoMagazzinoTracciabilitaMatricole : RigaDocumentoCommonTracciabilitaMatricole
	{
		#region Members

		/// <summary>
		/// These fields share names with fields in the base class. The overrides read and write
		/// only these fields and never call the base property, so setting the three overridden
		/// properties here leaves the base fields untouched.
		/// </summary>
		private int mIdDocumento;
		/// <summary>
		/// QuantitaBase and FattoreConversione are stored as given; nothing here computes either
		/// one from Quantita and the other.
		/// </summary>
		private decimal mQuantitaBase;
		private decimal mFattoreConversione;
		private decimal mValoreUnitario;
		private decimal mImponibile;

		#endregion

		#region Properties

		/// <summary>
        /// Get or set the IdDocumento property
        /// </summary>
		[DataMember(Name="RM01")]
		[Column(Name="IdMovMag")]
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
        /// Get or set the QuantitaBase property
        /// </summary>
        [DataMember(Name="RM02")]
        [Column(Name="QtaBase")]
        public decimal QuantitaBase
        {
            get
            {
                return mQuantitaBase;
            }
            set
            {
                if (mQuantitaBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaBase");
                    mQuantitaBase = value;
                    RaiseNotifyPropertyChanged("QuantitaBase");
                }
            }
        }

		/// <summary>
        /// Get or set the FattoreConversione property
        /// </summary>
        [DataMember(Name="RM03")]
        [Column(Name="FattoreConversione")]
        public decimal FattoreConversione
        {
            get
            {
                return mFattoreConversione;
            }
            set
            {
                if (mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

		/// <summary>
        /// Get or set the ValoreUnitario property
        /// </summary>
		[DataMember(Name="RM04")]
		[Column(Name="ValUnit")]
		public override decimal ValoreUnitario
		{
			// This override replaces the virtual base property, so even code holding a base-typed
			// reference reaches this field.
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
		[DataMember(Name="RM05")]
		[Column(Name="ImpRiga")]
		public override decimal Imponibile
		{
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



		#endregion
	}
}
