/*
 * A serializable wizard entity that holds the settings, working data and results of a multi-step
 * procedure whose steps are Filtri, Impostazioni, Selezione, Simulazione, ListaControllo and
 * Esito. Most properties keep a private backing field and raise a changing notification before the
 * assignment and a changed notification after it, but only when the new value differs. The
 * auto-properties raise neither. Temp tables hold the rows produced for the simulation, the check
 * list and the outcome. OnIsValid adds a warning for the Impostazioni step, and
 * GeneraParametriDettagli builds a fresh ParametriDettagli from one row and the entity's current
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

using System.ComponentModel;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Only members marked DataMember take part in DataContract serialization. The namespace is
    /// part of the serialized contract, so both ends of a serialized exchange must use the same
    /// value.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RiordinoArticoliDaSottoScortaEntity : CategorieArticoliWizardEntity
    {
        /// <summary>
        /// Names of the wizard steps, as GetEntityStates lists them.
        /// </summary>
        public static class Stati
        {
            /// <summary>
            /// These values must match, character for character, the strings that GetEntityStates
            /// returns and that OnIsValid compares with CurrentState. Stati holds five names; the
            /// first state, Filtri, has no constant here.
            /// </summary>
            public const string Impostazioni = "Impostazioni";
            public const string Selezione = "Selezione";
            public const string Simulazione = "Simulazione";
            public const string ListaControllo = "ListaControllo";
            public const string Esito = "Esito";
        }

        /// <summary>
        /// Builds a new list on every call, so a caller that changes the returned list does not
        /// affect later calls. Adding, removing or renaming a state here also means updating Stati
        /// and the case labels in OnIsValid.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>()
            {
                "Filtri",
                "Impostazioni",
                "Selezione",
                "Simulazione",
                "ListaControllo",
                "Esito"
            };
        }

        #region Parametri di input e funzioni

        /// <summary>
        /// The properties in this region are auto-properties, so setting them raises no
        /// PropertyChanging or PropertyChanged notification, unlike the backed properties further
        /// down.
        /// </summary>
        [DataMember]
        public bool DaRicalcolare { get; set; }

        /// <summary>
        /// SetEsercizio writes this flag, copying it from an Esercizio.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public bool MagazzinoDaAggiornare { get; set; }

        /// <summary>
        /// SetProprietaDestinazione writes this flag, and only while ProprietaDocumentoAcquistoEDI
        /// reports IsValid.
        /// </summary>
        [DataMember]
        public bool ValoreUnitarioIvato { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember]
        public TipoScontoListino TipoScontoListino { get; set; }

        [DataMember]
        public bool ScontoAValoreUnitario { get; set; }

        [DataMember]
        public bool QuadraImpostaInValuta { get; set; }

        [DataMember]
        public bool AbilitaFattoreConversioneVariabile { get; set; }

        #endregion

        #region Proprieta pagina Impostazioni (filtri)

        /// <summary>
        /// Backing field for ArticoloDa. Every backed property below follows the same setter
        /// pattern as this one.
        /// </summary>
        private string mArticoloDa;
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get { return this.mArticoloDa; }
            // String inequality compares content, so assigning an equal string raises no events.
            // The order is fixed: the changing notification fires while the old value is still
            // stored, and the changed notification fires after the new value is in place.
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

        /// <summary>
        /// Backing field for ArticoloA, paired with ArticoloDa. Nothing in this class checks that
        /// ArticoloDa sorts before ArticoloA.
        /// </summary>
        private string mArticoloA;
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get { return this.mArticoloA; }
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
        /// Backing field for Descrizione. It carries a wider StringLen than the article bounds and
        /// belongs to the Impostazioni DataParameter group.
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group = "Impostazioni")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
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
        /// GeneraParametriDettagli reads this flag, but only while VisualizzaDettagliArticolo is
        /// true. Only then can it switch on VisualizzaPresuntoDisponibile in the details
        /// parameters.
        /// </summary>
        private bool mConsideraPresuntoDisponibile;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public bool ConsideraPresuntoDisponibile
        {
            get { return this.mConsideraPresuntoDisponibile; }
            set
            {
                if (this.mConsideraPresuntoDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraPresuntoDisponibile");
                    this.mConsideraPresuntoDisponibile = value;
                    this.RaiseNotifyPropertyChanged("ConsideraPresuntoDisponibile");
                }
            }
        }

        /// <summary>
        /// Backing field for DataPresuntoDisponibile. Like DataCalcolo, DataDocumento and
        /// DataRegistrazione, the property carries a DynamicDate attribute with the AppDate
        /// default.
        /// </summary>
        private DateTime mDataPresuntoDisponibile;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataPresuntoDisponibile
        {
            get { return this.mDataPresuntoDisponibile; }
            set
            {
                if (this.mDataPresuntoDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntoDisponibile");
                    this.mDataPresuntoDisponibile = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntoDisponibile");
                }
            }
        }

        /// <summary>
        /// Backing field for Deposito, limited by StringLen(10). GeneraParametriDettagli takes the
        /// deposit from the row, not from this property.
        /// </summary>
        private string mDeposito;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        [StringLen(10)]
        public string Deposito
        {
            get { return this.mDeposito; }
            set
            {
                if (this.mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    this.mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// Backing field for RaggruppaPerDeposito. Its setter raises notifications only when the
        /// boolean actually flips.
        /// </summary>
        private bool mRaggruppaPerDeposito;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public bool RaggruppaPerDeposito
        {
            get { return this.mRaggruppaPerDeposito; }
            set
            {
                if (this.mRaggruppaPerDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("RaggruppaPerDeposito");
                    this.mRaggruppaPerDeposito = value;
                    this.RaiseNotifyPropertyChanged("RaggruppaPerDeposito");
                }
            }
        }

        /// <summary>
        /// Backing field for DataCalcolo. It is a non-nullable DateTime, so before any assignment
        /// it holds DateTime.MinValue.
        /// </summary>
        private DateTime mDataCalcolo;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataCalcolo
        {
            get { return this.mDataCalcolo; }
            set
            {
                if (this.mDataCalcolo != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCalcolo");
                    this.mDataCalcolo = value;
                    this.RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        /// <summary>
        /// Backing field for IdAnagrafica. Before any assignment it is 0. GeneraParametriDettagli
        /// does not use this value; it takes the row's IdAnagraficaFornitore instead.
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// The DataParameter name differs from the property name. Anything that looks this value up
        /// by parameter name must use IdAnagraficaFornitore, not IdAnagrafica.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "IdAnagraficaFornitore")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// The three supplier types are assigned together by SetFornitoreAcquisto, in the order 1,
        /// 2, 3. Each assignment raises its own notifications only if its value changed.
        /// </summary>
        private TipoFornitoreAcquisto mTipoFornitore1;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public TipoFornitoreAcquisto TipoFornitore1
        {
            get { return this.mTipoFornitore1; }
            set
            {
                if (this.mTipoFornitore1 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFornitore1");
                    this.mTipoFornitore1 = value;
                    this.RaiseNotifyPropertyChanged("TipoFornitore1");
                }
            }
        }

        private TipoFornitoreAcquisto mTipoFornitore2;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public TipoFornitoreAcquisto TipoFornitore2
        {
            get { return this.mTipoFornitore2; }
            set
            {
                if (this.mTipoFornitore2 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFornitore2");
                    this.mTipoFornitore2 = value;
                    this.RaiseNotifyPropertyChanged("TipoFornitore2");
                }
            }
        }

        private TipoFornitoreAcquisto mTipoFornitore3;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public TipoFornitoreAcquisto TipoFornitore3
        {
            get { return this.mTipoFornitore3; }
            set
            {
                if (this.mTipoFornitore3 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFornitore3");
                    this.mTipoFornitore3 = value;
                    this.RaiseNotifyPropertyChanged("TipoFornitore3");
                }
            }
        }

        #endregion

        #region Proprieta pagina Impostazioni

        /// <summary>
        /// From this region on, each backing field is declared after its property. This changes
        /// only the layout, not the behavior.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        private DateTime mDataDocumento;

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazione
        {
            get { return this.mDataRegistrazione; }
            set
            {
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        private DateTime mDataRegistrazione;

        /// <summary>
        /// OnIsValid reads GeneraDocumento together with ListaControllo. In the Impostazioni step,
        /// a warning is added when both are false.
        /// </summary>
        [DataMember]
        public bool GeneraDocumento
        {
            get { return this.mGeneraDocumento; }
            set
            {
                if (this.mGeneraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraDocumento");
                    this.mGeneraDocumento = value;
                    this.RaiseNotifyPropertyChanged("GeneraDocumento");
                }
            }
        }
        private bool mGeneraDocumento;

        [DataMember]
        public bool RiferimentoNumerazione
        {
            get { return this.mRiferimentoNumerazione; }
            set
            {
                if (this.mRiferimentoNumerazione != value)
                {
                    this.RaiseNotifyPropertyChanging("RiferimentoNumerazione");
                    this.mRiferimentoNumerazione = value;
                    this.RaiseNotifyPropertyChanged("RiferimentoNumerazione");
                }
            }
        }
        private bool mRiferimentoNumerazione;

        /// <summary>
        /// Although this sits in the Impostazioni region, its DataParameter group is Selezioni, as
        /// is RegistraDocumento's. Grouping follows the attribute, not the region.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Selezioni")]
        public bool NumeraDocumento
        {
            get { return this.mNumeraDocumento; }
            set
            {
                if (this.mNumeraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeraDocumento");
                    this.mNumeraDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }
        private bool mNumeraDocumento;

        [DataMember]
        [DataParameter(Group = "Selezioni")]
        public bool RegistraDocumento
        {
            get { return this.mRegistraDocumento; }
            set
            {
                if (this.mRegistraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistraDocumento");
                    this.mRegistraDocumento = value;
                    this.RaiseNotifyPropertyChanged("RegistraDocumento");
                }
            }
        }
        private bool mRegistraDocumento;

        [DataMember]
        public bool StampaDocumento
        {
            get { return this.mStampaDocumento; }
            set
            {
                if (this.mStampaDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("StampaDocumento");
                    this.mStampaDocumento = value;
                    this.RaiseNotifyPropertyChanged("StampaDocumento");
                }
            }
        }
        private bool mStampaDocumento;

        /// <summary>
        /// The DataParameter name is ProprietaDocumento, not the property's own name. The setter
        /// omits "this." but behaves the same as the other setters.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "Impostazioni", Name = "ProprietaDocumento")]
        public string ProprietaDestinazione
        {
            get { return this.mProprietaDestinazione; }
            set
            {
                if (mProprietaDestinazione != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaDestinazione");
                    mProprietaDestinazione = value;
                    RaiseNotifyPropertyChanged("ProprietaDestinazione");
                }
            }
        }
        private string mProprietaDestinazione;

        /// <summary>
        /// Unlike the other document dates, this one uses the DynamicDate None default instead of
        /// AppDate.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        [DataParameter(Group = "Impostazioni")]
        public System.DateTime DataPresuntaConsegnaRichiesta
        {
            get { return this.mDataPresuntaConsegnaRichiesta; }
            set
            {
                if (this.mDataPresuntaConsegnaRichiesta != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaRichiesta");
                    this.mDataPresuntaConsegnaRichiesta = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaRichiesta");
                }
            }
        }
        private System.DateTime mDataPresuntaConsegnaRichiesta;

        /// <summary>
        /// Backing-field setter with the usual change check; a notification fires only when the
        /// flag flips.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public bool ConsideraCriterioApprovigionamentoArticolo
        {
            get { return this.mConsideraCriterioApprovigionamentoArticolo; }
            set
            {
                if (this.mConsideraCriterioApprovigionamentoArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraCriterioApprovigionamentoArticolo");
                    this.mConsideraCriterioApprovigionamentoArticolo = value;
                    this.RaiseNotifyPropertyChanged("ConsideraCriterioApprovigionamentoArticolo");
                }
            }
        }
        private bool mConsideraCriterioApprovigionamentoArticolo;

        /// <summary>
        /// Holds a TipoApprovvigionamentoSottoscorta value. The enum's != comparison decides
        /// whether notifications fire.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public TipoApprovvigionamentoSottoscorta CriterioApprovigionamento
        {
            get { return this.mCriterioApprovigionamento; }
            set
            {
                if (this.mCriterioApprovigionamento != value)
                {
                    this.RaiseNotifyPropertyChanging("CriterioApprovigionamento");
                    this.mCriterioApprovigionamento = value;
                    this.RaiseNotifyPropertyChanged("CriterioApprovigionamento");
                }
            }
        }
        private TipoApprovvigionamentoSottoscorta mCriterioApprovigionamento;

        /// <summary>
        /// Another Impostazioni DataParameter flag; only its setter is in this class.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public bool EscludiScortaMinimaZero
        {
            get { return this.mEscludiScortaMinimaZero; }
            set
            {
                if (this.mEscludiScortaMinimaZero != value)
                {
                    this.RaiseNotifyPropertyChanging("EscludiScortaMinimaZero");
                    this.mEscludiScortaMinimaZero = value;
                    this.RaiseNotifyPropertyChanged("EscludiScortaMinimaZero");
                }
            }
        }
        private bool mEscludiScortaMinimaZero;

        #endregion

        #region Proprieta pagina Selezioni

        /// <summary>
        /// Selezioni-group flag with a notifying setter, like the other backed properties.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Selezioni")]
        public bool WarningBloccanti
        {
            get { return this.mWarningBloccanti; }
            set
            {
                if (this.mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }
        private bool mWarningBloccanti;

        /// <summary>
        /// An auto-property, so changing it raises no notification. A view bound to it is not told
        /// when it changes.
        /// </summary>
        [DataMember]
        public bool ModificaQtaRigaQtaDettagli { set; get; }

        /// <summary>
        /// GeneraParametriDettagli reads this flag in three places. It turns on
        /// VisualizzaDisponibile, it is copied through as VisualizzaDettagliArticolo, and it forces
        /// the first causale's availability flag to Segno.Nessuno.
        /// </summary>
        [DataMember]
        public bool VisualizzaDettagliArticolo
        {
            get { return this.mVisualizzaDettagliArticolo; }
            set
            {
                if (this.mVisualizzaDettagliArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("VisualizzaDettagliArticolo");
                    this.mVisualizzaDettagliArticolo = value;
                    this.RaiseNotifyPropertyChanged("VisualizzaDettagliArticolo");
                }
            }
        }
        private bool mVisualizzaDettagliArticolo;

        /// <summary>
        /// Copied as-is into ParametriDettagli.DettagliDisponibili by GeneraParametriDettagli.
        /// </summary>
        [DataMember]
        public bool DettagliDisponibili
        {
            get { return this.mDettagliDisponibili; }
            set
            {
                if (this.mDettagliDisponibili != value)
                {
                    this.RaiseNotifyPropertyChanging("DettagliDisponibili");
                    this.mDettagliDisponibili = value;
                    this.RaiseNotifyPropertyChanged("DettagliDisponibili");
                }
            }
        }
        private bool mDettagliDisponibili;

        /// <summary>
        /// This and the other properties marked NoTemplate with an Input suffix use the same
        /// notifying setter. Each keeps its own field, separate from the corresponding non-Input
        /// property such as ProprietaDestinazione or DataDocumento.
        /// </summary>
        [NoTemplate]
        [DataMember]
        [StringLen(10)]
        public string ClasseNumerazioneInput
        {
            get { return this.mClasseNumerazioneInput; }
            set
            {
                if (mClasseNumerazioneInput != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneInput");
                    mClasseNumerazioneInput = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneInput");
                }
            }
        }
        private string mClasseNumerazioneInput;

        [NoTemplate]
        [DataMember]
        [StringLen(10)]
        public string ProprietaInput
        {
            get { return this.mProprietaInput; }
            set
            {
                if (mProprietaInput != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaInput");
                    mProprietaInput = value;
                    RaiseNotifyPropertyChanged("ProprietaInput");
                }
            }
        }
        private string mProprietaInput;

        /// <summary>
        /// Before any assignment it holds DateTime.MinValue, like every other non-nullable DateTime
        /// here.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public DateTime DataDocumentoInput
        {
            get { return this.mDataDocumentoInput; }
            set
            {
                if (this.mDataDocumentoInput != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoInput");
                    this.mDataDocumentoInput = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoInput");
                }
            }
        }
        private DateTime mDataDocumentoInput;

        [DataMember]
        [NoTemplate]
        public DateTime DataRegistrazioneInput
        {
            get { return this.mDataRegistrazioneInput; }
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
        private DateTime mDataRegistrazioneInput;

        [DataMember]
        [NoTemplate]
        public DateTime DataPresuntaConsegnaRichiestaInput
        {
            get { return this.mDataPresuntaConsegnaRichiestaInput; }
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
        private DateTime mDataPresuntaConsegnaRichiestaInput;

        [DataMember]
        [NoTemplate]
        public DateTime DataPresuntaConsegnaConfermataInput
        {
            get { return this.mDataPresuntaConsegnaConfermataInput; }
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
        private DateTime mDataPresuntaConsegnaConfermataInput;

        /// <summary>
        /// The setter stores the list reference without a change check and raises no notification.
        /// Adding or removing items in the list is not reported by this entity either.
        /// </summary>
        [DataMember]
        public List<RiordinoDatiModificabili> DatiModificabili
        {
            get { return this.mDatiModificabili; }
            set { this.mDatiModificabili = value; }
        }
        private List<RiordinoDatiModificabili> mDatiModificabili;

        /// <summary>
        /// These four are auto-properties, so replacing any of them raises no notification.
        /// </summary>
        [DataMember]
        public List<MessageItem> MessageListSimulazione { set; get; }

        [DataMember]
        public string DatiCreazioneDocumentoRiordino { set; get; }

        [DataMember]
        public ProprietaDocumentoAcquisto ProprietaDocumentoAcquistoEDI { get; set; }

        [DataMember]
        public OperazioniDocumenti OperazioniDocumenti { set; get; }

        #endregion

        #region TempTables

        /// <summary>
        /// Notifying wrapper around a TempTable. The setter's change check relies on TempTable's !=
        /// operator.
        /// </summary>
        [DataMember]
        public TempTable ArticoliSottoScorta
        {
            get { return this.mArticoliSottoScorta; }
            set
            {
                if (this.mArticoliSottoScorta != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoliSottoScorta");
                    this.mArticoliSottoScorta = value;
                    this.RaiseNotifyPropertyChanged("ArticoliSottoScorta");
                }
            }
        }
        private TempTable mArticoliSottoScorta;

        /// <summary>
        /// An auto-property, so unlike the neighbouring temp tables it raises no notification when
        /// replaced.
        /// </summary>
        [DataMember]
        public TempTable TabellaDettagliMovimentazione { get; set; }

        /// <summary>
        /// Simulazione and the negative lists are TempTable1N, while the positive lists are
        /// TempTable. Code that swaps one for another must keep these types.
        /// </summary>
        [DataMember]
        public TempTable1N Simulazione
        {
            get { return this.mSimulazione; }
            set
            {
                if (this.mSimulazione != value)
                {
                    this.RaiseNotifyPropertyChanging("Simulazione");
                    this.mSimulazione = value;
                    this.RaiseNotifyPropertyChanged("Simulazione");
                }
            }
        }
        private TempTable1N mSimulazione;

        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return this.mEsitoPositivo; }
            set
            {
                if (this.mEsitoPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }
        private TempTable mEsitoPositivo;

        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return this.mEsitoNegativo; }
            set
            {
                if (this.mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        private TempTable1N mEsitoNegativo;

        /// <summary>
        /// This property has no DataMember attribute, so DataContract serialization skips it. After
        /// a serialization round trip, its field holds null rather than the assigned table.
        /// </summary>
        public TempTable ListaControlloPositivo
        {
            get { return this.mListaControlloPositivo; }
            set
            {
                if (this.mListaControlloPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    this.mListaControlloPositivo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }
        private TempTable mListaControlloPositivo;

        [DataMember]
        public TempTable1N ListaControlloNegativo
        {
            get { return this.mListaControlloNegativo; }
            set
            {
                if (this.mListaControlloNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    this.mListaControlloNegativo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }
        private TempTable1N mListaControlloNegativo;

        /// <summary>
        /// Used by OnIsValid alongside GeneraDocumento. The setter calls the changed notification
        /// without "this.", which behaves the same.
        /// </summary>
        [DataMember]
        public bool ListaControllo
        {
            get { return this.mListaControllo; }
            set
            {
                if (this.mListaControllo != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaControllo");
                    this.mListaControllo = value;
                    RaiseNotifyPropertyChanged("ListaControllo");
                }
            }
        }
        private bool mListaControllo;

        #endregion

        #region Validazione

        /// <summary>
        /// The base checks run first and can add their own messages; the state-specific check
        /// appends after them.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // Matching is on the exact CurrentState string. Only Impostazioni has a rule here, so
            // validating in any other state adds nothing beyond the base checks.
            switch (this.CurrentState)
            {
                case "Impostazioni":
                    // For example, GeneraDocumento=false with ListaControllo=true adds no message,
                    // while false with false adds a single Warning. The check runs again on each
                    // validation, so the messageList passed in decides whether repeated messages
                    // pile up.
                    if (!this.GeneraDocumento && !this.ListaControllo)
                        messageList.Add(new MessageItem(@"Non è stata selezionata nessuna operazione", -1, MessageType.Warning));
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Copies a single flag from the given Esercizio. A null argument throws
        /// NullReferenceException on the member access.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }

        /// <summary>
        /// The value written comes from this entity's ProprietaDocumentoAcquistoEDI, not from the
        /// argument. That property must therefore be set before the call. When it is not IsValid,
        /// ValoreUnitarioIvato keeps its previous value.
        /// </summary>
        public void SetProprietaDestinazione(ProprietaDocumentoAcquisto proprietaDocumento)
        {
            if (ProprietaDocumentoAcquistoEDI.IsValid)
            {
                // Only TipoValoreUnitario.Ivato yields true; every other value sets false.
                this.ValoreUnitarioIvato = ProprietaDocumentoAcquistoEDI.TipoValoreUnitario == TipoValoreUnitario.Ivato ? true : false;
            }           
        }

        /// <summary>
        /// Copies the three purchase supplier types from a ProprietaDocumentoVendita. Each goes
        /// through its notifying setter, so only the ones that change raise events. A null argument
        /// throws before any of them is set.
        /// </summary>
        public void SetFornitoreAcquisto(ProprietaDocumentoVendita proprietaDocumento)
        {
            TipoFornitore1 = proprietaDocumento.TipoFornitoreAcquisto1;
            TipoFornitore2 = proprietaDocumento.TipoFornitoreAcquisto2;
            TipoFornitore3 = proprietaDocumento.TipoFornitoreAcquisto3;
        }

        #region Metodi per dettagli

        /// <summary>
        /// Builds a new ParametriDettagli on each call. It combines settings taken from this entity
        /// (visibility flags and the two document dates) with data from the given row (article,
        /// quantity, units, causale, deposit, lot, serial and variant settings, supplier). Being
        /// virtual, a derived class can adjust the result. A null row throws once the row's fields
        /// are read.
        /// </summary>
        public virtual ParametriDettagli GeneraParametriDettagli(RigaArticoliSottoScorta rigaArticoliSottoScorta, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione)
        {
            ParametriDettagli parametriDettagli = new ParametriDettagli();

            parametriDettagli.DettagliMovimentazione = dettagliMovimentazione;

            // These three flags are set the same way on every call: editable, FromMorphing, and
            // FromRiordinoSottoScorta.
            parametriDettagli.IsReadOnly = false;
            parametriDettagli.FromMorphing = true;
            parametriDettagli.FromRiordinoSottoScorta = true;
          
            // VisualizzaPresuntoDisponibile is set only when both flags are true. For example,
            // VisualizzaDettagliArticolo=true with ConsideraPresuntoDisponibile=false sets
            // VisualizzaDisponibile only. When VisualizzaDettagliArticolo is false, neither is
            // assigned here and both keep ParametriDettagli's initial values.
            if (VisualizzaDettagliArticolo)
            {
                parametriDettagli.VisualizzaDisponibile = true;
                if (ConsideraPresuntoDisponibile)
                    parametriDettagli.VisualizzaPresuntoDisponibile = true;
            }

            parametriDettagli.VisualizzaDettagliArticolo = VisualizzaDettagliArticolo;
            parametriDettagli.DettagliDisponibili = DettagliDisponibili;

            // Family, document type and document id are the same on every call and do not depend
            // on the row or on the entity's state.
            parametriDettagli.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
            parametriDettagli.TipoDocumento = TipologiaDocumento.RiordinoSottoScorta;
            parametriDettagli.IdDocumento = 0;

            // Both dates come from the entity, so every row built in the same pass gets the same
            // DataRegistrazione and DataDocumento.
            parametriDettagli.DataRegistrazione = this.DataRegistrazione;
            parametriDettagli.DataDocumento = this.DataDocumento;

            parametriDettagli.IdRiga = rigaArticoliSottoScorta.IdRiga;
            parametriDettagli.Articolo = rigaArticoliSottoScorta.Articolo;
            // Quantity and base quantity both take QuantitaDaOrdinare, and the factor is fixed at
            // 1. A row with QuantitaDaOrdinare 12 gives Quantita 12 and QuantitaBase 12 even when
            // UnitaMisura and UnitaMisuraBase differ. AbilitaFattoreConversioneVariabile is not
            // consulted here.
            parametriDettagli.Quantita = rigaArticoliSottoScorta.QuantitaDaOrdinare;
            parametriDettagli.QuantitaBase = rigaArticoliSottoScorta.QuantitaDaOrdinare;
            parametriDettagli.FattoreConversione = 1;
            parametriDettagli.UnitaMisura = rigaArticoliSottoScorta.UnitaMisura;
            parametriDettagli.UnitaMisuraBase = rigaArticoliSottoScorta.UnitaMisuraBase;

            // Only the first causale slot is filled: the row's causale and its deposit-to-deposit
            // movement causale.
            parametriDettagli.Causale1 = rigaArticoliSottoScorta.Causale;
            parametriDettagli.Causale1_MovimentoDaDepositoADeposito = rigaArticoliSottoScorta.Causale_MovimentoDaDepositoADeposito;

            // While the article details are shown, the availability flag of the first causale is
            // forced to Segno.Nessuno. Otherwise the row's own Causale_FlagQtaDisponibile is passed
            // through unchanged.
            if (VisualizzaDettagliArticolo)
                parametriDettagli.Causale1_FlagQtaDisponibile = Segno.Nessuno;
            else
                parametriDettagli.Causale1_FlagQtaDisponibile = rigaArticoliSottoScorta.Causale_FlagQtaDisponibile;

            // The deposit comes from the row, not from the entity's Deposito setting, together
            // with its location management flag and coordinate count.
            parametriDettagli.Deposito1 = rigaArticoliSottoScorta.Deposito;
            parametriDettagli.Deposito1_GestisceUbicazioni = rigaArticoliSottoScorta.Deposito_GestisceUbicazioni;
            parametriDettagli.Deposito1_NumeroCoordinate = rigaArticoliSottoScorta.Deposito_NumeroCoordinate;

            // The lot settings are copied from the row one to one, with no change.
            parametriDettagli.GestitoLotti = rigaArticoliSottoScorta.GestitoLotti;
            parametriDettagli.LottiAutomatici = rigaArticoliSottoScorta.LottiAutomatici;
            parametriDettagli.LottiCaricoAutomatico = rigaArticoliSottoScorta.LottiCaricoAutomatico;
            parametriDettagli.LottiScaricoAutomatico = rigaArticoliSottoScorta.LottiScaricoAutomatico;
            parametriDettagli.GeneraCodiceLottoPreSalvataggio = rigaArticoliSottoScorta.GeneraCodiceLottoPreSalvataggio;
            parametriDettagli.ClasseNumerazioneLotti = rigaArticoliSottoScorta.ClasseNumerazioneLotti;

            // The serial number settings are copied from the row in the same way as the lot
            // settings.
            parametriDettagli.GestitoMatricole = rigaArticoliSottoScorta.GestitoMatricole;
            parametriDettagli.MatricoleAutomatiche = rigaArticoliSottoScorta.MatricoleAutomatiche;
            parametriDettagli.MatricoleCaricoAutomatico = rigaArticoliSottoScorta.MatricoleCaricoAutomatico;
            parametriDettagli.MatricoleScaricoAutomatico = rigaArticoliSottoScorta.MatricoleScaricoAutomatico;
            parametriDettagli.GeneraCodiceMatricolaPreSalvataggio = rigaArticoliSottoScorta.GeneraCodiceMatricolaPreSalvataggio;
            parametriDettagli.ClasseNumerazioneMatricole = rigaArticoliSottoScorta.ClasseNumerazioneMatricole;

            // Variant handling and the number of variants also come straight from the row.
            parametriDettagli.GestitoVarianti = rigaArticoliSottoScorta.GestitoVarianti;

            parametriDettagli.NumeroVarianti = rigaArticoliSottoScorta.NumeroVarianti;

            // The supplier comes from the row's IdAnagraficaFornitore, so rows from different
            // suppliers give different values even though the entity has a single IdAnagrafica.
            parametriDettagli.IdAnagrafica = rigaArticoliSottoScorta.IdAnagraficaFornitore;

            return parametriDettagli;
        }

        /// <summary>
        /// Does nothing in this class, and the row passed in is left untouched. Being virtual, a
        /// derived class can supply the behavior.
        /// </summary>
        public virtual void CancellaDettagliMovimentazione(RigaArticoliSottoScorta riga)
        {

        }

        #endregion
    }
}
