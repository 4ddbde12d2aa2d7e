/*
 * Holds one service line of a transport document as a serializable entity whose nine properties
 * each wrap a private field. Every setter compares the incoming value with the stored one and,
 * only when they differ, raises a changing notification, stores the value, then raises a changed
 * notification through the inherited helpers. Assigning an equal value therefore changes nothing
 * and notifies no one.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Only members marked DataMember take part in data contract serialization. Because the
    /// attributes sit on the properties, not on the fields, deserialization goes through the same
    /// setters.
    /// </summary>
    [DataContract(Namespace="http://www.pellarex.it/entity")]
	public class RigaDocumentoServizioTrasporto : AbstractUpdatableEntity
	{

		/// <summary>
		/// Backing fields are read and written only by their matching property, so each
		/// notification pair stays tied to a real change.
		/// </summary>
		private int mIdDocumento;
        private int mIdRiga;
        private int mNumeroRiga;
        private int mIdServizio;
        private string mServizio;
        private decimal mCostoAtteso;
        private bool mGratuito;
        private bool mAccorpabile;
        private string mDescrizioneServizio;

        /// <summary>
        /// The Column name can differ from the property name, as here ("IdDoc" for IdDocumento), so
        /// renaming the property does not change that name.
        /// </summary>
        [DataMember][Column(Name="IdDoc")]
        public int IdDocumento
        {
            get
            {
                return this.mIdDocumento;
            }
            set
            {
                if (this.mIdDocumento != value)
                {
                    // Changing is raised before the assignment so handlers still read the old
                    // value, and Changed after it so they read the new one. Swapping the order
                    // would hand both handlers the same value.
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        [DataMember][Column(Name="IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Like IdDocumento, this property is paired with the shorter name "NrRiga".
        /// </summary>
        [DataMember][Column(Name="NrRiga")]
        public int NumeroRiga
        {
            get
            {
                return this.mNumeroRiga;
            }
            set
            {
                if (this.mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    this.mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        [DataMember][Column(Name="IdServizio")]
        public int IdServizio
        {
            get
            {
                return this.mIdServizio;
            }
            set
            {
                if (this.mIdServizio != value)
                {
                    this.RaiseNotifyPropertyChanging("IdServizio");
                    this.mIdServizio = value;
                    this.RaiseNotifyPropertyChanged("IdServizio");
                }
            }
        }

        [DataMember][Column(Name="CodServizio")]
        public string Servizio
        {
            get
            {
                return this.mServizio;
            }
            set
            {
                // String != compares content, so assigning a different instance with the same text
                // raises nothing. Null and an empty string count as different, so switching
                // between them does notify.
                if (this.mServizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Servizio");
                    this.mServizio = value;
                    this.RaiseNotifyPropertyChanged("Servizio");
                }
            }
        }

        [DataMember][Column(Name="CostoAtteso")]
        public decimal CostoAtteso
        {
            get
            {
                return this.mCostoAtteso;
            }
            set
            {
                // Decimal != compares numeric value and ignores scale. With 1.0m stored, assigning
                // 1.00m is equal, so no event fires and the stored scale stays 1.0m.
                if (this.mCostoAtteso != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoAtteso");
                    this.mCostoAtteso = value;
                    this.RaiseNotifyPropertyChanged("CostoAtteso");
                }
            }
        }

        [DataMember][Column(Name="Gratuito")]
        public bool Gratuito
        {
            get
            {
                return this.mGratuito;
            }
            set
            {
                if (this.mGratuito != value)
                {
                    this.RaiseNotifyPropertyChanging("Gratuito");
                    this.mGratuito = value;
                    this.RaiseNotifyPropertyChanged("Gratuito");
                }
            }
        }

        [DataMember][Column(Name="Accorpabile")]
        public bool Accorpabile
        {
            get
            {
                return this.mAccorpabile;
            }
            set
            {
                if (this.mAccorpabile != value)
                {
                    this.RaiseNotifyPropertyChanging("Accorpabile");
                    this.mAccorpabile = value;
                    this.RaiseNotifyPropertyChanged("Accorpabile");
                }
            }
        }

        [DataMember][Column(Name="DescrizioneServizio")]
        public string DescrizioneServizio
        {
            get
            {
                return this.mDescrizioneServizio;
            }
            set
            {
                // Every notification passes the property name as a literal, so a renamed property
                // needs these strings updated by hand.
                if (this.mDescrizioneServizio != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneServizio");
                    this.mDescrizioneServizio = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneServizio");
                }
            }
        }

	}
}
