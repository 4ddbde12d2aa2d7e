/*
 * Holds the state of a multi-step wizard and turns selected rows into movement-detail parameters.
 * Filter ranges, options, posting data and several temporary result tables are stored as
 * properties; most of them raise change notifications. GeneraParametriDettagliProdottiFiniti and
 * GeneraParametriDettagliMateriali each copy one selected row into a new ParametriDettagli. Both
 * also take the entity's own DataRegistrazione, so that date must be set before either is called.
 * SetDepositoScaricoMateriali writes location settings onto a material row, and
 * GeneraParametriDettagliMateriali later reads those same fields, so the deposit must be applied
 * first for the parameters to match it.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Tabelle;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Security;

 namespace Pellarex.Produzione
{
    
    /// <summary>
    /// KnownType lets DataContractSerializer read a ProprietaRigaMasterModificataLavorato back into
    /// RigaMasterModificata. Renaming the contract Namespace changes the serialized element names,
    /// so both ends of any exchange must agree on it.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(ProprietaRigaMasterModificataLavorato))]
    public class VersamentoLavoratoEntity: Pellarex.Common.CategorieArticoliWizardEntity
    {
        /// <summary>
        /// Backing fields for the properties below. Nothing here initializes them, so a fresh
        /// instance holds false, 0, null strings and tables, and DateTime.MinValue dates.
        /// </summary>
        private bool mImpegniCliente;
        /// <summary>
        /// The _IC fields form one block of filter criteria, mostly given as from/to pairs. Nothing
        /// in this class checks that a "Da" value does not exceed its "A" partner.
        /// </summary>
        private string mArticoloDa_IC;
        private string mArticoloA_IC;
        private string mDescrizione_IC;
        private bool mConsideraRevisioni_IC;
        private int mIdRevisioneProdottoFinito_IC;
        private string mDeposito_IC;
        private short mPriorita_IC;
        private string mNumeroDocumentoDa_IC;
        private string mNumeroDocumentoA_IC;
        private int mStatoDocumento_IC;
        private DateTime mDataRegistrazioneDa_IC;
        private DateTime mDataRegistrazioneA_IC;
        private DateTime mDataDocumentoDa_IC;
        private DateTime mDataDocumentoA_IC;
        private DateTime mDataPresuntaConsegnaDa_IC;
        private DateTime mDataPresuntaConsegnaA_IC;
        private string mClasseOrdine_IC;
        private int mIdAnagrafica_IC;
        private string mCategoriaCliente_IC;
        /// <summary>
        /// Posting date read by both parameter builders below and copied into every
        /// ParametriDettagli they produce.
        /// </summary>
        private DateTime mDataRegistrazione;
        private bool mAbilitaGestioneDateValidita;
        private bool mGestioneRevisioni;
        private bool mAbilitaFattoreConversioneVariabile;
        private bool mGestioneSovraProduzione;
        private string mCommessa;
        private string mSottoCommessa;
        private string mCausaleAnaliticaCommessa;
        private bool mDaRicalcolare;
        private bool mWarningBloccanti;
        /// <summary>
        /// Temporary tables holding row sets for the later wizard steps. Each is replaced as a
        /// whole through its property; changing the contents of a table already held raises no
        /// notification.
        /// </summary>
        private TempTable1N mOrdiniCliente; 
        private TempTable1N mSimulazione;
        private TempTable mEsitoPositivo;
        private TempTable1N mEsitoNegativo;
        private TempTable mListaControlloPositivo;
        private TempTable1N mListaControlloNegativo;
        private bool mListaControllo;



        /// <summary>
        /// Sets nothing, so every property starts at its type's default.
        /// </summary>
        public VersamentoLavoratoEntity()
        {
        }

        protected override void OnIsValid(MessageList messageList)
        {
        }
        protected override List<string> GetEntityStates()
        {
            // Returns the four step names in a fixed order, and a new list on each call, so a
            // caller can change the returned list without affecting later calls. These names are
            // matched as plain strings against the step groups, so a rename here must also be made
            // wherever the names are compared.
            return new List<string>() { "Filtri", "Selezione", "ListaControllo", "Esito" };
        }
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool ImpegniCliente
        {
            get { return mImpegniCliente; }
            set
            {
                // Assigning the current value raises nothing. A real change raises the changing
                // notification before the field is written and the changed notification after it,
                // so a handler of the first still reads the old value. The same guard pattern is
                // used by every backed property in this class.
                if (mImpegniCliente != value)
                {
                    RaiseNotifyPropertyChanging("ImpegniCliente");
                    mImpegniCliente = value;
                    RaiseNotifyPropertyChanged("ImpegniCliente");
                }
            }
        }

        /// <summary>
        /// Declared maximum length of 50 characters. This property carries no DataParameter group,
        /// unlike most of the other filter fields.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa_IC
        {
            get { return mArticoloDa_IC; }
            set
            {
                // String != compares by value, so "A" to "A" raises nothing, but null to "" counts
                // as a change and notifies.
                if (mArticoloDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa_IC");
                    mArticoloDa_IC = value;
                    RaiseNotifyPropertyChanged("ArticoloDa_IC");
                }
            }
        }
        [DataMember]
        [StringLen(50)]
        public string ArticoloA_IC
        {
            get { return mArticoloA_IC; }
            set
            {
                if (mArticoloA_IC != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA_IC");
                    mArticoloA_IC = value;
                    RaiseNotifyPropertyChanged("ArticoloA_IC");
                }
            }
        }
        /// <summary>
        /// Free-text filter with a declared limit of 1024 characters, the longest in the class.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [StringLen(1024)]
        public string Descrizione_IC
        {
            get { return mDescrizione_IC; }
            set
            {
                if (mDescrizione_IC != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione_IC");
                    mDescrizione_IC = value;
                    RaiseNotifyPropertyChanged("Descrizione_IC");
                }
            }
        }
        /// <summary>
        /// A plain flag, stored separately from IdRevisioneProdottoFinito_IC; nothing here ties the
        /// two together.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool ConsideraRevisioni_IC
        {
            get { return mConsideraRevisioni_IC; }
            set
            {
                if (mConsideraRevisioni_IC != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraRevisioni_IC");
                    mConsideraRevisioni_IC = value;
                    RaiseNotifyPropertyChanged("ConsideraRevisioni_IC");
                }
            }
        }
        /// <summary>
        /// Defaults to 0 on a new instance, since nothing in this class assigns it.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int IdRevisioneProdottoFinito_IC
        {
            get { return mIdRevisioneProdottoFinito_IC; }
            set
            {
                if (mIdRevisioneProdottoFinito_IC != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito_IC");
                    mIdRevisioneProdottoFinito_IC = value;
                    RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito_IC");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string Deposito_IC
        {
            get { return mDeposito_IC; }
            set
            {
                if (mDeposito_IC != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_IC");
                    mDeposito_IC = value;
                    RaiseNotifyPropertyChanged("Deposito_IC");
                }
            }
        }
        /// <summary>
        /// Stored as short, so a caller holding an int must cast, and values outside -32768..32767
        /// cannot be stored.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public short Priorita_IC
        {
            get { return mPriorita_IC; }
            set
            {
                if (mPriorita_IC != value)
                {
                    RaiseNotifyPropertyChanging("Priorita_IC");
                    mPriorita_IC = value;
                    RaiseNotifyPropertyChanged("Priorita_IC");
                }
            }
        }
        /// <summary>
        /// Document-number bounds are limited to 20 characters and, like the article bounds, have
        /// no DataParameter group.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoDa_IC
        {
            get { return mNumeroDocumentoDa_IC; }
            set
            {
                if (mNumeroDocumentoDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoDa_IC");
                    mNumeroDocumentoDa_IC = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoDa_IC");
                }
            }
        }
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoA_IC
        {
            get { return mNumeroDocumentoA_IC; }
            set
            {
                if (mNumeroDocumentoA_IC != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoA_IC");
                    mNumeroDocumentoA_IC = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoA_IC");
                }
            }
        }
        /// <summary>
        /// Defaults to 0 on a new instance, since nothing in this class assigns it.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int StatoDocumento_IC
        {
            get { return mStatoDocumento_IC; }
            set
            {
                if (mStatoDocumento_IC != value)
                {
                    RaiseNotifyPropertyChanging("StatoDocumento_IC");
                    mStatoDocumento_IC = value;
                    RaiseNotifyPropertyChanged("StatoDocumento_IC");
                }
            }
        }
        /// <summary>
        /// Carries a DynamicDate default of FirstDayOfYear, paired with LastDayOfYear on
        /// DataRegistrazioneA_IC. The other date ranges declare no default and stay at
        /// DateTime.MinValue until set.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataRegistrazioneDa_IC
        {
            get { return mDataRegistrazioneDa_IC; }
            set
            {
                // DateTime inequality compares ticks only. Two values with the same ticks but
                // different Kind count as equal and raise no notification.
                if (mDataRegistrazioneDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa_IC");
                    mDataRegistrazioneDa_IC = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa_IC");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataRegistrazioneA_IC
        {
            get { return mDataRegistrazioneA_IC; }
            set
            {
                if (mDataRegistrazioneA_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA_IC");
                    mDataRegistrazioneA_IC = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA_IC");
                }
            }
        }
        /// <summary>
        /// With no DynamicDate default, this bound and the other document and delivery bounds stay
        /// at DateTime.MinValue until assigned.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataDocumentoDa_IC
        {
            get { return mDataDocumentoDa_IC; }
            set
            {
                if (mDataDocumentoDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoDa_IC");
                    mDataDocumentoDa_IC = value;
                    RaiseNotifyPropertyChanged("DataDocumentoDa_IC");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataDocumentoA_IC
        {
            get { return mDataDocumentoA_IC; }
            set
            {
                if (mDataDocumentoA_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoA_IC");
                    mDataDocumentoA_IC = value;
                    RaiseNotifyPropertyChanged("DataDocumentoA_IC");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataPresuntaConsegnaDa_IC
        {
            get { return mDataPresuntaConsegnaDa_IC; }
            set
            {
                if (mDataPresuntaConsegnaDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa_IC");
                    mDataPresuntaConsegnaDa_IC = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa_IC");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataPresuntaConsegnaA_IC
        {
            get { return mDataPresuntaConsegnaA_IC; }
            set
            {
                if (mDataPresuntaConsegnaA_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaA_IC");
                    mDataPresuntaConsegnaA_IC = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaA_IC");
                }
            }
        }
        /// <summary>
        /// Order-class filter with a declared limit of 10 characters.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [StringLen(10)]
        public string ClasseOrdine_IC
        {
            get { return mClasseOrdine_IC; }
            set
            {
                if (mClasseOrdine_IC != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdine_IC");
                    mClasseOrdine_IC = value;
                    RaiseNotifyPropertyChanged("ClasseOrdine_IC");
                }
            }
        }
        /// <summary>
        /// Defaults to 0 on a new instance, since nothing in this class assigns it.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public int IdAnagrafica_IC
        {
            get { return mIdAnagrafica_IC; }
            set
            {
                if (mIdAnagrafica_IC != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica_IC");
                    mIdAnagrafica_IC = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica_IC");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string CategoriaCliente_IC
        {
            get { return mCategoriaCliente_IC; }
            set
            {
                if (mCategoriaCliente_IC != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaCliente_IC");
                    mCategoriaCliente_IC = value;
                    RaiseNotifyPropertyChanged("CategoriaCliente_IC");
                }
            }
        }
        /// <summary>
        /// The only property marked Required. Its DynamicDate default is LastDayOfPreviousPeriod.
        /// The value flows into both generated ParametriDettagli objects.
        /// </summary>
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfPreviousPeriod)]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        /// <summary>
        /// These four flags have no DataParameter group, so they sit outside the filter step's
        /// parameters while still being serialized.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get { return mAbilitaGestioneDateValidita; }
            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }
        [DataMember]
        public bool GestioneRevisioni
        {
            get { return mGestioneRevisioni; }
            set
            {
                if (mGestioneRevisioni != value)
                {
                    RaiseNotifyPropertyChanging("GestioneRevisioni");
                    mGestioneRevisioni = value;
                    RaiseNotifyPropertyChanged("GestioneRevisioni");
                }
            }
        }
        [DataMember]
        public bool AbilitaFattoreConversioneVariabile
        {
            get { return mAbilitaFattoreConversioneVariabile; }
            set
            {
                if (mAbilitaFattoreConversioneVariabile != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaFattoreConversioneVariabile");
                    mAbilitaFattoreConversioneVariabile = value;
                    RaiseNotifyPropertyChanged("AbilitaFattoreConversioneVariabile");
                }
            }
        }
        [DataMember]
        public bool GestioneSovraProduzione
        {
            get { return mGestioneSovraProduzione; }
            set
            {
                if (mGestioneSovraProduzione != value)
                {
                    RaiseNotifyPropertyChanging("GestioneSovraProduzione");
                    mGestioneSovraProduzione = value;
                    RaiseNotifyPropertyChanged("GestioneSovraProduzione");
                }
            }
        }

        /// <summary>
        /// The DataParameter Name is an empty string here, while CausaleAnaliticaCommessa gives an
        /// explicit parameter name. The Column attribute maps the property to the column named
        /// Commessa.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        [Column(Name = "Commessa")]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string SottoCommessa
        {
            get { return mSottoCommessa; }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }
        /// <summary>
        /// Exposed to the filter group under the parameter name CodCausaleAnaCom rather than its
        /// property name.
        /// </summary>
        [DataMember]
        [DataParameter(Group ="Filtri", Name = "CodCausaleAnaCom")]
        public string CausaleAnaliticaCommessa
        {
            get { return mCausaleAnaliticaCommessa; }
            set
            {
                if (mCausaleAnaliticaCommessa != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnaliticaCommessa");
                    mCausaleAnaliticaCommessa = value;
                    RaiseNotifyPropertyChanged("CausaleAnaliticaCommessa");
                }
            }
        }
        
        /// <summary>
        /// Mapped to the column DaRicalcolare. Its backing field starts as false.
        /// </summary>
        [DataMember]
        [Column(Name = "DaRicalcolare")]
        public bool DaRicalcolare
        {
            get { return mDaRicalcolare; }
            set
            {
                if (mDaRicalcolare != value)
                {
                    RaiseNotifyPropertyChanging("DaRicalcolare");
                    mDaRicalcolare = value;
                    RaiseNotifyPropertyChanged("DaRicalcolare");
                }
            }
        }
        /// <summary>
        /// Placed in the DataParameter group "Selezioni" rather than "Filtri".
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// This property and the next five are auto-properties. Setting them raises no change
        /// notification, unlike the backed properties around them.
        /// </summary>
        [DataMember]
        public ProprietaRigaMasterModificataLavorato RigaMasterModificata
        {
           get; set;
        }
        /// <summary>
        /// Both analytic apportionment types are stored as given; nothing in this class reads them.
        /// </summary>
        [DataMember]
        public TipoRipartoAnalitico TipoRipartoCausaleAnalitica
        {
            get; set;
        }
        [DataMember]
        public TipoRipartoCdcCom TipoRipartoCommessa
        {
            get; set;
        }
        /// <summary>
        /// Stored as given; nothing in this class reads it.
        /// </summary>
        [DataMember]
        public bool ModificaQtaRigaQtaDettagli
        {
            get; set;
        }
      
        [DataMember]
        public TempTable1N OrdiniCliente
        {
            get { return mOrdiniCliente; }
            set
            {
                // For a TempTable1N, != is reference comparison unless that type overloads it.
                // Assigning a different table with equal contents still notifies, while editing
                // the current table in place raises nothing.
                if (mOrdiniCliente != value)
                {
                    RaiseNotifyPropertyChanging("OrdiniCliente");
                    mOrdiniCliente = value;
                    RaiseNotifyPropertyChanged("OrdiniCliente");
                }
            }
        }
        /// <summary>
        /// Movement-detail header and row tables, kept as auto-properties without notifications.
        /// </summary>
        [DataMember]
        public TempTable DettagliMovimentazioneTeste
        {
            get; set;
        }
        [DataMember]
        public TempTable DettagliMovimentazioneRighe
        {
            get; set;
        }
        /// <summary>
        /// Holds the simulation row set. It is replaced as a whole and notifies on a new instance.
        /// </summary>
        [DataMember]
        public TempTable1N Simulazione
        {
            get { return mSimulazione; }
            set
            {
                if (mSimulazione != value)
                {
                    RaiseNotifyPropertyChanging("Simulazione");
                    mSimulazione = value;
                    RaiseNotifyPropertyChanged("Simulazione");
                }
            }
        }
        /// <summary>
        /// Notifies only when a different TempTable instance is assigned.
        /// </summary>
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                if (mEsitoPositivo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }
        /// <summary>
        /// Same guarded setter as EsitoPositivo, holding a TempTable1N.
        /// </summary>
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        /// <summary>
        /// Positive and negative control lists are separate tables. ListaControllo below is a
        /// boolean flag, not one of these tables.
        /// </summary>
        public TempTable ListaControlloPositivo
        {
            get { return mListaControlloPositivo; }
            set
            {
                if (mListaControlloPositivo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    mListaControlloPositivo = value;
                    RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }
        [DataMember]
        public TempTable1N ListaControlloNegativo
        {
            get { return mListaControlloNegativo; }
            set
            {
                if (mListaControlloNegativo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    mListaControlloNegativo = value;
                    RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }
        /// <summary>
        /// Boolean flag, separate from the two ListaControllo tables above.
        /// </summary>
        [DataMember]
        public bool ListaControllo
        {
            get { return mListaControllo; }
            set
            {
                if (mListaControllo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControllo");
                    mListaControllo = value;
                    RaiseNotifyPropertyChanged("ListaControllo");
                }
            }
        }

        /// <summary>
        /// Builds one header-level ParametriDettagli for a finished-product row. Document, row,
        /// article, lot, serial-number, variant and deposit settings are copied from
        /// rigaProdottoFinito, and the posting date comes from this entity. Neither argument is
        /// checked for null. dettagliRigaAvanzamentoOrdineProduzioneResult.DettagliMovimentazione
        /// must also be non-null, because its Count is read at the end.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagliProdottiFiniti(RigaProdottoFinitoSelezioniVersamentoLavorato rigaProdottoFinito, RigaDocumentoMorphingResult dettagliRigaAvanzamentoOrdineProduzioneResult)
        {
            ParametriDettagli parametri = new ParametriDettagli();
            parametri.DettagliDiTesta = true;
            // The caller's detail list is assigned by reference, so later edits to that list also
            // show up through these parameters.
            parametri.DettagliMovimentazione = dettagliRigaAvanzamentoOrdineProduzioneResult.DettagliMovimentazione;
            parametri.IsReadOnly = false;
            parametri.TipoFamiglia = UtilityGestionale.TipoFamiglia(TipologiaDocumento.WizardVersamentoLavoratori);
            parametri.FromMorphing = true;
            parametri.FromImportazione = true;
            parametri.TipoDocumento = TipologiaDocumento.WizardVersamentoLavoratori;
            parametri.IdDocumento = rigaProdottoFinito.IdDocumento;
            parametri.DataRegistrazione = this.DataRegistrazione;
            parametri.IdRiga = rigaProdottoFinito.IdRiga;
            parametri.Articolo = rigaProdottoFinito.Articolo;
            // Quantity and base quantity both take QuantitaDaVersare, with a factor of 1 and the
            // same unit on both sides. For example, 12 to post gives Quantita 12 and QuantitaBase
            // 12.
            parametri.Quantita = rigaProdottoFinito.QuantitaDaVersare;
            parametri.QuantitaBase = rigaProdottoFinito.QuantitaDaVersare;
            parametri.FattoreConversione = decimal.One;
            parametri.FattoreConversioneVariabile = false;
            parametri.UnitaMisura = rigaProdottoFinito.UnitaMisura;
            parametri.UnitaMisuraBase = rigaProdottoFinito.UnitaMisura;
            // The unit value is always zero here, so these parameters carry no valuation.
            parametri.ValoreUnitario = decimal.Zero;
            // Causale1 is the product-loading reason taken from the row, together with its
            // available-quantity and deposit-to-deposit flags.
            parametri.Causale1 = rigaProdottoFinito.CausaleCaricoPF;
            parametri.Causale1_FlagQtaDisponibile = rigaProdottoFinito.CausaleCaricoPF_FlagQtaDisponibile;
            parametri.Causale1_MovimentoDaDepositoADeposito = rigaProdottoFinito.CausaleCaricoPF_MovimentoDaDepositoADeposito;
            parametri.Deposito1 = rigaProdottoFinito.Deposito;
            parametri.Deposito1_GestisceUbicazioni = rigaProdottoFinito.Deposito_GestisceUbicazioni;
            parametri.Deposito1_NumeroCoordinate = rigaProdottoFinito.Deposito_NumeroCoordinate;
            parametri.Deposito1_UbicazioniFacoltative = rigaProdottoFinito.Deposito_UbicazioniFacoltative;
            parametri.GestitoLotti = rigaProdottoFinito.GestitoLotti;
            parametri.LottiAutomatici = rigaProdottoFinito.LottiAutomatici;
            parametri.GeneraCodiceLottoPreSalvataggio = rigaProdottoFinito.GeneraCodiceLottoPreSalvataggio;
            parametri.ClasseNumerazioneLotti = rigaProdottoFinito.ClasseNumerazioneLotti;
            parametri.GestitoMatricole = rigaProdottoFinito.GestitoMatricole;
            parametri.MatricoleAutomatiche = rigaProdottoFinito.MatricoleAutomatiche;
            parametri.GeneraCodiceMatricolaPreSalvataggio = rigaProdottoFinito.GeneraCodiceMatricolaPreSalvataggio;
            parametri.ClasseNumerazioneMatricole = rigaProdottoFinito.ClasseNumerazioneMatricole;
            parametri.GestitoVarianti = rigaProdottoFinito.GestitoVarianti;
            parametri.NumeroVarianti = rigaProdottoFinito.NumeroVarianti;
            // The linked document is the row's own document. The linked row is always 1 and the
            // linked type is always the wizard type, whatever the row's own IdRiga. The materials
            // builder instead links to the row's actual IdRiga and TipoDocumento.
            parametri.IdDocumentoCollegato = rigaProdottoFinito.IdDocumento;
            parametri.IdRigaDocumentoCollegata = 1;
            parametri.TipoDocumentoCollegato = TipologiaDocumento.WizardVersamentoLavoratori;
            // An empty detail list marks the parameters as a placeholder detail. When the list has
            // entries, DettaglioFittizio is not assigned here and keeps ParametriDettagli's own
            // default.
            if (dettagliRigaAvanzamentoOrdineProduzioneResult.DettagliMovimentazione.Count == 0)
            {
                parametri.DettaglioFittizio = true;
            }
            return parametri;
        }
        /// <summary>
        /// Builds one header-level ParametriDettagli for a material row, in the same way as the
        /// finished-product builder but from the material-unloading fields. The deposit location
        /// flags are read from the row, so SetDepositoScaricoMateriali must run first if the
        /// deposit has changed. Null arguments, or a null DettagliMovimentazione, fail the same way
        /// as in the finished-product builder.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagliMateriali(RigaMaterialeSelezioniVersamentoLavorato rigaMateriale, RigaDocumentoMorphingResult dettagliRigaMaterialiResult)
        {
            ParametriDettagli parametri = new ParametriDettagli();
            parametri.DettagliDiTesta = true;
            parametri.DettagliMovimentazione = dettagliRigaMaterialiResult.DettagliMovimentazione;
            parametri.IsReadOnly = false;
            parametri.TipoFamiglia = UtilityGestionale.TipoFamiglia(TipologiaDocumento.WizardVersamentoLavoratori);
            parametri.FromMorphing = true;
            parametri.FromImportazione = true;
            parametri.TipoDocumento = TipologiaDocumento.WizardVersamentoLavoratori;
            parametri.IdDocumento = rigaMateriale.IdDocumento;
            parametri.DataRegistrazione = this.DataRegistrazione;
            parametri.IdRiga = rigaMateriale.IdRiga;
            parametri.Articolo = rigaMateriale.Articolo;
            // Quantity and base quantity come from two separate row fields and are copied
            // unchanged. The factor stays 1 and both units are the row's UnitaMisura; nothing here
            // derives one quantity from the other.
            parametri.Quantita = rigaMateriale.QuantitaDaScaricare;
            parametri.QuantitaBase = rigaMateriale.QuantitaDaScaricareBase;
            parametri.FattoreConversione = decimal.One;
            parametri.FattoreConversioneVariabile = false;
            parametri.UnitaMisura = rigaMateriale.UnitaMisura;
            parametri.UnitaMisuraBase = rigaMateriale.UnitaMisura;
            parametri.ValoreUnitario = decimal.Zero;
            // Causale1 is the material-unloading reason taken from the row, together with its
            // available-quantity and deposit-to-deposit flags.
            parametri.Causale1 = rigaMateriale.CausaleScaricoMateriali;
            parametri.Causale1_FlagQtaDisponibile = rigaMateriale.CausaleScaricoMateriali_FlagQtaDisponibile;
            parametri.Causale1_MovimentoDaDepositoADeposito = rigaMateriale.CausaleScaricoMateriali_MovimentoDaDepositoADeposito;
            parametri.Deposito1 = rigaMateriale.Deposito;
            parametri.Deposito1_GestisceUbicazioni = rigaMateriale.Deposito_GestisceUbicazioni;
            parametri.Deposito1_NumeroCoordinate = rigaMateriale.Deposito_NumeroCoordinate;
            parametri.Deposito1_UbicazioniFacoltative = rigaMateriale.Deposito_UbicazioniFacoltative;
            parametri.GestitoLotti = rigaMateriale.GestitoLotti;
            parametri.LottiAutomatici = rigaMateriale.LottiAutomatici;
            parametri.GeneraCodiceLottoPreSalvataggio = rigaMateriale.GeneraCodiceLottoPreSalvataggio;
            parametri.ClasseNumerazioneLotti = rigaMateriale.ClasseNumerazioneLotti;
            parametri.GestitoMatricole = rigaMateriale.GestitoMatricole;
            parametri.MatricoleAutomatiche = rigaMateriale.MatricoleAutomatiche;
            parametri.GeneraCodiceMatricolaPreSalvataggio = rigaMateriale.GeneraCodiceMatricolaPreSalvataggio;
            parametri.ClasseNumerazioneMatricole = rigaMateriale.ClasseNumerazioneMatricole;
            parametri.GestitoVarianti = rigaMateriale.GestitoVarianti;
            parametri.NumeroVarianti = rigaMateriale.NumeroVarianti;
            // The link points to the row's own document, row and document type, unlike the
            // finished-product builder's fixed row 1.
            parametri.IdDocumentoCollegato = rigaMateriale.IdDocumento;
            parametri.IdRigaDocumentoCollegata = rigaMateriale.IdRiga;
            parametri.TipoDocumentoCollegato = rigaMateriale.TipoDocumento;
            // As in the finished-product builder, an empty list sets DettaglioFittizio; otherwise
            // it is not assigned here.
            if (dettagliRigaMaterialiResult.DettagliMovimentazione.Count == 0)
            {
                parametri.DettaglioFittizio = true;
            }
            return parametri;
        }
        public virtual void CancellaDettagliMovimentazione(RigaMaterialeSelezioniVersamentoLavorato riga)
        {

        }
        /// <summary>
        /// Copies only the three location settings from deposito onto the row and leaves
        /// rigaMateriale.Deposito unchanged, so the caller must set the code to match. A null
        /// rigaMateriale or deposito throws NullReferenceException.
        /// </summary>
        public void SetDepositoScaricoMateriali(RigaMaterialeSelezioniVersamentoLavorato rigaMateriale, Deposito deposito)
        {
            rigaMateriale.Deposito_GestisceUbicazioni = deposito.GestisceUbicazioni;
            rigaMateriale.Deposito_NumeroCoordinate = deposito.NumeroCoordinate;
            rigaMateriale.Deposito_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
        }


    }
}
