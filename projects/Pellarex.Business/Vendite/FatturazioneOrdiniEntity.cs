/*
 * Describes a run that turns customer orders (OrdineDaCliente) into issued invoices
 * (FatturaEmessa), built on DocumentMorphingEntity with IsFatturazione set to true. It carries the
 * selection filters, a list of FatturazioneOrdiniDatiModificabili for editable shipping data, a
 * TempTable of documents, and a set of Input totals for the document being validated.
 * CalcolaTotaleImballaggio keeps those totals current by swapping a simulation row's old value for
 * its new one, so they stay correct only if each change to a row's packages, weights or volume is
 * passed through it. GetEntityStates lists the states from Filtri to Esito.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Only members marked DataMember take part in this data contract. The Input values further
    /// down carry no DataMember, so they are not serialized with the entity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FatturazioneOrdiniEntity : DocumentMorphingEntity
    {
        #region Costruttori
        /// <summary>
        /// Marks the entity as an invoicing transformation through the inherited IsFatturazione
        /// flag. TrasformazioneOfferteVenditaEntity sets the same flag to false.
        /// </summary>
        public FatturazioneOrdiniEntity()
        {
            this.IsFatturazione = true;
        }
        #endregion

        #region DataMember
        /// <summary>
        /// Restituisce il tipo del documento origine.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "TipoDocumento",Group="Filtri")]
        public override TipologiaDocumento TipoDocumentoOrigine
        {
            // Always returns OrdineDaCliente, and the setter below is empty. Any assignment,
            // including one made during deserialization, is dropped.
            get
            {
                return TipologiaDocumento.OrdineDaCliente;
            }
            set
            {
            }
        }

        /// <summary>
        /// Restituisce il tipo del documento destinazione.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "TipoDocumentoDestinazione",Group="Filtri")]
        public override TipologiaDocumento TipoDocumentoDestinazione
        {
            // Same fixed pattern for the destination: it always returns FatturaEmessa, and the
            // empty setter discards assignments.
            get
            {
                return TipologiaDocumento.FatturaEmessa;
            }
            set
            {
            }
        }

        /// <summary>
        /// Dati relativi alla creazione del documento di fatturazione ordini.
        /// </summary>
        [DataMember]
        public String DatiCreazioneDocumentoFatturazioneOrdini
        {
            // Plain auto-property with no change notification, unlike the filter properties. This
            // class only stores the string and never parses it.
            get;
            set;
        }

        #region Filtri
        /// <summary>
        /// Lower bound of the expected delivery date filter, with AppDate named as its DynamicDate
        /// default. Being a DateTime, it is DateTime.MinValue until set.
        /// </summary>
        private DateTime mDataPresuntaConsegnaDa;
        [DataMember]
        [DataParameter(Name = "", Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataPresuntaConsegnaDa
        {
            get
            {
                return this.mDataPresuntaConsegnaDa;
            }
            set
            {
                // Changing is raised while the field still holds the old value, and Changed is
                // raised after the new value is stored. Assigning an equal value raises neither.
                // Every property with a backing field in this class follows this pattern except
                // DatiModificabili.
                if (this.mDataPresuntaConsegnaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa");
                    this.mDataPresuntaConsegnaDa = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa");
                }
            }
        }

        /// <summary>
        /// Upper bound paired with DataPresuntaConsegnaDa, with the same AppDate default. Nothing
        /// in this class checks that the lower bound is not after the upper one.
        /// </summary>
        private DateTime mDataPresuntaConsegnaA;
        [DataMember]
        [DataParameter(Name = "",Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataPresuntaConsegnaA
        {
            get
            {
                return this.mDataPresuntaConsegnaA;
            }
            set
            {
                if (this.mDataPresuntaConsegnaA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaA");
                    this.mDataPresuntaConsegnaA = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaA");
                }
            }
        }

        /// <summary>
        /// Priority filter. As an int it is 0 when never set.
        /// </summary>
        private int mPriorita;
        [DataMember]
        [DataParameter(Name = "", Group = "Filtri")]
        public int Priorita
        {
            get
            {
                return this.mPriorita;
            }
            set
            {
                if (this.mPriorita != value)
                {
                    this.RaiseNotifyPropertyChanging("Priorita");
                    this.mPriorita = value;
                    this.RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        /// <summary>
        /// Start of an article code range, limited to 50 characters. Unlike most filters in this
        /// region, neither ArticoloDa nor ArticoloA carries a DataParameter attribute.
        /// </summary>
        private string mArticoloDa;
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get
            {
                return this.mArticoloDa;
            }
            set
            {
                if (this.mArticoloDa != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloDa");
                    this.mArticoloDa = value;
                    this.RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        private string mArticoloA;
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get
            {
                return this.mArticoloA;
            }
            set
            {
                if (this.mArticoloA != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloA");
                    this.mArticoloA = value;
                    this.RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        /// <summary>
        /// Description filter, allowed up to 1024 characters.
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [StringLen(1024)]
        [DataParameter(Name = "", Group = "Filtri")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Order class filter, at most 10 characters.
        /// </summary>
        private string mClasseOrdine;
        [DataMember]
        [StringLen(10)]
        [DataParameter(Name = "", Group = "Filtri")]
        public string ClasseOrdine
        {
            get
            {
                return this.mClasseOrdine;
            }
            set
            {
                if (this.mClasseOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseOrdine");
                    this.mClasseOrdine = value;
                    this.RaiseNotifyPropertyChanged("ClasseOrdine");
                }
            }
        }

        /// <summary>
        /// Order status filter stored as a short, 0 when unset.
        /// </summary>
        private short mStatoOrdine;
        [DataMember]
        [DataParameter(Name = "",Group = "Filtri")]
       public short StatoOrdine
        {
            get
            {
                return this.mStatoOrdine;
            }
            set
            {
                if (this.mStatoOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoOrdine");
                    this.mStatoOrdine= value;
                    this.RaiseNotifyPropertyChanged("StatoOrdine");
                }
            }
        }

        /// <summary>
        /// Filter flag for using the requested quantity; it is false until set.
        /// </summary>
        private bool mUsaQuantitaRichiesta;
        [DataMember]
        [DataParameter(Name = "", Group = "Filtri")]
        public bool UsaQuantitaRichiesta
        {
            get
            {
                return this.mUsaQuantitaRichiesta;
            }
            set
            {
                if (this.mUsaQuantitaRichiesta != value)
                {
                    this.RaiseNotifyPropertyChanging("UsaQuantitaRichiesta");
                    this.mUsaQuantitaRichiesta = value;
                    this.RaiseNotifyPropertyChanged("UsaQuantitaRichiesta");
                }
            }
        }

        /// <summary>
        /// Invoicing type code filter, at most 10 characters.
        /// </summary>
        private String mTipologiaFatturazione;
        [DataMember]
        [StringLen(10)]
        [DataParameter(Name = "", Group = "Filtri")]
        public String TipologiaFatturazione
        {
            get
            {
                return this.mTipologiaFatturazione;
            }
            set
            {
                if (this.mTipologiaFatturazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaFatturazione");
                    this.mTipologiaFatturazione = value;
                    this.RaiseNotifyPropertyChanged("TipologiaFatturazione");
                }
            }
        }

        /// <summary>
        /// Flag with no DataParameter attribute. It is serialized as a DataMember but is not
        /// grouped with the Filtri parameters.
        /// </summary>
        private Boolean mRiassegnaLinkNote;
        [DataMember]
        public Boolean RiassegnaLinkNote
        {
            get
            {
                return this.mRiassegnaLinkNote;
            }
            set
            {
                if (this.mRiassegnaLinkNote != value)
                {
                    this.RaiseNotifyPropertyChanging("RiassegnaLinkNote");
                    this.mRiassegnaLinkNote = value;
                    this.RaiseNotifyPropertyChanged("RiassegnaLinkNote");
                }
            }
        }

        /// <summary>
        /// Holds FatturazioneOrdiniDatiModificabili items for the editable shipping data. The field
        /// starts null and stays null until a list is assigned.
        /// </summary>
        private List<FatturazioneOrdiniDatiModificabili> mDatiModificabili;
        [DataMember]
        public List<FatturazioneOrdiniDatiModificabili> DatiModificabili
        {
            get
            {
                return mDatiModificabili;
            }
            // Unlike the other properties, this setter neither compares values nor raises
            // notifications. Replacing the list, or changing its contents through the reference
            // the getter returns, goes unannounced.
            set
            {
                mDatiModificabili = value;
            }
        }
        #endregion

        #region Lista documenti
        private TempTable mDocumentMorphingDocumenti;
        [DataMember]
        public TempTable DocumentMorphingDocumenti
        {
            get
            {
                return this.mDocumentMorphingDocumenti;
            }
            set
            {
                if (this.mDocumentMorphingDocumenti != value)
                {
                    this.RaiseNotifyPropertyChanging("DocumentMorphingDocumenti");
                    this.mDocumentMorphingDocumenti = value;
                    this.RaiseNotifyPropertyChanged("DocumentMorphingDocumenti");
                }
            }
        }
        #endregion

        #region Dati documento origine da validare
        /// <summary>
        /// Registration date of the document being validated. It has NoTemplate and no DataMember,
        /// so it is left out of the data contract, like every Input value below.
        /// </summary>
        private DateTime mDataRegistrazioneInput;
        /// <summary>
        /// Data di registrazione del documento di fatturazione ordini da validare
        /// </summary>
        [NoTemplate]
        public DateTime DataRegistrazioneInput
        {
            get
            {
                return this.mDataRegistrazioneInput;
            }
            set
            {
                if (this.mDataRegistrazioneInput!= value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneInput");
                    this.mDataRegistrazioneInput= value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneInput");
                }
            }
        }
        /// <summary>
        /// Running package total across the rows. CalcolaTotaleImballaggio adjusts it when a row's
        /// NumeroColli changes, but nothing here computes its starting sum.
        /// </summary>
        private int mTotaleNumeroColliInput;
        /// <summary>
        /// Totale del Numero Colli di tutte le righe del documento di fatturazione ordini da validare
        /// </summary>
        [NoTemplate]
        public int TotaleNumeroColliInput
        {
            get
            {
                return this.mTotaleNumeroColliInput;
            }
            set
            {
                if (this.mTotaleNumeroColliInput != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleNumeroColliInput");
                    this.mTotaleNumeroColliInput = value;
                    this.RaiseNotifyPropertyChanged("TotaleNumeroColliInput");
                }
            }
        }

        private decimal mTotalePesoNettoInput;
        /// <summary>
        /// Totale del Peso Netto di tutte le righe del documento di fatturazione ordini da validare
        /// </summary>
        [NoTemplate]
        public decimal TotalePesoNettoInput
        {
            get
            {
                return this.mTotalePesoNettoInput;
            }
            set
            {
                if (this.mTotalePesoNettoInput != value)
                {
                    this.RaiseNotifyPropertyChanging("TotalePesoNettoInput");
                    this.mTotalePesoNettoInput = value;
                    this.RaiseNotifyPropertyChanged("TotalePesoNettoInput");
                }
            }
        }

        /// <summary>
        /// Unlike the two totals above, this one and those after it carry no NoTemplate attribute.
        /// </summary>
        private decimal mTotalePesoLordoInput;
        /// <summary>
        /// Totale del Peso Lordo di tutte le righe del documento di fatturazione ordini da validare
        /// </summary>
        public decimal TotalePesoLordoInput
        {
            get
            {
                return this.mTotalePesoLordoInput;
            }
            set
            {
                if (this.mTotalePesoLordoInput != value)
                {
                    this.RaiseNotifyPropertyChanging("TotalePesoLordoInput");
                    this.mTotalePesoLordoInput = value;
                    this.RaiseNotifyPropertyChanged("TotalePesoLordoInput");
                }
            }
        }

        private decimal mTotaleCubaggioInput;
        /// <summary>
        /// Totale del Cubaggio di tutte le righe del documento di fatturazione ordini da validare
        /// </summary>
        public decimal TotaleCubaggioInput
        {
            get
            {
                return this.mTotaleCubaggioInput;
            }
            set
            {
                if (this.mTotaleCubaggioInput != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleCubaggioInput");
                    this.mTotaleCubaggioInput= value;
                    this.RaiseNotifyPropertyChanged("TotaleCubaggioInput");
                }
            }
        }

        /// <summary>
        /// Flag for automatic packing calculation; CalcolaTotaleImballaggio does not read it.
        /// </summary>
        private bool mCalcoloImballaggioAutomaticoInput;
        /// <summary>
        /// Calcolo automatico dell'imballaggio del documento di fatturazione ordini da validare
        /// </summary>
        public bool CalcoloImballaggioAutomaticoInput
        {
            get
            {
                return this.mCalcoloImballaggioAutomaticoInput;
            }
            set
            {
                if (this.mCalcoloImballaggioAutomaticoInput!= value)
                {
                    this.RaiseNotifyPropertyChanging("CalcoloImballaggioAutomaticoInput");
                    this.mCalcoloImballaggioAutomaticoInput = value;
                    this.RaiseNotifyPropertyChanged("CalcoloImballaggioAutomaticoInput");
                }
            }
        }
        /// <summary>
        /// Auto-property that is serialized with the entity but raises no change notification.
        /// </summary>
        [DataMember]
        public int IdAnagraficaSimulazione
        {
            get;
            set;
        }
        #endregion
        #endregion       

        #region Metodi
        /// <summary>
        /// Restituisce gli stati del documento.
        /// </summary>
        /// <returns>Stati del documento.</returns>
        protected override List<String> GetEntityStates()
        {
            // Builds a new list on every call, so a caller may change it without affecting later
            // calls. It gives five states in the order Filtri, Selezione, Simulazione,
            // ListaControllo, Esito.
            return new List<string>(new String[] { "Filtri","Selezione", "Simulazione", "ListaControllo", "Esito" });
        }
        #endregion


        #region Metodi di utility
        /// <summary>
        /// Updates one running total after a simulation row has changed, by removing the row's old
        /// contribution and adding its current one. It must therefore run once the row already
        /// holds the new value. Example: TotaleNumeroColliInput is 10 and a row's NumeroColli goes
        /// from 3 to 5; 10 - 3 + 5 gives 12. The case labels match the names the row passes to its
        /// notifications, and any other name leaves every total unchanged.
        /// </summary>
        public void CalcolaTotaleImballaggio(RigaSimulazioneDocumentoFatturazioneOrdini rigaSimulazionePicking,string property, Object oldValue)
        {
            // oldValue must be a boxed value of the property's own type: an Int32 for NumeroColli
            // and a Decimal for the other three. Any other type makes the cast throw
            // InvalidCastException, and a null oldValue throws NullReferenceException on unboxing.
            // rigaSimulazionePicking must not be null.
            switch (property)
            {
                case "NumeroColli":
                    // Each of the two steps goes through the property setter. Listeners therefore
                    // see the intermediate total first (7 in the example above) and then the final
                    // one (12).
                    this.TotaleNumeroColliInput -= (Int32)oldValue;
                    this.TotaleNumeroColliInput += rigaSimulazionePicking.NumeroColli;
                    break;
                case "PesoNetto":
                    this.TotalePesoNettoInput -= (Decimal)oldValue;
                    this.TotalePesoNettoInput += rigaSimulazionePicking.PesoNetto;
                    break;
                case "PesoLordo":
                    this.TotalePesoLordoInput -= (Decimal)oldValue;
                    this.TotalePesoLordoInput += rigaSimulazionePicking.PesoLordo;
                    break;
                case "Cubaggio":
                    this.TotaleCubaggioInput -= (Decimal)oldValue;
                    this.TotaleCubaggioInput += rigaSimulazionePicking.Cubaggio;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
