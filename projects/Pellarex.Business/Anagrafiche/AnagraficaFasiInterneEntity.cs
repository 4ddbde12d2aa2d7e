/*
 * Holds one internal-phase record: phase code, work centre, machine, personnel, integer work and
 * labour times, decimal hourly costs and a flag on them, job and cost-centre analytic account
 * codes in default, internal-processing and revenue variants, a test-phase category and two flags.
 * Each persisted value sits in a private field behind a property that has a DataMember short name
 * for serialization and a Column attribute naming its column. Every such setter compares the new
 * value with the field. Only when they differ does it raise the changing notification, assign,
 * then raise the changed notification, both through AbstractUpdatableEntity. Three auto-properties
 * suffixed Old are data contract members, but they have no Column attribute and raise nothing.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Anagrafica Fasi Interne
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AnagraficaFasiInterneEntity : AbstractUpdatableEntity
    {
        #region Fields

        /// <summary>
        /// Private backing fields, read and written in this class only through the properties
        /// below, so every change goes through the compare-and-notify setters; string fields start
        /// null, numbers 0 and flags false.
        /// </summary>
        private string mFase;
        private string mCentroLavoro;
        private string mMacchina;
        private string mPersonale;
        /// <summary>
        /// Times are int and no range check is made, so negative values are stored as given.
        /// </summary>
        private int mTempoLavorazione;
        private int mTempoManodopera;
        /// <summary>
        /// Costs are decimal, so they keep exact base-10 digits; no sign or range check is made on
        /// them.
        /// </summary>
        private decimal mCostoLavoroMacchina;
        private decimal mCostoManodopera;
        private bool mConsideraCostiOrari;

        /// <summary>
        /// Job and cost-centre analytic account codes; the LavInt pair below repeats them for
        /// internal processing, and the revenue region further down repeats all four.
        /// </summary>
        private string mContoAnaliticoCommessa;
        private string mContoAnaliticoCdc;
        private string mLavorazioneInterna;
        private string mContoAnaliticoCommessaLavInt;
        private string mContoAnaliticoCdcLavInt;
        private string mCategoriaFasiCollaudo;
        /// <summary>
        /// Both flags start false, and because of the setter guard, assigning false to a new entity
        /// raises no events.
        /// </summary>
        private bool mGeneraDettagli;
        private bool mRilavorazioneQualita;

        /// <summary>
        /// Revenue-side counterparts of the four account codes above, exposed in their own region.
        /// </summary>
        private string mContoAnaliticoCommessaRicavo;
        private string mContoAnaliticoCdcRicavo;
        private string mContoAnaliticoCommessaLavIntRicavo;
        private string mContoAnaliticoCdcLavIntRicavo;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Fase
        /// </summary>
        [DataMember(Name = "I1")]
        [Column(Name = "CodFase")]
        public string Fase
        {
            // Returns the field as stored, with no default substituted, so it is null until
            // something is assigned.
            get { return mFase; }
            set
            {
                // String != compares contents, not references, so assigning an equal string raises
                // nothing; null and the empty string differ, so switching between them raises both
                // events.
                if (mFase != value)
                {
                    // Changing fires before the assignment, so handlers still read the old value;
                    // changed fires after, when the getter already returns the new one. Swapping
                    // the calls would hand handlers the wrong value.
                    RaiseNotifyPropertyChanging("Fase");
                    mFase = value;
                    RaiseNotifyPropertyChanged("Fase");
                }
            }
        }

        /// <summary>
        /// Centro di lavoro
        /// </summary>
        [DataMember(Name = "I3")]
        [Column(Name = "CodCentro")]
        public string CentroLavoro
        {
            get { return mCentroLavoro; }
            set
            {
                // Same compare-and-notify pattern as Fase; the literal name passed to the
                // notifications must match the property name, and a rename does not update it.
                if (mCentroLavoro != value)
                {
                    RaiseNotifyPropertyChanging("CentroLavoro");
                    mCentroLavoro = value;
                    RaiseNotifyPropertyChanged("CentroLavoro");
                }
            }
        }

        /// <summary>
        /// Macchina
        /// </summary>
        [DataMember(Name = "I4")]
        [Column(Name = "CodMacchina")]
        public string Macchina
        {
            get { return mMacchina; }
            set
            {
                if (mMacchina != value)
                {
                    RaiseNotifyPropertyChanging("Macchina");
                    mMacchina = value;
                    RaiseNotifyPropertyChanged("Macchina");
                }
            }
        }

        /// <summary>
        /// Personale
        /// </summary>
        [DataMember(Name = "I5")]
        [Column(Name = "CodOperaio")]
        public string Personale
        {
            get { return mPersonale; }
            set
            {
                // Personnel code is stored as given; no lookup or validation against other records
                // happens here.
                if (mPersonale != value)
                {
                    RaiseNotifyPropertyChanging("Personale");
                    mPersonale = value;
                    RaiseNotifyPropertyChanged("Personale");
                }
            }
        }

        /// <summary>
        /// Tempo di lavorazione
        /// </summary>
        [DataMember(Name = "I6")]
        [Column(Name = "TempoLav")]
        public int TempoLavorazione
        {
            get { return mTempoLavorazione; }
            set
            {
                // Integer comparison: assigning 0 to a new entity raises nothing, since the field
                // already holds 0.
                if (mTempoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("TempoLavorazione");
                    mTempoLavorazione = value;
                    RaiseNotifyPropertyChanged("TempoLavorazione");
                }
            }
        }
        //I7
        /// <summary>
        /// Tempo di manodopera
        /// </summary>
        [DataMember(Name = "I8")]
        [Column(Name = "TempoMan")]
        public int TempoManodopera
        {
            // Serialized as I8. The existing DataMember names must stay unchanged so that peers
            // using this contract still match each value to its member.
            get { return mTempoManodopera; }
            set
            {
                if (mTempoManodopera != value)
                {
                    RaiseNotifyPropertyChanging("TempoManodopera");
                    mTempoManodopera = value;
                    RaiseNotifyPropertyChanged("TempoManodopera");
                }
            }
        }
        // I9
        /// <summary>
        /// Costo orario macchina
        /// </summary>
        [DataMember(Name = "I10")]
        [Column(Name = "CostoLav")]
        public decimal CostoLavoroMacchina
        {
            // The setter compares decimals by value: because 2.5m != 2.50m is false, a change of
            // scale alone raises no events and the field keeps its old scale.
            get { return mCostoLavoroMacchina; }
            set
            {
                if (mCostoLavoroMacchina != value)
                {
                    RaiseNotifyPropertyChanging("CostoLavoroMacchina");
                    mCostoLavoroMacchina = value;
                    RaiseNotifyPropertyChanged("CostoLavoroMacchina");
                }
            }
        }

        /// <summary>
        /// Costo orario manodopera
        /// </summary>
        [DataMember(Name = "I11")]
        [Column(Name = "CostoMan")]
        public decimal CostoManodopera
        {
            get { return mCostoManodopera; }
            set
            {
                if (mCostoManodopera != value)
                {
                    RaiseNotifyPropertyChanging("CostoManodopera");
                    mCostoManodopera = value;
                    RaiseNotifyPropertyChanged("CostoManodopera");
                }
            }
        }

        /// <summary>
        /// Consideta costi orari
        /// </summary>
        [DataMember(Name = "I12")]
        [Column(Name = "CostiOrari")]
        public bool ConsideraCostiOrari
        {
            // A flag only; no property here reads it, so the costs above are stored the same way
            // whatever its value.
            get { return mConsideraCostiOrari; }
            set
            {
                if (mConsideraCostiOrari != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraCostiOrari");
                    mConsideraCostiOrari = value;
                    RaiseNotifyPropertyChanged("ConsideraCostiOrari");
                }
            }
        }

        /// <summary>
        /// Gets or sets Conto Analitico Commessa default
        /// </summary>
        [DataMember(Name = "I13")]
        [Column(Name = "CodContoAnaliticoAcqDefault")]
        public string ContoAnaliticoCommessa
        {
            get { return mContoAnaliticoCommessa; }
            set
            {
                if (mContoAnaliticoCommessa != value)
                {
                    // nameof yields "ContoAnaliticoCommessa" at compile time and follows any
                    // rename, unlike the literal strings used by several other setters in this
                    // class.
                    RaiseNotifyPropertyChanging(nameof(ContoAnaliticoCommessa));
                    mContoAnaliticoCommessa = value;
                    RaiseNotifyPropertyChanged(nameof(ContoAnaliticoCommessa));
                }
            }
        }

        /// <summary>
        /// Gets or sets Conto Analitico CDC default
        /// </summary>
        [DataMember(Name = "I14")]
        [Column(Name = "CodContoANACdcDefault")]
        public string ContoAnaliticoCdc
        {
            get { return mContoAnaliticoCdc; }
            set
            {
                if (mContoAnaliticoCdc != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoAnaliticoCdc));
                    mContoAnaliticoCdc = value;
                    RaiseNotifyPropertyChanged(nameof(ContoAnaliticoCdc));
                }
            }
        }

        /// <summary>
        /// Lavorazione interna
        /// </summary>
        [DataMember(Name = "I15")]
        [Column(Name = "CodLavInterna")]
        public string LavorazioneInterna
        {
            get { return mLavorazioneInterna; }
            set
            {
                if (mLavorazioneInterna != value)
                {
                    // Uses a literal name while the neighbouring account properties use nameof;
                    // today both give the same string to the notifications.
                    RaiseNotifyPropertyChanging("LavorazioneInterna");
                    mLavorazioneInterna = value;
                    RaiseNotifyPropertyChanged("LavorazioneInterna");
                }
            }
        }

        /// <summary>
        /// Gets or sets Conto Analitico Commessa Lavorazione Interna default
        /// </summary>
        [DataMember(Name = "I16")]
        [Column(Name = "CodContoAnaliticoLavIntAcqDefault")]
        public string ContoAnaliticoCommessaLavInt
        {
            get { return mContoAnaliticoCommessaLavInt; }
            set
            {
                if (mContoAnaliticoCommessaLavInt != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoAnaliticoCommessaLavInt));
                    mContoAnaliticoCommessaLavInt = value;
                    RaiseNotifyPropertyChanged(nameof(ContoAnaliticoCommessaLavInt));
                }
            }
        }

        /// <summary>
        /// Gets or sets Conto Analitico Cdc Lavorazione Interna default
        /// </summary>
        [DataMember(Name = "I17")]
        [Column(Name = "CodContoANACdcLavIntDefault")]
        public string ContoAnaliticoCdcLavInt
        {
            get { return mContoAnaliticoCdcLavInt; }
            set
            {
                if (mContoAnaliticoCdcLavInt != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoAnaliticoCdcLavInt));
                    mContoAnaliticoCdcLavInt = value;
                    RaiseNotifyPropertyChanged(nameof(ContoAnaliticoCdcLavInt));
                }
            }
        }

        /// <summary>
        /// Categoria fasi di collaudo
        /// </summary>
        [DataMember(Name = "I18")]
        [Column(Name = "CategoriaFasiCollaudo")]
        public string CategoriaFasiCollaudo
        {
            get { return mCategoriaFasiCollaudo; }
            set
            {
                // Category code for test phases, stored as given; equal strings raise no
                // notification.
                if (mCategoriaFasiCollaudo != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaFasiCollaudo");
                    mCategoriaFasiCollaudo = value;
                    RaiseNotifyPropertyChanged("CategoriaFasiCollaudo");
                }
            }
        }

        /// <summary>
        /// Generazione automatica di dettagli
        /// </summary>
        [DataMember(Name = "I19")]
        [Column(Name = "GeneraDettagli")]
        public bool GeneraDettagli
        {
            get { return mGeneraDettagli; }
            set
            {
                if (mGeneraDettagli != value)
                {
                    RaiseNotifyPropertyChanging("GeneraDettagli");
                    // Assignment sits between the two notifications, like every guarded setter
                    // here.
                    mGeneraDettagli = value;
                    RaiseNotifyPropertyChanged("GeneraDettagli");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether La fase e' di Rilavorazione Qualita
        /// </summary>
        [DataMember(Name = "C12")]
        [Column(Name = "RilavorazioneQualita")]
        public bool RilavorazioneQualita
        {
            get { return mRilavorazioneQualita; }
            set
            {
                if (mRilavorazioneQualita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RilavorazioneQualita));
                    mRilavorazioneQualita = value;
                    RaiseNotifyPropertyChanged(nameof(RilavorazioneQualita));
                }
            }
        }

        /// <summary>
        /// The three Old values are plain auto-properties: setting them raises no change
        /// notification and they carry no Column attribute, so in this class they appear only as
        /// data contract members I20 to I22, beside the current cost values.
        /// </summary>
        [DataMember(Name = "I20")]
        public decimal CostoLavoroMacchinaOld
        {
            get; set;
        }

        [DataMember(Name = "I21")]
        public decimal CostoManodoperaOld
        {
            // Mirrors CostoManodopera in type only; nothing shown copies one into the other.
            get; set;
        }

        [DataMember(Name = "I22")]
        public bool ConsideraCostiOrariOld
        {
            // Mirrors ConsideraCostiOrari in type; no notification and no column mapping.
            get; set;
        }

        #region Conti analitici e commesse salvate nei legami

        /// <summary>
        /// Gets or sets Conto Analitico Commessa e Ricavo default
        /// </summary>
        [DataMember(Name = "I23")]
        [Column(Name = "CodContoAnaliticoAcqDefaultRicavo")]
        public string ContoAnaliticoCommessaRicavo
        {
            // Revenue-side accounts use the same guard and nameof notifications as the default
            // accounts above.
            get { return mContoAnaliticoCommessaRicavo; }
            set
            {
                if (mContoAnaliticoCommessaRicavo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoAnaliticoCommessaRicavo));
                    mContoAnaliticoCommessaRicavo = value;
                    RaiseNotifyPropertyChanged(nameof(ContoAnaliticoCommessaRicavo));
                }
            }
        }

        /// <summary>
        /// Gets or sets Conto Analitico CDC default e Ricavo
        /// </summary>
        [DataMember(Name = "I24")]
        [Column(Name = "CodContoANACdcDefaultRicavo")]
        public string ContoAnaliticoCdcRicavo
        {
            get { return mContoAnaliticoCdcRicavo; }
            set
            {
                // Null and empty string count as different codes, so clearing a set code to either
                // value raises both events.
                if (mContoAnaliticoCdcRicavo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoAnaliticoCdcRicavo));
                    mContoAnaliticoCdcRicavo = value;
                    RaiseNotifyPropertyChanged(nameof(ContoAnaliticoCdcRicavo));
                }
            }
        }

        /// <summary>
        /// Gets or sets Conto Analitico Commessa Lavorazione Interna default e Ricavo
        /// </summary>
        [DataMember(Name = "I25")]
        [Column(Name = "CodContoAnaliticoLavIntAcqDefaultRicavo")]
        public string ContoAnaliticoCommessaLavIntRicavo
        {
            get { return mContoAnaliticoCommessaLavIntRicavo; }
            set
            {
                // Internal-processing revenue account; the value is kept apart from
                // ContoAnaliticoCommessaLavInt and is never derived from it.
                if (mContoAnaliticoCommessaLavIntRicavo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoAnaliticoCommessaLavIntRicavo));
                    mContoAnaliticoCommessaLavIntRicavo = value;
                    RaiseNotifyPropertyChanged(nameof(ContoAnaliticoCommessaLavIntRicavo));
                }
            }
        }

        /// <summary>
        /// Gets or sets Conto Analitico Cdc Lavorazione Interna default e Ricavo
        /// </summary>
        [DataMember(Name = "I26")]
        [Column(Name = "CodContoANACdcLavIntDefaultRicavo")]
        public string ContoAnaliticoCdcLavIntRicavo
        {
            get { return mContoAnaliticoCdcLavIntRicavo; }
            set
            {
                // Like every guarded setter here, assigning the same code again does nothing, so
                // rebinding unchanged data raises no notifications.
                if (mContoAnaliticoCdcLavIntRicavo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoAnaliticoCdcLavIntRicavo));
                    mContoAnaliticoCdcLavIntRicavo = value;
                    RaiseNotifyPropertyChanged(nameof(ContoAnaliticoCdcLavIntRicavo));
                }
            }
        }
        #endregion Conti analitici e commesse salvate nei legami
        #endregion Properties
    }
}
