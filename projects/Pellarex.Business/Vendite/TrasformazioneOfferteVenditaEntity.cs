/*
 * Describes a run that turns sales offers (OffertaDiVendita) into customer orders
 * (OrdineDaCliente), built on DocumentMorphingEntity with IsFatturazione false and Leads true from
 * construction. Besides the filters it shares with FatturazioneOrdiniEntity, it adds offer class
 * and status filters and a RegistraMagazzino choice in the Selezioni group. The two overrides at
 * the end carry that choice into the transformation criteria. One reads it from a
 * CriteriTrasformazione when defaults are applied, and the other writes it onto the first entry of
 * the criteria list the base class builds.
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
    /// Entita generica legata alla trasformazione delle offerte di vendita
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TrasformazioneOfferteVenditaEntity : DocumentMorphingEntity
    {
        #region Costruttori
        /// <summary>
        /// Leads is set through its setter, and its field starts false. The Leads notifications
        /// therefore fire inside the constructor.
        /// </summary>
        public TrasformazioneOfferteVenditaEntity()
        {
            // Marks this as a non-invoicing transformation, the opposite of
            // FatturazioneOrdiniEntity.
            this.IsFatturazione = false;
            Leads = true;
        }
     
        #endregion

        #region Proprietà DataMember

        /// <summary>
        /// Dati relativi alla creazione del documento di trasformazione offerte vendita.
        /// </summary>
        [DataMember]
        public String DatiCreazioneDocumentoTrasformazione
        {
            // Plain auto-property with no change notification; this class only stores the string.
            get;
            set;
        }

        /// <summary>
        /// Filter flag for valid offers, false until set.
        /// </summary>
        private Boolean mConsideraOfferteValide;
        [DataMember]
        [DataParameter(Name = "", Group = "Filtri")]
        public Boolean ConsideraOfferteValide
        {
            get
            {
                return this.mConsideraOfferteValide;
            }
            set
            {
                if (this.mConsideraOfferteValide != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraOfferteValide");
                    this.mConsideraOfferteValide = value;
                    this.RaiseNotifyPropertyChanged("ConsideraOfferteValide");
                }
            }
        }
        /// <summary>
        /// True from construction. It has no DataParameter attribute, so it is serialized but not
        /// grouped among the Filtri parameters.
        /// </summary>
        private Boolean mLeads;
        [DataMember]
        public Boolean Leads
        {
            get
            {
                return this.mLeads;
            }
            set
            {
                if (this.mLeads != value)
                {
                    this.RaiseNotifyPropertyChanging("Leads");
                    this.mLeads = value;
                    this.RaiseNotifyPropertyChanged("Leads");
                }
            }
        }

        [DataMember]
        [DataParameter(Name = "TipoDocumento",Group= "Filtri")]
        public override TipologiaDocumento TipoDocumentoOrigine
        {
            // Always returns OffertaDiVendita. The empty setter drops any assignment, including
            // one made during deserialization.
            get
            {
                return TipologiaDocumento.OffertaDiVendita;
            }
            set
            {
            }
        }

        [DataMember]
        [DataParameter(Name = "TipoDocumentoDestinazione",Group= "Filtri")]
        public override TipologiaDocumento TipoDocumentoDestinazione
        {
            // Always returns OrdineDaCliente, the same type FatturazioneOrdiniEntity uses as its
            // origin. Here, too, the setter discards assignments.
            get
            {
                return TipologiaDocumento.OrdineDaCliente;
            }
            set
            {
            }
        }

        /// <summary>
        /// Lower bound of the expected delivery date filter, with AppDate as its DynamicDate
        /// default. It is DateTime.MinValue until set.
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
                // Changing is raised before the store and Changed after it, and only when the
                // value differs. Every property with a backing field in this class follows this
                // pattern except DatiModificabili.
                if (this.mDataPresuntaConsegnaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa");
                    this.mDataPresuntaConsegnaDa = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa");
                }
            }
        }

        /// <summary>
        /// Upper bound of the same range. Nothing in this class checks it against the lower bound.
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
                if (this.mDataPresuntaConsegnaA!= value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaA");
                    this.mDataPresuntaConsegnaA = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaA");
                }
            }
        }

        /// <summary>
        /// Priority filter; as an int it is 0 when never set.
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
        /// Start of an article code range of up to 50 characters. Neither ArticoloDa nor ArticoloA
        /// carries a DataParameter attribute.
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
        /// Offer class filter of up to 10 characters. It and StatoOfferta are the two filters
        /// FatturazioneOrdiniEntity does not have.
        /// </summary>
        private string mClasseOfferta;
        [DataMember]
        [StringLen(10)]
        [DataParameter(Name = "", Group = "Filtri")]
        public string ClasseOfferta
        {
            get
            {
                return this.mClasseOfferta;
            }
            set
            {
                if (this.mClasseOfferta != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseOfferta");
                    this.mClasseOfferta = value;
                    this.RaiseNotifyPropertyChanged("ClasseOfferta");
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
        /// Offer status stored as a short, 0 when unset.
        /// </summary>
        private short mStatoOfferta;
        [DataMember]
        [DataParameter(Name = "",Group = "Filtri")]
        public short StatoOfferta
        {
            get
            {
                return this.mStatoOfferta;
            }
            set
            {
                if (this.mStatoOfferta != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoOfferta");
                    this.mStatoOfferta = value;
                    this.RaiseNotifyPropertyChanged("StatoOfferta");
                }
            }
        }

        /// <summary>
        /// Indica che la registrazione del magazzino è necessaria nella trasformazione
        /// </summary>
        private Boolean mRegistraMagazzino;
        /// <summary>
        /// Indica che la registrazione del magazzino è necessaria nella trasformazione
        /// </summary>
        [DataMember]
        [DataParameter(Name = "", Group = "Selezioni")]
        public Boolean RegistraMagazzino
        {
            // Its DataParameter group is Selezioni, unlike the Filtri properties.
            // SetCriteriTraformazione writes it when defaults are applied, and
            // CreaListaCriteriTrasformazione copies it onto the criteria list.
            get
            {
                return this.mRegistraMagazzino;
            }
            set
            {
                if (this.mRegistraMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistraMagazzino");
                    this.mRegistraMagazzino = value;
                    this.RaiseNotifyPropertyChanged("RegistraMagazzino");
                }
            }
        }

        /// <summary>
        /// Typed as the base DocumentMorphingDatiModificabili, whereas FatturazioneOrdiniEntity
        /// uses its FatturazioneOrdiniDatiModificabili subtype. It starts null, and its setter
        /// raises no notifications.
        /// </summary>
        private List<DocumentMorphingDatiModificabili> mDatiModificabili;
        [DataMember]
        public List<DocumentMorphingDatiModificabili> DatiModificabili
        {
            get
            {
                return mDatiModificabili;
            }
            set
            {
                mDatiModificabili = value;
            }
        }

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

        /// <summary>
        /// Unlike the DataRegistrazioneInput of FatturazioneOrdiniEntity, this one is a DataMember
        /// and is serialized with the entity.
        /// </summary>
        private DateTime mDataRegistrazioneInput;
        /// <summary>
        /// Data di registrazione del documento di trasformazione offerte da validare
        /// </summary>
        [DataMember]
        [NoTemplate]
        public DateTime DataRegistrazioneInput
        {
            get
            {
                return this.mDataRegistrazioneInput;
            }
            set
            {
                if (this.mDataRegistrazioneInput != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneInput");
                    this.mDataRegistrazioneInput = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneInput");
                }
            }
        }
        #endregion

        #region Metodi
        /// <summary>
        /// Restituisce gli stati del documento.
        /// </summary>
        /// <returns>Stati del documento.</returns>
        protected override List<String> GetEntityStates()
        {
            // Same five states in the same order as FatturazioneOrdiniEntity, returned in a new
            // list on each call.
            return new List<string>(new String[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }
        #endregion

        #region Methodi di utility

        /// <summary>
        /// Lets the base apply the criteria first. Only when applicaDefault is true does it then
        /// take RegistraMagazzino from criteriTrasformazione. With applicaDefault false, the
        /// current choice is kept.
        /// </summary>
        public override void SetCriteriTraformazione(CriteriTrasformazione criteriTrasformazione, Boolean applicaDefault)
        {
            base.SetCriteriTraformazione(criteriTrasformazione, applicaDefault);
            if (applicaDefault)
            {
                this.RegistraMagazzino = criteriTrasformazione.RegistraMagazzino;
            }
        }

        public override void CreaListaCriteriTrasformazione()
        {
            // The base call must come first because the next line reads
            // CriteriTrasformazioneInfoList at index 0. The list must hold at least one entry once
            // the base has run.
            base.CreaListaCriteriTrasformazione();
           
            // Only the first entry receives RegistraMagazzino; any further entries keep what the
            // base gave them.
            this.CriteriTrasformazioneInfoList[0].RegistraMagazzino = this.RegistraMagazzino;
        }
        #endregion
    }
}
