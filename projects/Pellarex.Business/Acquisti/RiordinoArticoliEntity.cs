/*
 * Fixes the origin and destination document types and carries the filter values for a supplier
 * reorder run as a data contract. Every field-backed property uses one guard: when the new value
 * differs from the field, it raises PropertyChanging, stores the value, then raises
 * PropertyChanged, so assigning the current value is silent. Attributes split the members into
 * groups: DataParameter marks the Impostazioni settings, NoTemplate marks the three Input dates,
 * and StringLen carries length limits, none of which the setters enforce themselves.
 * SetFornitoreAcquisto is the only method and copies purchase supplier types onto the base, while
 * the constructor sets IsFatturazione and ConsideraFornitoreRigaOrdine.
 */
namespace Pellarex.Acquisti
{
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Filters and settings that turn supplier source documents into supplier orders. Origin and
    /// destination types are fixed, while the date, article, class and state filters are user
    /// parameters.
    /// </summary>
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class RiordinoArticoliEntity : DocumentMorphingEntity
    {
        /// <summary>
        /// The DateTime fields hold DateTime.MinValue until first assigned; nothing in this class
        /// applies the DynamicDate default to them.
        /// </summary>
        private System.DateTime mDataPresuntaConsegnaDa;
        private System.DateTime mDataPresuntaConsegnaA;
        /// <summary>
        /// Priorita and StatoOrdine start at 0, and the string fields start at null.
        /// </summary>
        private int mPriorita;
        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;
        private string mClasseOrdine;
        private short mStatoOrdine;
        /// <summary>
        /// Defaults to false at field level, but the constructor sets it to true through its
        /// property.
        /// </summary>
        private bool mConsideraFornitoreRigaOrdine;
        /// <summary>
        /// Stays null until assigned through DocumentMorphingDocumenti.
        /// </summary>
        private TempTable mDocumentMorphingDocumenti;
        private System.DateTime mDataRegistrazioneInput;
        private System.DateTime mDataPresuntaConsegnaRichiestaInput;
        private System.DateTime mDataPresuntaConsegnaConfermataInput;

        /// <summary>
        /// DataContractSerializer creates instances without running constructors, so a deserialized
        /// entity takes ConsideraFornitoreRigaOrdine from the payload, or the field default of
        /// false if the member is absent.
        /// </summary>
        public RiordinoArticoliEntity()
        {
            // Stored as not an invoicing run.
            base.IsFatturazione = false;
            // Set through the property, so construction already raises change notifications for
            // ConsideraFornitoreRigaOrdine.
            this.ConsideraFornitoreRigaOrdine = true;
        }

        /// <summary>
        /// Copies the three purchase supplier types from the document properties onto the base. A
        /// null argument throws NullReferenceException before anything is copied.
        /// </summary>
        public void SetFornitoreAcquisto(ProprietaDocumentoVendita proprietaDocumento)
        {
            // Each slot is overwritten from the source, so values set on the base earlier are
            // replaced even when the source holds an empty or default type.
            base.TipoFornitore1 = proprietaDocumento.TipoFornitoreAcquisto1;
            base.TipoFornitore2 = proprietaDocumento.TipoFornitoreAcquisto2;
            base.TipoFornitore3 = proprietaDocumento.TipoFornitoreAcquisto3;
        }

        /// <summary>
        /// The getter always returns Fornitore and the setter discards its input. Assignments and
        /// deserialization cannot change the origin type.
        /// </summary>
        [DataMember]
        [DataParameter(Group="Impostazioni", Name="TipoDocumento")]
        public override Pellarex.Enum.TipologiaDocumento TipoDocumentoOrigine
        {
            // A constant getter means the serialized value is always Fornitore, whatever was
            // assigned.
            get => 
                Pellarex.Enum.TipologiaDocumento.Fornitore;
            // An override may declare set only if the base property has one, so this empty setter
            // keeps the property writable for callers and deserialization while dropping the value
            // and raising no notification.
            set
            {
            }
        }

        /// <summary>
        /// The getter always returns OrdineFornitore and the setter is empty, so the destination
        /// type is fixed in the same way as the origin.
        /// </summary>
        [DataParameter(Group="Impostazioni", Name="TipoDocumentoDestinazione"), DataMember]
        public override Pellarex.Enum.TipologiaDocumento TipoDocumentoDestinazione
        {
            // Same pattern as the origin: the data member is written as OrdineAFornitore on every
            // serialization.
            get => 
                Pellarex.Enum.TipologiaDocumento.OrdineAFornitore;
            set
            {
            }
        }

        /// <summary>
        /// Auto-property with no change notification and no DataParameter; it stays null until
        /// assigned.
        /// </summary>
        [DataMember]
        public string DatiCreazioneDocumentoRiordino { get; set; }

        /// <summary>
        /// DataPresuntaConsegnaDa and DataPresuntaConsegnaA both default to DynamicDateValues.MinDate.
        /// </summary>
        [DynamicDate(DefaultValue=DynamicDateValues.MinDate), DataParameter(Group="Impostazioni", Name=""), DataMember]
        public System.DateTime DataPresuntaConsegnaDa
        {
            get => 
                this.mDataPresuntaConsegnaDa;
            set
            {
                // Example: assigning the same date twice raises the two notifications only the
                // first time. Changing fires while the old value is still stored, and Changed
                // fires after the new one is in place.
                if (this.mDataPresuntaConsegnaDa != value)
                {
                    base.RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa");
                    this.mDataPresuntaConsegnaDa = value;
                    base.RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa");
                }
            }
        }

        /// <summary>
        /// Neither this setter nor the DataPresuntaConsegnaDa setter looks at the other date, so a
        /// pair given in either order is stored as is.
        /// </summary>
        [DataParameter(Group="Impostazioni", Name=""), DataMember, DynamicDate(DefaultValue=DynamicDateValues.MinDate)]
        public System.DateTime DataPresuntaConsegnaA
        {
            get => 
                this.mDataPresuntaConsegnaA;
            set
            {
                if (this.mDataPresuntaConsegnaA != value)
                {
                    base.RaiseNotifyPropertyChanging("DataPresuntaConsegnaA");
                    this.mDataPresuntaConsegnaA = value;
                    base.RaiseNotifyPropertyChanged("DataPresuntaConsegnaA");
                }
            }
        }

        /// <summary>
        /// No range check: negative and zero priorities are stored like any other int.
        /// </summary>
        [DataParameter(Group="Impostazioni", Name=""), DataMember]
        public int Priorita
        {
            get => 
                this.mPriorita;
            set
            {
                if (this.mPriorita != value)
                {
                    base.RaiseNotifyPropertyChanging("Priorita");
                    this.mPriorita = value;
                    base.RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        /// <summary>
        /// The article range bounds are limited to 50 characters. Unlike most filters here, they
        /// carry no DataParameter attribute.
        /// </summary>
        [DataMember, StringLen(50)]
        public string ArticoloDa
        {
            get => 
                this.mArticoloDa;
            set
            {
                // The string != operator compares by value, so an equal string from another
                // instance raises nothing, while changing null to an empty string, or the reverse,
                // counts as a change and notifies.
                if (this.mArticoloDa != value)
                {
                    base.RaiseNotifyPropertyChanging("ArticoloDa");
                    this.mArticoloDa = value;
                    base.RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        /// <summary>
        /// StringLen(50) is only metadata here: the setter neither trims nor checks length, so a
        /// longer string is stored whole.
        /// </summary>
        [DataMember, StringLen(50)]
        public string ArticoloA
        {
            get => 
                this.mArticoloA;
            set
            {
                if (this.mArticoloA != value)
                {
                    base.RaiseNotifyPropertyChanging("ArticoloA");
                    this.mArticoloA = value;
                    base.RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        /// <summary>
        /// Length limit 0x400, that is 1024 characters.
        /// </summary>
        [StringLen(0x400), DataMember, DataParameter(Group="Impostazioni", Name="")]
        public string Descrizione
        {
            get => 
                this.mDescrizione;
            set
            {
                if (this.mDescrizione != value)
                {
                    base.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    base.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Order class is limited to 10 characters.
        /// </summary>
        [StringLen(10), DataParameter(Group="Impostazioni", Name=""), DataMember]
        public string ClasseOrdine
        {
            get => 
                this.mClasseOrdine;
            set
            {
                if (this.mClasseOrdine != value)
                {
                    base.RaiseNotifyPropertyChanging("ClasseOrdine");
                    this.mClasseOrdine = value;
                    base.RaiseNotifyPropertyChanged("ClasseOrdine");
                }
            }
        }

        /// <summary>
        /// A short with no check against any set of states; it is 0 until assigned.
        /// </summary>
        [DataParameter(Group="Impostazioni", Name=""), DataMember]
        public short StatoOrdine
        {
            get => 
                this.mStatoOrdine;
            set
            {
                if (this.mStatoOrdine != value)
                {
                    base.RaiseNotifyPropertyChanging("StatoOrdine");
                    this.mStatoOrdine = value;
                    base.RaiseNotifyPropertyChanged("StatoOrdine");
                }
            }
        }

        /// <summary>
        /// With the constructor's assignment, true is the starting value of a new entity; setting
        /// true again later raises nothing.
        /// </summary>
        [DataParameter(Group="Impostazioni", Name=""), DataMember]
        public bool ConsideraFornitoreRigaOrdine
        {
            get => 
                this.mConsideraFornitoreRigaOrdine;
            set
            {
                if (this.mConsideraFornitoreRigaOrdine != value)
                {
                    base.RaiseNotifyPropertyChanging("ConsideraFornitoreRigaOrdine");
                    this.mConsideraFornitoreRigaOrdine = value;
                    base.RaiseNotifyPropertyChanged("ConsideraFornitoreRigaOrdine");
                }
            }
        }

        /// <summary>
        /// Auto-property with no change notification. It stays null until assigned.
        /// </summary>
        [DataMember]
        public List<RiordinoDatiModificabili> DatiModificabili { get; set; }

        /// <summary>
        /// Replacing the table with another instance raises both notifications; changes made inside
        /// the current table do not pass through this setter.
        /// </summary>
        [DataMember]
        public TempTable DocumentMorphingDocumenti
        {
            get => 
                this.mDocumentMorphingDocumenti;
            set
            {
                if (this.mDocumentMorphingDocumenti != value)
                {
                    base.RaiseNotifyPropertyChanging("DocumentMorphingDocumenti");
                    this.mDocumentMorphingDocumenti = value;
                    base.RaiseNotifyPropertyChanged("DocumentMorphingDocumenti");
                }
            }
        }

        /// <summary>
        /// The three Input dates are marked NoTemplate, unlike the DataParameter filters above.
        /// </summary>
        [NoTemplate, DataMember]
        public System.DateTime DataRegistrazioneInput
        {
            get => 
                this.mDataRegistrazioneInput;
            set
            {
                if (this.mDataRegistrazioneInput != value)
                {
                    base.RaiseNotifyPropertyChanging("DataRegistrazioneInput");
                    this.mDataRegistrazioneInput = value;
                    base.RaiseNotifyPropertyChanged("DataRegistrazioneInput");
                }
            }
        }

        /// <summary>
        /// Like DataRegistrazioneInput, this date has NoTemplate and no DataParameter and uses the
        /// same guard.
        /// </summary>
        [DataMember, NoTemplate]
        public System.DateTime DataPresuntaConsegnaRichiestaInput
        {
            get => 
                this.mDataPresuntaConsegnaRichiestaInput;
            set
            {
                if (this.mDataPresuntaConsegnaRichiestaInput != value)
                {
                    base.RaiseNotifyPropertyChanging("DataPresuntaConsegnaRichiestaInput");
                    this.mDataPresuntaConsegnaRichiestaInput = value;
                    base.RaiseNotifyPropertyChanged("DataPresuntaConsegnaRichiestaInput");
                }
            }
        }

        /// <summary>
        /// The last of the three Input dates; same attributes and guard as the two above.
        /// </summary>
        [DataMember, NoTemplate]
        public System.DateTime DataPresuntaConsegnaConfermataInput
        {
            get => 
                this.mDataPresuntaConsegnaConfermataInput;
            set
            {
                if (this.mDataPresuntaConsegnaConfermataInput != value)
                {
                    base.RaiseNotifyPropertyChanging("DataPresuntaConsegnaConfermataInput");
                    this.mDataPresuntaConsegnaConfermataInput = value;
                    base.RaiseNotifyPropertyChanged("DataPresuntaConsegnaConfermataInput");
                }
            }
        }
    }
}
