/*
 * Carries the filters, options and working tables of a process whose entity states are the six
 * names returned by GetEntityStates. Most properties share one setter pattern: when != finds a
 * difference, it raises a changing notification, stores the value and raises a changed
 * notification, and the Prop constants repeat eight of those names for code that compares them.
 * OnIsValid checks the entity only while its current state is "Impostazioni". It then requires
 * GeneraDocumento plus a non-blank destination property and destination numbering class.
 * SetOperazioniDocumenti copies three operation flags from another object, and
 * GeneraElencoIdDocDaStampare joins a list of document ids into one comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Only DataMember members take part in DataContract serialization. ClasseNumerazioneInput,
    /// ProprietaInput, ListaControlloPositivo and EsitoNegativo lack it, so their values are left
    /// out of the serialized form.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class GenerazioneOrdiniFatturazioneEntity : AbstractWizardEntity
    {
        #region Nomi delle proprieta'
        // Nomi delle proprietà che il manager confronta con la proprietà cambiata.
        public const string PropCommessa = "Commessa";
        /// <summary>
        /// Each constant, together with PropCommessa above, equals the exact string its setter
        /// passes to RaiseNotifyPropertyChanged, for example "GeneraDocumento". Renaming a property
        /// without updating both leaves comparisons against these constants never matching.
        /// </summary>
        public const string PropGeneraDocumento = "GeneraDocumento";
        public const string PropNumeraDocumento = "NumeraDocumento";
        public const string PropProprietaDestinazione = "ProprietaDestinazione";
        public const string PropProprietaInput = "ProprietaInput";
        public const string PropProprietaOrigine = "ProprietaOrigine";
        public const string PropRegistraDocumento = "RegistraDocumento";
        public const string PropStampaDocumento = "StampaDocumento";
        #endregion

        /// <summary>
        /// None of the fields is initialised, so a new entity holds 0 in its ints, null in its
        /// strings, tables and list, false in its bools and default(DateTime) in its dates.
        /// </summary>
        private int mIdAnagrafica;
        private string mCategoriaCliente;
        private string mProprietaOrigine;
        private string mProprietaDestinazione;
        private string mClasseNumerazioneDestinazione;
        private int mAgente;
        private DateTime mDataDecorrenzaDa;
        private DateTime mDataDecorrenzaA;
        private DateTime mDataRegistrazioneA;
        private DateTime mDataRegistrazioneDa;
        private DateTime mDataScadenzaDa;
        private DateTime mDataScadenzaA;
        private string mNumeroContrattoDa;
        private string mNumeroContrattoA;
        private bool mConsideraContrattiAperti;
        private bool mConsideraContrattiParzialmenteFatturati;
        private string mTipologiaContratto;
        /// <summary>
        /// An enum field starts at its zero value until TipoDocumentoPrepagati is assigned.
        /// </summary>
        private TipoOrdinePrepagati mTipoDocumentoPrepagati;
        private string mCommessa;
        private string mSottocommessa;
        private string mCausaleAnalitica;
        private string mClasseContratto;

        private bool mInserimentoRigaNotaValidita;

        private DateTime mDataDocumento;
        private DateTime mDataRegistrazione;

        // Opzioni operazioni
        private bool mGeneraDocumento;
        /// <summary>
        /// These three flags are the ones SetOperazioniDocumenti overwrites as a group;
        /// mGeneraDocumento is changed only through its own property.
        /// </summary>
        private bool mNumeraDocumento;
        private bool mRegistraDocumento;
        private bool mStampaDocumento;

        // Opzioni controllo
        private bool mWarningBloccanti;
        /// <summary>
        /// mWarningBloccanti and mIncludiClienteFidoBloccato are plain flags that no method in this
        /// class reads.
        /// </summary>
        private bool mIncludiClienteFidoBloccato;

        /// <summary>
        /// The three input fields are separate from ProprietaDestinazione and
        /// ClasseNumerazioneDestinazione, and nothing in this class copies values between them.
        /// </summary>
        private DateTime mDataDocumentoInput;
        private string mClasseNumerazioneInput;
        private string mProprietaInput;
        
        private bool mListaControllo;

        /// <summary>
        /// The positive control list and positive outcome are typed TempTable, while the contract
        /// selection, simulation and both negative lists are TempTable1N, so the two kinds are not
        /// interchangeable here.
        /// </summary>
        private EstroAF.TempTable1N mTabellaContratti;
        private EstroAF.TempTable1N mSimulazione;
        private EstroAF.TempTable mListaControlloPositivo;
        private EstroAF.TempTable1N mListaControlloNegativo;
        private EstroAF.TempTable mEsitoPositivo;
        private EstroAF.TempTable1N mEsitoNegativo;

        /// <summary>
        /// Stays null until something assigns DatiModificabili, because the constructor does not
        /// create the list.
        /// </summary>
        private List<GenerazioneOrdiniFatturazioneDatiModificabili> mDatiModificabili;

        /// <summary>
        /// Only chains to the base constructor. Since GeneraDocumento starts false, a new entity
        /// validated in the "Impostazioni" state always gets the "no operation selected" error
        /// until that flag is set.
        /// </summary>
        public GenerazioneOrdiniFatturazioneEntity() : base()
        {
        }

        #region Proprieta' IN TESTA
        /// <summary>
        /// These auto-properties raise no change notifications when assigned, unlike the backed
        /// properties below.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }
        [DataMember]
        public string TabellaSelezioni { get; set; }
        [DataMember]
        public string DatiCreazioneDocumentoGenerazioneOrdiniFatturazione { get; set; }
        [DataMember]
        public List<FormatInfoDocumenti> ListaFormatInfo { get; set; }
        /// <summary>
        /// ElencoIdDocGenerati and ElencoIdDocDaStampare are not touched by
        /// GeneraElencoIdDocDaStampare, which works only on its argument and returns the string
        /// without storing it.
        /// </summary>
        [DataMember]
        public string ElencoIdDocGenerati { get; set; }
        [DataMember]
        public List<ElencoDocumentiDaStampare> ElencoIdDocDaStampare { get; set; }
        [DataMember]
        public short NumeroSconti { get; set; }
        /// <summary>
        /// SetOperazioniDocumenti does not read this property; assigning it here leaves
        /// NumeraDocumento, RegistraDocumento and StampaDocumento as they were.
        /// </summary>
        [DataMember]
        public OperazioniDocumenti OperazioniDocumenti { get; set; }
        #endregion

        #region Impostazioni.Selezione
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                // With int comparison, assigning the value already stored raises nothing. The
                // changing notification always fires before the field changes and the changed one
                // after.
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [StringLen(10)]
        public string CategoriaCliente
        {
            get
            {
                return mCategoriaCliente;
            }
            set
            {
                // String != compares content, so the same text in a new instance is ignored, while
                // null and "" count as different and raise both notifications.
                if (mCategoriaCliente != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaCliente");
                    mCategoriaCliente = value;
                    this.RaiseNotifyPropertyChanged("CategoriaCliente");
                }
            }
        }

        /// <summary>
        /// ProprietaOrigine is the only property here marked Required, yet OnIsValid below does not
        /// test it itself.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [Required]
        [StringLen(10)]
        public string ProprietaOrigine
        {
            get
            {
                return mProprietaOrigine;
            }
            set
            {
                if (mProprietaOrigine != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaOrigine");
                    mProprietaOrigine = value;
                    this.RaiseNotifyPropertyChanged("ProprietaOrigine");
                }
            }
        }

        /// <summary>
        /// In the "Impostazioni" state OnIsValid rejects null, "" and whitespace such as "   " for
        /// this value, reporting the error against the "ProprietaDestinazione" field name.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        public string ProprietaDestinazione
        {
            get
            {
                return mProprietaDestinazione;
            }
            set
            {
                if (mProprietaDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaDestinazione");
                    mProprietaDestinazione = value;
                    this.RaiseNotifyPropertyChanged("ProprietaDestinazione");
                }
            }
        }

        /// <summary>
        /// Validated the same way as ProprietaDestinazione, with the error tied to the
        /// "ClasseNumerazioneDestinazione" field name.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        public string ClasseNumerazioneDestinazione
        {
            get
            {
                return mClasseNumerazioneDestinazione;
            }
            set
            {
                if (mClasseNumerazioneDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneDestinazione");
                    mClasseNumerazioneDestinazione = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneDestinazione");
                }
            }
        }
        
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public int Agente
        {
            get
            {
                return mAgente;
            }
            set
            {
                if (mAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("Agente");
                    mAgente = value;
                    this.RaiseNotifyPropertyChanged("Agente");
                }
            }
        }

        /// <summary>
        /// DataDecorrenzaDa, DataDecorrenzaA and DataRegistrazioneDa are virtual, so a derived
        /// class can replace their accessors, whereas DataRegistrazioneA and the two due-date
        /// bounds cannot be overridden.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public virtual DateTime DataDecorrenzaDa
        {
            get
            {
                return mDataDecorrenzaDa;
            }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind raises no notification and keeps the stored Kind.
                if (mDataDecorrenzaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDecorrenzaDa");
                    mDataDecorrenzaDa = value;
                    this.RaiseNotifyPropertyChanged("DataDecorrenzaDa");
                }
            }
        } 

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public virtual DateTime DataDecorrenzaA
        {
            get
            {
                return mDataDecorrenzaA;
            }
            set
            {
                if (mDataDecorrenzaA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDecorrenzaA");
                    mDataDecorrenzaA = value;
                    this.RaiseNotifyPropertyChanged("DataDecorrenzaA");
                }
            }
        }


        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataRegistrazioneA
        {
            get
            {
                return mDataRegistrazioneA;
            }
            set
            {
                // The Da and A bounds of each range are separate fields; the setters store each
                // one without comparing it with its partner.
                if (mDataRegistrazioneA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    mDataRegistrazioneA = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public virtual DateTime DataRegistrazioneDa
        {
            get
            {
                return mDataRegistrazioneDa;
            }
            set
            {
                if (mDataRegistrazioneDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataScadenzaDa
        {
            get
            {
                return mDataScadenzaDa;
            }
            set
            {
                if (mDataScadenzaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataScadenzaDa");
                    mDataScadenzaDa = value;
                    this.RaiseNotifyPropertyChanged("DataScadenzaDa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataScadenzaA
        {
            get
            {
                return mDataScadenzaA;
            }
            set
            {
                if (mDataScadenzaA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataScadenzaA");
                    mDataScadenzaA = value;
                    this.RaiseNotifyPropertyChanged("DataScadenzaA");
                }
            }
        }

        /// <summary>
        /// Unlike most neighbouring filters, the contract-number bounds carry no DataParameter
        /// attribute.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public string NumeroContrattoDa
        {
            get
            {
                return mNumeroContrattoDa;
            }
            set
            {
                if (mNumeroContrattoDa != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroContrattoDa");
                    mNumeroContrattoDa = value;
                    this.RaiseNotifyPropertyChanged("NumeroContrattoDa");
                }
            }
        }

        [DataMember]
        [StringLen(20)]
        public string NumeroContrattoA
        {
            get
            {
                return mNumeroContrattoA;
            }
            set
            {
                if (mNumeroContrattoA != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroContrattoA");
                    mNumeroContrattoA = value;
                    this.RaiseNotifyPropertyChanged("NumeroContrattoA");
                }
            }
        }


        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public bool ConsideraContrattiAperti
        {
            get
            {
                return mConsideraContrattiAperti;
            }
            set
            {
                // Like every bool property here it starts false, so assigning false to a new
                // entity raises nothing.
                if (mConsideraContrattiAperti != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraContrattiAperti");
                    mConsideraContrattiAperti = value;
                    this.RaiseNotifyPropertyChanged("ConsideraContrattiAperti");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public bool ConsideraContrattiParzialmenteFatturati
        {
            get
            {
                return mConsideraContrattiParzialmenteFatturati;
            }
            set
            {
                if (mConsideraContrattiParzialmenteFatturati != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraContrattiParzialmenteFatturati");
                    mConsideraContrattiParzialmenteFatturati = value;
                    this.RaiseNotifyPropertyChanged("ConsideraContrattiParzialmenteFatturati");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public string TipologiaContratto
        {
            get
            {
                return mTipologiaContratto;
            }
            set
            {
                if (mTipologiaContratto != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaContratto");
                    mTipologiaContratto = value;
                    this.RaiseNotifyPropertyChanged("TipologiaContratto");
                }
            }
        }

        /// <summary>
        /// This is the only DataParameter with a non-empty Name, "TipoPrepagati", which differs
        /// from the property name; the notifications still use "TipoDocumentoPrepagati".
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "TipoPrepagati")]
        public TipoOrdinePrepagati TipoDocumentoPrepagati
        {
            get
            {
                return mTipoDocumentoPrepagati;
            }
            set
            {
                // Enum values compare by their underlying number, so only a different member
                // triggers the notifications.
                if (mTipoDocumentoPrepagati != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoPrepagati");
                    mTipoDocumentoPrepagati = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoPrepagati");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                // The name passed here, "Commessa", is the value of PropCommessa, so code matching
                // on the constant sees this property's changes.
                if (mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public string Sottocommessa
        {
            get
            {
                return mSottocommessa;
            }
            set
            {
                if (mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// Here DataParameter omits the Name argument instead of passing an empty string as its
        /// neighbours do.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public string CausaleAnalitica
        {
            get
            {
                return mCausaleAnalitica;
            }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "Impostazioni", Name = "")]
        public string ClasseContratto
        {
            get
            {
                return mClasseContratto;
            }
            set
            {
                if (mClasseContratto != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseContratto");
                    mClasseContratto = value;
                    this.RaiseNotifyPropertyChanged("ClasseContratto");
                }
            }
        }

        /// <summary>
        /// InserimentoRigaNotaValidita is serialized but carries no DataParameter attribute.
        /// </summary>
        [DataMember]
        public bool InserimentoRigaNotaValidita
        {
            get
            {
                return mInserimentoRigaNotaValidita;
            }
            set
            {
                if (mInserimentoRigaNotaValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("InserimentoRigaNotaValidita");
                    mInserimentoRigaNotaValidita = value;
                    this.RaiseNotifyPropertyChanged("InserimentoRigaNotaValidita");
                }
            }
        }
        #endregion

        #region Impostazioni.DatiDocumenti

        /// <summary>
        /// Data immissione del documento
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                // DataDocumento and DataRegistrazione use the AppDate DynamicDate default, whereas
                // the range filters above use None.
                if (mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Data di registrazione del documento. Può coincidere con la data del documento.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if (mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Generazione automatica dell'ordine
        /// </summary>
        [DataMember]
        public bool GeneraDocumento
        {
            get
            {
                return mGeneraDocumento;
            }
            set
            {
                // GeneraDocumento is the only operation flag OnIsValid requires.
                // SetOperazioniDocumenti never copies it, so it must be set directly.
                if (mGeneraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraDocumento");
                    mGeneraDocumento = value;
                    this.RaiseNotifyPropertyChanged("GeneraDocumento");
                }
            }
        }


        /// <summary>
        /// Numerazione automatica
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool NumeraDocumento
        {
            get
            {
                return mNumeraDocumento;
            }
            set
            {
                // SetOperazioniDocumenti overwrites this flag, raising notifications only if the
                // incoming value differs.
                if (mNumeraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeraDocumento");
                    mNumeraDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }

        /// <summary>
        /// Registrazione automatica
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool RegistraDocumento
        {
            get
            {
                return mRegistraDocumento;
            }
            set
            {
                // Set together with NumeraDocumento and StampaDocumento by SetOperazioniDocumenti,
                // in that order, so listeners see changes in that sequence.
                if (mRegistraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistraDocumento");
                    mRegistraDocumento = value;
                    this.RaiseNotifyPropertyChanged("RegistraDocumento");
                }
            }
        }
        /// <summary>
        /// Stampa automatica
        /// </summary>
        [DataMember]
        public bool StampaDocumento
        {
            get
            {
                return mStampaDocumento;
            }
            set
            {
                // StampaDocumento has no DataParameter attribute, unlike NumeraDocumento and
                // RegistraDocumento.
                if (mStampaDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("StampaDocumento");
                    mStampaDocumento = value;
                    this.RaiseNotifyPropertyChanged("StampaDocumento");
                }
            }
        }

        /// <summary>
        /// Gestione warning bloccanti
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool WarningBloccanti
        {
            get
            {
                return mWarningBloccanti;
            }
            set
            {
                // Stored and serialized only; no method in this class reads WarningBloccanti.
                if (mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Includi clienti/fido bloccati
        /// </summary>
        [DataMember]
        public bool IncludiClienteFidoBloccato
        {
            get
            {
                return mIncludiClienteFidoBloccato;
            }
            set
            {
                if (mIncludiClienteFidoBloccato != value)
                {
                    this.RaiseNotifyPropertyChanging("IncludiClienteFidoBloccato");
                    mIncludiClienteFidoBloccato = value;
                    this.RaiseNotifyPropertyChanged("IncludiClienteFidoBloccato");
                }
            }
        }

        /// <summary>
        /// Data immissione del documento (input)
        /// </summary>
        [DataMember]
        [NoTemplate]
        public DateTime DataDocumentoInput
        {
            get
            {
                return mDataDocumentoInput;
            }
            set
            {
                // Of the three input properties only DataDocumentoInput is a DataMember; the other
                // two are not serialized.
                if (mDataDocumentoInput != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoInput");
                    mDataDocumentoInput = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoInput");
                }
            }
        }

        /// <summary>
        /// Classe numerazione (input)
        /// </summary>
        [NoTemplate]
        [StringLen(10)]
        public string ClasseNumerazioneInput
        {
            get
            {
                return mClasseNumerazioneInput;
            }
            set
            {
                // ClasseNumerazioneInput has no DataMember, so its value is lost when the entity
                // is serialized and rebuilt.
                if (mClasseNumerazioneInput != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneInput");
                    mClasseNumerazioneInput = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneInput");
                }
            }
        }

        /// <summary>
        /// Proprietà (input)
        /// </summary>
        [NoTemplate]
        [StringLen(10)]
        public string ProprietaInput
        {
            get
            {
                return mProprietaInput;
            }
            set
            {
                // ProprietaInput is independent of ProprietaDestinazione, which is the value
                // OnIsValid checks.
                if (mProprietaInput != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaInput");
                    mProprietaInput = value;
                    this.RaiseNotifyPropertyChanged("ProprietaInput");
                }
            }
        }
        #endregion

        #region Selezione
        /// <summary>
        /// Tabella selezioni contratti
        /// </summary>
        [DataMember]
        public EstroAF.TempTable1N TabellaContratti
        {
            get
            {
                return mTabellaContratti;
            }
            set
            {
                // Only replacing the whole table goes through this setter; rows added to or
                // removed from the current table object raise no notification here.
                if (mTabellaContratti != value)
                {
                    this.RaiseNotifyPropertyChanging("TabellaContratti");
                    mTabellaContratti = value;
                    this.RaiseNotifyPropertyChanged("TabellaContratti");
                }
            }
        }
        #endregion

        #region Simulazione

        [DataMember]
        public EstroAF.TempTable1N Simulazione
        {
            get
            {
                return mSimulazione;
            }
            set
            {
                // Like the other tables, Simulazione starts null and stays null until a table is
                // assigned.
                if (mSimulazione != value)
                {
                    this.RaiseNotifyPropertyChanging("Simulazione");
                    mSimulazione = value;
                    this.RaiseNotifyPropertyChanged("Simulazione");
                }
            }
        }
        #endregion

        #region ListaControllo


        /// <summary>
        /// ListaControlloPositivo is not a DataMember, so it is absent after serialization while
        /// its negative counterpart is kept.
        /// </summary>
        public EstroAF.TempTable ListaControlloPositivo
        {
            get
            {
                return mListaControlloPositivo;
            }
            set
            {
                if (mListaControlloPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    mListaControlloPositivo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }

        [DataMember]
        public EstroAF.TempTable1N ListaControlloNegativo
        {
            get
            {
                return mListaControlloNegativo;
            }
            set
            {
                if (mListaControlloNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    mListaControlloNegativo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }

        [DataMember]
        public bool ListaControllo
        {
            get
            {
                return mListaControllo;
            }
            set
            {
                // This bool is separate from the two control-list tables; setting it neither
                // creates nor clears them.
                if (mListaControllo != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaControllo");
                    mListaControllo = value;
                    this.RaiseNotifyPropertyChanged("ListaControllo");
                }
            }
        }

        #endregion

        #region Esito

        [DataMember]
        public EstroAF.TempTable EsitoPositivo
        {
            get
            {
                return mEsitoPositivo;
            }
            set
            {
                // EsitoPositivo is serialized, while the matching EsitoNegativo below is not.
                if (mEsitoPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// EsitoNegativo has no DataMember attribute, so its table is not carried in the serialized
        /// form.
        /// </summary>
        public EstroAF.TempTable1N EsitoNegativo
        {
            get
            {
                return mEsitoNegativo;
            }
            set
            {
                if (mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        #endregion

        [DataMember]
        public List<GenerazioneOrdiniFatturazioneDatiModificabili> DatiModificabili
        {
            get { return mDatiModificabili; }
            // This setter stores the list directly, with no comparison and no notifications, so
            // listeners are not told when the list is replaced.
            set { mDatiModificabili = value; }
        }

        protected override List<string> GetEntityStates()
        {
            // A new list is built on each call. "Impostazioni" must stay spelled exactly as here
            // because OnIsValid compares CurrentState with that literal.
            return new List<string>(new string[] { "Filtri", "Impostazioni", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first, so their messages come before the ones added here in
            // messageList.
            base.OnIsValid(messageList);

            // Outside "Impostazioni" none of the three checks below runs, so the same field values
            // pass in any other state.
            if (this.CurrentState == "Impostazioni")
            {                
                // The three checks are independent and all run, so one call can add up to three
                // errors. For example, GeneraDocumento false and ProprietaDestinazione "  " add
                // two messages.
                if (!this.GeneraDocumento)
                {
                    // This message is added without a field name, while the next two pass the
                    // property name they refer to.
                    messageList.Add(new MessageItem("Non è stata selezionata nessuna operazione", -1, MessageType.Error));
                }

                if (string.IsNullOrWhiteSpace(this.ProprietaDestinazione))
                {
                    messageList.Add(new MessageItem("Indicare una Proprietà di Destinazione", -1, "ProprietaDestinazione", MessageType.Error));
                }

                if(string.IsNullOrWhiteSpace(this.ClasseNumerazioneDestinazione))
                {
                    messageList.Add(new MessageItem("Indicare una Classe Ordine di Destinazione", -1, "ClasseNumerazioneDestinazione", MessageType.Error));
                }
            }
        }


        public void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
        {
            // Copies three flags through their setters, so each raises notifications only when it
            // changes. GeneraDocumento and the OperazioniDocumenti property stay untouched, and a
            // null argument throws at the first read.
            this.NumeraDocumento = operazioniDocumento.NumeraDocumento;
            this.RegistraDocumento = operazioniDocumento.RegistraDocumento;
            this.StampaDocumento = operazioniDocumento.StampaDocumento;
        }

        public string GeneraElencoIdDocDaStampare(List<ElencoDocumentiDaStampare>  elencoIdDoc)
        {
            string iddocs = string.Empty;
            // An empty list skips the loop and returns string.Empty; a null list throws here on
            // Count.
            if(elencoIdDoc.Count > 0)
            {
                foreach (var iddoc in elencoIdDoc)
                {
                    // The first id is stored alone and every later one is appended after ", ". For
                    // ids 5, 12 and 7 the result goes "5", then "5, 12", then "5, 12, 7".
                    if (string.IsNullOrWhiteSpace(iddocs))
                    {
                        iddocs = iddoc.IdDoc.ToString();
                    }
                    else
                    {
                        iddocs = iddocs + ", " + iddoc.IdDoc.ToString();
                    }
                }
            }
            // Returns the joined ids without storing them in ElencoIdDocGenerati or any other
            // property.
            return iddocs;
        }
    }
}
