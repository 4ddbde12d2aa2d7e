/*
 * Holds the options, lookup descriptions, temp tables and results of a lead import wizard as
 * data-contract members, so the entity can be serialized with all of them. Each backed property
 * follows one pattern: compare with the stored field, raise Changing, write, raise Changed, so
 * listeners fire only when the value differs. Validation is tied to the wizard position: OnIsValid
 * reads CurrentState from the base class and checks the discards path only at the step
 * GetEntityStates names Impostazioni. Two tables lack the DataMember attribute and two
 * auto-properties lack notification, so code relying on either behaviour must check which kind of
 * member it uses.
 */
namespace Pellarex.CRM
{
    using DevExpress.XtraScheduler;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Collections.Generic;

    /// <summary>
    /// Wizard entity for importing leads from a spreadsheet. It holds the options of every step,
    /// the temp tables passed between steps and the outcome. Properties notify only on a real
    /// change, Changing before the write and Changed after, so Changing handlers see the old value.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
    public class ImportazioneLeadsEntity : AbstractWizardEntity
    {
        #region Membri privati
        /// <summary>
        /// Each field backs exactly one property of the same name without the m prefix; code that
        /// writes a field directly bypasses both notifications and the equality guard.
        /// </summary>
        private string mSchemaImportazione;
        private string mNomeFile;
        private string mArea;
        private string mDescrizioneArea;
        private string mIvaDefault;
        private string mDescrizioneIvaDefault;
        /// <summary>
        /// String fields start null, not empty, so a fresh entity reads null for every code and
        /// description until something assigns them.
        /// </summary>
        private string mCategoria;
        private string mDescrizioneCategoria;
        /// <summary>
        /// Int fields start at 0 and bool fields at false.
        /// </summary>
        private int mIdAgente;
        private string mDescrizioneIdAgente;
        private int mIdListino;
        private string mDescrizioneIdListino;
        private string mDescrizioneProfilazione;
        private string mDescrizioneFamiglia;
        private string mDescrizioneTipologia;
        private string mDescrizioneValutazione;
        private bool mWarningBloccanti;
        private string mPercorsoFileScarti;
        private bool mGeneraFileDiScarti;
        /// <summary>
        /// Enum fields start at the underlying value 0, whether or not the enum names a member with
        /// that value.
        /// </summary>
        private TipoAnagrafica mTipoAnagraficaVerifica;
        private string mHeaderFileXls;
        /// <summary>
        /// Scarti and every TempTable field start null, so readers of these tables must handle null
        /// until the wizard fills them.
        /// </summary>
        private AbstractPagedData1N mScarti;
        private TempTable mRigheLeadsLetti;
        private TempTable mSimulazione;
        private TempTable mVerificaAnagrafiche;
        private bool mVerificaPresenzaAnagrafica;
        private PrecisioneRicercaAnagrafica mModalitaRicercaAnagrafica;
        private int mPrecisioneFullText;
        private bool mVerificaParitaCitta;
        private TipoIdentificativoAnagrafica mIdentificativo1;
        private TipoIdentificativoAnagrafica mIdentificativo2;
        private TipoIdentificativoAnagrafica mIdentificativo3;
        private TipoParita mParita1;
        private TipoParita mParita2;
        private TipoParita mParita3;
        private bool mForzaDatiAnagrafici;
        private TempTable mListaControlloPositivo;
        private TempTable1N mListaControlloNegativo;
        private TempTable mEsitoPositivo;
        private TempTable1N mEsitoNegativo;
        private string mProfilazione;
        private string mFamiglia;
        private string mTipologia;
        private int mValutazione;
        private int mValoreProfilazione;
        #endregion

        #region Proprietà
        /// <summary>
        /// SchemaImportazione and NomeFile are the only members here marked Required.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.RequiredAttribute()]
        public string SchemaImportazione {
            // Returns the stored field as is, with no default or trimming, so an unset schema
            // reads null.
            get {
                return this.mSchemaImportazione;
            }
            set {
                // String != compares by value, ordinally and case-sensitively: assigning an equal
                // string raises nothing, while "abc" after "ABC", or "" after null, raises both
                // events.
                if ((this.mSchemaImportazione != value)) {
                    // If a Changing handler throws, the exception leaves the setter before the
                    // write, so the field keeps its old value and Changed is never raised.
                    this.RaiseNotifyPropertyChanging("SchemaImportazione");
                    this.mSchemaImportazione = value;
                    // The name passed must match the property name exactly; these literals are not
                    // checked by the compiler, so a mismatch would notify listeners under a
                    // different name.
                    this.RaiseNotifyPropertyChanged("SchemaImportazione");
                }
            }
        }
        
