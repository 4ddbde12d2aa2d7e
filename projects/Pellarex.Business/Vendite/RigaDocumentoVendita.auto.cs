/*
 * Defines the abstract base for sales-document rows, adding persisted fields to the operational
 * row base: agent discount and commission amounts, a purchase value, flags, price-list and
 * supplier references, and text descriptions. Each property pairs a private backing field with a
 * short DataMember wire name and a Column mapping, so one value serves both serialization and the
 * column mapping. Every setter follows one pattern: it compares the incoming value with the stored
 * one and, only when they differ, raises the changing notification, stores the value, then raises
 * the changed notification. No setter here reads or writes another property.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Base per le righe dei Documenti di Vendita
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public abstract class RigaDocumentoVendita : Pellarex.Operativi.RigaDocumentoOperativo
    {
		/// <summary>
		/// Backing field. Like every field in this class it holds the type default until a setter
		/// assigns it: 0 for numbers, false for flags, null for strings and the zero value for the
		/// enums.
		/// </summary>
		private decimal mImportoScontoAgenti;
		/// <summary>
		/// The wire name RV1, not the property name, identifies this member in the data contract.
		/// Renaming the property leaves the serialized form unchanged, while editing this string
		/// changes it. The data-contract serializer fills DataMember properties through their
		/// setters, so a deserialized non-default value also raises both notifications.
		/// </summary>
		[DataMember(Name = "RV1")]
        [Column(Name = "ImportoScontoAgenti")]
        public decimal ImportoScontoAgenti
        {
            get { return this.mImportoScontoAgenti;}
            set
            {
                // The decimal comparison ignores scale, so 1.0m and 1.00m count as equal. If the
                // field holds 1.0m and 1.00m is assigned, no event fires and the stored 1.0m stays
                // unchanged.
                if (this.mImportoScontoAgenti!=  value)
                {
                    // Changing is raised before the field is written, so listeners still see the
                    // old value. Changed comes after the write, when the new value is visible.
                    // Reordering these three lines would show listeners the wrong value in one of
                    // the events.
                    this.RaiseNotifyPropertyChanging("ImportoScontoAgenti"); //ESAFCLIENT
                    this.mImportoScontoAgenti = value;
                    this.RaiseNotifyPropertyChanged("ImportoScontoAgenti"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Kept separate from ImportoScontoAgenti, with its own column and wire name RV2. Neither
        /// setter updates the other.
        /// </summary>
        private decimal mImportoScontoAgentiVB;
		[DataMember(Name = "RV2")]
        [Column(Name = "ImportoScontoAgentiVB")]
        public decimal ImportoScontoAgentiVB
        {
            get { return this.mImportoScontoAgentiVB;}
            set
            {
                if (this.mImportoScontoAgentiVB!=  value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoScontoAgentiVB"); //ESAFCLIENT
                    this.mImportoScontoAgentiVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoScontoAgentiVB"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Commission amount. It is stored exactly as given; the setter does no rounding and no
        /// sign check, so negative amounts are accepted.
        /// </summary>
        private decimal mImportoProvvigioneAgenti;
		[DataMember(Name = "RV3")]
        [Column(Name = "ImportoProvvigioneAgenti")]
        public decimal ImportoProvvigioneAgenti
        {
            get { return this.mImportoProvvigioneAgenti;}
            set
            {
                if (this.mImportoProvvigioneAgenti!=  value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoProvvigioneAgenti"); //ESAFCLIENT
                    this.mImportoProvvigioneAgenti = value;
                    this.RaiseNotifyPropertyChanged("ImportoProvvigioneAgenti"); //ESAFCLIENT
                }
            }
        }

        private decimal mImportoProvvigioneAgentiVB;
		[DataMember(Name = "RV4")]
        [Column(Name = "ImportoProvvigioneAgentiVB")]
        public decimal ImportoProvvigioneAgentiVB
        {
            get { return this.mImportoProvvigioneAgentiVB;}
            set
            {
                if (this.mImportoProvvigioneAgentiVB!=  value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoProvvigioneAgentiVB"); //ESAFCLIENT
                    this.mImportoProvvigioneAgentiVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoProvvigioneAgentiVB"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Purchase value. Like the other decimals, it is set only when it differs numerically from
        /// the current value.
        /// </summary>
        private decimal mValoreAcquistoVB;
		[DataMember(Name = "RV5")]
        [Column(Name = "ValoreAcquistoVB")]
        public decimal ValoreAcquistoVB
        {
            get { return this.mValoreAcquistoVB;}
            set
            {
                if (this.mValoreAcquistoVB!=  value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreAcquistoVB"); //ESAFCLIENT
                    this.mValoreAcquistoVB = value;
                    this.RaiseNotifyPropertyChanged("ValoreAcquistoVB"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Only this property carries NoTemplate. Its column name, FlagSoggettoConai, differs from
        /// the property name, so anything working directly with the table must use the column name.
        /// </summary>
        private bool mSoggettoConai;
        /// <summary>
        /// L'articolo è soggetto a conai?
        /// </summary>
        /// <value>Booleano</value>
		[NoTemplate]
        [DataMember(Name = "RV6")]
        [Column(Name = "FlagSoggettoConai")]
        public bool SoggettoConai
        {
            get { return this.mSoggettoConai;}
            set
            {
                // Boolean comparison is exact, so assigning the flag its current value raises no
                // events.
                if (this.mSoggettoConai!=  value)
                {
                    this.RaiseNotifyPropertyChanging("SoggettoConai"); //ESAFCLIENT
                    this.mSoggettoConai = value;
                    this.RaiseNotifyPropertyChanged("SoggettoConai"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Enum values are compared by their underlying number. A new row holds the enum's zero
        /// value until this setter runs.
        /// </summary>
        private Pellarex.Enum.TipoPrezzoListino mTipoPrezzoListino;
		[DataMember(Name = "RV7")]
        [Column(Name = "TipoPrezzoListino")]
        public Pellarex.Enum.TipoPrezzoListino TipoPrezzoListino
        {
            get { return this.mTipoPrezzoListino;}
            set
            {
                if (this.mTipoPrezzoListino!=  value)
                {
                    this.RaiseNotifyPropertyChanging("TipoPrezzoListino"); //ESAFCLIENT
                    this.mTipoPrezzoListino = value;
                    this.RaiseNotifyPropertyChanged("TipoPrezzoListino"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Identifier of the purchase price list. It defaults to 0, and the setter accepts any int,
        /// including 0 and negative values, without checking that the list exists.
        /// </summary>
        private int mIdListinoAcquisto;
		[DataMember(Name = "RV8")]
        [Column(Name = "IdListinoAcquisto")]
        public int IdListinoAcquisto
        {
            get { return this.mIdListinoAcquisto;}
            set
            {
                if (this.mIdListinoAcquisto!=  value)
                {
                    this.RaiseNotifyPropertyChanging("IdListinoAcquisto"); //ESAFCLIENT
                    this.mIdListinoAcquisto = value;
                    this.RaiseNotifyPropertyChanged("IdListinoAcquisto"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Supplier identifier. It is stored independently of RagioneSociale, and neither setter
        /// updates the other.
        /// </summary>
        private int mIdAnagraficaFornitore;
		[DataMember(Name = "RV9")]
        [Column(Name = "IdAnagraficaFornitore")]
        public int IdAnagraficaFornitore
        {
            get { return this.mIdAnagraficaFornitore;}
            set
            {
                if (this.mIdAnagraficaFornitore!=  value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagraficaFornitore"); //ESAFCLIENT
                    this.mIdAnagraficaFornitore = value;
                    this.RaiseNotifyPropertyChanged("IdAnagraficaFornitore"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Strings use the string != operator, which compares contents ordinally. An equal string
        /// raises nothing, even if it is a different instance. Switching between null and the empty
        /// string counts as a change and raises both events.
        /// </summary>
        private string mRagioneSociale;
		[DataMember(Name = "RV10")]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale;}
            set
            {
                if (this.mRagioneSociale!=  value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale"); //ESAFCLIENT
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Price-list description, held as a plain string next to IdListinoAcquisto. Changing the
        /// identifier does not refresh this text.
        /// </summary>
        private string mDescrizioneListinoAcquisto;
		[DataMember(Name = "RV11")]
        [Column(Name = "DescrizioneListinoAcquisto")]
        public string DescrizioneListinoAcquisto
        {
            get { return this.mDescrizioneListinoAcquisto;}
            set
            {
                if (this.mDescrizioneListinoAcquisto!=  value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneListinoAcquisto"); //ESAFCLIENT
                    this.mDescrizioneListinoAcquisto = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneListinoAcquisto"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Uses the TipoListino enum, a different type from TipoPrezzoListino above. The two are
        /// not interchangeable.
        /// </summary>
        private Pellarex.Enum.TipoListino mTipoListinoAcquisto;
		[DataMember(Name = "RV12")]
        [Column(Name = "TipoListinoAcquisto")]
        public Pellarex.Enum.TipoListino TipoListinoAcquisto
        {
            get { return this.mTipoListinoAcquisto;}
            set
            {
                if (this.mTipoListinoAcquisto!=  value)
                {
                    this.RaiseNotifyPropertyChanging("TipoListinoAcquisto"); //ESAFCLIENT
                    this.mTipoListinoAcquisto = value;
                    this.RaiseNotifyPropertyChanged("TipoListinoAcquisto"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Despite the name, this is a string, not a flag. Case or whitespace differences count as
        /// changes under the ordinal comparison.
        /// </summary>
        private string mServizioPrepagato;
		[DataMember(Name = "RV13")]
        [Column(Name = "ServizioPrepagato")]
        public string ServizioPrepagato
        {
            get { return this.mServizioPrepagato;}
            set
            {
                if (this.mServizioPrepagato!=  value)
                {
                    this.RaiseNotifyPropertyChanging("ServizioPrepagato"); //ESAFCLIENT
                    this.mServizioPrepagato = value;
                    this.RaiseNotifyPropertyChanged("ServizioPrepagato"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Flag stored as given. Setting it does not touch any amount field in this class.
        /// </summary>
        private bool mGratuita;
		[DataMember(Name = "RV15")]
        [Column(Name = "Gratuita")]
        public bool Gratuita
        {
            get { return this.mGratuita;}
            set
            {
                if (this.mGratuita!=  value)
                {
                    this.RaiseNotifyPropertyChanging("Gratuita"); //ESAFCLIENT
                    this.mGratuita = value;
                    this.RaiseNotifyPropertyChanged("Gratuita"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Flag with its own column. Like the other flags, it defaults to false on a new row.
        /// </summary>
        private bool mSoggettoARitenutaAccontoAttiva;
		[DataMember(Name = "RV16")]
        [Column(Name = "SoggettoARitenutaAccontoAttiva")]
        public bool SoggettoARitenutaAccontoAttiva
        {
            get { return this.mSoggettoARitenutaAccontoAttiva;}
            set
            {
                if (this.mSoggettoARitenutaAccontoAttiva!=  value)
                {
                    this.RaiseNotifyPropertyChanging("SoggettoARitenutaAccontoAttiva"); //ESAFCLIENT
                    this.mSoggettoARitenutaAccontoAttiva = value;
                    this.RaiseNotifyPropertyChanged("SoggettoARitenutaAccontoAttiva"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Configuration identifier, defaulting to 0, with the same unchecked int handling as the
        /// other identifiers.
        /// </summary>
        private int mIdConfigurazione;
		[DataMember(Name = "RV17")]
        [Column(Name = "IdConfigurazione")]
        public int IdConfigurazione
        {
            get { return this.mIdConfigurazione;}
            set
            {
                if (this.mIdConfigurazione!=  value)
                {
                    this.RaiseNotifyPropertyChanging("IdConfigurazione"); //ESAFCLIENT
                    this.mIdConfigurazione = value;
                    this.RaiseNotifyPropertyChanged("IdConfigurazione"); //ESAFCLIENT
                }
            }
        }

        /// <summary>
        /// Declared last but given wire name RV14, which falls between ServizioPrepagato (RV13) and
        /// Gratuita (RV15). The numbering comes from the wire names, not the declaration order. RV1
        /// through RV17 each appear exactly once, so a new member needs a name not already used.
        /// </summary>
        private bool mIsServizioDetratto;
		[DataMember(Name = "RV14")]
        [Column(Name = "IsServizioDetratto")]
        public bool IsServizioDetratto
        {
            get { return this.mIsServizioDetratto;}
            set
            {
                if (this.mIsServizioDetratto!=  value)
                {
                    this.RaiseNotifyPropertyChanging("IsServizioDetratto"); //ESAFCLIENT
                    this.mIsServizioDetratto = value;
                    this.RaiseNotifyPropertyChanged("IsServizioDetratto"); //ESAFCLIENT
                }
            }
        }

    }
}
