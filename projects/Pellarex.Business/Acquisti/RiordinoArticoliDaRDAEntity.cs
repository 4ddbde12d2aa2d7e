/*
 * Holds the settings for turning procurement requests into up to three destination documents: the
 * base-class destination plus a second and third tier. Each tier has its own criterion id,
 * destination type, origin and destination properties and numbering, registering, printing and
 * blocking-warning flags. Most setters compare the new value with the backing field and raise
 * changing and changed notifications only when it differs. SetCriteriTraformazione2 and
 * SetCriteriTraformazione3 fill a tier from a CriteriTrasformazione object or reset it.
 * CreaListaCriteriTrasformazione appends an info entry for each tier with a nonzero criterion id
 * after the base entries, and OnIsValid checks in the "Filtri" state that the tiers' origin
 * properties agree.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RiordinoArticoliDaRDAEntity : DocumentMorphingEntity
    {
        /// <summary>
        /// Backs the overridden TipoDocumentoDestinazione, so the primary destination type lives in
        /// this class's field rather than being passed to the base implementation.
        /// </summary>
        private TipologiaDocumento mTipoDocumentoDestinazione;
        /// <summary>
        /// Destination types for the second and third tiers; CreaListaCriteriTrasformazione passes
        /// them to the info entries it builds for those tiers.
        /// </summary>
        private TipologiaDocumento mTipoDocumentoDestinazione2;
        private TipologiaDocumento mTipoDocumentoDestinazione3;

        private bool mReperisciFornitoriDaProdottiFornitori;
        /// <summary>
        /// Unlike most fields here, these two are set through plain properties that raise no change
        /// notifications.
        /// </summary>
        private bool mGeneraCommentoAutomatico2;
        private bool mGeneraCommentoAutomatico3;

        private string mRepartoRDA;
        /// <summary>
        /// Criterion ids for tiers 2 and 3. The int default of zero means a tier is left out of
        /// CreaListaCriteriTrasformazione until a nonzero id is assigned.
        /// </summary>
        private int mCriterioTrasformazione2;
        private int mCriterioTrasformazione3;
        /// <summary>
        /// Copied from a CriteriTrasformazione object by the SetCriteriTraformazione methods.
        /// OnIsValid compares the origin values against the base ProprietaOrigine.
        /// </summary>
        private string mProprietaOrigine2;
        private string mProprietaOrigine3;
        private string mProprietaDestinazione2;
        private string mProprietaDestinazione3;
        /// <summary>
        /// Numbering classes for tiers 2 and 3. Neither the SetCriteriTraformazione methods nor
        /// CreaListaCriteriTrasformazione assigns or reads them, so they change only through their
        /// own properties.
        /// </summary>
        private string mClasseNumerazioneDestinazione2;
        private string mClasseNumerazioneDestinazione3;
        private bool mWarningBloccanti2;
        private bool mWarningBloccanti3;
        private bool mGeneraDocumento2;
        private bool mNumeraDocumento2;
        private bool mRegistraDocumento2;
        private bool mStampaDocumento2;
        private bool mGeneraDocumento3;
        private bool mNumeraDocumento3;
        private bool mRegistraDocumento3;
        private bool mStampaDocumento3;

        /// <summary>
        /// Delivery-date and article range bounds. Unset dates keep DateTime.MinValue and unset
        /// strings stay null.
        /// </summary>
        private DateTime mDataPresuntaConsegnaDa;
        private DateTime mDataPresuntaConsegnaA;
        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;
        private string mClasseOrdine;
        private short mStatoOrdine;
        private int mPriorita;
        private bool mConsideraFornitoreRigaOrdine;

        /// <summary>
        /// Stays null until something assigns it; the constructor does not create a list.
        /// </summary>
        private List<RiordinoDatiModificabili> mDatiModificabili;
        private TempTable mDocumentMorphingDocumenti;
        /// <summary>
        /// Input dates marked NoTemplate on their properties; like the other DateTime fields they
        /// start at DateTime.MinValue.
        /// </summary>
        private DateTime mDataRegistrazioneInput;
        private DateTime mDataPresuntaConsegnaRichiestaInput;
        private DateTime mDataPresuntaConsegnaConfermataInput;


        public RiordinoArticoliDaRDAEntity()
        {
            // Runs only for instances created in code. DataContractSerializer builds objects
            // without calling constructors, so this assignment does not happen on deserialization.
            this.IsFatturazione = false;
        }

        /// <summary>
        /// Forwards unchanged to the base property. The override exists only to attach the
        /// serialization, parameter and dynamic-date attributes for this entity, here with an
        /// AppDate default.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public override DateTime DataDocumentoDa
        {
            get
            {
                return base.DataDocumentoDa;
            }

            set
            {
                base.DataDocumentoDa = value;
            }
        }

        /// <summary>
        /// Same pass-through as DataDocumentoDa, but declaring NextWeek as its dynamic-date
        /// default.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.NextWeek)]
        public override DateTime DataDocumentoA
        {
            get
            {
                return base.DataDocumentoA;
            }

            set
            {
                base.DataDocumentoA = value;
            }
        }

        /// <summary>
        /// The origin type is fixed. The getter always returns RichiestaApprovvigionamento and the
        /// setter discards its value, so any assignment, including one made during deserialization,
        /// has no effect.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumentoOrigine
        {
            get
            {
                return TipologiaDocumento.RichiestaApprovvigionamento;
            }

            set
            {
            }
        }

        /// <summary>
        /// The override keeps the destination type in this class's own field and never calls the
        /// base getter or setter.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "TipoDocumentoDestinazione")]
        public override TipologiaDocumento TipoDocumentoDestinazione
        {
            get
            {
                return this.mTipoDocumentoDestinazione;
            }

            set
            {
                // The inequality check means assigning the current value raises neither
                // notification. The changing event fires before the field is updated and the
                // changed event after it, and every notifying setter below follows the same order.
                if (this.mTipoDocumentoDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoDestinazione");
                    this.mTipoDocumentoDestinazione = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoDestinazione");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "TipoDocumentoDestinazione2")]
        public TipologiaDocumento TipoDocumentoDestinazione2
        {
            get
            {
                return this.mTipoDocumentoDestinazione2;
            }

            set
            {
                if (this.mTipoDocumentoDestinazione2 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoDestinazione2");
                    this.mTipoDocumentoDestinazione2 = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoDestinazione2");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "TipoDocumentoDestinazione3")]
        public TipologiaDocumento TipoDocumentoDestinazione3
        {
            get
            {
                return this.mTipoDocumentoDestinazione3;
            }

            set
            {
                if (this.mTipoDocumentoDestinazione3 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoDestinazione3");
                    this.mTipoDocumentoDestinazione3 = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoDestinazione3");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "ReperisciFornitoriDaProdottiFornitori")]
        public bool ReperisciFornitoriDaProdottiFornitori
        {
            get
            {
                return this.mReperisciFornitoriDaProdottiFornitori;
            }

            set
            {
                if (this.mReperisciFornitoriDaProdottiFornitori != value)
                {
                    this.RaiseNotifyPropertyChanging("ReperisciFornitoriDaProdottiFornitori");
                    this.mReperisciFornitoriDaProdottiFornitori = value;
                    this.RaiseNotifyPropertyChanged("ReperisciFornitoriDaProdottiFornitori");
                }
            }
        }

        /// <summary>
        /// These auto-properties raise no notifications. Neither SetOperazioniDocumenti method
        /// assigns OperazioniDocumenti2 or OperazioniDocumenti3; those methods only copy flags out
        /// of the object they receive.
        /// </summary>
        [DataMember]
        public string DatiCreazioneDocumentoRiordino { get; set; }
        [DataMember]
        public OperazioniDocumenti OperazioniDocumenti2 { get; set; }
        [DataMember]
        public OperazioniDocumenti OperazioniDocumenti3 { get; set; }
        /// <summary>
        /// The protected setters mean outside callers can change these only through
        /// SetCriteriTraformazione2 and SetCriteriTraformazione3, which store the whole criterion
        /// object or null.
        /// </summary>
        [DataMember]
        public CriteriTrasformazione CriteriTrasformazione2EDI { get; protected set; }
        [DataMember]
        public CriteriTrasformazione CriteriTrasformazione3EDI { get; protected set; }

        /// <summary>
        /// SetCriteriTraformazione2 assigns this value but raises no notification for it, unlike
        /// the other tier-2 fields it sets.
        /// </summary>
        [DataMember]
        public bool GeneraCommentoAutomatico2
        {
            get { return this.mGeneraCommentoAutomatico2; }
            set { this.mGeneraCommentoAutomatico2 = value; }
        }

        [DataMember]
        public bool GeneraCommentoAutomatico3
        {
            get { return this.mGeneraCommentoAutomatico3; }
            set { this.mGeneraCommentoAutomatico3 = value; }
        }

        /// <summary>
        /// The empty Name in DataParameter matches several other parameters in this class. Only the
        /// group differs between them.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public string RepartoRDA
        {
            get
            {
                return this.mRepartoRDA;
            }

            set
            {
                if (this.mRepartoRDA != value)
                {
                    this.RaiseNotifyPropertyChanging("RepartoRDA");
                    this.mRepartoRDA = value;
                    this.RaiseNotifyPropertyChanged("RepartoRDA");
                }
            }
        }
        /// <summary>
        /// Zero makes CreaListaCriteriTrasformazione skip tier 2. Any other value, including a
        /// negative one, adds a tier-2 entry that uses this id.
        /// </summary>
        [DataMember]
        public int CriterioTrasformazione2
        {
            get
            {
                return this.mCriterioTrasformazione2;
            }

            set
            {
                if (this.mCriterioTrasformazione2 != value)
                {
                    this.RaiseNotifyPropertyChanging("CriterioTrasformazione2");
                    this.mCriterioTrasformazione2 = value;
                    this.RaiseNotifyPropertyChanged("CriterioTrasformazione2");
                }
            }
        }
        [DataMember]
        public int CriterioTrasformazione3
        {
            get
            {
                return this.mCriterioTrasformazione3;
            }

            set
            {
                if (this.mCriterioTrasformazione3 != value)
                {
                    this.RaiseNotifyPropertyChanging("CriterioTrasformazione3");
                    this.mCriterioTrasformazione3 = value;
                    this.RaiseNotifyPropertyChanged("CriterioTrasformazione3");
                }
            }
        }
        /// <summary>
        /// StringLen(10) only declares a limit; the setter stores longer strings unchanged.
        /// OnIsValid treats null and empty alike when it decides whether tier 2 or tier 3 is in
        /// use.
        /// </summary>
        [StringLen(10)]
        [DataMember]
        public string ProprietaOrigine2
        {
            get
            {
                return this.mProprietaOrigine2;
            }

            set
            {
                if (this.mProprietaOrigine2 != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaOrigine2");
                    this.mProprietaOrigine2 = value;
                    this.RaiseNotifyPropertyChanged("ProprietaOrigine2");
                }
            }
        }
        [StringLen(10)]
        [DataMember]
        public string ProprietaOrigine3
        {
            get
            {
                return this.mProprietaOrigine3;
            }

            set
            {
                if (this.mProprietaOrigine3 != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaOrigine3");
                    this.mProprietaOrigine3 = value;
                    this.RaiseNotifyPropertyChanged("ProprietaOrigine3");
                }
            }
        }
        /// <summary>
        /// Passed as the third constructor argument of the tier-2 CriterioTrasformazioneInfo in
        /// CreaListaCriteriTrasformazione.
        /// </summary>
        [StringLen(10)]
        [DataMember]
        public string ProprietaDestinazione2
        {
            get
            {
                return this.mProprietaDestinazione2;
            }

            set
            {
                if (this.mProprietaDestinazione2 != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaDestinazione2");
                    this.mProprietaDestinazione2 = value;
                    this.RaiseNotifyPropertyChanged("ProprietaDestinazione2");
                }
            }
        }
        [StringLen(10)]
        [DataMember]
        public string ProprietaDestinazione3
        {
            get
            {
                return this.mProprietaDestinazione3;
            }

            set
            {
                if (this.mProprietaDestinazione3 != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaDestinazione3");
                    this.mProprietaDestinazione3 = value;
                    this.RaiseNotifyPropertyChanged("ProprietaDestinazione3");
                }
            }
        }
        /// <summary>
        /// The setter accepts any value without checks and is not touched by
        /// SetCriteriTraformazione2.
        /// </summary>
        [StringLen(10)]
        [DataMember]
        public string ClasseNumerazioneDestinazione2
        {
            get
            {
                return this.mClasseNumerazioneDestinazione2;
            }

            set
            {
                if (this.mClasseNumerazioneDestinazione2 != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneDestinazione2");
                    this.mClasseNumerazioneDestinazione2 = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneDestinazione2");
                }
            }
        }
        [StringLen(10)]
        [DataMember]
        public string ClasseNumerazioneDestinazione3
        {
            get
            {
                return this.mClasseNumerazioneDestinazione3;
            }

            set
            {
                if (this.mClasseNumerazioneDestinazione3 != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneDestinazione3");
                    this.mClasseNumerazioneDestinazione3 = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneDestinazione3");
                }
            }
        }
        /// <summary>
        /// Filled from CriteriTrasformazione.WarningBloccanti by SetCriteriTraformazione2.
        /// CreaListaCriteriTrasformazione does not copy it into the tier-2 info entry.
        /// </summary>
        [DataParameter(Group = "Selezioni", Name = "")]
        [DataMember]
        public bool WarningBloccanti2
        {
            get
            {
                return this.mWarningBloccanti2;
            }

            set
            {
                if (this.mWarningBloccanti2 != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti2");
                    this.mWarningBloccanti2 = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti2");
                }
            }
        }
        [DataParameter(Group = "Selezioni", Name = "")]
        [DataMember]
        public bool WarningBloccanti3
        {
            get
            {
                return this.mWarningBloccanti3;
            }

            set
            {
                if (this.mWarningBloccanti3 != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti3");
                    this.mWarningBloccanti3 = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti3");
                }
            }
        }
        /// <summary>
        /// Neither SetCriteriTraformazione2 nor CreaListaCriteriTrasformazione reads or writes this
        /// flag; it changes only through this setter.
        /// </summary>
        [DataMember]
        public bool GeneraDocumento2
        {
            get
            {
                return this.mGeneraDocumento2;
            }

            set
            {
                if (this.mGeneraDocumento2 != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraDocumento2");
                    this.mGeneraDocumento2 = value;
                    this.RaiseNotifyPropertyChanged("GeneraDocumento2");
                }
            }
        }
        /// <summary>
        /// Can be overwritten both by SetCriteriTraformazione2 and by SetOperazioniDocumenti2, so
        /// the last of those calls wins. CreaListaCriteriTrasformazione copies it into the tier-2
        /// info entry.
        /// </summary>
        [DataParameter(Group = "Selezioni", Name = "")]
        [DataMember]
        public bool NumeraDocumento2
        {
            get
            {
                return this.mNumeraDocumento2;
            }

            set
            {
                if (this.mNumeraDocumento2 != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeraDocumento2");
                    this.mNumeraDocumento2 = value;
                    this.RaiseNotifyPropertyChanged("NumeraDocumento2");
                }
            }
        }
        [DataParameter(Group = "Selezioni", Name = "")]
        [DataMember]
        public bool RegistraDocumento2
        {
            get
            {
                return this.mRegistraDocumento2;
            }

            set
            {
                if (this.mRegistraDocumento2 != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistraDocumento2");
                    this.mRegistraDocumento2 = value;
                    this.RaiseNotifyPropertyChanged("RegistraDocumento2");
                }
            }
        }
        /// <summary>
        /// Unlike NumeraDocumento2 and RegistraDocumento2 it carries no DataParameter attribute,
        /// though it is copied into the tier-2 info entry the same way.
        /// </summary>
        [DataMember]
        public bool StampaDocumento2
        {
            get
            {
                return this.mStampaDocumento2;
            }

            set
            {
                if (this.mStampaDocumento2 != value)
                {
                    this.RaiseNotifyPropertyChanging("StampaDocumento2");
                    this.mStampaDocumento2 = value;
                    this.RaiseNotifyPropertyChanged("StampaDocumento2");
                }
            }
        }
        /// <summary>
        /// Like GeneraDocumento2, this is left alone by SetCriteriTraformazione3 and
        /// CreaListaCriteriTrasformazione.
        /// </summary>
        [DataMember]
        public bool GeneraDocumento3
        {
            get
            {
                return this.mGeneraDocumento3;
            }

            set
            {
                if (this.mGeneraDocumento3 != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraDocumento3");
                    this.mGeneraDocumento3 = value;
                    this.RaiseNotifyPropertyChanged("GeneraDocumento3");
                }
            }
        }
        /// <summary>
        /// Written by both SetCriteriTraformazione3 and SetOperazioniDocumenti3; whichever runs
        /// later decides the value passed to the tier-3 info entry.
        /// </summary>
        [DataParameter(Group = "Selezioni", Name = "")]
        [DataMember]
        public bool NumeraDocumento3
        {
            get
            {
                return this.mNumeraDocumento3;
            }

            set
            {
                if (this.mNumeraDocumento3 != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeraDocumento3");
                    this.mNumeraDocumento3 = value;
                    this.RaiseNotifyPropertyChanged("NumeraDocumento3");
                }
            }
        }
        [DataParameter(Group = "Selezioni", Name = "")]
        [DataMember]
        public bool RegistraDocumento3
        {
            get
            {
                return this.mRegistraDocumento3;
            }

            set
            {
                if (this.mRegistraDocumento3 != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistraDocumento3");
                    this.mRegistraDocumento3 = value;
                    this.RaiseNotifyPropertyChanged("RegistraDocumento3");
                }
            }
        }
        [DataMember]
        public bool StampaDocumento3
        {
            get
            {
                return this.mStampaDocumento3;
            }

            set
            {
                if (this.mStampaDocumento3 != value)
                {
                    this.RaiseNotifyPropertyChanging("StampaDocumento3");
                    this.mStampaDocumento3 = value;
                    this.RaiseNotifyPropertyChanged("StampaDocumento3");
                }
            }
        }

        /// <summary>
        /// DynamicDateValues.None is declared as the default, so unless set the field keeps
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataPresuntaConsegnaDa
        {
            get
            {
                return this.mDataPresuntaConsegnaDa;
            }

            set
            {
                if (this.mDataPresuntaConsegnaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa");
                    this.mDataPresuntaConsegnaDa = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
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
        /// StringLen(50) is declaration only; the setter does not trim or reject longer codes.
        /// </summary>
        [StringLen(50)]
        [DataMember]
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
        [StringLen(50)]
        [DataMember]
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
        /// Declares a 1024-character limit, which the setter does not enforce.
        /// </summary>
        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group = "Impostazioni", Name = "")]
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
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "Impostazioni", Name = "")]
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
        /// Stored as a short. Any value, including zero or negatives, is accepted without range
        /// checks.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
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
                    this.mStatoOrdine = value;
                    this.RaiseNotifyPropertyChanged("StatoOrdine");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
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
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public bool ConsideraFornitoreRigaOrdine
        {
            get
            {
                return this.mConsideraFornitoreRigaOrdine;
            }

            set
            {
                if (this.mConsideraFornitoreRigaOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraFornitoreRigaOrdine");
                    this.mConsideraFornitoreRigaOrdine = value;
                    this.RaiseNotifyPropertyChanged("ConsideraFornitoreRigaOrdine");
                }
            }
        }

        /// <summary>
        /// A plain property without notifications. It returns null until a list is assigned, and
        /// the caller's list instance is stored as is.
        /// </summary>
        [DataMember]
        public List<RiordinoDatiModificabili> DatiModificabili
        {
            get { return mDatiModificabili; }
            set { this.mDatiModificabili = value; }
        }
        [DataMember]
        public TempTable DocumentMorphingDocumenti
        {
            get
            {
                return this.mDocumentMorphingDocumenti;
            }

            set
            {
                // The casts to object force a reference comparison, bypassing any equality
                // operator TempTable may define. Reassigning the same instance raises nothing,
                // while a different instance with identical contents still raises both
                // notifications.
                if ((object)this.mDocumentMorphingDocumenti != (object)value)
                {
                    this.RaiseNotifyPropertyChanging("DocumentMorphingDocumenti");
                    this.mDocumentMorphingDocumenti = value;
                    this.RaiseNotifyPropertyChanged("DocumentMorphingDocumenti");
                }
            }
        }

        /// <summary>
        /// NoTemplate-marked input dates; otherwise they use the same notify-on-change setter as
        /// the rest.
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
        [DataMember]
        [NoTemplate]
        public DateTime DataPresuntaConsegnaRichiestaInput
        {
            get
            {
                return this.mDataPresuntaConsegnaRichiestaInput;
            }

            set
            {
                if (this.mDataPresuntaConsegnaRichiestaInput != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaRichiestaInput");
                    this.mDataPresuntaConsegnaRichiestaInput = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaRichiestaInput");
                }
            }
        }
        [DataMember]
        [NoTemplate]
        public DateTime DataPresuntaConsegnaConfermataInput
        {
            get
            {
                return this.mDataPresuntaConsegnaConfermataInput;
            }

            set
            {
                if (this.mDataPresuntaConsegnaConfermataInput != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaConfermataInput");
                    this.mDataPresuntaConsegnaConfermataInput = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaConfermataInput");
                }
            }
        }

        /// <summary>
        /// A non-null criterion overwrites tier 2's origin and destination properties and the
        /// numbering, blocking-warning, registering, printing and comment flags, and is kept in
        /// CriteriTrasformazione2EDI. Null clears these to empty strings and false.
        /// CriterioTrasformazione2, TipoDocumentoDestinazione2, ClasseNumerazioneDestinazione2 and
        /// GeneraDocumento2 are left untouched either way.
        /// </summary>
        public void SetCriteriTraformazione2(CriteriTrasformazione criteriTrasformazione)
        {
            if (criteriTrasformazione != null)
            {
                this.CriteriTrasformazione2EDI = criteriTrasformazione;
                // Each assignment goes through the property setter, so only fields whose value
                // actually changes raise notifications. For example, if ProprietaOrigine2 already
                // equals the incoming value, nothing is raised for it.
                this.ProprietaOrigine2 = criteriTrasformazione.ProprietaOrigine;
                this.ProprietaDestinazione2 = criteriTrasformazione.ProprietaDestinazione;
                this.NumeraDocumento2 = criteriTrasformazione.NumeraDocumento;
                this.WarningBloccanti2 = criteriTrasformazione.WarningBloccanti;
                this.RegistraDocumento2 = criteriTrasformazione.RegistraDocumento;
                this.StampaDocumento2 = criteriTrasformazione.StampaDocumento;
                this.GeneraCommentoAutomatico2 = criteriTrasformazione.GeneraCommentoAutomatico;
            }
            else
            {
                // Reset uses string.Empty rather than null, so after a reset OnIsValid treats tier
                // 2 as unused.
                this.CriteriTrasformazione2EDI = null;
                this.ProprietaOrigine2 = string.Empty;
                this.ProprietaDestinazione2 = string.Empty;
                this.NumeraDocumento2 = false;
                this.WarningBloccanti2 = false;
                this.RegistraDocumento2 = false;
                this.StampaDocumento2 = false;
                this.GeneraCommentoAutomatico2 = false;
            }
        }
        /// <summary>
        /// The argument must not be null; its first member read would throw NullReferenceException.
        /// Only the numbering, registering and printing flags change, while WarningBloccanti2,
        /// GeneraCommentoAutomatico2 and the properties keep their values.
        /// </summary>
        public void SetOperazioniDocumenti2(OperazioniDocumenti operazioniDocumento)
        {
            this.NumeraDocumento2 = operazioniDocumento.NumeraDocumento;
            this.RegistraDocumento2 = operazioniDocumento.RegistraDocumento;
            this.StampaDocumento2 = operazioniDocumento.StampaDocumento;
        }
        /// <summary>
        /// Tier-3 counterpart of SetCriteriTraformazione2, with the same copy-or-reset rules and
        /// the same fields left untouched.
        /// </summary>
        public void SetCriteriTraformazione3(CriteriTrasformazione criteriTrasformazione)
        {
            if (criteriTrasformazione != null)
            {
                this.CriteriTrasformazione3EDI = criteriTrasformazione;
                this.ProprietaOrigine3 = criteriTrasformazione.ProprietaOrigine;
                this.ProprietaDestinazione3 = criteriTrasformazione.ProprietaDestinazione;
                this.NumeraDocumento3 = criteriTrasformazione.NumeraDocumento;
                this.WarningBloccanti3 = criteriTrasformazione.WarningBloccanti;
                this.RegistraDocumento3 = criteriTrasformazione.RegistraDocumento;
                this.StampaDocumento3 = criteriTrasformazione.StampaDocumento;
                this.GeneraCommentoAutomatico3 = criteriTrasformazione.GeneraCommentoAutomatico;
            }
            else
            {
                // Empty strings here make OnIsValid take the branch that compares only the base
                // and tier-2 origins.
                this.CriteriTrasformazione3EDI = null;
                this.ProprietaOrigine3 = string.Empty;
                this.ProprietaDestinazione3 = string.Empty;
                this.NumeraDocumento3 = false;
                this.WarningBloccanti3 = false;
                this.RegistraDocumento3 = false;
                this.StampaDocumento3 = false;
                this.GeneraCommentoAutomatico3 = false;
            }

        }

        /// <summary>
        /// Requires a non-null argument and overwrites only the three tier-3 operation flags.
        /// </summary>
        public void SetOperazioniDocumenti3(OperazioniDocumenti operazioniDocumento)
        {
            this.NumeraDocumento3 = operazioniDocumento.NumeraDocumento;
            this.RegistraDocumento3 = operazioniDocumento.RegistraDocumento;
            this.StampaDocumento3 = operazioniDocumento.StampaDocumento;
        }

        /// <summary>
        /// Copies the three purchase supplier types into the base's TipoFornitore1 to
        /// TipoFornitore3. A null argument throws on the first read.
        /// </summary>
        public void SetFornitoreAcquisto(ProprietaDocumentoOperativo proprietaDocumento)
        {
            base.TipoFornitore1 = proprietaDocumento.TipoFornitoreAcquisto1;
            base.TipoFornitore2 = proprietaDocumento.TipoFornitoreAcquisto2;
            base.TipoFornitore3 = proprietaDocumento.TipoFornitoreAcquisto3;
        }

        /// <summary>
        /// Lets the base fill CriteriTrasformazioneInfoList first, then appends tier 2 and then
        /// tier 3, so their entries always follow the base entries in that order. For example, with
        /// CriterioTrasformazione2 = 0 and CriterioTrasformazione3 = 5, only one extra entry is
        /// appended, built from id 5, TipoDocumentoDestinazione3 and ProprietaDestinazione3.
        /// </summary>
        public override void CreaListaCriteriTrasformazione()
        {
            base.CreaListaCriteriTrasformazione();
            if (this.CriterioTrasformazione2 != 0)
            {
                // The constructor takes the criterion id, the destination type and the destination
                // property. The operation flags are then copied from the tier-2 properties, so
                // calling SetOperazioniDocumenti2 afterwards does not change an entry already
                // added.
                CriterioTrasformazioneInfo _CriterioTrasformazioneInfoRiga2 = new CriterioTrasformazioneInfo(this.CriterioTrasformazione2, this.TipoDocumentoDestinazione2, this.ProprietaDestinazione2);
                _CriterioTrasformazioneInfoRiga2.NumeraDocumento = NumeraDocumento2;
                _CriterioTrasformazioneInfoRiga2.RegistraDocumento = RegistraDocumento2;
                _CriterioTrasformazioneInfoRiga2.StampaDocumento = StampaDocumento2;
                // The transport-sheet print is forced off for tier entries whatever other settings
                // hold. WarningBloccanti2 and ClasseNumerazioneDestinazione2 are not carried into
                // the entry.
                _CriterioTrasformazioneInfoRiga2.StampaSchedaTrasporto = false;
                this.CriteriTrasformazioneInfoList.Add(_CriterioTrasformazioneInfoRiga2);
            }
            if (this.CriterioTrasformazione3 != 0)
            {
                // Built exactly like the tier-2 entry but from the tier-3 id, destination type and
                // property.
                CriterioTrasformazioneInfo _CriterioTrasformazioneInfoRiga3 = new CriterioTrasformazioneInfo(this.CriterioTrasformazione3, this.TipoDocumentoDestinazione3, this.ProprietaDestinazione3);
                _CriterioTrasformazioneInfoRiga3.NumeraDocumento = NumeraDocumento3;
                _CriterioTrasformazioneInfoRiga3.RegistraDocumento = RegistraDocumento3;
                _CriterioTrasformazioneInfoRiga3.StampaDocumento = StampaDocumento3;
                _CriterioTrasformazioneInfoRiga3.StampaSchedaTrasporto = false;
                this.CriteriTrasformazioneInfoList.Add(_CriterioTrasformazioneInfoRiga3);
            }
        }
        /// <summary>
        /// Base validation runs first, so its messages come before any added here. The
        /// origin-property check happens only when CurrentState is exactly "Filtri" (ordinal,
        /// case-sensitive), and every other state adds nothing.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            switch (this.CurrentState)
            {
                case "Filtri":
                    // When both tier origins are set, all three values must match. For example,
                    // base "A", tier 2 "A" and tier 3 "B" fails, so one error message is added
                    // with code -1.
                    if ((!string.IsNullOrEmpty(this.ProprietaOrigine2)) && (!string.IsNullOrEmpty(this.ProprietaOrigine3)))
                    {
                        if ((base.ProprietaOrigine != this.ProprietaOrigine2) || (this.ProprietaOrigine2 != this.ProprietaOrigine3) || (base.ProprietaOrigine != this.ProprietaOrigine3))
                        {
                            messageList.Add(new MessageItem("Le Proprietà di Origine dei Criteri di Trasformazione inseriti devono essere uguali", -1, MessageType.Error));
                        }
                    }
                    else if ((!string.IsNullOrEmpty(this.ProprietaOrigine2)) && (string.IsNullOrEmpty(this.ProprietaOrigine3)))
                    {
                        // The != comparison is ordinal and case-sensitive, so "abc" and "ABC"
                        // differ, and a null base ProprietaOrigine never matches a non-empty
                        // tier-2 value.
                        if ((base.ProprietaOrigine != this.ProprietaOrigine2))
                        {
                            messageList.Add(new MessageItem("Le Proprietà di Origine dei Criteri di Trasformazione inseriti devono essere uguali", -1, MessageType.Error));
                        }
                    }
                    // Only a single error message is added per validation, even when more than one
                    // pair of origins differs.
                    break;
                default:
                    break;
            }
        }


    }
}