        /// <summary>
        /// Required is only an attribute here: the setter below still accepts null, empty or
        /// whitespace and notifies as usual, so any rejection happens wherever the attribute is
        /// read.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.RequiredAttribute()]
        public string NomeFile {
            // Reads back exactly what was last set, null included.
            get {
                return this.mNomeFile;
            }
            set {
                // Two assignments of the same file name in a row raise events only for the first.
                if ((this.mNomeFile != value)) {
                    this.RaiseNotifyPropertyChanging("NomeFile");
                    this.mNomeFile = value;
                    this.RaiseNotifyPropertyChanged("NomeFile");
                }
            }
        }

        /// <summary>
        /// Code and description pairs (Area and DescrizioneArea, IvaDefault, Categoria, IdAgente,
        /// IdListino) are separate members. Setting one never updates the other, so both must be
        /// assigned.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Area {
            get {
                return this.mArea;
            }
            set {
                // No trimming or case folding is done, so " A1" and "A1" count as different values
                // and each switch between them triggers notifications.
                if ((this.mArea != value)) {
                    this.RaiseNotifyPropertyChanging("Area");
                    this.mArea = value;
                    this.RaiseNotifyPropertyChanged("Area");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrizioneArea {
            // Reads the description as last assigned; it can be stale against Area when only the
            // code was changed.
            get {
                return this.mDescrizioneArea;
            }
            set {
                if ((this.mDescrizioneArea != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneArea");
                    this.mDescrizioneArea = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneArea");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string IvaDefault {
            get {
                return this.mIvaDefault;
            }
            set {
                // IvaDefault is held as text, and this class never checks its value against any
                // list of codes.
                if ((this.mIvaDefault != value)) {
                    this.RaiseNotifyPropertyChanging("IvaDefault");
                    this.mIvaDefault = value;
                    this.RaiseNotifyPropertyChanged("IvaDefault");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrizioneIvaDefault {
            get {
                return this.mDescrizioneIvaDefault;
            }
            set {
                // Any text may be stored, including one that does not match IvaDefault; no setter
                // here derives one from the other.
                if ((this.mDescrizioneIvaDefault != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneIvaDefault");
                    this.mDescrizioneIvaDefault = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneIvaDefault");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Categoria {
            get {
                return this.mCategoria;
            }
            set {
                // Clearing Categoria raises events only if it held a value; assigning null over
                // null does nothing.
                if ((this.mCategoria != value)) {
                    this.RaiseNotifyPropertyChanging("Categoria");
                    this.mCategoria = value;
                    this.RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrizioneCategoria {
            get {
                return this.mDescrizioneCategoria;
            }
            set {
                // An empty string and null count as different here, so switching between them
                // raises both events.
                if ((this.mDescrizioneCategoria != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneCategoria");
                    this.mDescrizioneCategoria = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCategoria");
                }
            }
        }
        
        /// <summary>
        /// IdAgente and IdListino are int, so an unset value reads 0 rather than null. On its own,
        /// this member cannot show the difference between an id of zero and no choice.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int IdAgente {
            get {
                return this.mIdAgente;
            }
            set {
                // Because the field starts at 0, setting IdAgente to 0 on a fresh entity raises
                // nothing, since the guard sees no change.
                if ((this.mIdAgente != value)) {
                    this.RaiseNotifyPropertyChanging("IdAgente");
                    this.mIdAgente = value;
                    this.RaiseNotifyPropertyChanged("IdAgente");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrizioneIdAgente {
            get {
                return this.mDescrizioneIdAgente;
            }
            set {
                // This text is tied to IdAgente only by its name; changing IdAgente from 5 to 7
                // leaves it as it was until it is set too.
                if ((this.mDescrizioneIdAgente != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneIdAgente");
                    this.mDescrizioneIdAgente = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneIdAgente");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int IdListino {
            get {
                return this.mIdListino;
            }
            set {
                // Negative ids pass the guard like any other int; nothing here limits IdListino to
                // positive values.
                if ((this.mIdListino != value)) {
                    this.RaiseNotifyPropertyChanging("IdListino");
                    this.mIdListino = value;
                    this.RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrizioneIdListino {
            get {
                return this.mDescrizioneIdListino;
            }
            set {
                if ((this.mDescrizioneIdListino != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneIdListino");
                    this.mDescrizioneIdListino = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneIdListino");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrizioneProfilazione {
            get {
                return this.mDescrizioneProfilazione;
            }
            set {
                // DescrizioneProfilazione is plain text next to the string Profilazione and the
                // int ValoreProfilazione; no setter here derives one from the others.
                if ((this.mDescrizioneProfilazione != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneProfilazione");
                    this.mDescrizioneProfilazione = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneProfilazione");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrizioneFamiglia {
            get {
                return this.mDescrizioneFamiglia;
            }
            set {
                if ((this.mDescrizioneFamiglia != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneFamiglia");
                    this.mDescrizioneFamiglia = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneFamiglia");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrizioneTipologia {
            get {
                return this.mDescrizioneTipologia;
            }
            set {
                if ((this.mDescrizioneTipologia != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneTipologia");
                    this.mDescrizioneTipologia = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneTipologia");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DescrizioneValutazione {
            get {
                return this.mDescrizioneValutazione;
            }
            set {
                // Text only: it is not built from the int Valutazione, so a rating of 3 can sit
                // beside any description.
                if ((this.mDescrizioneValutazione != value)) {
                    this.RaiseNotifyPropertyChanging("DescrizioneValutazione");
                    this.mDescrizioneValutazione = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneValutazione");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool WarningBloccanti {
            get {
                return this.mWarningBloccanti;
            }
            set {
                // A bool changes only between true and false, so each real flip raises exactly one
                // Changing and one Changed, and re-setting the same value raises none.
                if ((this.mWarningBloccanti != value)) {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Carries a 255-character length attribute. OnIsValid requires it to be non-blank only
        /// while the wizard is on Impostazioni with GeneraFileDiScarti on; otherwise it may stay
        /// null.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Pellarex.EstroAF.StringLenAttribute(255)]
        public string PercorsoFileScarti {
            get {
                return this.mPercorsoFileScarti;
            }
            set {
                // The 255-character attribute is not enforced by this setter: a 300-character path
                // passes the guard and is stored whole.
                if ((this.mPercorsoFileScarti != value)) {
                    this.RaiseNotifyPropertyChanging("PercorsoFileScarti");
                    this.mPercorsoFileScarti = value;
                    this.RaiseNotifyPropertyChanged("PercorsoFileScarti");
                }
            }
        }
        
        /// <summary>
        /// Turning this on makes PercorsoFileScarti mandatory, but only in the Impostazioni step.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool GeneraFileDiScarti {
            get {
                return this.mGeneraFileDiScarti;
            }
            set {
                // Switching the flag raises only its own events and does not re-run OnIsValid, so
                // a missing path is reported only the next time validation is called at
                // Impostazioni.
                if ((this.mGeneraFileDiScarti != value)) {
                    this.RaiseNotifyPropertyChanging("GeneraFileDiScarti");
                    this.mGeneraFileDiScarti = value;
                    this.RaiseNotifyPropertyChanged("GeneraFileDiScarti");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TipoAnagrafica TipoAnagraficaVerifica {
            get {
                return this.mTipoAnagraficaVerifica;
            }
            set {
                // Enum != compares underlying values, and a cast such as (TipoAnagrafica)99 is
                // stored even if no member has that value.
                if ((this.mTipoAnagraficaVerifica != value)) {
                    this.RaiseNotifyPropertyChanging("TipoAnagraficaVerifica");
                    this.mTipoAnagraficaVerifica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagraficaVerifica");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string HeaderFileXls {
            get {
                return this.mHeaderFileXls;
            }
            set {
                // The header is held as one string; this class neither splits it nor checks it
                // against the file.
                if ((this.mHeaderFileXls != value)) {
                    this.RaiseNotifyPropertyChanging("HeaderFileXls");
                    this.mHeaderFileXls = value;
                    this.RaiseNotifyPropertyChanged("HeaderFileXls");
                }
            }
        }
        
        /// <summary>
        /// Scarti and the TempTable members compare with whatever equality their types define. With
        /// no overloaded operator, the guard only skips reassigning the same instance, so changing
        /// the contents of the current table raises no notification.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AbstractPagedData1N Scarti {
            get {
                return this.mScarti;
            }
            set {
                if ((this.mScarti != value)) {
                    this.RaiseNotifyPropertyChanging("Scarti");
                    this.mScarti = value;
                    this.RaiseNotifyPropertyChanged("Scarti");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Pellarex.EstroAF.TempTable RigheLeadsLetti {
            get {
                return this.mRigheLeadsLetti;
            }
            set {
                // Setting RigheLeadsLetti to null while it holds a table raises both events; null
                // over null raises none.
                if ((this.mRigheLeadsLetti != value)) {
                    this.RaiseNotifyPropertyChanging("RigheLeadsLetti");
                    this.mRigheLeadsLetti = value;
                    this.RaiseNotifyPropertyChanged("RigheLeadsLetti");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Pellarex.EstroAF.TempTable Simulazione {
            get {
                return this.mSimulazione;
            }
            set {
                // Replacing Simulazione with another table instance counts as a change even if its
                // rows are the same, unless TempTable overloads !=.
                if ((this.mSimulazione != value)) {
                    this.RaiseNotifyPropertyChanging("Simulazione");
                    this.mSimulazione = value;
                    this.RaiseNotifyPropertyChanged("Simulazione");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Pellarex.EstroAF.TempTable VerificaAnagrafiche {
            get {
                return this.mVerificaAnagrafiche;
            }
            set {
                if ((this.mVerificaAnagrafiche != value)) {
                    this.RaiseNotifyPropertyChanging("VerificaAnagrafiche");
                    this.mVerificaAnagrafiche = value;
                    this.RaiseNotifyPropertyChanged("VerificaAnagrafiche");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool VerificaPresenzaAnagrafica {
            get {
                return this.mVerificaPresenzaAnagrafica;
            }
            set {
                // VerificaPresenzaAnagrafica is an independent flag; turning it off does not clear
                // the search mode, precision, identifier or match slots set below.
                if ((this.mVerificaPresenzaAnagrafica != value)) {
                    this.RaiseNotifyPropertyChanging("VerificaPresenzaAnagrafica");
                    this.mVerificaPresenzaAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("VerificaPresenzaAnagrafica");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public PrecisioneRicercaAnagrafica ModalitaRicercaAnagrafica {
            get {
                return this.mModalitaRicercaAnagrafica;
            }
            set {
                // ModalitaRicercaAnagrafica and PrecisioneFullText are separate members; the
                // setter for one never adjusts the other.
                if ((this.mModalitaRicercaAnagrafica != value)) {
                    this.RaiseNotifyPropertyChanging("ModalitaRicercaAnagrafica");
                    this.mModalitaRicercaAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("ModalitaRicercaAnagrafica");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PrecisioneFullText {
            get {
                return this.mPrecisioneFullText;
            }
            set {
                // PrecisioneFullText has no bounds in this class; -5 or 1000 is stored as given,
                // so any range must be applied by the caller.
                if ((this.mPrecisioneFullText != value)) {
                    this.RaiseNotifyPropertyChanging("PrecisioneFullText");
                    this.mPrecisioneFullText = value;
                    this.RaiseNotifyPropertyChanged("PrecisioneFullText");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool VerificaParitaCitta {
            get {
                return this.mVerificaParitaCitta;
            }
            set {
                // VerificaParitaCitta is stored on its own and is neither set from nor reset by
                // the Parita slots.
                if ((this.mVerificaParitaCitta != value)) {
                    this.RaiseNotifyPropertyChanging("VerificaParitaCitta");
                    this.mVerificaParitaCitta = value;
                    this.RaiseNotifyPropertyChanged("VerificaParitaCitta");
                }
            }
        }
        
        /// <summary>
        /// Identificativo1 to 3 and Parita1 to 3 are independent slots. Nothing here ties a slot to
        /// its number or stops the same value from being chosen in two slots.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TipoIdentificativoAnagrafica Identificativo1 {
            get {
                return this.mIdentificativo1;
            }
            set {
                if ((this.mIdentificativo1 != value)) {
                    this.RaiseNotifyPropertyChanging("Identificativo1");
                    this.mIdentificativo1 = value;
                    this.RaiseNotifyPropertyChanged("Identificativo1");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TipoIdentificativoAnagrafica Identificativo2 {
            get {
                return this.mIdentificativo2;
            }
            set {
                // Leaving Identificativo2 at its default leaves the enum value 0 in the slot,
                // which this class does not tell apart from a deliberate choice of that value.
                if ((this.mIdentificativo2 != value)) {
                    this.RaiseNotifyPropertyChanging("Identificativo2");
                    this.mIdentificativo2 = value;
                    this.RaiseNotifyPropertyChanged("Identificativo2");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TipoIdentificativoAnagrafica Identificativo3 {
            get {
                return this.mIdentificativo3;
            }
            set {
                if ((this.mIdentificativo3 != value)) {
                    this.RaiseNotifyPropertyChanging("Identificativo3");
                    this.mIdentificativo3 = value;
                    this.RaiseNotifyPropertyChanged("Identificativo3");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TipoParita Parita1 {
            get {
                return this.mParita1;
            }
            set {
                if ((this.mParita1 != value)) {
                    this.RaiseNotifyPropertyChanging("Parita1");
                    this.mParita1 = value;
                    this.RaiseNotifyPropertyChanged("Parita1");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TipoParita Parita2 {
            get {
                return this.mParita2;
            }
            set {
                if ((this.mParita2 != value)) {
                    this.RaiseNotifyPropertyChanging("Parita2");
                    this.mParita2 = value;
                    this.RaiseNotifyPropertyChanged("Parita2");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TipoParita Parita3 {
            get {
                return this.mParita3;
            }
            set {
                if ((this.mParita3 != value)) {
                    this.RaiseNotifyPropertyChanging("Parita3");
                    this.mParita3 = value;
                    this.RaiseNotifyPropertyChanged("Parita3");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool ForzaDatiAnagrafici {
            get {
                return this.mForzaDatiAnagrafici;
            }
            set {
                // ForzaDatiAnagrafici is a plain flag; setting it changes no other member and
                // raises only its own two events.
                if ((this.mForzaDatiAnagrafici != value)) {
                    this.RaiseNotifyPropertyChanging("ForzaDatiAnagrafici");
                    this.mForzaDatiAnagrafici = value;
                    this.RaiseNotifyPropertyChanged("ForzaDatiAnagrafici");
                }
            }
        }
        
        /// <summary>
        /// This property has no DataMember, unlike ListaControlloNegativo, so the data-contract
        /// serializer leaves this table out of the entity.
        /// </summary>
        public global::Pellarex.EstroAF.TempTable ListaControlloPositivo {
            // Returns null until a table is assigned, and also on any copy rebuilt by the
            // data-contract serializer, since this member is not part of the contract.
            get {
                return this.mListaControlloPositivo;
            }
            set {
                // Notifications still fire for this table even though it is not serialized, so
                // listeners on the live entity see every replacement.
                if ((this.mListaControlloPositivo != value)) {
                    this.RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    this.mListaControlloPositivo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Pellarex.EstroAF.TempTable1N ListaControlloNegativo {
            get {
                return this.mListaControlloNegativo;
            }
            set {
                // ListaControlloNegativo is a data member, so after serialization the control list
                // holds only this side while ListaControlloPositivo comes back null.
                if ((this.mListaControlloNegativo != value)) {
                    this.RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    this.mListaControlloNegativo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Pellarex.EstroAF.TempTable EsitoPositivo {
            get {
                return this.mEsitoPositivo;
            }
            set {
                // Among the serialized tables, the control list keeps its negative side and the
                // result keeps its positive side, so a serialized copy never holds both sides of
                // either.
                if ((this.mEsitoPositivo != value)) {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }
        
        /// <summary>
        /// Like ListaControlloPositivo, this has no DataMember and is left out of data-contract
        /// serialization, while its counterpart EsitoPositivo is included.
        /// </summary>
        public global::Pellarex.EstroAF.TempTable1N EsitoNegativo {
            get {
                return this.mEsitoNegativo;
            }
            set {
                // Being left out of the data contract, a deserialized entity holds null here even
                // when the sender's table was filled.
                if ((this.mEsitoNegativo != value)) {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        /// <summary>
        /// Profilazione, Famiglia and Tipologia hold text codes; as with the other strings, none is
        /// trimmed or validated before it is stored.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Profilazione {
            get {
                return this.mProfilazione;
            }
            set {
                if ((this.mProfilazione != value)) {
                    this.RaiseNotifyPropertyChanging("Profilazione");
                    this.mProfilazione = value;
                    this.RaiseNotifyPropertyChanged("Profilazione");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Famiglia {
            get {
                return this.mFamiglia;
            }
            set {
                // Assigning a new Famiglia leaves the old DescrizioneFamiglia in place until that
                // member is set as well.
                if ((this.mFamiglia != value)) {
                    this.RaiseNotifyPropertyChanging("Famiglia");
                    this.mFamiglia = value;
                    this.RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Tipologia {
            get {
                return this.mTipologia;
            }
            set {
                if ((this.mTipologia != value)) {
                    this.RaiseNotifyPropertyChanging("Tipologia");
                    this.mTipologia = value;
                    this.RaiseNotifyPropertyChanged("Tipologia");
                }
            }
        }
        
        /// <summary>
        /// Valutazione and ValoreProfilazione are int, while Profilazione, Famiglia and Tipologia
        /// are strings. Their Descrizione counterparts above are separate members and are not kept
        /// in step.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Valutazione {
            get {
                return this.mValutazione;
            }
            set {
                // As an int, Valutazione has 0 as both its starting value and a storable rating,
                // so setting 0 on a fresh entity raises nothing.
                if ((this.mValutazione != value)) {
                    this.RaiseNotifyPropertyChanging("Valutazione");
                    this.mValutazione = value;
                    this.RaiseNotifyPropertyChanged("Valutazione");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ValoreProfilazione {
            get {
                return this.mValoreProfilazione;
            }
            set {
                // ValoreProfilazione has no bounds in this class; any int, negative included, is
                // stored and notified.
                if ((this.mValoreProfilazione != value)) {
                    this.RaiseNotifyPropertyChanging("ValoreProfilazione");
                    this.mValoreProfilazione = value;
                    this.RaiseNotifyPropertyChanged("ValoreProfilazione");
                }
            }
        }

        /// <summary>
        /// BinaryResult and FileExcelScarti are auto-properties. Assigning them raises neither
        /// Changing nor Changed, so bindings on them do not refresh by themselves.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public BinaryResultEntity BinaryResult { get; set; }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FileExcelScarti { get; set; }
        #endregion
        #region Metodi protetti
        /// <summary>
        /// Adds at most one error: when the state is Impostazioni, GeneraFileDiScarti is on and
        /// PercorsoFileScarti is null, empty or whitespace only ("   " counts as missing). In any
        /// other state, or with the flag off, nothing is added. The state is matched with ordinal,
        /// case-sensitive ==, so it must equal the name in GetEntityStates exactly; renaming that
        /// state turns the check off without any error. The message names PercorsoFileScarti as a
        /// string, which a property rename would not update.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) {
            // Se lo stato corrente è impostazioni e ho il flag messo a true
            if(this.CurrentState == "Impostazioni" && this.GeneraFileDiScarti)
            {
                // Segnalo l'errore se non è stata specificata una cartella di scarti
                if(string.IsNullOrWhiteSpace(this.PercorsoFileScarti)) 
                    messageList.Add(new MessageItem("Impostare il percorso del file degli scarti", -1, "PercorsoFileScarti", MessageType.Error));
            }
        }
        /// <summary>
        /// Wizard states, listed from Filtri to Esito. Each call builds a new list, so a caller
        /// that changes it affects no other caller.
        /// </summary>
        protected override List<string> GetEntityStates() {
            // Impostazioni must stay spelled exactly as OnIsValid expects it.
            return new List<string>(new []{ "Filtri", "Impostazioni", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }
        #endregion
    }
}
