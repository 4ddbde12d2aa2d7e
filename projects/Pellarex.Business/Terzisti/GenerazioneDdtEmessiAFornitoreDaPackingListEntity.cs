/*
 * Holds the state of a wizard that turns packing-list documents into DDT documents. It keeps the
 * filter ranges, the transformation and operation settings, the intermediate tables for selection,
 * simulation, control list and outcome, and the default values applied to the generated DDT. Most
 * backed properties raise a changing notification before storing a new value and a changed
 * notification after it, and only when the value differs. The source document type always reads as
 * PackingList, and any value assigned to it is dropped. The wizard states are Filtri, Selezione,
 * Simulazione, ListaControllo and Esito, and validation warns in Filtri when GeneraDocumento is
 * off. SetCriteriTraformazione, and then CreaListaCriteriTrasformazione, let a caller fill
 * settings from a CriteriTrasformazione object and build the single-entry criteria list from them.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Vendite;

namespace Pellarex.Terzisti
{
    /// <summary>
    /// The Namespace string is part of the data contract: peers that exchange this entity with
    /// DataContractSerializer must use the same namespace, so changing it breaks the exchange with
    /// them. Only members marked DataMember are written. CurrentState, the notification helpers and
    /// the overridden hooks come from AbstractWizardEntity.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.example/entity")]
    public class GenerazioneDdtEmessiAFornitoreDaPackingListEntity : AbstractWizardEntity
    {

        /// <summary>
        /// A plain auto-property, so assigning it raises no change notification, unlike the backed
        /// properties further down. No method in this class reads it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool DaRicalcolare { get; set; }

        /// <summary>
        /// Like DaRicalcolare, a plain auto-property with no notification and no reader in this
        /// class.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool AbilitaGestioneDateValidita { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool RiassegnaLinkNote { get; set; }

        /// <summary>
        /// Utilizzato per UI
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DatiCreazioneDocumentoDaPackingList { get; set; }

        /// <summary>
        /// Filtro
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri", Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumentoOrigine { get { return TipologiaDocumento.PackingList; } set {} }

        /// <summary>
        /// Lista criteri di trasformazione basati sull'anagrafica
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public List<CriterioTrasformazioneInfo> CriteriTrasformazioneInfoList { get; set; }

        /// <summary>
        /// Tabella delle selezioni
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TabellaSelezioni { get; set; }

        /// <summary>
        /// Tabella dei colli correlati dai packing list
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string TabellaPackingListColli { get; set; }

        /// <summary>
        /// Tabella dei dettagli di movimentazione derivati dai packing list
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable TabellaDettagliMovimentazione { get; set; }

        /// <summary>
        /// Format info dei documenti generati
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public List<FormatInfoDocumenti> ListaFormatInfo { get; set; }

        /// <summary>
        /// Id dei documenti generati
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ElencoIdDocGenerati { get; set; }

        /// <summary>
        /// GeneraElencoIdDocDaStampare takes a list of this element type as an argument and never
        /// reads or writes this property, so a caller must pass it explicitly.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public List<ElencoDocumentiDaStampare> ElencoIdDocDaStampare { get; set; }

        /// <summary>
        /// Operazioni da eseguire sul documento creato
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public OperazioniDocumenti OperazioniDocumenti { get; set; }

        /// <summary>
        /// Criteri trasformazione EDI
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public CriteriTrasformazione CriteriTrasformazioneEDI { get; protected set; }

        /// <summary>
        /// Backing field for CriterioTrasformazione. Like every Int32 field here, it starts at 0
        /// until a value is assigned.
        /// </summary>
        private Int32 mCriterioTrasformazione;
        /// <summary>
        /// Sets the pattern shared by most properties below: the setter compares with the stored
        /// value and, only when they differ, calls RaiseNotifyPropertyChanging, stores the value,
        /// then calls RaiseNotifyPropertyChanged. Assigning the value already held does nothing.
        /// The string passed to both calls is typed by hand, so it must be updated by hand if the
        /// property is renamed. CreaListaCriteriTrasformazione reads this value.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Required(Title = "Criterio di Trasformazione")]
        public Int32 CriterioTrasformazione
        {
            get { return mCriterioTrasformazione; }
            set
            {
                if ((this.mCriterioTrasformazione != value))
                {
                    this.RaiseNotifyPropertyChanging("CriterioTrasformazione");
                    this.mCriterioTrasformazione = value;
                    this.RaiseNotifyPropertyChanged("CriterioTrasformazione");
                }
            }
        }

        /// <summary>
        /// Starts at the zero value of TipologiaDocumento until assigned.
        /// CreaListaCriteriTrasformazione passes it into the CriterioTrasformazioneInfo it builds.
        /// </summary>
        private TipologiaDocumento mTipoDocumentoDestinazione;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TipologiaDocumento TipoDocumentoDestinazione
        {
            get { return mTipoDocumentoDestinazione; }
            set
            {
                if ((this.mTipoDocumentoDestinazione != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoDestinazione");
                    this.mTipoDocumentoDestinazione = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoDestinazione");
                }
            }
        }

        /// <summary>
        /// Registered as a filter parameter with an empty Name. It is separate from
        /// IdAnagraficaSimulazione; setting one does not change the other.
        /// </summary>
        private Int32 mIdAnagrafica;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri", Name = "")]
        public Int32 IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if ((this.mIdAnagrafica != value))
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// SetCriteriTraformazione overwrites this on every call, whatever its applicaDefault
        /// argument. The setter does not enforce the StringLen(10) limit. The inequality test on
        /// strings compares by value, so going from null to "" counts as a change and raises both
        /// notifications.
        /// </summary>
        private String mProprietaOrigine;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        [StringLen(10)]
        public String ProprietaOrigine
        {
            get { return mProprietaOrigine; }
            set
            {
                if ((this.mProprietaOrigine != value))
                {
                    this.RaiseNotifyPropertyChanging("ProprietaOrigine");
                    this.mProprietaOrigine = value;
                    this.RaiseNotifyPropertyChanged("ProprietaOrigine");
                }
            }
        }

        /// <summary>
        /// SetCriteriTraformazione overwrites this only when applicaDefault is true.
        /// CreaListaCriteriTrasformazione copies the value held at the moment it runs.
        /// </summary>
        private String mProprietaDestinazione;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(10)]
        public String ProprietaDestinazione
        {
            get { return mProprietaDestinazione; }
            set
            {
                if ((this.mProprietaDestinazione != value))
                {
                    this.RaiseNotifyPropertyChanging("ProprietaDestinazione");
                    this.mProprietaDestinazione = value;
                    this.RaiseNotifyPropertyChanged("ProprietaDestinazione");
                }
            }
        }

        /// <summary>
        /// Length limited by the attribute to 10; no method in this class reads or writes it.
        /// </summary>
        private String mClasseNumerazioneDestinazione;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(10)]
        public String ClasseNumerazioneDestinazione
        {
            get { return mClasseNumerazioneDestinazione; }
            set
            {
                if ((this.mClasseNumerazioneDestinazione != value))
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneDestinazione");
                    this.mClasseNumerazioneDestinazione = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneDestinazione");
                }
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue. The DateTime inequality test compares ticks only, so
        /// assigning the same instant with a different DateTimeKind counts as no change, raises
        /// nothing and keeps the old Kind.
        /// </summary>
        DateTime mDataRegistrazioneA;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri", Name = "")]
        public DateTime DataRegistrazioneA
        {
            get { return mDataRegistrazioneA; }
            set
            {
                if ((this.mDataRegistrazioneA != value))
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    this.mDataRegistrazioneA = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        /// <summary>
        /// Lower bound paired with DataRegistrazioneA; neither setter checks that Da is not after
        /// A.
        /// </summary>
        DateTime mDataRegistrazioneDa;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri", Name = "")]
        public DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set
            {
                if ((this.mDataRegistrazioneDa != value))
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    this.mDataRegistrazioneDa = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace this getter and setter, and with them the
        /// notification logic. The DynamicDate attribute marks a default, but this class does not
        /// apply it.
        /// </summary>
        DateTime mDataDocumentoDa;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri, Impostazioni", Name = ""), DynamicDate(DefaultValue = DynamicDateValues.LastDayOfPreviousPeriod)]
        public virtual DateTime DataDocumentoDa
        {
            get { return mDataDocumentoDa; }
            set
            {
                if ((this.mDataDocumentoDa != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoDa");
                    this.mDataDocumentoDa = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoDa");
                }
            }
        }

        /// <summary>
        /// Upper bound paired with DataDocumentoDa. It is virtual and marked with the same
        /// attributes, and the setter does not check the order of the pair.
        /// </summary>
        DateTime mDataDocumentoA;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri, Impostazioni", Name = ""), DynamicDate(DefaultValue = DynamicDateValues.LastDayOfPreviousPeriod)]
        public virtual DateTime DataDocumentoA
        {
            get { return mDataDocumentoA; }
            set
            {
                if ((this.mDataDocumentoA != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoA");
                    this.mDataDocumentoA = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoA");
                }
            }
        }

        /// <summary>
        /// Compared as a string by ordinal value, so "A1" and "a1" are different and switching
        /// between them raises both notifications. The setter does not enforce the StringLen(20)
        /// limit.
        /// </summary>
        String mNumeroDocumentoDa;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(20)]
        public String NumeroDocumentoDa
        {
            get { return mNumeroDocumentoDa; }
            set
            {
                if ((this.mNumeroDocumentoDa != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumentoDa");
                    this.mNumeroDocumentoDa = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumentoDa");
                }
            }
        }

        /// <summary>
        /// Upper end of the document-number range. No numeric or ordered comparison with
        /// NumeroDocumentoDa happens here.
        /// </summary>
        String mNumeroDocumentoA;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(20)]
        public String NumeroDocumentoA
        {
            get { return mNumeroDocumentoA; }
            set
            {
                if ((this.mNumeroDocumentoA != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumentoA");
                    this.mNumeroDocumentoA = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumentoA");
                }
            }
        }

        /// <summary>
        /// Start of the order-number range. It is kept as text, so any ordering applied to it
        /// elsewhere would be textual unless converted.
        /// </summary>
        String mNumeroOrdineDa;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(20)]
        public String NumeroOrdineDa
        {
            get { return mNumeroOrdineDa; }
            set
            {
                if ((this.mNumeroOrdineDa != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroOrdineDa");
                    this.mNumeroOrdineDa = value;
                    this.RaiseNotifyPropertyChanged("NumeroOrdineDa");
                }
            }
        }

        /// <summary>
        /// End of the order-number range, kept independent of NumeroOrdineDa.
        /// </summary>
        String mNumeroOrdineA;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(20)]
        public String NumeroOrdineA
        {
            get { return mNumeroOrdineA; }
            set
            {
                if ((this.mNumeroOrdineA != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroOrdineA");
                    this.mNumeroOrdineA = value;
                    this.RaiseNotifyPropertyChanged("NumeroOrdineA");
                }
            }
        }

        /// <summary>
        /// Order-date upper bound; it starts at DateTime.MinValue like the other DateTime fields.
        /// </summary>
        DateTime mDataOrdineA;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri", Name = "")]
        public DateTime DataOrdineA
        {
            get { return mDataOrdineA; }
            set
            {
                if ((this.mDataOrdineA != value))
                {
                    this.RaiseNotifyPropertyChanging("DataOrdineA");
                    this.mDataOrdineA = value;
                    this.RaiseNotifyPropertyChanged("DataOrdineA");
                }
            }
        }

        /// <summary>
        /// Order-date lower bound; its order relative to DataOrdineA is not checked here.
        /// </summary>
        DateTime mDataOrdineDa;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri", Name = "")]
        public DateTime DataOrdineDa
        {
            get { return mDataOrdineDa; }
            set
            {
                if ((this.mDataOrdineDa != value))
                {
                    this.RaiseNotifyPropertyChanging("DataOrdineDa");
                    this.mDataOrdineDa = value;
                    this.RaiseNotifyPropertyChanged("DataOrdineDa");
                }
            }
        }

        /// <summary>
        /// Its DataParameter Name is "VisualizzaPerOrdine", unlike the empty Name used on most
        /// filter parameters. Any code that looks it up by that parameter name must use that string
        /// rather than the property name.
        /// </summary>
        Int32 mOrdinamento;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "VisualizzaPerOrdine")]
        public Int32 Ordinamento
        {
            get { return mOrdinamento; }
            set
            {
                if ((this.mOrdinamento != value))
                {
                    this.RaiseNotifyPropertyChanging("Ordinamento");
                    this.mOrdinamento = value;
                    this.RaiseNotifyPropertyChanged("Ordinamento");
                }
            }
        }

        /// <summary>
        /// Marked with DynamicDate AppDate as its default. It is distinct from DataDocumentoInput,
        /// and neither setter copies into the other.
        /// </summary>
        DateTime mDataDocumento;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if ((this.mDataDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Registration date, also marked with DynamicDate AppDate. It is separate from the
        /// DataRegistrazioneDa/A filter range.
        /// </summary>
        DateTime mDataRegistrazione;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if ((this.mDataRegistrazione != value))
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// False until assigned; no method here reads it.
        /// </summary>
        Boolean mRiferimentoNumerazione;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Boolean RiferimentoNumerazione
        {
            get { return mRiferimentoNumerazione; }
            set
            {
                if ((this.mRiferimentoNumerazione != value))
                {
                    this.RaiseNotifyPropertyChanging("RiferimentoNumerazione");
                    this.mRiferimentoNumerazione = value;
                    this.RaiseNotifyPropertyChanged("RiferimentoNumerazione");
                }
            }
        }

        /// <summary>
        /// OnIsValid reads only this operation flag. Neither SetCriteriTraformazione nor
        /// SetOperazioniDocumenti assigns it, so it keeps whatever the caller set.
        /// </summary>
        Boolean mGeneraDocumento;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Boolean GeneraDocumento
        {
            get { return mGeneraDocumento; }
            set
            {
                if ((this.mGeneraDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("GeneraDocumento");
                    this.mGeneraDocumento = value;
                    this.RaiseNotifyPropertyChanged("GeneraDocumento");
                }
            }
        }

        /// <summary>
        /// Written by both SetCriteriTraformazione (when applicaDefault is true) and
        /// SetOperazioniDocumenti, so whichever of the two runs last decides its value.
        /// </summary>
        Boolean mNumeraDocumento;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Selezioni", Name = "")]
        public Boolean NumeraDocumento
        {
            get { return mNumeraDocumento; }
            set
            {
                if ((this.mNumeraDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeraDocumento");
                    this.mNumeraDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }

        /// <summary>
        /// Set the same way as NumeraDocumento, through either of the two copy methods.
        /// </summary>
        Boolean mRegistraDocumento;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Selezioni", Name = "")]
        public Boolean RegistraDocumento
        {
            get { return mRegistraDocumento; }
            set
            {
                if ((this.mRegistraDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("RegistraDocumento");
                    this.mRegistraDocumento = value;
                    this.RaiseNotifyPropertyChanged("RegistraDocumento");
                }
            }
        }

        /// <summary>
        /// Set the same way as NumeraDocumento; it does not affect the validation in OnIsValid.
        /// </summary>
        Boolean mRegistraMagazzino;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Selezioni", Name = "")]
        public Boolean RegistraMagazzino
        {
            get { return mRegistraMagazzino; }
            set
            {
                if ((this.mRegistraMagazzino != value))
                {
                    this.RaiseNotifyPropertyChanging("RegistraMagazzino");
                    this.mRegistraMagazzino = value;
                    this.RaiseNotifyPropertyChanged("RegistraMagazzino");
                }
            }
        }

        /// <summary>
        /// Unlike the three flags above, it has no DataParameter attribute, yet both copy methods
        /// still write it.
        /// </summary>
        Boolean mStampaDocumento;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Boolean StampaDocumento
        {
            get { return mStampaDocumento; }
            set
            {
                if ((this.mStampaDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("StampaDocumento");
                    this.mStampaDocumento = value;
                    this.RaiseNotifyPropertyChanged("StampaDocumento");
                }
            }
        }

        /// <summary>
        /// Copied from CriteriTrasformazione only when applicaDefault is true.
        /// SetOperazioniDocumenti leaves it unchanged.
        /// </summary>
        Boolean mWarningBloccanti;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Selezioni", Name = "")]
        public Boolean WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if ((this.mWarningBloccanti != value))
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Filter parameter limited by the attribute to 10 characters. The setter does not trim or
        /// check the length.
        /// </summary>
        String mClassePackingList;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(10), DataParameter(Group = "Filtri", Name = "")]
        public String ClassePackingList
        {
            get { return mClassePackingList; }
            set
            {
                if ((this.mClassePackingList != value))
                {
                    this.RaiseNotifyPropertyChanging("ClassePackingList");
                    this.mClassePackingList = value;
                    this.RaiseNotifyPropertyChanged("ClassePackingList");
                }
            }
        }

        /// <summary>
        /// Start of the article range, with a 50-character limit declared by the attribute.
        /// </summary>
        String mArticoloDa;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(50)]
        public String ArticoloDa
        {
            get { return mArticoloDa; }
            set
            {
                if ((this.mArticoloDa != value))
                {
                    this.RaiseNotifyPropertyChanging("ArticoloDa");
                    this.mArticoloDa = value;
                    this.RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        /// <summary>
        /// End of the article range; its order relative to ArticoloDa is not checked.
        /// </summary>
        String mArticoloA;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(50)]
        public String ArticoloA
        {
            get { return mArticoloA; }
            set
            {
                if ((this.mArticoloA != value))
                {
                    this.RaiseNotifyPropertyChanging("ArticoloA");
                    this.mArticoloA = value;
                    this.RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        /// <summary>
        /// Filter text with a declared limit of 1024 characters; the setter does not enforce it.
        /// </summary>
        String mDescrizione;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(1024), DataParameter(Group = "Filtri", Name = "")]
        public String Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if ((this.mDescrizione != value))
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Registered under both the Filtri and Impostazioni groups, like ProprietaOrigine and the
        /// document-date pair.
        /// </summary>
        String mCategoriaFornitore;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        [StringLen(10)]
        public String CategoriaFornitore
        {
            get { return mCategoriaFornitore; }
            set
            {
                if ((this.mCategoriaFornitore != value))
                {
                    this.RaiseNotifyPropertyChanging("CategoriaFornitore");
                    this.mCategoriaFornitore = value;
                    this.RaiseNotifyPropertyChanged("CategoriaFornitore");
                }
            }
        }

        /// <summary>
        /// Single Int32 carrier value. It is separate from Vettore1Input, Vettore2Input and
        /// Vettore3Input, and no code copies between them.
        /// </summary>
        Int32 mVettore;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Int32 Vettore
        {
            get { return mVettore; }
            set
            {
                if ((this.mVettore != value))
                {
                    this.RaiseNotifyPropertyChanging("Vettore");
                    this.mVettore = value;
                    this.RaiseNotifyPropertyChanged("Vettore");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale, so assigning 5.00m when 5.0m is stored counts as no
        /// change: nothing is raised, and 5.0m stays stored.
        /// </summary>
        Decimal mNumeroRigheOrdine;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Decimal NumeroRigheOrdine
        {
            get { return mNumeroRigheOrdine; }
            set
            {
                if ((this.mNumeroRigheOrdine != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroRigheOrdine");
                    this.mNumeroRigheOrdine = value;
                    this.RaiseNotifyPropertyChanged("NumeroRigheOrdine");
                }
            }
        }

        /// <summary>
        /// Boolean filter setting, false until assigned; no method here reads it.
        /// </summary>
        Boolean mConsideraNoteDocumento;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public Boolean ConsideraNoteDocumento
        {
            get { return mConsideraNoteDocumento; }
            set
            {
                if ((this.mConsideraNoteDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("ConsideraNoteDocumento");
                    this.mConsideraNoteDocumento = value;
                    this.RaiseNotifyPropertyChanged("ConsideraNoteDocumento");
                }
            }
        }

        /// <summary>
        /// Independent of RiassegnaLinkNote; setting one does not change the other.
        /// </summary>
        Boolean mCollegaNote;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Boolean CollegaNote
        {
            get { return mCollegaNote; }
            set
            {
                if ((this.mCollegaNote != value))
                {
                    this.RaiseNotifyPropertyChanging("CollegaNote");
                    this.mCollegaNote = value;
                    this.RaiseNotifyPropertyChanged("CollegaNote");
                }
            }
        }

        /// <summary>
        /// Stored and notified like the other flags; no method in this class acts on it.
        /// </summary>
        Boolean mInserisciRigaNota;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Boolean InserisciRigaNota
        {
            get { return mInserisciRigaNota; }
            set
            {
                if ((this.mInserisciRigaNota != value))
                {
                    this.RaiseNotifyPropertyChanging("InserisciRigaNota");
                    this.mInserisciRigaNota = value;
                    this.RaiseNotifyPropertyChanged("InserisciRigaNota");
                }
            }
        }

        /// <summary>
        /// The setter replaces the table reference. Rows changed inside the table it holds do not
        /// pass through this setter and raise nothing from here.
        /// </summary>
        TempTable mDocumentMorphingDocumenti;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable DocumentMorphingDocumenti
        {
            get { return mDocumentMorphingDocumenti; }
            set
            {
                if ((this.mDocumentMorphingDocumenti != value))
                {
                    this.RaiseNotifyPropertyChanging("DocumentMorphingDocumenti");
                    this.mDocumentMorphingDocumenti = value;
                    this.RaiseNotifyPropertyChanged("DocumentMorphingDocumenti");
                }
            }
        }

        /// <summary>
        /// Holds a table of packages. The string property TabellaPackingListColli is stored
        /// separately, and nothing keeps the two in step.
        /// </summary>
        TempTable mPackingListColli;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable PackingListColli
        {
            get { return mPackingListColli; }
            set
            {
                if ((this.mPackingListColli != value))
                {
                    this.RaiseNotifyPropertyChanging("PackingListColli");
                    this.mPackingListColli = value;
                    this.RaiseNotifyPropertyChanged("PackingListColli");
                }
            }
        }

        /// <summary>
        /// The setter stores the list unconditionally with no comparison and no notification, so
        /// listeners are not told when the list is replaced.
        /// </summary>
        List<GenerazineDocumentiDaPackingListDatiModificabili> mDatiModificabili;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public List<GenerazineDocumentiDaPackingListDatiModificabili> DatiModificabili
        {
            get { return mDatiModificabili; }
            set
            {
                this.mDatiModificabili = value;
            }
        }

        /// <summary>
        /// A plain setter, so when SetCriteriTraformazione copies a value here, no notification is
        /// raised even if the value changes.
        /// </summary>
        Boolean mGeneraCommentoAutomatico;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Boolean GeneraCommentoAutomatico
        {
            get { return mGeneraCommentoAutomatico; }
            set
            {
                this.mGeneraCommentoAutomatico = value;
            }
        }

        /// <summary>
        /// Table reference with the usual notified setter. As with the other tables, changes made
        /// inside it raise nothing.
        /// </summary>
        TempTable mTabelleLinkEvasioneDocumenti;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable TabelleLinkEvasioneDocumenti
        {
            get { return mTabelleLinkEvasioneDocumenti; }
            set
            {
                if ((this.mTabelleLinkEvasioneDocumenti != value))
                {
                    this.RaiseNotifyPropertyChanging("TabelleLinkEvasioneDocumenti");
                    this.mTabelleLinkEvasioneDocumenti = value;
                    this.RaiseNotifyPropertyChanged("TabelleLinkEvasioneDocumenti");
                }
            }
        }

        #region STATE: Simulazione

        /// <summary>
        /// Data for the Simulazione state. It is a TempTable1N rather than a TempTable, like the
        /// negative control list and negative outcome.
        /// </summary>
        TempTable1N mSimulazione;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable1N Simulazione
        {
            get { return mSimulazione; }
            set
            {
                if ((this.mSimulazione != value))
                {
                    this.RaiseNotifyPropertyChanging("Simulazione");
                    this.mSimulazione = value;
                    this.RaiseNotifyPropertyChanged("Simulazione");
                }
            }
        }

        /// <summary>
        /// Auto-property, so changes are not notified. It is kept apart from IdAnagrafica.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Int32 IdAnagraficaSimulazione { get; set; }

        #endregion

        #region STATE: ListaControllo

        /// <summary>
        /// It has no DataMember attribute, so the data contract serializer does not write it, and a
        /// deserialized copy holds it at its default.
        /// </summary>
        TempTable mListaControlloPositivo;
        public TempTable ListaControlloPositivo
        {
            get { return mListaControlloPositivo; }
            set
            {
                if ((this.mListaControlloPositivo != value))
                {
                    this.RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    this.mListaControlloPositivo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }

        /// <summary>
        /// Marked DataMember, unlike ListaControlloPositivo, so only the negative side of the
        /// control list survives serialization.
        /// </summary>
        TempTable1N mListaControlloNegativo;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable1N ListaControlloNegativo
        {
            get { return mListaControlloNegativo; }
            set
            {
                if ((this.mListaControlloNegativo != value))
                {
                    this.RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    this.mListaControlloNegativo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }

        /// <summary>
        /// Boolean with the usual notified setter; nothing in this class reads it.
        /// </summary>
        Boolean mListaControllo;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Boolean ListaControllo
        {
            get { return mListaControllo; }
            set
            {
                if ((this.mListaControllo != value))
                {
                    this.RaiseNotifyPropertyChanging("ListaControllo");
                    this.mListaControllo = value;
                    this.RaiseNotifyPropertyChanged("ListaControllo");
                }
            }
        }

        #endregion

        #region STATE: Esito

        /// <summary>
        /// Serialized, while the paired EsitoNegativo below is not.
        /// </summary>
        TempTable mEsitoPositivo;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                if ((this.mEsitoPositivo != value))
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// It has no DataMember attribute, so the data contract serializer leaves it out, and a
        /// deserialized copy holds it at its default.
        /// </summary>
        TempTable1N mEsitoNegativo;
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if ((this.mEsitoNegativo != value))
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        #endregion STATE: Esito

        #region INPUT

        /// <summary>
        /// Like most members of this region, it has no DataMember attribute, so the data contract
        /// serializer does not carry it.
        /// </summary>
        String mClasseNumerazioneInput;
        /// <summary>
        /// Classe numerazione di default
        /// </summary>
        [StringLen(10)]
        public String ClasseNumerazioneInput
        {
            get { return mClasseNumerazioneInput; }
            set
            {
                if ((this.mClasseNumerazioneInput != value))
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneInput");
                    this.mClasseNumerazioneInput = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneInput");
                }
            }
        }

        /// <summary>
        /// Combines NoTemplate with a declared 10-character limit; the setter enforces neither.
        /// </summary>
        String mProprietaInput;
        /// <summary>
        /// Proprietà di default del DDT
        /// </summary>
        [NoTemplate()]
        [StringLen(10)]
        public String ProprietaInput
        {
            get { return mProprietaInput; }
            set
            {
                if ((this.mProprietaInput != value))
                {
                    this.RaiseNotifyPropertyChanging("ProprietaInput");
                    this.mProprietaInput = value;
                    this.RaiseNotifyPropertyChanged("ProprietaInput");
                }
            }
        }

        /// <summary>
        /// The only member of this region marked DataMember, so it is the only input value a
        /// serialized copy keeps.
        /// </summary>
        DateTime mDataDocumentoInput;
        /// <summary>
        /// Data del DDT
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [NoTemplate()]
        public DateTime DataDocumentoInput
        {
            get { return mDataDocumentoInput; }
            set
            {
                if ((this.mDataDocumentoInput != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoInput");
                    this.mDataDocumentoInput = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoInput");
                }
            }
        }

        /// <summary>
        /// Free text with no declared length limit and no DataMember attribute.
        /// </summary>
        String mAspettoInput;
        /// <summary>
        /// Aspetto esteriore dei beni dei DDT
        /// </summary>
        [NoTemplate()]
        public String AspettoInput
        {
            get { return mAspettoInput; }
            set
            {
                if ((this.mAspettoInput != value))
                {
                    this.RaiseNotifyPropertyChanging("AspettoInput");
                    this.mAspettoInput = value;
                    this.RaiseNotifyPropertyChanged("AspettoInput");
                }
            }
        }

        /// <summary>
        /// Free text stored as given; no lookup or check happens in the setter.
        /// </summary>
        String mPortoInput;
        /// <summary>
        /// Porto del DDT
        /// </summary>
        [NoTemplate()]
        public String PortoInput
        {
            get { return mPortoInput; }
            set
            {
                if ((this.mPortoInput != value))
                {
                    this.RaiseNotifyPropertyChanging("PortoInput");
                    this.mPortoInput = value;
                    this.RaiseNotifyPropertyChanged("PortoInput");
                }
            }
        }

        /// <summary>
        /// Free text stored as given; no lookup or check happens in the setter.
        /// </summary>
        String mCausaleTrasportoInput;
        /// <summary>
        /// Causale del trasporto del DDT
        /// </summary>
        [NoTemplate()]
        public String CausaleTrasportoInput
        {
            get { return mCausaleTrasportoInput; }
            set
            {
                if ((this.mCausaleTrasportoInput != value))
                {
                    this.RaiseNotifyPropertyChanging("CausaleTrasportoInput");
                    this.mCausaleTrasportoInput = value;
                    this.RaiseNotifyPropertyChanged("CausaleTrasportoInput");
                }
            }
        }

        /// <summary>
        /// The time is held as a string, so the setter accepts any text without parsing it. It is
        /// stored independently of DataTrasportoInput.
        /// </summary>
        String mOraTrasportoInput;
        /// <summary>
        /// Ora del trasporto del DDT
        /// </summary>
        [NoTemplate()]
        public String OraTrasportoInput
        {
            get { return mOraTrasportoInput; }
            set
            {
                if ((this.mOraTrasportoInput != value))
                {
                    this.RaiseNotifyPropertyChanging("OraTrasportoInput");
                    this.mOraTrasportoInput = value;
                    this.RaiseNotifyPropertyChanged("OraTrasportoInput");
                }
            }
        }

        /// <summary>
        /// Stored separately from OraTrasportoInput; assigning one does not adjust the other.
        /// </summary>
        DateTime mDataTrasportoInput;
        /// <summary>
        /// Data del trasporto del DDT
        /// </summary>
        [NoTemplate()]
        public DateTime DataTrasportoInput
        {
            get { return mDataTrasportoInput; }
            set
            {
                if ((this.mDataTrasportoInput != value))
                {
                    this.RaiseNotifyPropertyChanging("DataTrasportoInput");
                    this.mDataTrasportoInput = value;
                    this.RaiseNotifyPropertyChanged("DataTrasportoInput");
                }
            }
        }

        /// <summary>
        /// Free text with the usual notified setter.
        /// </summary>
        String mTrasportoInput;
        /// <summary>
        /// Trasporto del DDT
        /// </summary>
        [NoTemplate()]
        public String TrasportoInput
        {
            get { return mTrasportoInput; }
            set
            {
                if ((this.mTrasportoInput != value))
                {
                    this.RaiseNotifyPropertyChanging("TrasportoInput");
                    this.mTrasportoInput = value;
                    this.RaiseNotifyPropertyChanged("TrasportoInput");
                }
            }
        }

        /// <summary>
        /// An Int32 that starts at 0. The setter does not check that it refers to an existing
        /// record.
        /// </summary>
        Int32 mIndirizzoSpedizioneMerceInput;
        /// <summary>
        /// Indirizzo della spedizione del DDT
        /// </summary>
        [NoTemplate()]
        public Int32 IndirizzoSpedizioneMerceInput
        {
            get { return mIndirizzoSpedizioneMerceInput; }
            set
            {
                if ((this.mIndirizzoSpedizioneMerceInput != value))
                {
                    this.RaiseNotifyPropertyChanging("IndirizzoSpedizioneMerceInput");
                    this.mIndirizzoSpedizioneMerceInput = value;
                    this.RaiseNotifyPropertyChanged("IndirizzoSpedizioneMerceInput");
                }
            }
        }

        /// <summary>
        /// First of three carrier slots, each stored on its own. Nothing prevents the same value
        /// from appearing in more than one slot.
        /// </summary>
        Int32 mVettore1Input;
        /// <summary>
        /// Vettore 1 del DDT
        /// </summary>
        [NoTemplate()]
        public Int32 Vettore1Input
        {
            get { return mVettore1Input; }
            set
            {
                if ((this.mVettore1Input != value))
                {
                    this.RaiseNotifyPropertyChanging("Vettore1Input");
                    this.mVettore1Input = value;
                    this.RaiseNotifyPropertyChanged("Vettore1Input");
                }
            }
        }

        /// <summary>
        /// Second carrier slot, handled like Vettore1Input.
        /// </summary>
        Int32 mVettore2Input;
        /// <summary>
        /// Vettore 2 del DDT
        /// </summary>
        [NoTemplate()]
        public Int32 Vettore2Input
        {
            get { return mVettore2Input; }
            set
            {
                if ((this.mVettore2Input != value))
                {
                    this.RaiseNotifyPropertyChanging("Vettore2Input");
                    this.mVettore2Input = value;
                    this.RaiseNotifyPropertyChanged("Vettore2Input");
                }
            }
        }

        /// <summary>
        /// Third carrier slot, handled like Vettore1Input.
        /// </summary>
        Int32 mVettore3Input;
        /// <summary>
        /// Vettore 3 del DDT
        /// </summary>
        [NoTemplate()]
        public Int32 Vettore3Input
        {
            get { return mVettore3Input; }
            set
            {
                if ((this.mVettore3Input != value))
                {
                    this.RaiseNotifyPropertyChanging("Vettore3Input");
                    this.mVettore3Input = value;
                    this.RaiseNotifyPropertyChanged("Vettore3Input");
                }
            }
        }

        /// <summary>
        /// The setter accepts any Int32, including negative values and zero.
        /// </summary>
        Int32 mTotaleNumeroColliInput;
        /// <summary>
        /// Numero totale di colli del DDT
        /// </summary>
        [NoTemplate()]
        public Int32 TotaleNumeroColliInput
        {
            get { return mTotaleNumeroColliInput; }
            set
            {
                if ((this.mTotaleNumeroColliInput != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleNumeroColliInput");
                    this.mTotaleNumeroColliInput = value;
                    this.RaiseNotifyPropertyChanged("TotaleNumeroColliInput");
                }
            }
        }

        /// <summary>
        /// No relation to TotalePesoLordoInput is enforced, so the net weight may be set above the
        /// gross weight. The scale-insensitive decimal comparison applies here too.
        /// </summary>
        Decimal mTotalePesoNettoInput;
        /// <summary>
        /// Peso netto totale del DDT
        /// </summary>
        [NoTemplate()]
        public Decimal TotalePesoNettoInput
        {
            get { return mTotalePesoNettoInput; }
            set
            {
                if ((this.mTotalePesoNettoInput != value))
                {
                    this.RaiseNotifyPropertyChanging("TotalePesoNettoInput");
                    this.mTotalePesoNettoInput = value;
                    this.RaiseNotifyPropertyChanged("TotalePesoNettoInput");
                }
            }
        }

        /// <summary>
        /// Unlike the input members above it, it has no NoTemplate attribute.
        /// </summary>
        Decimal mTotalePesoLordoInput;
        /// <summary>
        /// Peso lordo totale del DDT
        /// </summary>
        public Decimal TotalePesoLordoInput
        {
            get { return mTotalePesoLordoInput; }
            set
            {
                if ((this.mTotalePesoLordoInput != value))
                {
                    this.RaiseNotifyPropertyChanging("TotalePesoLordoInput");
                    this.mTotalePesoLordoInput = value;
                    this.RaiseNotifyPropertyChanged("TotalePesoLordoInput");
                }
            }
        }

        /// <summary>
        /// Decimal with the usual notified setter; the same scale-insensitive comparison applies,
        /// so 2.0m over 2.00m is no change.
        /// </summary>
        Decimal mTotaleCubaggioInput;
        /// <summary>
        /// Cubaggio totale del DDT
        /// </summary>
        public Decimal TotaleCubaggioInput
        {
            get { return mTotaleCubaggioInput; }
            set
            {
                if ((this.mTotaleCubaggioInput != value))
                {
                    this.RaiseNotifyPropertyChanging("TotaleCubaggioInput");
                    this.mTotaleCubaggioInput = value;
                    this.RaiseNotifyPropertyChanged("TotaleCubaggioInput");
                }
            }
        }

        /// <summary>
        /// Setting this flag does not recompute TotaleNumeroColliInput or the weight and volume
        /// totals in this class.
        /// </summary>
        Boolean mCalcoloImballaggioAutomaticoInput;
        /// <summary>
        /// Effettua il calcolo dell'imballaggio automatico del DDT
        /// </summary>
        public Boolean CalcoloImballaggioAutomaticoInput
        {
            get { return mCalcoloImballaggioAutomaticoInput; }
            set
            {
                if ((this.mCalcoloImballaggioAutomaticoInput != value))
                {
                    this.RaiseNotifyPropertyChanging("CalcoloImballaggioAutomaticoInput");
                    this.mCalcoloImballaggioAutomaticoInput = value;
                    this.RaiseNotifyPropertyChanged("CalcoloImballaggioAutomaticoInput");
                }
            }
        }
        
        #endregion INPUT

        /// <summary>
        /// Returns a new list on every call, in the order Filtri, Selezione, Simulazione,
        /// ListaControllo, Esito, so a caller can modify the result without side effects. OnIsValid
        /// compares CurrentState with the literal "Filtri", so renaming that state here means
        /// editing that check too.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new System.Collections.Generic.List<string>(new string[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }

        /// <summary>
        /// Calls the base validation first, so its messages come before the warning added here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // Only GeneraDocumento counts as a selected operation. Setting NumeraDocumento,
            // RegistraDocumento, RegistraMagazzino or StampaDocumento alone still produces the
            // message, which is added with code -1 as MessageType.Warning.
            if (CurrentState == "Filtri"
                && !this.GeneraDocumento)
            {
                messageList.Add(new MessageItem("Non è stata selezionata nessuna operazione", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Discards any previous list and builds a new one holding exactly one entry made from the
        /// current CriterioTrasformazione, TipoDocumentoDestinazione and ProprietaDestinazione. The
        /// values are read at call time, so they must be set first, for example through
        /// SetCriteriTraformazione with applicaDefault true. Later changes to these properties do
        /// not update the built entry; the method must be called again.
        /// </summary>
        public virtual void CreaListaCriteriTrasformazione()
        {
            this.CriteriTrasformazioneInfoList = new List<CriterioTrasformazioneInfo>();
            // With CriterioTrasformazione 3, TipoDocumentoDestinazione D and ProprietaDestinazione
            // "P1", the list ends up as one info built from (3, D, "P1"). If nothing was set, it
            // is built from (0, the zero enum value, null).
            CriterioTrasformazioneInfo info = new CriterioTrasformazioneInfo(CriterioTrasformazione, TipoDocumentoDestinazione, ProprietaDestinazione);
            this.CriteriTrasformazioneInfoList.Add(info);
        }

        /// <summary>
        /// Keeps the given object in CriteriTrasformazioneEDI and copies settings out of it.
        /// ProprietaOrigine and GeneraCommentoAutomatico are always copied. The destination
        /// property and the five operation flags are copied only when applicaDefault is true.
        /// GeneraDocumento is never touched.
        /// </summary>
        public virtual void SetCriteriTraformazione(CriteriTrasformazione criteriTrasformazione, Boolean applicaDefault)
        {
            // The reference is stored before any of its members is read, so a null argument leaves
            // CriteriTrasformazioneEDI null and then throws NullReferenceException on the next
            // line, with no other property changed.
            CriteriTrasformazioneEDI = criteriTrasformazione;
            this.ProprietaOrigine = criteriTrasformazione.ProprietaOrigine;
            // When false, ProprietaDestinazione, WarningBloccanti and the four operation flags
            // keep the values the user set.
            if (applicaDefault)
            {
                this.ProprietaDestinazione = criteriTrasformazione.ProprietaDestinazione;
                this.WarningBloccanti = criteriTrasformazione.WarningBloccanti;
                this.NumeraDocumento = criteriTrasformazione.NumeraDocumento;
                this.RegistraDocumento = criteriTrasformazione.RegistraDocumento;
                this.RegistraMagazzino = criteriTrasformazione.RegistraMagazzino;
                this.StampaDocumento = criteriTrasformazione.StampaDocumento;
            }

            // Placed outside the applicaDefault block on purpose of position: it runs on every
            // call, and its plain setter raises no notification.
            this.GeneraCommentoAutomatico = criteriTrasformazione.GeneraCommentoAutomatico;
        }

        /// <summary>
        /// Copies the four operation flags only. It does not store the argument in the
        /// OperazioniDocumenti property and leaves GeneraDocumento and WarningBloccanti as they
        /// are. A null argument throws on the first line before any flag changes.
        /// </summary>
        public void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
        {
            this.NumeraDocumento = operazioniDocumento.NumeraDocumento;
            this.RegistraDocumento = operazioniDocumento.RegistraDocumento;
            this.RegistraMagazzino = operazioniDocumento.RegistraMagazzino;
            this.StampaDocumento = operazioniDocumento.StampaDocumento;
        }

        /// <summary>
        /// Joins the IdDoc values of the given list into one comma-separated string; it uses only
        /// the argument, not any property of this entity.
        /// </summary>
        public String GeneraElencoIdDocDaStampare(List<ElencoDocumentiDaStampare> elencoIdDoc)
        {
            String elenco = string.Empty;
            // A null list throws here. An empty list skips the loop and returns the empty string.
            if (elencoIdDoc.Count > 0)
            {
                foreach (var item in elencoIdDoc)
                {
                    // Whether the accumulated text is still blank, rather than an index, decides
                    // if a separator is needed, so the first item is written with no leading
                    // comma.
                    if(string.IsNullOrWhiteSpace(elenco))
                    {
                        elenco = item.IdDoc.ToString();
                    }
                    else
                    {
                        // Appends ", " and the next id each time. For IdDoc values 12, 15 and 20,
                        // the text grows from "12" to "12, 15" and then "12, 15, 20".
                        elenco = elenco + ", " + item.IdDoc.ToString();
                    }
                }
            }

            // Only returns the text; storing it, for example in ElencoIdDocGenerati, is up to the
            // caller.
            return elenco;
        }

    }
}
