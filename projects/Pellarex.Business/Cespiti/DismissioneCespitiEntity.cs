/*
 * Holds the inputs, working tables and company settings of a five-step wizard, and sorts each
 * row's result by comparing its net values with its sale revenue. Every notifying property follows
 * one pattern: compare, raise the changing notice, store, raise the changed notice, so observers
 * hear only of real changes. SetParametriAziendaCespiti copies company accounts and defaults in,
 * SetProprietaPrimaNota and SetDefaultEsercizio fill the ledger section, year and dates, and
 * CalcolaRisultatoDismissione updates one row in place. SetDefaultEsercizio reads ClasseDefault,
 * so the company settings should be loaded before it for that fallback to work.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Cespiti;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Only members tagged DataMember travel through the data contract under this namespace.
    /// Members also tagged DataParameter with Group "Filtri" share their group name with the first
    /// step listed by GetEntityStates. Esercizio, DataRegistrazione, DataCompetenza,
    /// ProprietaPrimeNote, SezionaleContabile, ClasseNumerazione and CausaleCespite carry Required.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DismissioneCespitiEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Backing fields for the properties below; in this class each is written only through its
        /// property setter, so every change raises its notifications.
        /// </summary>
        private string mDalCodice;
        private string mAlCodice;
        private string mCategoria;
        private string mClasse;
        private string mSottoclasse;
        /// <summary>
        /// Zero here is the value SetDefaultEsercizio writes when the chosen year cannot be used.
        /// </summary>
        private Int16 mEsercizio;
        /// <summary>
        /// Until assigned, both dates hold default(DateTime); SetDefaultEsercizio may instead set
        /// DBHelper.NullDateValue.
        /// </summary>
        private DateTime mDataRegistrazione;
        private DateTime mDataCompetenza;
        private string mProprietaPrimeNote;
        private string mSezionaleContabile;
        private string mCommentoPrimaNota;
        private string mCommentoMovimentoCespite;
        private Boolean mAccorpaCategoria;
        private Boolean mWarningBloccanti;
        private String mClasseNumerazione;
        /// <summary>
        /// The four working tables start as null and are replaced as whole objects through their
        /// setters, never built here.
        /// </summary>
        private TempTable mRigheCespitiDaDismettere;
        private TempTable1N mRigheDismissioniDaContabilizzare;
        private TempTable mRigheMovimentiCreati;
        private TempTable1N mEsitoNegativo;
        private String mCausaleContabile;
        private String mCausaleCespite;
        private String mContoPlusvalenze;
        private String mContoMinusvalenze;
        private String mContoInsussistenze;
        private String mClasseDefault;
        private Boolean mDismissioneAutomaticaMatricole;
        private Boolean mContoPlusvalenzeGeneraCdc;
        private Boolean mContoMinusvalenzeGeneraCdc;
        private Boolean mContoInsussistenzeGeneraCdc;
        private String mContoANACdcPlusvalenze;
        private String mContoANACdcMinusvalenze;
        private String mContoANACdcInsussistenze;
        private Boolean mContoPlusvalenzeGeneraCom;
        private Boolean mContoMinusvalenzeGeneraCom;
        private Boolean mContoInsussistenzeGeneraCom;
        private SezioneBilancio mSezioneBilancioPlusvalenze;
        private SezioneBilancio mSezioneBilancioMinusvalenze;
        private SezioneBilancio mSezioneBilancioInsussistenze;
        private String mContoANAComPlusvalenze;
        private String mContoANAComMinusvalenze;
        private String mContoANAComInsussistenze;
        /// <summary>
        /// Adds no messages of its own to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        /// <summary>
        /// The list order is the order of the wizard steps; the first name matches the "Filtri"
        /// group used by the DataParameter tags above.
        /// </summary>
        protected override List<String> GetEntityStates()
        {
            // A new list is built on every call, so a caller that edits the returned list cannot
            // change what later callers receive.
            return new List<String>(new String[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String DalCodice
        {
            get { return this.mDalCodice; }
            set
            {
                // String != compares by value, so assigning an equal string raises no
                // notifications, while a change between null and empty does count as a change.
                if (this.mDalCodice != value)
                {
                    this.RaiseNotifyPropertyChanging("DalCodice");
                    this.mDalCodice = value;
                    this.RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String AlCodice
        {
            get { return this.mAlCodice; }
            set
            {
                if (this.mAlCodice != value)
                {
                    this.RaiseNotifyPropertyChanging("AlCodice");
                    this.mAlCodice = value;
                    this.RaiseNotifyPropertyChanged("AlCodice");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String Categoria
        {
            get { return this.mCategoria; }
            set
            {
                if (this.mCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("Categoria");
                    this.mCategoria = value;
                    this.RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String Classe
        {
            get { return this.mClasse; }
            set
            {
                if (this.mClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Classe");
                    this.mClasse = value;
                    this.RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String Sottoclasse
        {
            get { return this.mSottoclasse; }
            set
            {
                if (this.mSottoclasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottoclasse");
                    this.mSottoclasse = value;
                    this.RaiseNotifyPropertyChanged("Sottoclasse");
                }
            }
        }

        /// <summary>
        /// Unlike the other Required members this one also gives a Title for its check.
        /// </summary>
        [DataMember]
        [Required(Title = "Esercizio"), DataParameter(Group = "Filtri")]
        public Int16 Esercizio
        {
            get { return this.mEsercizio; }
            set
            {
                // SetDefaultEsercizio sets 0 here when the year has depreciation done or is
                // closed; a 0 that is already stored raises no notifications.
                if (this.mEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Esercizio");
                    this.mEsercizio = value;
                    this.RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        [DataMember]
        [Required, DataParameter(Group = "Filtri")]
        public DateTime DataRegistrazione
        {
            get { return this.mDataRegistrazione; }
            set
            {
                // DateTime equality compares ticks only, so two values at the same instant but
                // with a different Kind are treated as equal and raise nothing.
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember]
        [Required, DataParameter(Group = "Filtri")]
        public DateTime DataCompetenza
        {
            get { return this.mDataCompetenza; }
            set
            {
                if (this.mDataCompetenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenza");
                    this.mDataCompetenza = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }

        /// <summary>
        /// Required, yet no code in this class assigns it; it is filled only from outside.
        /// </summary>
        [DataMember]
        [Required, DataParameter(Group = "Filtri")]
        public String ProprietaPrimeNote
        {
            get { return this.mProprietaPrimeNote; }
            set
            {
                if (this.mProprietaPrimeNote != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaPrimeNote");
                    this.mProprietaPrimeNote = value;
                    this.RaiseNotifyPropertyChanged("ProprietaPrimeNote");
                }
            }
        }

        /// <summary>
        /// Written by SetProprietaPrimaNota when the given properties are valid, and emptied by
        /// SetDefaultEsercizio for an unusable year.
        /// </summary>
        [DataMember]
        [Required, DataParameter(Group = "Filtri")]
        public String SezionaleContabile
        {
            get { return this.mSezionaleContabile; }
            set
            {
                if (this.mSezionaleContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("SezionaleContabile");
                    this.mSezionaleContabile = value;
                    this.RaiseNotifyPropertyChanged("SezionaleContabile");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String CommentoPrimaNota
        {
            get { return this.mCommentoPrimaNota; }
            set
            {
                if (this.mCommentoPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("CommentoPrimaNota");
                    this.mCommentoPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("CommentoPrimaNota");
                }
            }
        }

        /// <summary>
        /// Unlike its neighbours it has no DataParameter group, so it is not among the "Filtri"
        /// inputs.
        /// </summary>
        [DataMember]
        public String CommentoMovimentoCespite
        {
            get { return this.mCommentoMovimentoCespite; }
            set
            {
                if (this.mCommentoMovimentoCespite != value)
                {
                    this.RaiseNotifyPropertyChanging("CommentoMovimentoCespite");
                    this.mCommentoMovimentoCespite = value;
                    this.RaiseNotifyPropertyChanged("CommentoMovimentoCespite");
                }
            }
        }

        /// <summary>
        /// The two flags below are plain inputs of the "Filtri" group; no code in this class reads
        /// them.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public Boolean AccorpaCategoria
        {
            get { return this.mAccorpaCategoria; }
            set
            {
                if (this.mAccorpaCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("AccorpaCategoria");
                    this.mAccorpaCategoria = value;
                    this.RaiseNotifyPropertyChanged("AccorpaCategoria");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public Boolean WarningBloccanti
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

        /// <summary>
        /// SetDefaultEsercizio either empties it or fills it from ClasseDefault when Classe is
        /// blank; otherwise it keeps whatever was set before.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [Required]
        public String ClasseNumerazione
        {
            get { return this.mClasseNumerazione; }
            set
            {
                if (this.mClasseNumerazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazione");
                    this.mClasseNumerazione = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazione");
                }
            }
        }

        /// <summary>
        /// The rows held here and in the next three tables are not in any DataParameter group and
        /// have no Required tag.
        /// </summary>
        [DataMember]
        public TempTable RigheCespitiDaDismettere
        {
            get { return this.mRigheCespitiDaDismettere; }
            set
            {
                if (this.mRigheCespitiDaDismettere != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheCespitiDaDismettere");
                    this.mRigheCespitiDaDismettere = value;
                    this.RaiseNotifyPropertyChanged("RigheCespitiDaDismettere");
                }
            }
        }

        /// <summary>
        /// This table and EsitoNegativo use TempTable1N, while the other two use TempTable.
        /// </summary>
        [DataMember]
        public TempTable1N RigheDismissioniDaContabilizzare
        {
            get { return this.mRigheDismissioniDaContabilizzare; }
            set
            {
                if (this.mRigheDismissioniDaContabilizzare != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheDismissioniDaContabilizzare");
                    this.mRigheDismissioniDaContabilizzare = value;
                    this.RaiseNotifyPropertyChanged("RigheDismissioniDaContabilizzare");
                }
            }
        }

        [DataMember]
        public TempTable RigheMovimentiCreati
        {
            get { return this.mRigheMovimentiCreati; }
            set
            {
                if (this.mRigheMovimentiCreati != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheMovimentiCreati");
                    this.mRigheMovimentiCreati = value;
                    this.RaiseNotifyPropertyChanged("RigheMovimentiCreati");
                }
            }
        }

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

        /// <summary>
        /// Auto-property: changing it raises no notifications, unlike the notifying properties; in
        /// this class only SetDefaultEsercizio sets it, and it is read there as the inclusive lower
        /// bound of the date check.
        /// </summary>
        [DataMember]
        public DateTime InizioEsercizio { get; set; }


        /// <summary>
        /// Also silent on change; set only by SetDefaultEsercizio and read there as the inclusive
        /// upper bound.
        /// </summary>
        [DataMember]
        public DateTime FineEsercizio { get; set; }

        /// <summary>
        /// Belongs to the "Filtri" group but, unlike CausaleCespite, carries no Required tag.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String CausaleContabile
        {
            get { return this.mCausaleContabile; }
            set
            {
                if (this.mCausaleContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleContabile");
                    this.mCausaleContabile = value;
                    this.RaiseNotifyPropertyChanged("CausaleContabile");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri"), Required]
        public String CausaleCespite
        {
            get { return this.mCausaleCespite; }
            set
            {
                if (this.mCausaleCespite != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleCespite");
                    this.mCausaleCespite = value;
                    this.RaiseNotifyPropertyChanged("CausaleCespite");
                }
            }
        }

        /// <summary>
        /// This property and everything below it up to ContoANAComInsussistenze are filled by
        /// SetParametriAziendaCespiti from the company settings.
        /// </summary>
        [DataMember]
        public String ContoPlusvalenze
        {
            get { return this.mContoPlusvalenze; }
            set
            {
                if (this.mContoPlusvalenze != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoPlusvalenze");
                    this.mContoPlusvalenze = value;
                    this.RaiseNotifyPropertyChanged("ContoPlusvalenze");
                }
            }
        }

        [DataMember]
        public String ContoMinusvalenze
        {
            get { return this.mContoMinusvalenze; }
            set
            {
                if (this.mContoMinusvalenze != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoMinusvalenze");
                    this.mContoMinusvalenze = value;
                    this.RaiseNotifyPropertyChanged("ContoMinusvalenze");
                }
            }
        }

        /// <summary>
        /// Filled from ContoInsussistenzePassive on the settings object, whose name differs from
        /// this one.
        /// </summary>
        [DataMember]
        public String ContoInsussistenze
        {
            get { return this.mContoInsussistenze; }
            set
            {
                if (this.mContoInsussistenze != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoInsussistenze");
                    this.mContoInsussistenze = value;
                    this.RaiseNotifyPropertyChanged("ContoInsussistenze");
                }
            }
        }

        /// <summary>
        /// Fallback value copied into ClasseNumerazione by SetDefaultEsercizio when Classe is
        /// blank; it stays null until the company settings are loaded.
        /// </summary>
        [DataMember]
        public String ClasseDefault
        {
            get { return this.mClasseDefault; }
            set
            {
                if (this.mClasseDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseDefault");
                    this.mClasseDefault = value;
                    this.RaiseNotifyPropertyChanged("ClasseDefault");
                }
            }
        }

        /// <summary>
        /// Copied from the company settings; nothing in this class reads it.
        /// </summary>
        [DataMember]
        public Boolean DismissioneAutomaticaMatricole
        {
            get { return this.mDismissioneAutomaticaMatricole; }
            set
            {
                if (this.mDismissioneAutomaticaMatricole != value)
                {
                    this.RaiseNotifyPropertyChanging("DismissioneAutomaticaMatricole");
                    this.mDismissioneAutomaticaMatricole = value;
                    this.RaiseNotifyPropertyChanged("DismissioneAutomaticaMatricole");
                }
            }
        }

        /// <summary>
        /// The three Cdc flags pair with the three ContoANACdc accounts below, one for each result
        /// kind.
        /// </summary>
        [DataMember]
        public Boolean ContoPlusvalenzeGeneraCdc
        {
            get { return this.mContoPlusvalenzeGeneraCdc; }
            set
            {
                if (this.mContoPlusvalenzeGeneraCdc != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoPlusvalenzeGeneraCdc");
                    this.mContoPlusvalenzeGeneraCdc = value;
                    this.RaiseNotifyPropertyChanged("ContoPlusvalenzeGeneraCdc");
                }
            }
        }

        [DataMember]
        public Boolean ContoMinusvalenzeGeneraCdc
        {
            get { return this.mContoMinusvalenzeGeneraCdc; }
            set
            {
                if (this.mContoMinusvalenzeGeneraCdc != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoMinusvalenzeGeneraCdc");
                    this.mContoMinusvalenzeGeneraCdc = value;
                    this.RaiseNotifyPropertyChanged("ContoMinusvalenzeGeneraCdc");
                }
            }
        }

        [DataMember]
        public Boolean ContoInsussistenzeGeneraCdc
        {
            get { return this.mContoInsussistenzeGeneraCdc; }
            set
            {
                if (this.mContoInsussistenzeGeneraCdc != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoInsussistenzeGeneraCdc");
                    this.mContoInsussistenzeGeneraCdc = value;
                    this.RaiseNotifyPropertyChanged("ContoInsussistenzeGeneraCdc");
                }
            }
        }

        [DataMember]
        public String ContoANACdcPlusvalenze
        {
            get { return this.mContoANACdcPlusvalenze; }
            set
            {
                if (this.mContoANACdcPlusvalenze != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoANACdcPlusvalenze");
                    this.mContoANACdcPlusvalenze = value;
                    this.RaiseNotifyPropertyChanged("ContoANACdcPlusvalenze");
                }
            }
        }

        [DataMember]
        public String ContoANACdcMinusvalenze
        {
            get { return this.mContoANACdcMinusvalenze; }
            set
            {
                if (this.mContoANACdcMinusvalenze != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoANACdcMinusvalenze");
                    this.mContoANACdcMinusvalenze = value;
                    this.RaiseNotifyPropertyChanged("ContoANACdcMinusvalenze");
                }
            }
        }

        [DataMember]
        public String ContoANACdcInsussistenze
        {
            get { return this.mContoANACdcInsussistenze; }
            set
            {
                if (this.mContoANACdcInsussistenze != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoANACdcInsussistenze");
                    this.mContoANACdcInsussistenze = value;
                    this.RaiseNotifyPropertyChanged("ContoANACdcInsussistenze");
                }
            }
        }

        /// <summary>
        /// The three Com flags pair with the three ContoANACom accounts below, in the same way as
        /// the Cdc set.
        /// </summary>
        [DataMember]
        public Boolean ContoPlusvalenzeGeneraCom
        {
            get { return this.mContoPlusvalenzeGeneraCom; }
            set
            {
                if (this.mContoPlusvalenzeGeneraCom != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoPlusvalenzeGeneraCom");
                    this.mContoPlusvalenzeGeneraCom = value;
                    this.RaiseNotifyPropertyChanged("ContoPlusvalenzeGeneraCom");
                }
            }
        }

        [DataMember]
        public Boolean ContoMinusvalenzeGeneraCom
        {
            get { return this.mContoMinusvalenzeGeneraCom; }
            set
            {
                if (this.mContoMinusvalenzeGeneraCom != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoMinusvalenzeGeneraCom");
                    this.mContoMinusvalenzeGeneraCom = value;
                    this.RaiseNotifyPropertyChanged("ContoMinusvalenzeGeneraCom");
                }
            }
        }

        [DataMember]
        public Boolean ContoInsussistenzeGeneraCom
        {
            get { return this.mContoInsussistenzeGeneraCom; }
            set
            {
                if (this.mContoInsussistenzeGeneraCom != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoInsussistenzeGeneraCom");
                    this.mContoInsussistenzeGeneraCom = value;
                    this.RaiseNotifyPropertyChanged("ContoInsussistenzeGeneraCom");
                }
            }
        }

        /// <summary>
        /// One balance-sheet section is kept for each result kind: Plusvalenze, Minusvalenze and
        /// Insussistenze.
        /// </summary>
        [DataMember]
        public SezioneBilancio SezioneBilancioPlusvalenze
        {
            get { return this.mSezioneBilancioPlusvalenze; }
            set
            {
                if (this.mSezioneBilancioPlusvalenze != value)
                {
                    this.RaiseNotifyPropertyChanging("SezioneBilancioPlusvalenze");
                    this.mSezioneBilancioPlusvalenze = value;
                    this.RaiseNotifyPropertyChanged("SezioneBilancioPlusvalenze");
                }
            }
        }

        [DataMember]
        public SezioneBilancio SezioneBilancioMinusvalenze
        {
            get { return this.mSezioneBilancioMinusvalenze; }
            set
            {
                if (this.mSezioneBilancioMinusvalenze != value)
                {
                    this.RaiseNotifyPropertyChanging("SezioneBilancioMinusvalenze");
                    this.mSezioneBilancioMinusvalenze = value;
                    this.RaiseNotifyPropertyChanged("SezioneBilancioMinusvalenze");
                }
            }
        }

        [DataMember]
        public SezioneBilancio SezioneBilancioInsussistenze
        {
            get { return this.mSezioneBilancioInsussistenze; }
            set
            {
                if (this.mSezioneBilancioInsussistenze != value)
                {
                    this.RaiseNotifyPropertyChanging("SezioneBilancioInsussistenze");
                    this.mSezioneBilancioInsussistenze = value;
                    this.RaiseNotifyPropertyChanged("SezioneBilancioInsussistenze");
                }
            }
        }

        [DataMember]
        public String ContoANAComPlusvalenze
        {
            get { return this.mContoANAComPlusvalenze; }
            set
            {
                if (this.mContoANAComPlusvalenze != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoANAComPlusvalenze");
                    this.mContoANAComPlusvalenze = value;
                    this.RaiseNotifyPropertyChanged("ContoANAComPlusvalenze");
                }
            }
        }

        [DataMember]
        public String ContoANAComMinusvalenze
        {
            get { return this.mContoANAComMinusvalenze; }
            set
            {
                if (this.mContoANAComMinusvalenze != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoANAComMinusvalenze");
                    this.mContoANAComMinusvalenze = value;
                    this.RaiseNotifyPropertyChanged("ContoANAComMinusvalenze");
                }
            }
        }

        [DataMember]
        public String ContoANAComInsussistenze
        {
            get { return this.mContoANAComInsussistenze; }
            set
            {
                if (this.mContoANAComInsussistenze != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoANAComInsussistenze");
                    this.mContoANAComInsussistenze = value;
                    this.RaiseNotifyPropertyChanged("ContoANAComInsussistenze");
                }
            }
        }

        #region Metodi

        /// <summary>
        /// Copies twenty values from the company settings, each through its setter, so every value
        /// that changes raises its own notifications. A null parametriAzienda throws
        /// NullReferenceException on the first read, before anything is changed.
        /// </summary>
        public void SetParametriAziendaCespiti(ParametriAziendaCespiti parametriAzienda)
        {
            this.DismissioneAutomaticaMatricole = parametriAzienda.DismissioneAutomaticaMatricole;
            this.ContoPlusvalenze = parametriAzienda.ContoPlusvalenze;
            this.ContoMinusvalenze = parametriAzienda.ContoMinusvalenze;
            // The Insussistenze values come from members named ...InsussistenzePassive on the
            // source; this line and the Cdc and Com flags further down follow that mapping.
            this.ContoInsussistenze = parametriAzienda.ContoInsussistenzePassive;
            this.SezioneBilancioPlusvalenze = parametriAzienda.SezioneBilancioPlusvalenze;
            this.SezioneBilancioMinusvalenze = parametriAzienda.SezioneBilancioMinusvalenze;
            this.SezioneBilancioInsussistenze = parametriAzienda.SezioneBilancioInsussistenze;
            // Sets the value that SetDefaultEsercizio later reads, so calling this first matters
            // when Classe is blank.
            this.ClasseDefault = parametriAzienda.ClasseDefaultCespiti;
            this.ContoPlusvalenzeGeneraCdc = parametriAzienda.ContoPlusvalenzeGeneraCdc;
            this.ContoMinusvalenzeGeneraCdc = parametriAzienda.ContoMinusvalenzeGeneraCdc;
            this.ContoInsussistenzeGeneraCdc = parametriAzienda.ContoInsussistenzePassiveGeneraCdc;
            this.ContoANACdcPlusvalenze = parametriAzienda.ContoANACdcPlusvalenze;
            this.ContoANACdcMinusvalenze = parametriAzienda.ContoANACdcMinusvalenze;
            this.ContoANACdcInsussistenze = parametriAzienda.ContoANACdcInsussistenze;
            this.ContoPlusvalenzeGeneraCom = parametriAzienda.ContoPlusvalenzeGeneraCom;
            this.ContoMinusvalenzeGeneraCom = parametriAzienda.ContoMinusvalenzeGeneraCom;
            this.ContoInsussistenzeGeneraCom = parametriAzienda.ContoInsussistenzePassiveGeneraCom;
            this.ContoANAComPlusvalenze = parametriAzienda.ContoANAComPlusvalenze;
            this.ContoANAComMinusvalenze = parametriAzienda.ContoANAComMinusvalenze;
            this.ContoANAComInsussistenze = parametriAzienda.ContoANAComInsussistenze;
        }

        /// <summary>
        /// Takes only the final ledger section from the given properties.
        /// </summary>
        public void SetProprietaPrimaNota(ProprietaDocumentoContabile proprieta)
        {
            // When the properties are not valid nothing is changed: a section set earlier stays in
            // place and is not cleared.
            if (proprieta.IsValid)
            {
                this.SezionaleContabile = proprieta.SezionaleContabileDefinitivo;
            }
        }

        /// <summary>
        /// Writes four outputs straight onto the given row and returns nothing: an amount and a
        /// kind based on ValoreNetto, and an amount and a kind based on ValoreNettoCivilistico. The
        /// amounts are never negative; the kind carries the direction.
        /// </summary>
        public void CalcolaRisultatoDismissione(RigaCespitiDaDismettere rigaCespite)
        {
            // Example: ValoreNetto 1000 and RicavoVendita 1200 give an absolute value of 200, so
            // the sign is dropped here and the branches below decide Plusvalenza.
            rigaCespite.Differenza = Math.Abs(rigaCespite.ValoreNetto - rigaCespite.RicavoVendita);

            // The zero-revenue test runs first, so a row with no revenue is Zero even when
            // ValoreNetto is 500 (which would otherwise be Minusvalenza) or 0 (which would
            // otherwise be a tie).
            if (rigaCespite.RicavoVendita == 0M)
            {
                rigaCespite.TipoDifferenza = TipoRisultatoDismissione.Zero;
                rigaCespite.TipoDifferenzaCivilistica = TipoRisultatoDismissione.Zero;
            }
            else if (rigaCespite.RicavoVendita > rigaCespite.ValoreNetto)
            {
                // Example: ValoreNetto 1000 and RicavoVendita 1200 give Differenza 200 and
                // Plusvalenza.
                rigaCespite.TipoDifferenza = TipoRisultatoDismissione.Plusvalenza;
            }
            else if (rigaCespite.RicavoVendita < rigaCespite.ValoreNetto)
            {
                // Example: ValoreNetto 1000 and RicavoVendita 700 give Differenza 300 and
                // Minusvalenza.
                rigaCespite.TipoDifferenza = TipoRisultatoDismissione.Minusvalenza;
            }
            else
            {
                // Reached only when revenue is non-zero and equals ValoreNetto, so Differenza is 0
                // here.
                rigaCespite.TipoDifferenza = TipoRisultatoDismissione.PareggioConRicaviEInt;
            }

            // When the two net values match, the first result is copied and the method ends early;
            // only on this path can TipoDifferenzaCivilistica end as Zero.
            if (rigaCespite.ValoreNetto == rigaCespite.ValoreNettoCivilistico)
            {
                rigaCespite.DifferenzaCivilistica = rigaCespite.Differenza;
                rigaCespite.TipoDifferenzaCivilistica = rigaCespite.TipoDifferenza;
                return;
            }

            // Second pass against ValoreNettoCivilistico. Example: ValoreNetto 1200,
            // ValoreNettoCivilistico 800 and RicavoVendita 1000 give Differenza 200 Minusvalenza
            // but DifferenzaCivilistica 200 Plusvalenza, so the two kinds can differ.
            rigaCespite.DifferenzaCivilistica = Math.Abs(rigaCespite.ValoreNettoCivilistico - rigaCespite.RicavoVendita);
            
            // Here a zero revenue is compared like any other amount and is never labelled Zero:
            // against a positive ValoreNettoCivilistico it gives Minusvalenza.
            if (rigaCespite.RicavoVendita > rigaCespite.ValoreNettoCivilistico)
            {
                rigaCespite.TipoDifferenzaCivilistica = TipoRisultatoDismissione.Plusvalenza;
            }
            else if (rigaCespite.RicavoVendita < rigaCespite.ValoreNettoCivilistico)
            {
                rigaCespite.TipoDifferenzaCivilistica = TipoRisultatoDismissione.Minusvalenza;
            }
            else
            {
                // Equal amounts give PareggioConRicaviEInt and a DifferenzaCivilistica of 0.
                rigaCespite.TipoDifferenzaCivilistica = TipoRisultatoDismissione.PareggioConRicaviEInt;
            }

        }

        /// <summary>
        /// Takes the year's code and bounds as defaults only if the year can still be used.
        /// Otherwise it clears the year, the ledger section and the numbering class and leaves both
        /// dates and the year bounds as they were.
        /// </summary>
        public void SetDefaultEsercizio(Esercizio esercizio)
        {
            // Either flag alone is enough to reject the year.
            if (esercizio.AmmortamentoEffettuato || esercizio.EsercizioChiuso)
            {
                this.Esercizio = 0;
                this.SezionaleContabile = String.Empty;
                this.ClasseNumerazione = String.Empty;
            }
            else
            {
                // The bounds are stored before the date check below, which reads them back from
                // the properties.
                this.Esercizio = esercizio.CodiceEsercizio;
                this.InizioEsercizio = esercizio.DataInizio;
                this.FineEsercizio = esercizio.DataFine;

                // The working date comes from the current user context rather than the system
                // clock.
                DateTime dataOdierna = UserContext.Current.DataApplicazione;

                // Both ends are inclusive: a working date equal to FineEsercizio still counts as
                // inside the year, and then both dates take that date.
                if (this.InizioEsercizio <= dataOdierna && this.FineEsercizio >= dataOdierna)
                {
                    this.DataCompetenza = dataOdierna;
                    this.DataRegistrazione = dataOdierna;
                }
                else
                {
                    // A working date outside the year does not default either date; both are set
                    // to DBHelper.NullDateValue.
                    this.DataCompetenza = DBHelper.NullDateValue;
                    this.DataRegistrazione = DBHelper.NullDateValue;
                }

                // The test is on Classe, not on ClasseNumerazione: when Classe is blank the
                // numbering class is taken from ClasseDefault, which is null unless the company
                // settings were loaded first; when Classe is set, ClasseNumerazione keeps its
                // current value.
                if (String.IsNullOrWhiteSpace(this.Classe))
                {
                    this.ClasseNumerazione = this.ClasseDefault;
                }
            }
        }

        #endregion
    }
}
