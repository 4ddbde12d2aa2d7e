/*
 * Defines serializable CRM entities: RigaPipeline, ProdottiEntity, RigaProfilazioneProdotti,
 * RigaProdottoContratto and GaranzieProduttoreEntity. Each field-backed property keeps its value
 * in a private m-prefixed field. Its setter raises a changing notification, assigns, then raises a
 * changed notification, and does this only when the new value differs from the stored one. Column
 * attributes bind most properties to column names, and several of those names differ from the
 * property name. ProdottiEntity and GaranzieProduttoreEntity override OnIsValid to add error
 * messages when required values are zero. ProdottiEntity also copies codes from a ProdottiArticoli
 * and a Famiglia through two helper methods.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;

namespace Pellarex.CRM
{
    #region Pipeline
    /// <summary>
    /// Seven Column-mapped properties: three integer identifiers, an integer state id, a text and
    /// two flags. They all use the same guarded, change-notifying setter. The class has no
    /// validation or helper methods, so it only holds and reports values.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaPipeline : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields start at the CLR defaults (0, false, null). In the shown code they are
        /// written only through the setters below, so every change passes through the notification
        /// pair.
        /// </summary>
        private int mIdPipeline;
        private int mIdRiga;
        private int mNrRiga;
        private int mIdStatoOpportunita;
        private string mDescrizione;
        private bool mChiudiOpportunita;
        private bool mChiusaSuccesso;

        [DataMember]
        [Column(Name = "IdPipeline")]
        public int IdPipeline
        {
            get { return mIdPipeline; }
            // The inequality guard makes assigning the current value a no-op: no Changing or
            // Changed event fires. Listeners therefore see events only on real changes, and
            // loading identical data causes no notifications.
            set
            {
                if (mIdPipeline != value)
                {
                    // Changing is raised before the field is written, so a handler on that event
                    // still reads the old value. The property name is passed as a literal string,
                    // so it must be edited by hand if the property is renamed, or notifications
                    // will carry a stale name.
                    RaiseNotifyPropertyChanging("IdPipeline");
                    mIdPipeline = value;
                    RaiseNotifyPropertyChanged("IdPipeline");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdStatoOpportunita")]
        public int IdStatoOpportunita
        {
            get { return mIdStatoOpportunita; }
            set
            {
                if (mIdStatoOpportunita != value)
                {
                    RaiseNotifyPropertyChanging("IdStatoOpportunita");
                    mIdStatoOpportunita = value;
                    RaiseNotifyPropertyChanged("IdStatoOpportunita");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // String != is a value comparison, not a reference comparison. Assigning an equal
                // string from another source raises nothing, while going from null to an empty
                // string counts as a change and raises both events.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "ChiudiOpportunita")]
        public bool ChiudiOpportunita
        {
            get { return mChiudiOpportunita; }
            set
            {
                // ChiudiOpportunita and ChiusaSuccesso are independent flags here. Setting one
                // never touches the other, so any rule linking them must be kept by the caller.
                if (mChiudiOpportunita != value)
                {
                    RaiseNotifyPropertyChanging("ChiudiOpportunita");
                    mChiudiOpportunita = value;
                    RaiseNotifyPropertyChanged("ChiudiOpportunita");
                }
            }
        }

        [DataMember]
        [Column(Name = "ChiusaSuccesso")]
        public bool ChiusaSuccesso
        {
            get { return mChiusaSuccesso; }
            set
            {
                if (mChiusaSuccesso != value)
                {
                    RaiseNotifyPropertyChanging("ChiusaSuccesso");
                    mChiusaSuccesso = value;
                    RaiseNotifyPropertyChanged("ChiusaSuccesso");
                }
            }
        }
    }
    #endregion

    #region Prodotti
    /// <summary>
    /// Card entity holding article, classification and warranty codes, two sets of warranty dates,
    /// party and address ids, document references and serial-number data. It also holds a
    /// collection of RigaProfilazioneProdotti and three behaviour flags. Codes can be filled from
    /// other entities through SetInfoArticolo and SetInfoFamiglia, and OnIsValid enforces the
    /// external-serial requirement.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottiEntity : AbstractCardEntity
    {
        /// <summary>
        /// The identifier is an int that defaults to 0, so a freshly constructed instance reports
        /// IdProdotto 0 until one is assigned.
        /// </summary>
        private int mIdProdotto;

        private string mArticolo;
        private string mDescrizione;
        private string mTipologiaProdotto;
        private string mFamiglia;
        private string mClasse;
        private string mMarca;
        private string mModello;
        private string mGaranzia;
        /// <summary>
        /// The four DateTime fields default to DateTime.MinValue, not null. Code reading warranty
        /// dates must treat MinValue as "not set", since the type cannot express absence.
        /// </summary>
        private DateTime mDataInizioGaranzia;
        private DateTime mDataFineGaranzia;
        private string mGaranziaProduttore;
        private DateTime mDataInizioGaranziaProduttore;
        private DateTime mDataFineGaranziaProduttore;
        private int mIdAnagrafica;
        private int mIdIndirizzoUbicazione;
        private int mIdAnagraficaFornitore;
        private int mIdAnagraficaInstallatore;
        private string mRiferimentoDoc;
        private int mIdMatricola;
        private int mIdMatricolaProduttore;
        private bool mDisattivo;
        private string mNote;
        /// <summary>
        /// TipoDocumento together with IdDoc, IdRiga and NrDettaglioMovimentazione form a group of
        /// document references. None of these values is checked or cross-validated in this class.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        private int mIdDoc;
        private int mIdRiga;
        private int mNrDettaglioMovimentazione;

        [DataMember]
        [Column(Name = "IdProdotto")]
        [NoTemplate]
        public int IdProdotto
        {
            get { return mIdProdotto; }
            set
            {
                if (mIdProdotto != value)
                {
                    RaiseNotifyPropertyChanging("IdProdotto");
                    mIdProdotto = value;
                    RaiseNotifyPropertyChanged("IdProdotto");
                }
            }
        }

        /// <summary>
        /// The property is named Articolo but is mapped to the column CodArt. Queries or templates
        /// that work by column name must use CodArt.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        [Required]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        [Required]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodTipologiaProdotto")]
        public string TipologiaProdotto
        {
            get { return mTipologiaProdotto; }
            set
            {
                if (mTipologiaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaProdotto");
                    mTipologiaProdotto = value;
                    RaiseNotifyPropertyChanged("TipologiaProdotto");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodFamiglia")]
        public string Famiglia
        {
            get { return mFamiglia; }
            set
            {
                if (mFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("Famiglia");
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodClasse")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodMarca")]
        public string Marca
        {
            get { return mMarca; }
            set
            {
                if (mMarca != value)
                {
                    RaiseNotifyPropertyChanging("Marca");
                    mMarca = value;
                    RaiseNotifyPropertyChanged("Marca");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodModello")]
        public string Modello
        {
            get { return mModello; }
            set
            {
                if (mModello != value)
                {
                    RaiseNotifyPropertyChanging("Modello");
                    mModello = value;
                    RaiseNotifyPropertyChanged("Modello");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodGaranzia")]
        public string Garanzia
        {
            get { return mGaranzia; }
            set
            {
                if (mGaranzia != value)
                {
                    RaiseNotifyPropertyChanging("Garanzia");
                    mGaranzia = value;
                    RaiseNotifyPropertyChanged("Garanzia");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataInizioGaranzia")]
        public DateTime DataInizioGaranzia
        {
            get { return mDataInizioGaranzia; }
            set
            {
                // DateTime inequality compares only ticks and ignores Kind. Assigning the same
                // instant with a different Kind (Local versus Utc) raises no events and keeps the
                // stored value with its original Kind.
                if (mDataInizioGaranzia != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioGaranzia");
                    mDataInizioGaranzia = value;
                    RaiseNotifyPropertyChanged("DataInizioGaranzia");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataFineGaranzia")]
        public DateTime DataFineGaranzia
        {
            get { return mDataFineGaranzia; }
            set
            {
                if (mDataFineGaranzia != value)
                {
                    RaiseNotifyPropertyChanging("DataFineGaranzia");
                    mDataFineGaranzia = value;
                    RaiseNotifyPropertyChanged("DataFineGaranzia");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodGaranziaProduttore")]
        public string GaranziaProduttore
        {
            get { return mGaranziaProduttore; }
            set
            {
                if (mGaranziaProduttore != value)
                {
                    RaiseNotifyPropertyChanging("GaranziaProduttore");
                    mGaranziaProduttore = value;
                    RaiseNotifyPropertyChanged("GaranziaProduttore");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataInizioGaranziaProduttore")]
        public DateTime DataInizioGaranziaProduttore
        {
            get { return mDataInizioGaranziaProduttore; }
            set
            {
                if (mDataInizioGaranziaProduttore != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioGaranziaProduttore");
                    mDataInizioGaranziaProduttore = value;
                    RaiseNotifyPropertyChanged("DataInizioGaranziaProduttore");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataFineGaranziaProduttore")]
        public DateTime DataFineGaranziaProduttore
        {
            get { return mDataFineGaranziaProduttore; }
            set
            {
                if (mDataFineGaranziaProduttore != value)
                {
                    RaiseNotifyPropertyChanging("DataFineGaranziaProduttore");
                    mDataFineGaranziaProduttore = value;
                    RaiseNotifyPropertyChanged("DataFineGaranziaProduttore");
                }
            }
        }

        /// <summary>
        /// IdAnagrafica is a non-nullable int, so an unassigned value reads as 0, not as null. The
        /// Required marker sits on a value that always has some number.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        [Required]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdIndirizzoUbicazione")]
        public int IdIndirizzoUbicazione
        {
            get { return mIdIndirizzoUbicazione; }
            set
            {
                if (mIdIndirizzoUbicazione != value)
                {
                    RaiseNotifyPropertyChanging("IdIndirizzoUbicazione");
                    mIdIndirizzoUbicazione = value;
                    RaiseNotifyPropertyChanged("IdIndirizzoUbicazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagraficaFornitore")]
        public int IdAnagraficaFornitore
        {
            get { return mIdAnagraficaFornitore; }
            set
            {
                if (mIdAnagraficaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
                    mIdAnagraficaFornitore = value;
                    RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
                }
            }
        }

        /// <summary>
        /// The property name IdAnagraficaInstallatore maps to the column IdAnagraficaFornitoreInst.
        /// The column name does not follow the property name, so keep the two aligned when editing
        /// either.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagraficaFornitoreInst")]
        public int IdAnagraficaInstallatore
        {
            get { return mIdAnagraficaInstallatore; }
            set
            {
                if (mIdAnagraficaInstallatore != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagraficaInstallatore");
                    mIdAnagraficaInstallatore = value;
                    RaiseNotifyPropertyChanged("IdAnagraficaInstallatore");
                }
            }
        }

        [DataMember]
        [Column(Name = "RiferimentoDoc")]
        public string RiferimentoDoc
        {
            get { return mRiferimentoDoc; }
            set
            {
                if (mRiferimentoDoc != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoDoc");
                    mRiferimentoDoc = value;
                    RaiseNotifyPropertyChanged("RiferimentoDoc");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola
        {
            get { return mIdMatricola; }
            set
            {
                if (mIdMatricola != value)
                {
                    RaiseNotifyPropertyChanging("IdMatricola");
                    mIdMatricola = value;
                    RaiseNotifyPropertyChanged("IdMatricola");
                }
            }
        }

        /// <summary>
        /// This property carries DataMember but, unlike its neighbours, no Column attribute.
        /// OnIsValid reads its backing field directly to decide whether a serial is missing.
        /// </summary>
        [DataMember]
        public int IdMatricolaProduttore
        {
            get { return mIdMatricolaProduttore; }
            set
            {
                if (mIdMatricolaProduttore != value)
                {
                    RaiseNotifyPropertyChanging("IdMatricolaProduttore");
                    mIdMatricolaProduttore = value;
                    RaiseNotifyPropertyChanged("IdMatricolaProduttore");
                }
            }
        }

        [DataMember]
        [Column(Name = "Disattivo")]
        public bool Disattivo
        {
            get { return mDisattivo; }
            set
            {
                if (mDisattivo != value)
                {
                    RaiseNotifyPropertyChanging("Disattivo");
                    mDisattivo = value;
                    RaiseNotifyPropertyChanged("Disattivo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get { return mNote; }
            set
            {
                if (mNote != value)
                {
                    RaiseNotifyPropertyChanging("Note");
                    mNote = value;
                    RaiseNotifyPropertyChanged("Note");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrDettaglioMov")]
        public int NrDettaglioMovimentazione
        {
            get { return mNrDettaglioMovimentazione; }
            set
            {
                if (mNrDettaglioMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovimentazione");
                    mNrDettaglioMovimentazione = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovimentazione");
                }
            }
        }

        /// <summary>
        /// These four members are auto-properties, so assigning them raises no Changing or Changed
        /// notification. RigheProfilazioneProdotti has no initializer and stays null until
        /// something assigns a collection.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaProfilazioneProdotti> RigheProfilazioneProdotti { get; set; }

        [DataMember]
        public bool GestisceMatricola { get; set; }

        /// <summary>
        /// GestisceMatricolaEsterna and MatricolaEsternaObbligatoria are separate flags. Only
        /// MatricolaEsternaObbligatoria is read by the validation below; the other two are not
        /// consulted anywhere in this class.
        /// </summary>
        [DataMember]
        public bool GestisceMatricolaEsterna { get; set; }

        [DataMember]
        public bool MatricolaEsternaObbligatoria { get; set; }

        /// <summary>
        /// Copies five values from the article through the property setters, so each one raises
        /// notifications only if it actually changes. The argument must not be null, because its
        /// first member access would throw NullReferenceException before any field is written. Null
        /// values on the article overwrite existing values here; they are not skipped.
        /// </summary>
        public void SetInfoArticolo(
            ProdottiArticoli articolo)
        {
            // Articolo itself is not assigned here. The caller is expected to have set the code
            // already, and this method only brings across the descriptive and classification
            // fields.
            Descrizione = articolo.Descrizione;
            Famiglia = articolo.Famiglia;
            Classe = articolo.Classe;
            Marca = articolo.Marca;
            Modello = articolo.Modello;
        }

        /// <summary>
        /// Null-tolerant: when famiglia is null nothing is assigned and TipologiaProdotto keeps its
        /// previous value. This means passing null cannot be used to clear the field.
        /// </summary>
        public void SetInfoFamiglia(
            Famiglia famiglia)
        {
            if (famiglia != null)
            {
                TipologiaProdotto = famiglia.TipologiaProdotto;
            }
        }

        /// <summary>
        /// Adds messages to the list passed in and does not clear it, so messages from other checks
        /// are kept. The only check here is the external serial requirement.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Example: with MatricolaEsternaObbligatoria true and IdMatricolaProduttore 0, one
            // error is added. With the id set to 57, nothing is added. With the flag false,
            // nothing is added whatever the id, so 0 is the only value treated as missing.
            if (MatricolaEsternaObbligatoria && mIdMatricolaProduttore == 0)
            {
                // The message type is MessageType.Error. Whether an error blocks saving depends on
                // how the caller reads the list.
                messageList.Add(
                    new MessageItem(
                        "Impostare la matricola produttore.",
                        -1,
                        "Durata",
                        MessageType.Error));
            }
        }
    }
    #endregion

    #region Profilazione Prodotti
    /// <summary>
    /// Row entity with ten Column-mapped properties: three integer identifiers, three codes, a
    /// date, two descriptions and two integers. It uses the same guarded change-notifying setters
    /// and has no validation or helpers of its own.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaProfilazioneProdotti : AbstractUpdatableEntity
    {
        /// <summary>
        /// All fields start at CLR defaults. DataProfilazione therefore reads DateTime.MinValue,
        /// and Valutazione and ValoreProfilazione read 0, until they are assigned.
        /// </summary>
        private int mIdProdotto;
        private int mIdRiga;
        private int mNrRiga;
        private string mProfilazione;
        private string mFamiglia;
        private string mTipologia;
        private int mValutazione;
        private DateTime mDataProfilazione;
        private string mDescrizioneProfilazione;
        private string mDescrizioneValutazione;
        private int mValoreProfilazione;

        [DataMember]
        [Column(Name = "IdProdotto")]
        public int IdProdotto
        {
            get { return mIdProdotto; }
            set
            {
                if (mIdProdotto != value)
                {
                    RaiseNotifyPropertyChanging("IdProdotto");
                    mIdProdotto = value;
                    RaiseNotifyPropertyChanged("IdProdotto");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Profilazione, Famiglia and Tipologia map to CodProfilazione, CodFamiglia and
        /// CodTipologia respectively. The property names drop the Cod prefix that the column names
        /// carry.
        /// </summary>
        [DataMember]
        [Column(Name = "CodProfilazione")]
        public string Profilazione
        {
            get { return mProfilazione; }
            set
            {
                if (mProfilazione != value)
                {
                    RaiseNotifyPropertyChanging("Profilazione");
                    mProfilazione = value;
                    RaiseNotifyPropertyChanged("Profilazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodFamiglia")]
        public string Famiglia
        {
            get { return mFamiglia; }
            set
            {
                if (mFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("Famiglia");
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodTipologia")]
        public string Tipologia
        {
            get { return mTipologia; }
            set
            {
                if (mTipologia != value)
                {
                    RaiseNotifyPropertyChanging("Tipologia");
                    mTipologia = value;
                    RaiseNotifyPropertyChanged("Tipologia");
                }
            }
        }

        /// <summary>
        /// Valutazione is a plain int with no range check, so any integer, including negatives, is
        /// stored and reported unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "Valutazione")]
        public int Valutazione
        {
            get { return mValutazione; }
            set
            {
                if (mValutazione != value)
                {
                    RaiseNotifyPropertyChanging("Valutazione");
                    mValutazione = value;
                    RaiseNotifyPropertyChanged("Valutazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataProfilazione")]
        public DateTime DataProfilazione
        {
            get { return mDataProfilazione; }
            set
            {
                if (mDataProfilazione != value)
                {
                    RaiseNotifyPropertyChanging("DataProfilazione");
                    mDataProfilazione = value;
                    RaiseNotifyPropertyChanged("DataProfilazione");
                }
            }
        }

        /// <summary>
        /// DescrizioneProfilazione and DescrizioneValutazione are stored independently of the codes
        /// and values above. Nothing here refreshes them when Profilazione or Valutazione changes.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneProfilazione")]
        public string DescrizioneProfilazione
        {
            get { return mDescrizioneProfilazione; }
            set
            {
                if (mDescrizioneProfilazione != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneProfilazione");
                    mDescrizioneProfilazione = value;
                    RaiseNotifyPropertyChanged("DescrizioneProfilazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneValutazione")]
        public string DescrizioneValutazione
        {
            get { return mDescrizioneValutazione; }
            set
            {
                if (mDescrizioneValutazione != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneValutazione");
                    mDescrizioneValutazione = value;
                    RaiseNotifyPropertyChanged("DescrizioneValutazione");
                }
            }
        }

        /// <summary>
        /// ValoreProfilazione is another unchecked int. It is distinct from Valutazione, and
        /// neither is derived from the other in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreProfilazione")]
        public int ValoreProfilazione
        {
            get { return mValoreProfilazione; }
            set
            {
                if (mValoreProfilazione != value)
                {
                    RaiseNotifyPropertyChanging("ValoreProfilazione");
                    mValoreProfilazione = value;
                    RaiseNotifyPropertyChanged("ValoreProfilazione");
                }
            }
        }
    }
    #endregion

    #region Riga Prodotto Contratto
    /// <summary>
    /// Small row with an id and a description and no Column mappings. It can only be built through
    /// the two-argument constructor, because declaring that constructor means C# generates no
    /// parameterless one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaProdottoContratto : AbstractUpdatableEntity
    {
        private int mIdProdotto;
        private string mDescrizione;

        /// <summary>
        /// Assigns through the setters, so constructing an instance raises Changing/Changed for
        /// each argument that differs from the default. For example, idProdotto 12 with description
        /// "x" raises two pairs of events. Passing 0 and null raises none.
        /// </summary>
        public RigaProdottoContratto(
            int idProdotto,
            string descrizione)
        {
            IdProdotto = idProdotto;
            Descrizione = descrizione;
        }

        /// <summary>
        /// This class has DataMember without Column on both properties, so only data-contract
        /// serialization names apply to them.
        /// </summary>
        [DataMember]
        public int IdProdotto
        {
            get { return mIdProdotto; }
            set
            {
                if (mIdProdotto != value)
                {
                    RaiseNotifyPropertyChanging("IdProdotto");
                    mIdProdotto = value;
                    RaiseNotifyPropertyChanged("IdProdotto");
                }
            }
        }

        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }
    #endregion

    #region Garanzie Produttore
    /// <summary>
    /// Card entity describing a manufacturer warranty: a code, a description, classification codes
    /// matching those on ProdottiEntity, a manufacturer id, a duration and notes. OnIsValid
    /// requires a non-zero duration and manufacturer.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GaranzieProduttoreEntity : AbstractCardEntity
    {
        /// <summary>
        /// String codes default to null, and mProduttore and mDurata default to 0. Those zero
        /// defaults make a new instance fail both validation checks until they are set.
        /// </summary>
        private string mCodGaranzia;
        private string mDescrizione;
        private string mTipologiaProdotto;
        private string mFamiglia;
        private string mClasse;
        private string mMarca;
        private string mModello;
        private int mProduttore;
        private int mDurata;
        private string mNote;

        /// <summary>
        /// The property CodGaranzia maps to the column CodGaranziaProduttore. The same column name
        /// backs ProdottiEntity.GaranziaProduttore, which links the two entities by code.
        /// </summary>
        [DataMember]
        [Column(Name = "CodGaranziaProduttore")]
        public string CodGaranzia
        {
            get { return mCodGaranzia; }
            set
            {
                if (mCodGaranzia != value)
                {
                    RaiseNotifyPropertyChanging("CodGaranzia");
                    mCodGaranzia = value;
                    RaiseNotifyPropertyChanged("CodGaranzia");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodTipologiaProdotto")]
        public string TipologiaProdotto
        {
            get { return mTipologiaProdotto; }
            set
            {
                if (mTipologiaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaProdotto");
                    mTipologiaProdotto = value;
                    RaiseNotifyPropertyChanged("TipologiaProdotto");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodFamiglia")]
        public string Famiglia
        {
            get { return mFamiglia; }
            set
            {
                if (mFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("Famiglia");
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodClasse")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodMarca")]
        public string Marca
        {
            get { return mMarca; }
            set
            {
                if (mMarca != value)
                {
                    RaiseNotifyPropertyChanging("Marca");
                    mMarca = value;
                    RaiseNotifyPropertyChanged("Marca");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodModello")]
        public string Modello
        {
            get { return mModello; }
            set
            {
                if (mModello != value)
                {
                    RaiseNotifyPropertyChanging("Modello");
                    mModello = value;
                    RaiseNotifyPropertyChanged("Modello");
                }
            }
        }

        /// <summary>
        /// Produttore holds an integer id mapped to IdAnagraficaProduttore, not a name. A value of
        /// 0 is treated as missing by OnIsValid.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagraficaProduttore")]
        public int Produttore
        {
            get { return mProduttore; }
            set
            {
                if (mProduttore != value)
                {
                    RaiseNotifyPropertyChanging("Produttore");
                    mProduttore = value;
                    RaiseNotifyPropertyChanged("Produttore");
                }
            }
        }

        /// <summary>
        /// Durata is stored as a plain int with no unit conversion in this class. Validation
        /// rejects only zero.
        /// </summary>
        [DataMember]
        [Column(Name = "Durata")]
        public int Durata
        {
            get { return mDurata; }
            set
            {
                if (mDurata != value)
                {
                    RaiseNotifyPropertyChanging("Durata");
                    mDurata = value;
                    RaiseNotifyPropertyChanged("Durata");
                }
            }
        }

        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get { return mNote; }
            set
            {
                if (mNote != value)
                {
                    RaiseNotifyPropertyChanging("Note");
                    mNote = value;
                    RaiseNotifyPropertyChanged("Note");
                }
            }
        }

        /// <summary>
        /// The two checks are independent and both run, so an instance with Durata 0 and Produttore
        /// 0 gets two error messages. Fixing only one leaves the other message in place.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Only exact zero is rejected: Durata -3 or 24 passes this check without a message.
            if (Durata == 0)
            {
                messageList.Add(
                    new MessageItem(
                        "Impostare la durata della garanzia del produttore.",
                        -1,
                        "Durata",
                        MessageType.Error));
            }

            // As with Durata, 0 stands for "not set", and any other integer passes. Whether it
            // matches an existing record is not verified here.
            if (Produttore == 0)
            {
                messageList.Add(
                    new MessageItem(
                        "Impostare il produttore.",
                        -1,
                        "Produttore",
                        MessageType.Error));
            }
        }
    }
    #endregion
}
