/*
 * Holds the filter choices of a job analysis as serializable properties that announce their own
 * changes. The class is abstract. It gives backing fields to the date and analytic-account range
 * filters that AnalisiAnaliticaEntity declares abstract, and adds filters on causal, job, sub-job,
 * job status, business line and product line, together with inclusion and detail flags. Every
 * setter follows one pattern: compare the stored value with the new one, call
 * RaiseNotifyPropertyChanging, assign, then call RaiseNotifyPropertyChanged with the property's
 * own name. The class only stores values and runs no range or consistency checks between them.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Corrisponde alla FormSelezioneAnalisiCommesse nell'applicazione WinForms
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class AnalisiCommesseEntity : AnalisiAnaliticaEntity
    {
        
        /// <summary>
        /// Concrete analyses derive from this abstract class. It implements the abstract filters of
        /// AnalisiAnaliticaEntity and adds job filters. Each setter raises Changing and Changed
        /// only when the value actually differs.
        /// </summary>
        private int mIdMovimento;
        
        /// <summary>
        /// Plain DateTime fields start at DateTime.MinValue. This class never assigns them itself,
        /// so any year-boundary start for the registration range comes from whatever reads the
        /// DynamicDate attribute, not from these fields.
        /// </summary>
        private DateTime mDallaDataRegistrazione;
        private DateTime mAllaDataRegistrazione;
        private DateTime mDallaDataCompetenza;
        private DateTime mAllaDataCompetenza;
        /// <summary>
        /// String fields start as null. Because null and "" compare as different, setting an empty
        /// string on a fresh object still raises both notifications, and the getter then returns ""
        /// instead of null.
        /// </summary>
        private string mCausaleAnalitica;
        private string mCommessa;
        private string mSottocommessa;
        private string mDalContoAnalitico;
        private string mAlContoAnalitico;
        private bool mConsideraDefinitivi;
        private bool mConsideraProvvisori;
        private bool mConsideraIncerti;
        private bool mConsideraCommesseChiuse;
        private string mCodStatoCommessa;
        private string mLineaBusiness;
        private string mLineaProdotto;
        private bool mDettaglioSottocommesse;
        private bool mDettaglioMovimenti;



        /// <summary>
        /// The mapping attribute ties this property to a source property named IdDocumento.
        /// Renaming IdMovimento does not change that link.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdDocumento")]
        public int IdMovimento
        {
            // IdMovimento starts at 0 until set, and this class treats 0 like any other stored
            // value.
            get { return mIdMovimento; }
            set
            {
                if (mIdMovimento != value)
                {
                    // Changing is raised before the assignment so its handlers still read the old
                    // value through the getter, and Changed comes after so its handlers read the
                    // new one. Swapping these steps would show handlers the same value in both
                    // events.
                    RaiseNotifyPropertyChanging("IdMovimento");
                    mIdMovimento = value;
                    // The name passed must match the property exactly. If a property is renamed,
                    // change both strings with it, or listeners are told about a property that no
                    // longer exists.
                    RaiseNotifyPropertyChanged("IdMovimento");
                }
            }
        }

        /// <summary>
        /// Repeats the DynamicDate default of the abstract declaration, so the override carries it
        /// too.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public override DateTime DallaDataRegistrazione
        {
            get { return mDallaDataRegistrazione; }
            set
            {
                // DateTime equality compares ticks only, not Kind. Assigning the same instant
                // marked Utc over a stored Local value counts as no change, so no event fires and
                // the stored value keeps its old Kind.
                if (mDallaDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataRegistrazione");
                    mDallaDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DallaDataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Repeats the LastDateOfYear default of the abstract declaration. Keep the two in step.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public override DateTime AllaDataRegistrazione
        {
            get { return mAllaDataRegistrazione; }
            set
            {
                if (mAllaDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataRegistrazione");
                    mAllaDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("AllaDataRegistrazione");
                }
            }
        }

        /// <summary>
        /// There is no DynamicDate default, so the value starts at DateTime.MinValue until set.
        /// </summary>
        [DataMember]
        public override DateTime DallaDataCompetenza
        {
            get { return mDallaDataCompetenza; }
            set
            {
                if (mDallaDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataCompetenza");
                    mDallaDataCompetenza = value;
                    RaiseNotifyPropertyChanged("DallaDataCompetenza");
                }
            }
        }

        /// <summary>
        /// Like DallaDataCompetenza, this has no default date and starts at DateTime.MinValue.
        /// </summary>
        [DataMember]
        public override DateTime AllaDataCompetenza
        {
            get { return mAllaDataCompetenza; }
            set
            {
                if (mAllaDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataCompetenza");
                    mAllaDataCompetenza = value;
                    RaiseNotifyPropertyChanged("AllaDataCompetenza");
                }
            }
        }

        /// <summary>
        /// This filter and every one after it are declared here, not in AnalisiAnaliticaEntity, so
        /// code that holds only the base type cannot reach them.
        /// </summary>
        [DataMember]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set
            {
                // The string != comparison is ordinal and case-sensitive. Changing "ABC" to "abc"
                // counts as a change and notifies, while assigning an equal string built elsewhere
                // does not.
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// Job and sub-job are stored separately and unchanged. Nothing here ties Sottocommessa to
        /// the chosen Commessa, and setting one never clears the other.
        /// </summary>
        [DataMember]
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
        public string Sottocommessa
        {
            get { return mSottocommessa; }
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

        /// <summary>
        /// Overrides the abstract lower bound of the analytic account range. The value is stored
        /// exactly as given.
        /// </summary>
        [DataMember]
        public override string DalContoAnalitico
        {
            get { return mDalContoAnalitico; }
            set
            {
                if (mDalContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("DalContoAnalitico");
                    mDalContoAnalitico = value;
                    RaiseNotifyPropertyChanged("DalContoAnalitico");
                }
            }
        }

        /// <summary>
        /// Each end of the account range is set on its own and notifies only under its own name.
        /// Nothing here requires AlContoAnalitico to sort after DalContoAnalitico, and either end
        /// may stay null.
        /// </summary>
        [DataMember]
        public override string AlContoAnalitico
        {
            get { return mAlContoAnalitico; }
            set
            {
                if (mAlContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("AlContoAnalitico");
                    mAlContoAnalitico = value;
                    RaiseNotifyPropertyChanged("AlContoAnalitico");
                }
            }
        }

        /// <summary>
        /// The Considera flags, like every bool field here, start as false until set.
        /// </summary>
        [DataMember]
        public bool ConsideraDefinitivi
        {
            get { return mConsideraDefinitivi; }
            set
            {
                if (mConsideraDefinitivi != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraDefinitivi");
                    mConsideraDefinitivi = value;
                    RaiseNotifyPropertyChanged("ConsideraDefinitivi");
                }
            }
        }

        /// <summary>
        /// The inclusion flags are independent of one another. This class accepts them all false or
        /// all true, and changing one raises events for that flag alone.
        /// </summary>
        [DataMember]
        public bool ConsideraProvvisori
        {
            get { return mConsideraProvvisori; }
            set
            {
                if (mConsideraProvvisori != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraProvvisori");
                    mConsideraProvvisori = value;
                    RaiseNotifyPropertyChanged("ConsideraProvvisori");
                }
            }
        }

        [DataMember]
        public bool ConsideraIncerti
        {
            get { return mConsideraIncerti; }
            set
            {
                if (mConsideraIncerti != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraIncerti");
                    mConsideraIncerti = value;
                    RaiseNotifyPropertyChanged("ConsideraIncerti");
                }
            }
        }

        /// <summary>
        /// This flag is a separate switch from CodStatoCommessa below. Setting a status code leaves
        /// this flag as it is, and the reverse holds too.
        /// </summary>
        [DataMember]
        public bool ConsideraCommesseChiuse
        {
            get { return mConsideraCommesseChiuse; }
            set
            {
                if (mConsideraCommesseChiuse != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraCommesseChiuse");
                    mConsideraCommesseChiuse = value;
                    RaiseNotifyPropertyChanged("ConsideraCommesseChiuse");
                }
            }
        }

        /// <summary>
        /// The status code is kept as raw text with no trimming or case change, so " A" and "A" are
        /// stored as different values and switching between them notifies.
        /// </summary>
        [DataMember]
        public string CodStatoCommessa
        {
            get { return mCodStatoCommessa; }
            set
            {
                if (mCodStatoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("CodStatoCommessa");
                    mCodStatoCommessa = value;
                    RaiseNotifyPropertyChanged("CodStatoCommessa");
                }
            }
        }

        /// <summary>
        /// Business line and product line are stored independently, so setting one never alters the
        /// other.
        /// </summary>
        [DataMember]
        public string LineaBusiness
        {
            get { return mLineaBusiness; }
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
        public string LineaProdotto
        {
            get { return mLineaProdotto; }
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
        /// Altre Opzioni per l'Analisi della Commessa
        /// </summary>
        [DataMember]
        public bool DettaglioSottocommesse
        {
            get { return mDettaglioSottocommesse; }
            set
            {
                if (mDettaglioSottocommesse != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioSottocommesse");
                    mDettaglioSottocommesse = value;
                    RaiseNotifyPropertyChanged("DettaglioSottocommesse");
                }
            }
        }

        /// <summary>
        /// The source name is given explicitly even though it matches the property. Renaming the
        /// property therefore keeps the link to DettaglioMovimenti.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "DettaglioMovimenti")]
        public bool DettaglioMovimenti
        {
            get { return mDettaglioMovimenti; }
            set
            {
                if (mDettaglioMovimenti != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimenti");
                    mDettaglioMovimenti = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimenti");
                }
            }
        }
    }

    
}
