/*
 * Holds one set of configuration values as a card entity. Each value is a private field exposed
 * through a property, bound to a storage column by Column and to a serialized member by
 * DataMember. Callers assign properties one at a time. Each setter touches only its own field and
 * reports a real change through the base class's RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged, so properties can be assigned in any order. Rules that span several
 * properties are kept out of the setters and gathered in the OnIsValid override. OnIsValid reads
 * the current values and appends error messages to the list it receives, so it reports problems
 * rather than stopping at the first one.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

using Pellarex.Tabelle;
namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Settings entity for the CRM area, serialized as a DataContract under this namespace.
    /// Changing the namespace or a member name changes the serialized contract, so peers built on
    /// the old contract stop matching. Every property uses the same pattern. When the new value is
    /// equal to the old one the setter does nothing. Otherwise it raises the changing notification,
    /// stores the value, then raises the changed notification.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriCRMEntity : AbstractCardEntity
    {    
        /// <summary>
        /// Fields start at their type defaults: 0, false, null, or DateTime.MinValue for the date.
        /// OnIsValid treats 0 as "not chosen" for IdCalendario and the two default-state ids, so a
        /// new instance fails validation until these are set.
        /// </summary>
        private int mIdCalendario;
        /// <summary>
        /// Kept as a plain int, and the setter does no clamping. Values such as 0 or 500 are stored
        /// as given and are flagged only when OnIsValid runs.
        /// </summary>
        private int mPrecisioneFullText;
        /// <summary>
        /// OnIsValid never reads this value, so 0 or any other int passes validation, unlike
        /// mIdCalendario, which must be nonzero.
        /// </summary>
        private int mProprietaCalendario;
        /// <summary>
        /// Starts at the enum's zero-valued member. Which member that is decides whether a freshly
        /// created instance goes through the identifier and precision checks in OnIsValid.
        /// </summary>
        private Pellarex.Enum.PrecisioneRicercaAnagrafica mModalitaRicercaAnagrafica ;
        /// <summary>
        /// This and every other bool field start false. OnIsValid reads none of the bool fields, so
        /// any combination of flags passes validation.
        /// </summary>
        private bool mNoCanc;
        private bool mGestioneFiltriAttivita;
        private bool mVerificaParitaCitta;
        private bool mImpostaEtichetteDaOperatore;
        private bool mImpostaEtichettaDefaultSoloNuovo;
        private bool mPredefinito;
        /// <summary>
        /// Starts null. The string setters accept null, empty or any text, and no length or format
        /// is checked here.
        /// </summary>
        private string mEtichetta ;
        /// <summary>
        /// The three identifier fields are independent values. Only their combination is tested,
        /// not their order, so setting just the third one is enough to satisfy the group rule.
        /// </summary>
        private Pellarex.Enum.TipoIdentificativoAnagrafica mIdentificativo1 ;
        private Pellarex.Enum.TipoIdentificativoAnagrafica mIdentificativo2 ;
        private Pellarex.Enum.TipoIdentificativoAnagrafica mIdentificativo3 ;
        private bool mGestioneAttivitaDocumentiVendita;
        private string mEtichettaDocumentiVendita ;
        private bool mGestioneAttivitaDocumentiAcquisto;
        private string mEtichettaDocumentiAcquisto ;
        private bool mGestioneAttivitaContabilita;
        private string mEtichettaContabilita ;
        private bool mGestisciAttivitaTicket;
        /// <summary>
        /// This field and the three after it hold plain strings mapped to Cod-prefixed columns. All
        /// four start null.
        /// </summary>
        private string mPrecompilazioneDefault ;
        private string mTipologiaProdottoDefault ;
        private string mFamigliaDefault ;
        private string mClasseArticoloDefault ;
        private bool mGestioneFiltriTicket;
        private string mServizioDirittoChiamata ;
        private string mServizioViaggio ;
        private string mServizioIntervento ;
        private string mServizioManutenzione ;
        private bool mGestioneAnaliticaInterventi ;
        private bool mRegistraMagazzinoInterventi ;
        private bool mAddebitaCostoOrarioServizioIntervento;
        /// <summary>
        /// The pipeline ids are int while the state ids are short. Copying a pipeline id into a
        /// state id therefore needs an explicit cast.
        /// </summary>
        private int mIdPipeline;
        /// <summary>
        /// An unchecked cast from int to short wraps. For example, (short)40000 becomes -25536,
        /// which any short setter stores as is.
        /// </summary>
        private short mIdStatoOpportunita;
        /// <summary>
        /// OnIsValid requires this to be nonzero, but it tests only equality with 0. A negative
        /// value such as -1, or a wrapped cast result, passes.
        /// </summary>
        private short mIdStatoAttivitaDefault;
        private int mIdPipelineDefault;
        private short mIdStatoOpportunitaDefault;
        private bool mGestioneAttivitaOpportunita;
        private string mEtichettaOpportunita;
        private bool mGiornataInteraDaCalendarioOperatore;
        /// <summary>
        /// Its content is checked through UtilityGestionale.CheckEmail in OnIsValid, rather than
        /// only being compared with a default.
        /// </summary>
        private string mIndirizzoEmailRiferimento;
        /// <summary>
        /// A value type, so it can never be null. Its unset state is DateTime.MinValue.
        /// </summary>
        private DateTime mDataUltimaSincronizzazione;
        private string mClientId ;
        private string mTenantId ;
        private string mClientSecret ;
        /// <summary>
        /// The four company fields start null and are independent of one another. Nothing links
        /// RagioneSociale2 to RagioneSociale, so either can be set without the other.
        /// </summary>
        private string mRagioneSociale ;
        private string mRagioneSociale2 ;
        private string mPartitaIva ;
        private string mCodiceFiscale ;

        /// <summary>
        /// DataMember takes the property name, while Column carries the storage name. The two can
        /// differ, so renaming a property changes the serialized name but not the column.
        /// </summary>
        [DataMember]
        [Column(Name="IdCalendario")]
        public int IdCalendario 
		{
            // The getter only reads the field, so reading a property never raises a notification.
            // The same holds for every getter in this class.
            get
            {
                return this.mIdCalendario;
            }
            set
            {
                // The inequality guard keeps repeated assignments of the same value from raising
                // notifications. Both notifications must be given the property name, not the
                // column name.
                if(this.mIdCalendario!=value)
                {
		    // Raised before the field is written, so listeners on the changing notification still
		    // read the old value.
		    this.RaiseNotifyPropertyChanging("IdCalendario");
                    this.mIdCalendario=value;
		    this.RaiseNotifyPropertyChanged("IdCalendario");
                }
            }
        }

        /// <summary>
        /// Validated only when ModalitaRicercaAnagrafica is not _NessunaRicerca_. In that case it
        /// must lie between 40 and 300 inclusive: 40 and 300 pass, 39 and 301 fail.
        /// </summary>
        [DataMember]
        [Column(Name="PrecisioneFullText")]
        public int PrecisioneFullText 
		{
            get
            {
                return this.mPrecisioneFullText;
            }
            set
            {
                // No range check happens at assignment. Setting 10 stores 10 and raises both
                // notifications, and the 40 to 300 rule is applied only when OnIsValid runs.
                if(this.mPrecisioneFullText!=value)
                {
		    this.RaiseNotifyPropertyChanging("PrecisioneFullText");
                    this.mPrecisioneFullText=value;
		    this.RaiseNotifyPropertyChanged("PrecisioneFullText");
                }
            }
        }

        /// <summary>
        /// The column is IdProprietaCalendario, but the property, its serialized name and its
        /// notifications all use ProprietaCalendario.
        /// </summary>
        [DataMember]
        [Column(Name="IdProprietaCalendario")]
        public int ProprietaCalendario 
		{
            get
            {
                return this.mProprietaCalendario;
            }
            set
            {
                if(this.mProprietaCalendario!=value)
                {
		    this.RaiseNotifyPropertyChanging("ProprietaCalendario");
                    this.mProprietaCalendario=value;
		    this.RaiseNotifyPropertyChanged("ProprietaCalendario");
                }
            }
        }

        /// <summary>
        /// Drives validation: _NessunaRicerca_ skips the identifier and FullText precision checks
        /// entirely.
        /// </summary>
        [DataMember]
        [Column(Name="ModalitaRicercaAnagrafica")]
        public Pellarex.Enum.PrecisioneRicercaAnagrafica ModalitaRicercaAnagrafica 
		{
            get
            {
                return this.mModalitaRicercaAnagrafica;
            }
            set
            {
                // Enum inequality compares the underlying numeric values. A value cast from an int
                // that the enum does not define is therefore stored and notified like any named
                // member.
                if(this.mModalitaRicercaAnagrafica!=value)
                {
		    this.RaiseNotifyPropertyChanging("ModalitaRicercaAnagrafica");
                    this.mModalitaRicercaAnagrafica=value;
		    this.RaiseNotifyPropertyChanged("ModalitaRicercaAnagrafica");
                }
            }
        }

        /// <summary>
        /// Serialized and stored under the same name, NoCanc. The setter follows the shared pattern
        /// and adds no rule of its own.
        /// </summary>
        [DataMember]
        [Column(Name="NoCanc")]
        public bool NoCanc 
		{
            get
            {
                return this.mNoCanc;
            }
            set
            {
                // For a bool, any value that passes this guard is the negation of the stored one.
                // Each assignment that notifies therefore flips the flag.
                if(this.mNoCanc!=value)
                {
		    this.RaiseNotifyPropertyChanging("NoCanc");
                    this.mNoCanc=value;
		    this.RaiseNotifyPropertyChanged("NoCanc");
                }
            }
        }

        /// <summary>
        /// Column and serialized member are both GestioneFiltriAttivita. Setting it has no effect
        /// on GestioneFiltriTicket, which is a separate field.
        /// </summary>
        [DataMember]
        [Column(Name="GestioneFiltriAttivita")]
        public bool GestioneFiltriAttivita 
		{
            get
            {
                return this.mGestioneFiltriAttivita;
            }
            set
            {
                if(this.mGestioneFiltriAttivita!=value)
                {
		    this.RaiseNotifyPropertyChanging("GestioneFiltriAttivita");
                    this.mGestioneFiltriAttivita=value;
		    this.RaiseNotifyPropertyChanged("GestioneFiltriAttivita");
                }
            }
        }

        [DataMember]
        [Column(Name="VerificaParitaCitta")]
        public bool VerificaParitaCitta 
		{
            get
            {
                return this.mVerificaParitaCitta;
            }
            set
            {
                if(this.mVerificaParitaCitta!=value)
                {
		    this.RaiseNotifyPropertyChanging("VerificaParitaCitta");
                    this.mVerificaParitaCitta=value;
		    this.RaiseNotifyPropertyChanged("VerificaParitaCitta");
                }
            }
        }

        /// <summary>
        /// Independent of ImpostaEtichettaDefaultSoloNuovo below. Either flag can be true while the
        /// other is false, and no setter or validation step relates them.
        /// </summary>
        [DataMember]
        [Column(Name="ImpostaEtichetteDaOperatore")]
        public bool ImpostaEtichetteDaOperatore 
		{
            get
            {
                return this.mImpostaEtichetteDaOperatore;
            }
            set
            {
                if(this.mImpostaEtichetteDaOperatore!=value)
                {
		    this.RaiseNotifyPropertyChanging("ImpostaEtichetteDaOperatore");
                    this.mImpostaEtichetteDaOperatore=value;
		    this.RaiseNotifyPropertyChanged("ImpostaEtichetteDaOperatore");
                }
            }
        }

        /// <summary>
        /// The column name is shortened to ImpEtichettaDefaultSoloNuovo. Serialization and
        /// notifications use the full property name.
        /// </summary>
        [DataMember]
        [Column(Name="ImpEtichettaDefaultSoloNuovo")]
        public bool ImpostaEtichettaDefaultSoloNuovo 
		{
            get
            {
                return this.mImpostaEtichettaDefaultSoloNuovo;
            }
            set
            {
                if(this.mImpostaEtichettaDefaultSoloNuovo!=value)
                {
		    this.RaiseNotifyPropertyChanging("ImpostaEtichettaDefaultSoloNuovo");
                    this.mImpostaEtichettaDefaultSoloNuovo=value;
		    this.RaiseNotifyPropertyChanged("ImpostaEtichettaDefaultSoloNuovo");
                }
            }
        }

        /// <summary>
        /// Nothing in this class limits how many instances may have this flag set. Each entity
        /// holds only its own value.
        /// </summary>
        [DataMember]
        [Column(Name="Predefinito")]
        public bool Predefinito 
		{
            get
            {
                return this.mPredefinito;
            }
            set
            {
                if(this.mPredefinito!=value)
                {
		    this.RaiseNotifyPropertyChanging("Predefinito");
                    this.mPredefinito=value;
		    this.RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }

        /// <summary>
        /// The column is codEtichetta, written with a lowercase c, while the sibling label columns
        /// begin with Cod. The property is named Etichetta.
        /// </summary>
        [DataMember]
        [Column(Name="codEtichetta")]
        public string Etichetta 
		{
            get
            {
                return this.mEtichetta;
            }
            set
            {
                // String != compares values ordinally. Going from null to "" counts as a change,
                // and so does a change in letter case alone.
                if(this.mEtichetta!=value)
                {
		    this.RaiseNotifyPropertyChanging("Etichetta");
                    this.mEtichetta=value;
		    this.RaiseNotifyPropertyChanged("Etichetta");
                }
            }
        }

        /// <summary>
        /// Identificativo1 to Identificativo3 are validated as a group. When a search mode is set,
        /// at least one of them must differ from _Nessuno_. The error for the group is attached to
        /// Identificativo1.
        /// </summary>
        [DataMember]
        [Column(Name="Identificativo1")]
        public Pellarex.Enum.TipoIdentificativoAnagrafica Identificativo1
        {
            get
            {
                return this.mIdentificativo1;
            }
            set
            {
                // Changing one identifier raises notifications only for that property. The group
                // error tied to Identificativo1 is recomputed only when OnIsValid runs again.
                if(this.mIdentificativo1!=value)
                {
		    this.RaiseNotifyPropertyChanging("Identificativo1");
                    this.mIdentificativo1=value;
		    this.RaiseNotifyPropertyChanged("Identificativo1");
                }
            }
        }

        /// <summary>
        /// Mapped and notified exactly like Identificativo1. Its value counts toward the
        /// at-least-one rule, but the message for that rule never names this property.
        /// </summary>
        [DataMember]
        [Column(Name="Identificativo2")]
        public Pellarex.Enum.TipoIdentificativoAnagrafica Identificativo2
        {
            get
            {
                return this.mIdentificativo2;
            }
            set
            {
                if(this.mIdentificativo2!=value)
                {
		    this.RaiseNotifyPropertyChanging("Identificativo2");
                    this.mIdentificativo2=value;
		    this.RaiseNotifyPropertyChanged("Identificativo2");
                }
            }
        }

        /// <summary>
        /// Setting this to anything other than Nessuno satisfies the group rule even while
        /// Identificativo1 and Identificativo2 both stay Nessuno.
        /// </summary>
        [DataMember]
        [Column(Name="Identificativo3")]
        public Pellarex.Enum.TipoIdentificativoAnagrafica Identificativo3
        {
            get
            {
                return this.mIdentificativo3;
            }
            set
            {
                if(this.mIdentificativo3!=value)
                {
		    this.RaiseNotifyPropertyChanging("Identificativo3");
                    this.mIdentificativo3=value;
		    this.RaiseNotifyPropertyChanged("Identificativo3");
                }
            }
        }

        /// <summary>
        /// Each document area pairs an enable flag with a label code, stored in the Ven, Acq, Cont
        /// and Opp columns. OnIsValid checks neither the flags nor the labels, so a flag can be on
        /// with no label.
        /// </summary>
        [DataMember]
        [Column(Name="GestioneAttivitaVen")]
        public bool GestioneAttivitaDocumentiVendita 
		{
            get
            {
                return this.mGestioneAttivitaDocumentiVendita;
            }
            set
            {
                if(this.mGestioneAttivitaDocumentiVendita!=value)
                {
		    this.RaiseNotifyPropertyChanging("GestioneAttivitaDocumentiVendita");
                    this.mGestioneAttivitaDocumentiVendita=value;
		    this.RaiseNotifyPropertyChanged("GestioneAttivitaDocumentiVendita");
                }
            }
        }

        /// <summary>
        /// Label code paired with GestioneAttivitaDocumentiVendita. The setter does not look at
        /// that flag, so a label can be stored while the flag is off.
        /// </summary>
        [DataMember]
        [Column(Name="CodEtichettaVen")]
        public string EtichettaDocumentiVendita 
		{
            get
            {
                return this.mEtichettaDocumentiVendita;
            }
            set
            {
                if(this.mEtichettaDocumentiVendita!=value)
                {
		    this.RaiseNotifyPropertyChanging("EtichettaDocumentiVendita");
                    this.mEtichettaDocumentiVendita=value;
		    this.RaiseNotifyPropertyChanged("EtichettaDocumentiVendita");
                }
            }
        }

        [DataMember]
        [Column(Name="GestioneAttivitaAcq")]
        public bool GestioneAttivitaDocumentiAcquisto 
		{
            get
            {
                return this.mGestioneAttivitaDocumentiAcquisto;
            }
            set
            {
                if(this.mGestioneAttivitaDocumentiAcquisto!=value)
                {
		    this.RaiseNotifyPropertyChanging("GestioneAttivitaDocumentiAcquisto");
                    this.mGestioneAttivitaDocumentiAcquisto=value;
		    this.RaiseNotifyPropertyChanged("GestioneAttivitaDocumentiAcquisto");
                }
            }
        }

        /// <summary>
        /// Mapped to CodEtichettaAcq. Like the other label setters, it compares ordinally, so
        /// changing the case of the code alone raises both notifications.
        /// </summary>
        [DataMember]
        [Column(Name="CodEtichettaAcq")]
        public string EtichettaDocumentiAcquisto 
		{
            get
            {
                return this.mEtichettaDocumentiAcquisto;
            }
            set
            {
                if(this.mEtichettaDocumentiAcquisto!=value)
                {
		    this.RaiseNotifyPropertyChanging("EtichettaDocumentiAcquisto");
                    this.mEtichettaDocumentiAcquisto=value;
		    this.RaiseNotifyPropertyChanged("EtichettaDocumentiAcquisto");
                }
            }
        }

        [DataMember]
        [Column(Name="GestioneAttivitaCont")]
        public bool GestioneAttivitaContabilita 
		{
            get
            {
                return this.mGestioneAttivitaContabilita;
            }
            set
            {
                if(this.mGestioneAttivitaContabilita!=value)
                {
		    this.RaiseNotifyPropertyChanging("GestioneAttivitaContabilita");
                    this.mGestioneAttivitaContabilita=value;
		    this.RaiseNotifyPropertyChanged("GestioneAttivitaContabilita");
                }
            }
        }

        /// <summary>
        /// Last of the three document-area labels here. The opportunity label pairs with
        /// GestioneAttivitaOpp further down and follows the same layout.
        /// </summary>
        [DataMember]
        [Column(Name="CodEtichettaCont")]
        public string EtichettaContabilita 
		{
            get
            {
                return this.mEtichettaContabilita;
            }
            set
            {
                if(this.mEtichettaContabilita!=value)
                {
		    this.RaiseNotifyPropertyChanging("EtichettaContabilita");
                    this.mEtichettaContabilita=value;
		    this.RaiseNotifyPropertyChanged("EtichettaContabilita");
                }
            }
        }

        /// <summary>
        /// Named GestisciAttivitaTicket, with Gestisci rather than Gestione, in the property, the
        /// column and the notification string alike. Any code that refers to it by string must
        /// match that spelling exactly.
        /// </summary>
        [DataMember]
        [Column(Name="GestisciAttivitaTicket")]
        public bool GestisciAttivitaTicket 
		{
            get
            {
                return this.mGestisciAttivitaTicket;
            }
            set
            {
                if(this.mGestisciAttivitaTicket!=value)
                {
		    this.RaiseNotifyPropertyChanging("GestisciAttivitaTicket");
                    this.mGestisciAttivitaTicket=value;
		    this.RaiseNotifyPropertyChanged("GestisciAttivitaTicket");
                }
            }
        }

        /// <summary>
        /// Stored under CodPrecompilazioneDefault. The property drops the Cod prefix, as the other
        /// default code properties do.
        /// </summary>
        [DataMember]
        [Column(Name="CodPrecompilazioneDefault")]
        public string PrecompilazioneDefault 
		{
            get
            {
                return this.mPrecompilazioneDefault;
            }
            set
            {
                if(this.mPrecompilazioneDefault!=value)
                {
		    this.RaiseNotifyPropertyChanging("PrecompilazioneDefault");
                    this.mPrecompilazioneDefault=value;
		    this.RaiseNotifyPropertyChanged("PrecompilazioneDefault");
                }
            }
        }

        [DataMember]
        [Column(Name="CodTipologiaProdottoDefault")]
        public string TipologiaProdottoDefault 
		{
            get
            {
                return this.mTipologiaProdottoDefault;
            }
            set
            {
                if(this.mTipologiaProdottoDefault!=value)
                {
		    this.RaiseNotifyPropertyChanging("TipologiaProdottoDefault");
                    this.mTipologiaProdottoDefault=value;
		    this.RaiseNotifyPropertyChanged("TipologiaProdottoDefault");
                }
            }
        }

        [DataMember]
        [Column(Name="CodFamigliaDefault")]
        public string FamigliaDefault 
		{
            get
            {
                return this.mFamigliaDefault;
            }
            set
            {
                if(this.mFamigliaDefault!=value)
                {
		    this.RaiseNotifyPropertyChanging("FamigliaDefault");
                    this.mFamigliaDefault=value;
		    this.RaiseNotifyPropertyChanged("FamigliaDefault");
                }
            }
        }

        /// <summary>
        /// The column is CodClasseDefault while the property is ClasseArticoloDefault, so the two
        /// names differ by more than the prefix. Mapping and serialization each follow their own
        /// attribute.
        /// </summary>
        [DataMember]
        [Column(Name="CodClasseDefault")]
        public string ClasseArticoloDefault 
		{
            get
            {
                return this.mClasseArticoloDefault;
            }
            set
            {
                if(this.mClasseArticoloDefault!=value)
                {
		    this.RaiseNotifyPropertyChanging("ClasseArticoloDefault");
                    this.mClasseArticoloDefault=value;
		    this.RaiseNotifyPropertyChanged("ClasseArticoloDefault");
                }
            }
        }

        /// <summary>
        /// Shares the GestioneFiltri prefix with GestioneFiltriAttivita but is a separate field.
        /// Setting one never changes the other.
        /// </summary>
        [DataMember]
        [Column(Name="GestioneFiltriTicket")]
        public bool GestioneFiltriTicket
        {
            get
            {
                return this.mGestioneFiltriTicket;
            }
            set
            {
                if(this.mGestioneFiltriTicket!=value)
                {
		    this.RaiseNotifyPropertyChanging("GestioneFiltriTicket");
                    this.mGestioneFiltriTicket=value;
		    this.RaiseNotifyPropertyChanged("GestioneFiltriTicket");
                }
            }
        }

        /// <summary>
        /// Service article codes live in the CodArt columns. No check here ties them to
        /// GestisciAttivitaTicket or to any other flag, so null values save.
        /// </summary>
        [DataMember]
        [Column(Name="CodArtDirittoChiamata")]
        public string ServizioDirittoChiamata 
		{
            get
            {
                return this.mServizioDirittoChiamata;
            }
            set
            {
                if(this.mServizioDirittoChiamata!=value)
                {
		    this.RaiseNotifyPropertyChanging("ServizioDirittoChiamata");
                    this.mServizioDirittoChiamata=value;
		    this.RaiseNotifyPropertyChanged("ServizioDirittoChiamata");
                }
            }
        }

        [DataMember]
        [Column(Name="CodArtViaggio")]
        public string ServizioViaggio 
		{
            get
            {
                return this.mServizioViaggio;
            }
            set
            {
                if(this.mServizioViaggio!=value)
                {
		    this.RaiseNotifyPropertyChanging("ServizioViaggio");
                    this.mServizioViaggio=value;
		    this.RaiseNotifyPropertyChanged("ServizioViaggio");
                }
            }
        }

        /// <summary>
        /// Like the other service codes, the setter stores the string as given. An empty string and
        /// null count as different values and both notify when they replace one another.
        /// </summary>
        [DataMember]
        [Column(Name="CodArtIntervento")]
        public string ServizioIntervento 
		{
            get
            {
                return this.mServizioIntervento;
            }
            set
            {
                if(this.mServizioIntervento!=value)
                {
		    this.RaiseNotifyPropertyChanging("ServizioIntervento");
                    this.mServizioIntervento=value;
		    this.RaiseNotifyPropertyChanged("ServizioIntervento");
                }
            }
        }

        [DataMember]
        [Column(Name="CodArtManutenzione")]
        public string ServizioManutenzione 
		{
            get
            {
                return this.mServizioManutenzione;
            }
            set
            {
                if(this.mServizioManutenzione!=value)
                {
		    this.RaiseNotifyPropertyChanging("ServizioManutenzione");
                    this.mServizioManutenzione=value;
		    this.RaiseNotifyPropertyChanged("ServizioManutenzione");
                }
            }
        }

        /// <summary>
        /// This flag and the two after it are independent of the service code strings above. No
        /// setter or validation rule links them.
        /// </summary>
        [DataMember]
        [Column(Name="GestioneAnaliticaInterventi")]
        public bool GestioneAnaliticaInterventi 
		{
            get
            {
                return this.mGestioneAnaliticaInterventi;
            }
            set
            {
                if(this.mGestioneAnaliticaInterventi!=value)
                {
		    this.RaiseNotifyPropertyChanging("GestioneAnaliticaInterventi");
                    this.mGestioneAnaliticaInterventi=value;
		    this.RaiseNotifyPropertyChanged("GestioneAnaliticaInterventi");
                }
            }
        }

        [DataMember]
        [Column(Name="RegistraMagazzinoInterventi")]
        public bool RegistraMagazzinoInterventi
        {
            get
            {
                return this.mRegistraMagazzinoInterventi;
            }
            set
            {
                if(this.mRegistraMagazzinoInterventi!=value)
                {
		    this.RaiseNotifyPropertyChanging("RegistraMagazzinoInterventi");
                    this.mRegistraMagazzinoInterventi=value;
		    this.RaiseNotifyPropertyChanged("RegistraMagazzinoInterventi");
                }
            }
        }

        [DataMember]
        [Column(Name="AddebitaCostoOrarioServizioIntervento")]
        public bool AddebitaCostoOrarioServizioIntervento
        {
            get
            {
                return this.mAddebitaCostoOrarioServizioIntervento;
            }
            set
            {
                if(this.mAddebitaCostoOrarioServizioIntervento!=value)
                {
		    this.RaiseNotifyPropertyChanging("AddebitaCostoOrarioServizioIntervento");
                    this.mAddebitaCostoOrarioServizioIntervento=value;
		    this.RaiseNotifyPropertyChanged("AddebitaCostoOrarioServizioIntervento");
                }
            }
        }

        /// <summary>
        /// Neither IdPipeline nor IdPipelineDefault is validated, unlike the default-state ids, so
        /// either can be saved as 0.
        /// </summary>
        [DataMember]
        [Column(Name="IdPipeline")]
        public int IdPipeline 
		{
            get
            {
                return this.mIdPipeline;
            }
            set
            {
                if(this.mIdPipeline!=value)
                {
		    this.RaiseNotifyPropertyChanging("IdPipeline");
                    this.mIdPipeline=value;
		    this.RaiseNotifyPropertyChanged("IdPipeline");
                }
            }
        }

        /// <summary>
        /// OnIsValid requires only IdStatoOpportunitaDefault, so this one may stay 0. Being short,
        /// it holds ids only up to 32767.
        /// </summary>
        [DataMember]
        [Column(Name="IdStatoOpportunita")]
        public short IdStatoOpportunita 
		{
            get
            {
                return this.mIdStatoOpportunita;
            }
            set
            {
                // Comparison is between two shorts. Assigning the same numeric id again, for
                // example 5 after 5, raises nothing.
                if(this.mIdStatoOpportunita!=value)
                {
		    this.RaiseNotifyPropertyChanging("IdStatoOpportunita");
                    this.mIdStatoOpportunita=value;
		    this.RaiseNotifyPropertyChanged("IdStatoOpportunita");
                }
            }
        }

        [DataMember]
        [Column(Name="IdStatoAttivitaDefault")]
        public short IdStatoAttivitaDefault 
		{
            get
            {
                return this.mIdStatoAttivitaDefault;
            }
            set
            {
                if(this.mIdStatoAttivitaDefault!=value)
                {
		    this.RaiseNotifyPropertyChanging("IdStatoAttivitaDefault");
                    this.mIdStatoAttivitaDefault=value;
		    this.RaiseNotifyPropertyChanged("IdStatoAttivitaDefault");
                }
            }
        }

        /// <summary>
        /// Declared int, while IdStatoOpportunitaDefault next to it is short. The two defaults
        /// therefore hold different ranges, up to 2147483647 here against 32767 there.
        /// </summary>
        [DataMember]
        [Column(Name="IdPipelineDefault")]
        public int IdPipelineDefault 
		{
            get
            {
                return this.mIdPipelineDefault;
            }
            set
            {
                if(this.mIdPipelineDefault!=value)
                {
		    this.RaiseNotifyPropertyChanging("IdPipelineDefault");
                    this.mIdPipelineDefault=value;
		    this.RaiseNotifyPropertyChanged("IdPipelineDefault");
                }
            }
        }

        [DataMember]
        [Column(Name="IdStatoOpportunitaDefault")]
        public short IdStatoOpportunitaDefault
        {
            get
            {
                return this.mIdStatoOpportunitaDefault;
            }
            set
            {
                if(this.mIdStatoOpportunitaDefault!=value)
                {
		    this.RaiseNotifyPropertyChanging("IdStatoOpportunitaDefault");
                    this.mIdStatoOpportunitaDefault=value;
		    this.RaiseNotifyPropertyChanged("IdStatoOpportunitaDefault");
                }
            }
        }

        /// <summary>
        /// OnIsValid does not tie this flag to IdStatoOpportunitaDefault. That state is required
        /// whether the flag is on or off.
        /// </summary>
        [DataMember]
        [Column(Name="GestioneAttivitaOpp")]
        public bool GestioneAttivitaOpportunita
        {
            get
            {
                return this.mGestioneAttivitaOpportunita;
            }
            set
            {
                if(this.mGestioneAttivitaOpportunita!=value)
                {
		    this.RaiseNotifyPropertyChanging("GestioneAttivitaOpportunita");
                    this.mGestioneAttivitaOpportunita=value;
		    this.RaiseNotifyPropertyChanged("GestioneAttivitaOpportunita");
                }
            }
        }

        [DataMember]
        [Column(Name="CodEtichettaOpp")]
        public string EtichettaOpportunita
        {
            get
            {
                return this.mEtichettaOpportunita;
            }
            set
            {
                if(this.mEtichettaOpportunita!=value)
                {
		    this.RaiseNotifyPropertyChanging("EtichettaOpportunita");
                    this.mEtichettaOpportunita=value;
		    this.RaiseNotifyPropertyChanged("EtichettaOpportunita");
                }
            }
        }

        /// <summary>
        /// A plain flag stored under its own name. OnIsValid ignores it, and nothing ties it to
        /// whether IdCalendario is set.
        /// </summary>
        [DataMember]
        [Column(Name="GiornataInteraDaCalendarioOperatore")]
        public bool GiornataInteraDaCalendarioOperatore
        {
            get
            {
                return this.mGiornataInteraDaCalendarioOperatore;
            }
            set
            {
                if(this.mGiornataInteraDaCalendarioOperatore!=value)
                {
		    this.RaiseNotifyPropertyChanging("GiornataInteraDaCalendarioOperatore");
                    this.mGiornataInteraDaCalendarioOperatore=value;
		    this.RaiseNotifyPropertyChanged("GiornataInteraDaCalendarioOperatore");
                }
            }
        }

        [DataMember]
        [Column(Name="IndirizzoEmailRiferimento")]
        public string IndirizzoEmailRiferimento 
		{
            get
            {
                return this.mIndirizzoEmailRiferimento;
            }
            set
            {
                // The address is stored as typed, with no trimming. CheckEmail sees it only at
                // validation time, so an address it rejects can stay in the entity until OnIsValid
                // runs.
                if(this.mIndirizzoEmailRiferimento!=value)
                {
		    this.RaiseNotifyPropertyChanging("IndirizzoEmailRiferimento");
                    this.mIndirizzoEmailRiferimento=value;
		    this.RaiseNotifyPropertyChanged("IndirizzoEmailRiferimento");
                }
            }
        }

        /// <summary>
        /// A value that was never set stays DateTime.MinValue, and nothing here validates it.
        /// </summary>
        [DataMember]
        [Column(Name="DataUltimaSincronizzazione")]
        public DateTime DataUltimaSincronizzazione 
        {
            get
            {
                return this.mDataUltimaSincronizzazione;
            }
            set
            {
                // DateTime equality compares ticks and ignores Kind. Assigning the same instant
                // with a different Kind raises no notification and keeps the stored Kind.
                if(this.mDataUltimaSincronizzazione!=value)
                {
		    this.RaiseNotifyPropertyChanging("DataUltimaSincronizzazione");
                    this.mDataUltimaSincronizzazione=value;
		    this.RaiseNotifyPropertyChanged("DataUltimaSincronizzazione");
                }
            }
        }
        
        /// <summary>
        /// ClientId, TenantId and ClientSecret are plain strings that OnIsValid does not check.
        /// Like every other member they are part of the data contract.
        /// </summary>
        [DataMember]
        [Column(Name="ClientId")]
        public string ClientId 
		{
            get
            {
                return this.mClientId;
            }
            set
            {
                if(this.mClientId!=value)
                {
		    this.RaiseNotifyPropertyChanging("ClientId");
                    this.mClientId=value;
		    this.RaiseNotifyPropertyChanged("ClientId");
                }
            }
        }

        [DataMember]
        [Column(Name="TenantId")]
        public string TenantId 
		{
            get
            {
                return this.mTenantId;
            }
            set
            {
                if(this.mTenantId!=value)
                {
		    this.RaiseNotifyPropertyChanging("TenantId");
                    this.mTenantId=value;
		    this.RaiseNotifyPropertyChanged("TenantId");
                }
            }
        }

        [DataMember]
        [Column(Name="ClientSecret")]
        public string ClientSecret 
		{
            get
            {
                return this.mClientSecret;
            }
            set
            {
                if(this.mClientSecret!=value)
                {
		    this.RaiseNotifyPropertyChanging("ClientSecret");
                    this.mClientSecret=value;
		    this.RaiseNotifyPropertyChanged("ClientSecret");
                }
            }
        }

        /// <summary>
        /// Company details are stored but not checked by OnIsValid, so null or empty values save.
        /// </summary>
        [DataMember]
        [Column(Name="RagioneSociale")]
        public string RagioneSociale 
		{
            get
            {
                return this.mRagioneSociale;
            }
            set
            {
                if(this.mRagioneSociale!=value)
                {
		    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale=value;
		    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Column(Name="RagioneSociale2")]
        public string RagioneSociale2 
		{
            get
            {
                return this.mRagioneSociale2;
            }
            set
            {
                if(this.mRagioneSociale2!=value)
                {
		    this.RaiseNotifyPropertyChanging("RagioneSociale2");
                    this.mRagioneSociale2=value;
		    this.RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }

        /// <summary>
        /// Stored as a string, so leading zeros and any spacing are kept exactly as given. No
        /// format check applies.
        /// </summary>
        [DataMember]
        [Column(Name="PartitaIva")]
        public string PartitaIva 
		{
            get
            {
                return this.mPartitaIva;
            }
            set
            {
                if(this.mPartitaIva!=value)
                {
		    this.RaiseNotifyPropertyChanging("PartitaIva");
                    this.mPartitaIva=value;
		    this.RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        /// <summary>
        /// Like PartitaIva, a free string. No format or length check runs in the setter or in
        /// OnIsValid.
        /// </summary>
        [DataMember]
        [Column(Name="CodiceFiscale")]
        public string CodiceFiscale 
		{
            get
            {
                return this.mCodiceFiscale;
            }
            set
            {
                if(this.mCodiceFiscale!=value)
                {
		    this.RaiseNotifyPropertyChanging("CodiceFiscale");
                    this.mCodiceFiscale=value;
		    this.RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        /// <summary>
        /// Collects every error rather than stopping at the first, so a single call can add several
        /// messages. Each message carries the name of the property it refers to. Keep those strings
        /// in step with the property names when renaming.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
            {
            // 0 is the field's unset default.
            if (IdCalendario == 0)
            {
                // Every message in this method passes -1 as its second argument and
                // MessageType.Error, so all failures reported here share the same type.
                messageList.Add(new MessageItem("Inserire un calendario.", -1, "IdCalendario", MessageType.Error));
            }
            // The identifier and precision checks apply only when a search mode is chosen.
            if (this.ModalitaRicercaAnagrafica != Pellarex.Enum.PrecisioneRicercaAnagrafica._NessunaRicerca_)
            {
                // All three must equal Nessuno for the message to be added. For example, with mode
                // _Inizio_ and identifiers Nessuno, a non-Nessuno value, Nessuno, the second test
                // fails and no message is added.
                if (Identificativo1 == Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno &&
                Identificativo2 == Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno &&
                Identificativo3 == Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno)
                {
                    // The message is attached to Identificativo1 even when the value that should
                    // change is Identificativo2 or Identificativo3.
                    messageList.Add(new MessageItem("Inserire almeno un identificativo di ricerca.", -1, "Identificativo1", MessageType.Error));
                }
                // With _Parziale_ or _Inizio_, a zero precision gets its own message. Zero also
                // fails the range check below, so PrecisioneFullText then receives two messages.
                if (this.ModalitaRicercaAnagrafica == Pellarex.Enum.PrecisioneRicercaAnagrafica._Parziale_ ||
                this.ModalitaRicercaAnagrafica == Pellarex.Enum.PrecisioneRicercaAnagrafica._Inizio_)
                {
                    // With _Parziale_ and a precision of 0, this adds one message and the range
                    // check below adds a second. With a precision of 25, only the range message
                    // appears.
                    if (this.PrecisioneFullText == 0)
                    {
                        messageList.Add(new MessageItem("Inserire la precisione FullText.", -1, "PrecisioneFullText", MessageType.Error));
                    }
                }
                // Runs for every mode except _NessunaRicerca_, not only for _Parziale_ and
                // _Inizio_. Both bounds are inclusive.
                if (PrecisioneFullText < 40 || PrecisioneFullText > 300)
                {
                    // With a search mode other than _NessunaRicerca_, _Parziale_ or _Inizio_, a
                    // precision of 0 produces only this message, because the zero test above is
                    // skipped.
                    messageList.Add(new MessageItem("Inserire una precisione FullText compresa tra 40 e 300.", -1, "PrecisioneFullText", MessageType.Error));
                }
               
            }
            // Required whatever the search mode; 0 means not set.
            if(IdStatoAttivitaDefault==0)
            {
                // Runs after the search checks whatever their outcome, because each check is an
                // independent if with no early return.
                messageList.Add(new MessageItem("Impostare lo Stato Attività di default.", -1, "IdStatoAttivitaDefault", MessageType.Error));
            }
            // Trace for an entity with IdCalendario and both default states at 0. It already has
            // at least two messages when it reaches this point and adds a third here, plus any
            // search and email messages.
            if(IdStatoOpportunitaDefault==0)
            {
                messageList.Add(new MessageItem("Impostare lo Stato Opportunità di default.", -1, "IdStatoOpportunitaDefault", MessageType.Error));
            }
            // Runs on every validation, whatever else is configured. UtilityGestionale.CheckEmail
            // decides what counts as valid, including how null or empty is treated.
            if(!UtilityGestionale.CheckEmail(IndirizzoEmailRiferimento))
            {
                // CheckEmail is given the stored address unchanged. A false result adds this
                // single message, which is reported against IndirizzoEmailRiferimento.
                messageList.Add(new MessageItem("Indirizzo mail non valido", -1, "IndirizzoEmailRiferimento", MessageType.Error));
            }
        }
        
    }
}
