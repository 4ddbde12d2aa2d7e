/*
 * Carries the filter values for a query on one Commessa, plus the paged detail collections that
 * answer it, as a WCF data contract that can be serialized between tiers. The filters run from
 * Commessa to TipoControparte, and each is tagged with DataParameter in the "Refresh" group. The
 * AbstractPagedData1N properties each hold one separate detail set. Every property backed by a
 * private field shares one setter pattern: do nothing when the value is unchanged, otherwise raise
 * the inherited changing notification, store the value, then raise the changed notification. The
 * auto-implemented properties at the end raise no notifications, and validation adds nothing
 * beyond the base class.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;

namespace Pellarex.Analitica
{
    /// <summary>
    /// DataContractSerializer serializes only members marked DataMember, under the namespace given
    /// here. The private fields below are carried only through their DataMember properties. The
    /// namespace has to match on both ends of the exchange, or the members will not bind when
    /// deserialized.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoOperativoCommessaEntity : AbstractDataViewEntity
    {
        #region Variabili
        /// <summary>
        /// Backing fields for the filter properties. They start at their type defaults: strings
        /// null, bools false, ints 0, DateTime at DateTime.MinValue, enums at their zero value.
        /// Nothing in this class assigns them any other starting value.
        /// </summary>
        private string mCommessa;
        private string mSottocommessa;
        private string mLineaProdotto;
        private string mLineaBusiness;
        /// <summary>
        /// Enum filter. Its value stays at the enum's zero member until a caller sets it.
        /// </summary>
        private TipoMovimentazioneCruscottoCommessa mTipoMovimentazione;
        /// <summary>
        /// Integer filter. At its default of 0 it cannot be told apart from an explicit 0 set by a
        /// caller.
        /// </summary>
        private int mAnagrafica;
        /// <summary>
        /// Start and end of a date range. Both default to DateTime.MinValue, and nothing in this
        /// class requires the start to be on or before the end.
        /// </summary>
        private DateTime mDataRegistrazioneDal;
        private DateTime mDataRegistrazioneAl;
        /// <summary>
        /// Three independent flags. Any combination, including all false or all true, can be set,
        /// because no setter touches the others.
        /// </summary>
        private bool mAperti;
        private bool mChiusi;
        private bool mParziali;
        private string mCausale;
        private string mArticoloDal;
        private string mArticoloAl;
        /// <summary>
        /// Last of the fields whose property carries a "Refresh" DataParameter. SoloRigheCommessa,
        /// just below, has no such attribute.
        /// </summary>
        private TipoControparte mTipoControparte;
        private bool mSoloRigheCommessa;
        /// <summary>
        /// Backing fields for the paged detail sets. Each is null until a caller assigns a
        /// AbstractPagedData1N instance, so readers must handle null.
        /// </summary>
        private AbstractPagedData1N mContabilita;
        private AbstractPagedData1N mDettaglioOrdiniCliente;
        private AbstractPagedData1N mDettaglioDDTEmessi;
        private AbstractPagedData1N mDettaglioFattureEmesse;
        private AbstractPagedData1N mDettaglioFattureEmesseProvvisorie;
        private AbstractPagedData1N mDettaglioNoteCreditoEmesse;
        private AbstractPagedData1N mDettaglioNoteCreditoEmesseProvvisorie;
        private AbstractPagedData1N mDettaglioRicevuteFiscali;
        private AbstractPagedData1N mDettaglioRicevuteFiscaliProvvisorie;
        private AbstractPagedData1N mDettaglioDDTEmessiFornitore;
        private AbstractPagedData1N mDettaglioMovimentiMagazzinoMagazzino;
        private AbstractPagedData1N mDettaglioOrdiniProduzione;
        private AbstractPagedData1N mDettaglioDDTRicevuti;
        private AbstractPagedData1N mDettaglioDDTRicevutiCliente;
        private AbstractPagedData1N mDettaglioFattureRicevute;
        private AbstractPagedData1N mDettaglioFattureRicevuteProvvisorie;
        private AbstractPagedData1N mDettaglioNoteCreditoRicevute;
        private AbstractPagedData1N mDettaglioNoteCreditoRicevuteProvvisorie;
        private AbstractPagedData1N mDettaglioOrdiniFornitore;
        private AbstractPagedData1N mDettaglioOrdiniLavorazione;
        private AbstractPagedData1N mDettaglioPNDefinitive;
        private AbstractPagedData1N mDettaglioPNProvvisorie;
        private AbstractPagedData1N mTesteAvanzamentoFasiCruscottoOperativoCommessa;
        private AbstractPagedData1N mDettaglioPreventiviCommessa;
        private AbstractPagedData1N mDettaglioExtracontabili;
        private AbstractPagedData1N mDettaglioTimeSheet;

        #endregion Variabili


        #region Proprietà

        /// <summary>
        /// Map from a string key to a visibility flag. It is created empty by the constructor, so
        /// callers can add entries without a null check on a freshly constructed instance. As an
        /// auto-property it raises no change notification, and neither does adding to or removing
        /// from the dictionary itself.
        /// </summary>
        [DataMember]
        public Dictionary<string, bool> DictItemVisibility { get; set; }
        /// <summary>
        /// The one filter marked Required, besides being a DataMember and a "Refresh"
        /// DataParameter. The setter itself accepts null or empty like any other string property
        /// here.
        /// </summary>
        [DataMember]
        [Required]
        [DataParameter(Group = "Refresh", Name = "Commessa")]
        public string Commessa
        {
            get => mCommessa;
            set
            {
                // String inequality compares by value, so assigning an equal string, or null over
                // null, raises no events and leaves the field unchanged.
                if (mCommessa != value)
                {
                    // The changing notification is raised before the assignment and the changed
                    // notification after it. Changing listeners therefore still read the old value
                    // through the getter, and changed listeners read the new one. Swapping these
                    // steps would hand both the same value.
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Same notify-on-change setter as Commessa, but without Required. Null is a valid, default
        /// state.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Sottocommessa")]
        public string Sottocommessa
        {
            get => mSottocommessa;
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "LineaProdotto")]
        public string LineaProdotto
        {
            // Plain pass-through to the backing field, with no transformation on read.
            get => mLineaProdotto;
            set
            {
                if (mLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("LineaProdotto");
                    mLineaProdotto = value;
                    RaiseNotifyPropertyChanged("LineaProdotto");
                }
            }
        }
        /// <summary>
        /// Same pattern as LineaProdotto. GestioneLineaBusiness, further down, is a separate
        /// auto-property, and nothing in this class links the two.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "LineaBusiness")]
        public string LineaBusiness
        {
            get => mLineaBusiness;
            set
            {
                if (mLineaBusiness != value)
                {
                    RaiseNotifyPropertyChanging("LineaBusiness");
                    mLineaBusiness = value;
                    RaiseNotifyPropertyChanged("LineaBusiness");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "TipoMovimentazione")]
        public TipoMovimentazioneCruscottoCommessa TipoMovimentazione
        {
            get => mTipoMovimentazione;
            set
            {
                // Enum inequality compares the underlying numeric values. Setting a value that is
                // not a defined member still counts as a change when it differs.
                if (mTipoMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoMovimentazione");
                    mTipoMovimentazione = value;
                    RaiseNotifyPropertyChanged("TipoMovimentazione");
                }
            }
        }

        /// <summary>
        /// Integer filter with the same setter pattern. Setting 0 on a new instance raises nothing,
        /// because 0 is already the default.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Anagrafica")]
        public int Anagrafica
        {
            get => mAnagrafica;
            set
            {
                if (mAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("Anagrafica");
                    mAnagrafica = value;
                    RaiseNotifyPropertyChanged("Anagrafica");
                }
            }
        }

        /// <summary>
        /// DateTime comparison here uses DateTime's own equality, which looks at ticks and ignores
        /// Kind. Two values that differ only in Kind are treated as equal, and no notification
        /// fires.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DataRegistrazioneDal")]
        public DateTime DataRegistrazioneDal
        {
            get => mDataRegistrazioneDal;
            set
            {
                if (mDataRegistrazioneDal != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDal");
                    mDataRegistrazioneDal = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDal");
                }
            }
        }

        /// <summary>
        /// End of the range, independent of DataRegistrazioneDal. Setting one never adjusts or
        /// checks the other.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "DataRegistrazioneAl")]
        public DateTime DataRegistrazioneAl
        {
            get => mDataRegistrazioneAl;
            set
            {
                if (mDataRegistrazioneAl != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneAl");
                    mDataRegistrazioneAl = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneAl");
                }
            }
        }

        /// <summary>
        /// First of three boolean filters with identical setters. Toggling true then false raises
        /// two pairs of notifications; setting true twice raises only one pair.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Aperti")]
        public bool Aperti
        {
            get => mAperti;
            set
            {
                if (mAperti != value)
                {
                    RaiseNotifyPropertyChanging("Aperti");
                    mAperti = value;
                    RaiseNotifyPropertyChanged("Aperti");
                }
            }
        }

        /// <summary>
        /// Independent of Aperti and Parziali. For example, setting Chiusi to true leaves Aperti as
        /// it was.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Chiusi")]
        public bool Chiusi
        {
            get => mChiusi;
            set
            {
                if (mChiusi != value)
                {
                    RaiseNotifyPropertyChanging("Chiusi");
                    mChiusi = value;
                    RaiseNotifyPropertyChanged("Chiusi");
                }
            }
        }

        /// <summary>
        /// Third boolean filter, with no coupling to the other two.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Parziali")]
        public bool Parziali
        {
            get => mParziali;
            set
            {
                if (mParziali != value)
                {
                    RaiseNotifyPropertyChanging("Parziali");
                    mParziali = value;
                    RaiseNotifyPropertyChanged("Parziali");
                }
            }
        }

        /// <summary>
        /// String filter with value-based comparison, so "A" replaced by another "A" instance
        /// raises nothing.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "Causale")]
        public string Causale
        {
            get => mCausale;
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// Lower bound of a string range. Nothing in this class orders or checks it against
        /// ArticoloAl.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ArticoloDal")]
        public string ArticoloDal
        {
            get => mArticoloDal;
            set
            {
                if (mArticoloDal != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDal");
                    mArticoloDal = value;
                    RaiseNotifyPropertyChanged("ArticoloDal");
                }
            }
        }

        /// <summary>
        /// Upper bound, stored independently. An empty or null value is accepted as is.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "ArticoloAl")]
        public string ArticoloAl
        {
            get => mArticoloAl;
            set
            {
                if (mArticoloAl != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloAl");
                    mArticoloAl = value;
                    RaiseNotifyPropertyChanged("ArticoloAl");
                }
            }
        }

        /// <summary>
        /// Enum filter. Like TipoMovimentazione, it starts at the enum's zero member.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "TipoControparte")]
        public TipoControparte TipoControparte
        {
            get => mTipoControparte;
            set
            {
                if (mTipoControparte != value)
                {
                    RaiseNotifyPropertyChanging("TipoControparte");
                    mTipoControparte = value;
                    RaiseNotifyPropertyChanged("TipoControparte");
                }
            }
        }

        /// <summary>
        /// Unlike the filters above, this carries no DataParameter attribute, though it keeps the
        /// same notify-on-change setter and is still serialized.
        /// </summary>
        [DataMember]
        public bool SoloRigheCommessa
        {
            get => mSoloRigheCommessa;
            set
            {
                if (mSoloRigheCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SoloRigheCommessa");
                    mSoloRigheCommessa = value;
                    RaiseNotifyPropertyChanged("SoloRigheCommessa");
                }
            }
        }

        /// <summary>
        /// First of the paged detail sets. For a class type, != is a reference comparison unless
        /// the type overloads it. Assigning the same instance again raises nothing, while assigning
        /// a different instance with equal content raises both notifications.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N Contabilita
        {
            get => mContabilita;
            set
            {
                // Replacing the instance notifies listeners of this property, but changes made
                // inside the existing instance do not pass through this setter.
                if (mContabilita != value)
                {
                    RaiseNotifyPropertyChanging("Contabilita");
                    mContabilita = value;
                    RaiseNotifyPropertyChanged("Contabilita");
                }
            }
        }
           
        /// <summary>
        /// Same setter pattern as Contabilita. Setting it to null from a non-null value counts as a
        /// change and raises both notifications.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioOrdiniCliente
        {
            get => mDettaglioOrdiniCliente;
            set
            {
                if (mDettaglioOrdiniCliente != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioOrdiniCliente");
                    mDettaglioOrdiniCliente = value;
                    RaiseNotifyPropertyChanged("DettaglioOrdiniCliente");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N DettaglioDDTEmessi
        {
            get => mDettaglioDDTEmessi;
            set
            {
                if (mDettaglioDDTEmessi != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioDDTEmessi");
                    mDettaglioDDTEmessi = value;
                    RaiseNotifyPropertyChanged("DettaglioDDTEmessi");
                }
            }
        }

        /// <summary>
        /// This property and DettaglioFattureEmesseProvvisorie below are separate fields. Setting
        /// one never fills or clears the other.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioFattureEmesse
        {
            get => mDettaglioFattureEmesse;
            set
            {
                if (mDettaglioFattureEmesse != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioFattureEmesse");
                    mDettaglioFattureEmesse = value;
                    RaiseNotifyPropertyChanged("DettaglioFattureEmesse");
                }
            }
        }

        /// <summary>
        /// No logic in this class ties this property to VisualizzaProvvisorie. Both are stored and
        /// serialized independently.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioFattureEmesseProvvisorie
        {
            get => mDettaglioFattureEmesseProvvisorie;
            set
            {
                if (mDettaglioFattureEmesseProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioFattureEmesseProvvisorie");
                    mDettaglioFattureEmesseProvvisorie = value;
                    RaiseNotifyPropertyChanged("DettaglioFattureEmesseProvvisorie");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N DettaglioNoteCreditoEmesse
        {
            get => mDettaglioNoteCreditoEmesse;
            set
            {
                if (mDettaglioNoteCreditoEmesse != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioNoteCreditoEmesse");
                    mDettaglioNoteCreditoEmesse = value;
                    RaiseNotifyPropertyChanged("DettaglioNoteCreditoEmesse");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N DettaglioNoteCreditoEmesseProvvisorie
        {
            get => mDettaglioNoteCreditoEmesseProvvisorie;
            set
            {
                if (mDettaglioNoteCreditoEmesseProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioNoteCreditoEmesseProvvisorie");
                    mDettaglioNoteCreditoEmesseProvvisorie = value;
                    RaiseNotifyPropertyChanged("DettaglioNoteCreditoEmesseProvvisorie");
                }
            }
        }


        /// <summary>
        /// Same pattern, with the same null default until assigned.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioRicevuteFiscali
        {
            get => mDettaglioRicevuteFiscali;
            set
            {
                if (mDettaglioRicevuteFiscali != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioRicevuteFiscali");
                    mDettaglioRicevuteFiscali = value;
                    RaiseNotifyPropertyChanged("DettaglioRicevuteFiscali");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N DettaglioRicevuteFiscaliProvvisorie
        {
            get => mDettaglioRicevuteFiscaliProvvisorie;
            set
            {
                if (mDettaglioRicevuteFiscaliProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioRicevuteFiscaliProvvisorie");
                    mDettaglioRicevuteFiscaliProvvisorie = value;
                    RaiseNotifyPropertyChanged("DettaglioRicevuteFiscaliProvvisorie");
                }
            }
        }

        /// <summary>
        /// Kept separate from DettaglioDDTEmessi even though the names are alike. Each has its own
        /// field and notifications.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioDDTEmessiFornitore
        {
            get => mDettaglioDDTEmessiFornitore;
            set
            {
                if (mDettaglioDDTEmessiFornitore != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioDDTEmessiFornitore");
                    mDettaglioDDTEmessiFornitore = value;
                    RaiseNotifyPropertyChanged("DettaglioDDTEmessiFornitore");
                }
            }
        }

        /// <summary>
        /// Same setter pattern. The notification name matches the property name exactly, so
        /// listeners that filter on the name string see the same text.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioMovimentiMagazzinoMagazzino
        {
            get => mDettaglioMovimentiMagazzinoMagazzino;
            set
            {
                if (mDettaglioMovimentiMagazzinoMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentiMagazzinoMagazzino");
                    mDettaglioMovimentiMagazzinoMagazzino = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentiMagazzinoMagazzino");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N DettaglioOrdiniProduzione
        {
            get => mDettaglioOrdiniProduzione;
            set
            {
                if (mDettaglioOrdiniProduzione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioOrdiniProduzione");
                    mDettaglioOrdiniProduzione = value;
                    RaiseNotifyPropertyChanged("DettaglioOrdiniProduzione");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N DettaglioDDTRicevuti
        {
            get => mDettaglioDDTRicevuti;
            set
            {
                if (mDettaglioDDTRicevuti != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioDDTRicevuti");
                    mDettaglioDDTRicevuti = value;
                    RaiseNotifyPropertyChanged("DettaglioDDTRicevuti");
                }
            }
        }

        /// <summary>
        /// Separate from DettaglioDDTRicevuti, with its own backing field.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioDDTRicevutiCliente
        {
            get => mDettaglioDDTRicevutiCliente;
            set
            {
                if (mDettaglioDDTRicevutiCliente != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioDDTRicevutiCliente");
                    mDettaglioDDTRicevutiCliente = value;
                    RaiseNotifyPropertyChanged("DettaglioDDTRicevutiCliente");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N DettaglioFattureRicevute
        {
            get => mDettaglioFattureRicevute;
            set
            {
                if (mDettaglioFattureRicevute != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioFattureRicevute");
                    mDettaglioFattureRicevute = value;
                    RaiseNotifyPropertyChanged("DettaglioFattureRicevute");
                }
            }
        }

        /// <summary>
        /// Same notify-on-change setter as the other paged properties.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioFattureRicevuteProvvisorie
        {
            get => mDettaglioFattureRicevuteProvvisorie;
            set
            {
                if (mDettaglioFattureRicevuteProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioFattureRicevuteProvvisorie");
                    mDettaglioFattureRicevuteProvvisorie = value;
                    RaiseNotifyPropertyChanged("DettaglioFattureRicevuteProvvisorie");
                }
            }
        }


        [DataMember]
        public AbstractPagedData1N DettaglioNoteCreditoRicevute
        {
            get => mDettaglioNoteCreditoRicevute;
            set
            {
                if (mDettaglioNoteCreditoRicevute != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioNoteCreditoRicevute");
                    mDettaglioNoteCreditoRicevute = value;
                    RaiseNotifyPropertyChanged("DettaglioNoteCreditoRicevute");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N DettaglioNoteCreditoRicevuteProvvisorie
        {
            get => mDettaglioNoteCreditoRicevuteProvvisorie;
            set
            {
                if (mDettaglioNoteCreditoRicevuteProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioNoteCreditoRicevuteProvvisorie");
                    mDettaglioNoteCreditoRicevuteProvvisorie = value;
                    RaiseNotifyPropertyChanged("DettaglioNoteCreditoRicevuteProvvisorie");
                }
            }
        }

        /// <summary>
        /// Same notify-on-change setter, with a null default.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioOrdiniFornitore
        {
            get => mDettaglioOrdiniFornitore;
            set
            {
                if (mDettaglioOrdiniFornitore != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioOrdiniFornitore");
                    mDettaglioOrdiniFornitore = value;
                    RaiseNotifyPropertyChanged("DettaglioOrdiniFornitore");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N DettaglioOrdiniLavorazione
        {
            get => mDettaglioOrdiniLavorazione;
            set
            {
                if (mDettaglioOrdiniLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioOrdiniLavorazione");
                    mDettaglioOrdiniLavorazione = value;
                    RaiseNotifyPropertyChanged("DettaglioOrdiniLavorazione");
                }
            }
        }

        /// <summary>
        /// Stored separately from DettaglioPNProvvisorie just below, so the two can be assigned or
        /// cleared one at a time.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioPNDefinitive
        {
            get => mDettaglioPNDefinitive;
            set
            {
                if (mDettaglioPNDefinitive != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioPNDefinitive");
                    mDettaglioPNDefinitive = value;
                    RaiseNotifyPropertyChanged("DettaglioPNDefinitive");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N DettaglioPNProvvisorie
        {
            get => mDettaglioPNProvvisorie;
            set
            {
                if (mDettaglioPNProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioPNProvvisorie");
                    mDettaglioPNProvvisorie = value;
                    RaiseNotifyPropertyChanged("DettaglioPNProvvisorie");
                }
            }
        }

        /// <summary>
        /// The only paged property whose name does not start with Dettaglio. Its setter and
        /// notification follow the same pattern as the others.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N TesteAvanzamentoFasiCruscottoOperativoCommessa
        {
            get => mTesteAvanzamentoFasiCruscottoOperativoCommessa;
            set
            {
                if (mTesteAvanzamentoFasiCruscottoOperativoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("TesteAvanzamentoFasiCruscottoOperativoCommessa");
                    mTesteAvanzamentoFasiCruscottoOperativoCommessa = value;
                    RaiseNotifyPropertyChanged("TesteAvanzamentoFasiCruscottoOperativoCommessa");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N DettaglioPreventiviCommessa
        {
            get => mDettaglioPreventiviCommessa;
            set
            {
                if (mDettaglioPreventiviCommessa != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioPreventiviCommessa");
                    mDettaglioPreventiviCommessa = value;
                    RaiseNotifyPropertyChanged("DettaglioPreventiviCommessa");
                }
            }
        }

        /// <summary>
        /// Same pattern as the other detail sets.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioExtracontabili
        {
            get => mDettaglioExtracontabili;
            set
            {
                if (mDettaglioExtracontabili != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioExtracontabili");
                    mDettaglioExtracontabili = value;
                    RaiseNotifyPropertyChanged("DettaglioExtracontabili");
                }
            }
        }

        /// <summary>
        /// Last of the paged detail sets. Like every AbstractPagedData1N property here, it is null
        /// on a new instance.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N DettaglioTimeSheet
        {
            get => mDettaglioTimeSheet;
            set
            {
                if (mDettaglioTimeSheet != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioTimeSheet");
                    mDettaglioTimeSheet = value;
                    RaiseNotifyPropertyChanged("DettaglioTimeSheet");
                }
            }
        }

        /// <summary>
        /// Auto-property with no backing field or notification. A listener watching property
        /// changes will not see updates to it.
        /// </summary>
        [DataMember]
        public bool GestioneLineaProdotto { get; set; }

        [DataMember]
        public bool GestioneLineaBusiness { get; set; }

        /// <summary>
        /// Serialized enum settings with no notification and no link to the filter properties. They
        /// keep their zero default unless assigned.
        /// </summary>
        [DataMember]
        public TipoRipartoAnalitico TipoRipartoCausaleAnalitica { get; set; }

        [DataMember]
        public TipoRipartoCdcCom TipoRipartoCommessa { get; set; }

        /// <summary>
        /// Plain auto-property. The Provvisorie detail sets are not filtered or cleared by it in
        /// this class.
        /// </summary>
        [DataMember]
        public bool VisualizzaProvvisorie { get; set; }

        #endregion Proprietà

        /// <summary>
        /// Costruttore
        /// </summary>
        public CruscottoOperativoCommessaEntity()
        {
            // Creates the only reference-type member that has a non-null starting value here.
            // DataContractSerializer does not run constructors when it deserializes, so a payload
            // without DictItemVisibility leaves it null on the deserialized object.
            DictItemVisibility = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Hands the message list to the base class and adds no rule of its own. Any new check for
        /// these filters, such as ordering the date or article range, would go after the base call.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
