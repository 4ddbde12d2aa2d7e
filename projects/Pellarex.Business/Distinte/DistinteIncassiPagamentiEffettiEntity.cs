/*
 * Defines the abstract base for incassi, pagamenti and effetti distinte: a data-contract entity
 * whose column properties raise changing and changed notifications only when the stored value
 * actually differs. Accounting settings live in a nested ImpostazioniContabili object, created in
 * the constructor and filled through its three Set methods, which write overlapping cash-account
 * fields, so the last call wins. Concrete subclasses must override TipoDocumento, because the base
 * getter throws. OnIsValid reads the settings and requires a Classe when automatic numbering is on
 * and the entity is added or deleted.
 */
using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Dati = Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public abstract class DistinteIncassiPagamentiEffettiEntity : EstroAF.AbstractActiveCardEntity
    {
        /// <summary>
        /// Creates the settings object up front so OnIsValid and callers can read Impostazioni
        /// without a null check; only an explicit null assigned through its setter undoes this.
        /// </summary>
        public DistinteIncassiPagamentiEffettiEntity()
        {
            Impostazioni = new ImpostazioniContabili();
        }

        #region Campi del Database

        [DataMember]
        [EstroAF.Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return mIdDistinta; }
            // Notifications fire only on a real change: assigning 5 when IdDistinta is already 5
            // raises neither event. Each column property in this region repeats this pattern.
            set
            {
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }
        private int mIdDistinta;

        /// <summary>
        /// Exposed as BancaDitta but stored in the IdBancaDitta column, so it holds the integer
        /// from that column rather than a description.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdBancaDitta")]
        public int BancaDitta
        {
            get { return mBancaDitta; }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }
        private int mBancaDitta;

        /// <summary>
        /// Carries the Required attribute; together with Proprieta and DataDistinta it is one of
        /// the three required columns of this entity.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodDivisa")]
        [EstroAF.Required]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                // Strings are compared by value with !=, so assigning an equal string in a
                // different instance raises no notification, while going from null to an empty
                // string counts as a change.
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        private string mDivisa;

        [DataMember]
        [EstroAF.Column(Name = "CodClasse")]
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
        private string mClasse;

        /// <summary>
        /// StringLen(15) declares a fifteen-character limit for the distinta number; the setter
        /// itself neither truncates nor rejects longer values.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "NumeroDistinta")]
        [EstroAF.StringLen(15)]
        public string NumeroDistinta
        {
            get { return mNumeroDistinta; }
            set
            {
                if (mNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistinta");
                    mNumeroDistinta = value;
                    RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }
        private string mNumeroDistinta;

        /// <summary>
        /// Supplies a Title to the Required attribute, while Divisa and Proprieta use the attribute
        /// without one.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "DataDistinta")]
        [EstroAF.Required(Title = "Data Distinta")]
        public DateTime DataDistinta
        {
            get { return mDataDistinta; }
            set
            {
                // DateTime != compares ticks only, so a value that differs just in Kind counts as
                // equal and raises nothing.
                if (mDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DataDistinta");
                    mDataDistinta = value;
                    RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }
        private DateTime mDataDistinta;

        [DataMember]
        [EstroAF.Column(Name = "DataPresentazione")]
        public DateTime DataPresentazione
        {
            get { return mDataPresentazione; }
            set
            {
                if (mDataPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("DataPresentazione");
                    mDataPresentazione = value;
                    RaiseNotifyPropertyChanged("DataPresentazione");
                }
            }
        }
        private DateTime mDataPresentazione;

        [DataMember]
        [EstroAF.Column(Name = "CodProprieta")]
        [EstroAF.Required]
        public string Proprieta
        {
            get { return mProprieta; }
            set
            {
                if (mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }
        private string mProprieta;

        [DataMember]
        [EstroAF.Column(Name = "FileGenerato")]
        public bool FileGenerato
        {
            get { return mFileGenerato; }
            set
            {
                if (mFileGenerato != value)
                {
                    RaiseNotifyPropertyChanging("FileGenerato");
                    mFileGenerato = value;
                    RaiseNotifyPropertyChanged("FileGenerato");
                }
            }
        }
        private bool mFileGenerato;
        #endregion

        [DataMember]
        public Dati.Esercizio EsercizioDistintaEDI { get; protected set; }

        #region Altri campi

        /// <summary>
        /// Carries no Column attribute, unlike the fields in the database region; the setter
        /// notifies only when a different object is assigned.
        /// </summary>
        [DataMember]
        public EstroAF.AbstractPagedData1N RigheScadenzeMS
        {
            get
            {
                return mRigheScadenzeMS;
            }
            set
            {
                if (mRigheScadenzeMS != value)
                {
                    RaiseNotifyPropertyChanging("RigheScadenzeMS");
                    mRigheScadenzeMS = value;
                    RaiseNotifyPropertyChanged("RigheScadenzeMS");
                }
            }
        }
        private EstroAF.AbstractPagedData1N mRigheScadenzeMS;

        /// <summary>
        /// These auto-properties carry no Column attribute and raise no change notifications when
        /// set.
        /// </summary>
        [DataMember]
        public int NrScadenzeDistinta { get; set; }

        [DataMember]
        public bool IsFromContabilizzazione { get; set; }

        [DataMember]
        public bool IsIncassoRichiamoInsoluto { get; set; }

        [DataMember]
        public int OldAnnoDataDistinta { get; set; }

        /// <summary>
        /// Assignment replaces the whole settings object without any change notification; callers
        /// must keep it non-null, because OnIsValid dereferences it for added or deleted entities.
        /// </summary>
        [DataMember]
        public ImpostazioniContabili Impostazioni
        {
            get { return mImpostazioni;}
            set
            {
                mImpostazioni = value;
            }
        }
        protected ImpostazioniContabili mImpostazioni;
        /// <summary>
        /// Holds accounting defaults copied from other objects; every setter is protected, so
        /// outside a subclass only SetInfoCassa, SetParametriAzienda and SetParametriAziendaConti
        /// change it.
        /// </summary>
        [DataContract(Namespace = "http://www.gestionale.example/entity")]
        public class ImpostazioniContabili
        {
            [DataMember]
            public bool UsaContoCassaDefault { get; protected set; }
            [DataMember]
            public string ContoCassa { get; protected set; }
            [DataMember]
            public bool ContoCassaGeneraMovCdc { get; protected set; }
            [DataMember]
            public bool ContoCassaGeneraMovCom { get; protected set; }
            [DataMember]
            public Enum.SezioneBilancio ContoCassaSezioneBilancio { get; protected set; }
            [DataMember]
            public string ContoCassaModelloRiparto { get; protected set; }
            [DataMember]
            public bool NumerazioneAutomatica { get; protected set; }
            [DataMember]
            public bool GestisciPrimeNoteInfragruppo { get; protected set; }
            [DataMember]
            public string SezionaleDefault { get; protected set; }

            /// <summary>
            /// Copies the five cash-account fields from one PianoDeiConti entry;
            /// UsaContoCassaDefault, NumerazioneAutomatica, GestisciPrimeNoteInfragruppo and
            /// SezionaleDefault keep whatever they held before.
            /// </summary>
            public void SetInfoCassa(Pellarex.Common.PianoDeiConti pdc)
            {
                ContoCassa = pdc.Conto;
                ContoCassaGeneraMovCdc = pdc.GeneraMovimentoAnaliticoCDC;
                ContoCassaGeneraMovCom = pdc.GeneraMovimentoAnaliticoCom;
                ContoCassaSezioneBilancio = pdc.SezioneBilancio;
                ContoCassaModelloRiparto = pdc.ModelloRiparto;
            }

            /// <summary>
            /// Any type other than DistintaIncassi, DistintaEffetti included, takes the pagamenti
            /// flag for UsaContoCassaDefault, whereas numbering and default sezionale get a
            /// separate source for each of the three distinta types.
            /// </summary>
            public void SetParametriAzienda(Pellarex.Common.ParametriAziendaContabili aziendaContabili, Pellarex.Enum.TipologiaDocumento tipoDistinta)
            {
                if (tipoDistinta == Enum.TipologiaDocumento.DistintaIncassi)
                    UsaContoCassaDefault = aziendaContabili.UsaContoCassaDefaultIncassi;
                else
                    UsaContoCassaDefault = aziendaContabili.UsaContoCassaDefaultPagamenti;
                ContoCassa = aziendaContabili.ContoCassa;
                ContoCassaGeneraMovCdc = aziendaContabili.ContoCassaGeneraCdc;
                ContoCassaGeneraMovCom = aziendaContabili.ContoCassaGeneraCom;
                ContoCassaSezioneBilancio = aziendaContabili.ContoCassaSezioneBilancio;
                ContoCassaModelloRiparto = aziendaContabili.ContoCassaModelloRiparto;
                GestisciPrimeNoteInfragruppo = aziendaContabili.GestisciPrimeNoteInfragruppo;
                // A type outside the three cases leaves NumerazioneAutomatica and SezionaleDefault
                // untouched, so they keep what an earlier call stored, or false and null on a
                // fresh object.
                switch (tipoDistinta)
                {
                    case Enum.TipologiaDocumento.DistintaIncassi:
                        NumerazioneAutomatica = aziendaContabili.NumerazioneDistinteIncassiAutomatico;
                        SezionaleDefault = aziendaContabili.SezionaleDefaultDistinteIncassi;
                        break;
                    case Enum.TipologiaDocumento.DistintaPagamenti:
                        NumerazioneAutomatica = aziendaContabili.NumerazioneDistintePagamentiAutomatico;
                        SezionaleDefault = aziendaContabili.SezionaleDefaultDistintePagamenti;
                        break;
                    case Enum.TipologiaDocumento.DistintaEffetti:
                        NumerazioneAutomatica = aziendaContabili.NumerazioneDistinteEffettiAutomatico;
                        SezionaleDefault = aziendaContabili.SezionaleDefaultDistinteEffetti;
                        break;
                }
            }

            /// <summary>
            /// Overwrites the same five cash fields as SetInfoCassa and SetParametriAzienda, here
            /// from ParametriAziendaConti; when more than one of these runs, the values from the
            /// last call remain.
            /// </summary>
            public void SetParametriAziendaConti(Pellarex.Common.ParametriAziendaConti aziendaConti)
            {
                ContoCassa = aziendaConti.ContoCassa;
                ContoCassaGeneraMovCdc = aziendaConti.ContoCassaGeneraCdc;
                ContoCassaGeneraMovCom = aziendaConti.ContoCassaGeneraCom;
                ContoCassaSezioneBilancio = aziendaConti.ContoCassaSezioneBilancio;
                ContoCassaModelloRiparto = aziendaConti.ContoCassaModelloRiparto;
            }
        }
        #endregion


        /// <summary>
        /// Public route for setting EsercizioDistintaEDI, whose setter is protected and so closed
        /// to callers outside the class hierarchy.
        /// </summary>
        public void SetEsercizioDataDistinta(Dati.Esercizio esercizio)
        {
            this.EsercizioDistintaEDI = esercizio;
        }

        /// <summary>
        /// Each concrete subclass must override this, since reading the base getter throws
        /// NotSupportedException; DistinteIncassiEntity returns DistintaIncassi. The private setter
        /// has an empty body, so any value assigned to it, for example while deserializing, is
        /// discarded.
        /// </summary>
        [DataMember]
        public virtual TipologiaDocumento TipoDocumento
        {
            get { throw new NotSupportedException(); }
            private set { }
        }

        /// <summary>
        /// Checks run only in the Added and Deleted states: when automatic numbering is enabled and
        /// Classe is null, empty or whitespace, a message tied to the Classe property with code -1
        /// is added. In any other state nothing is added here.
        /// </summary>
        protected override void OnIsValid(EstroAF.MessageList messageList)
        {
            switch (EntityState)
            {
                case EstroAF.CardEntityState.Deleted:
                case EstroAF.CardEntityState.Added:
                    if (Impostazioni.NumerazioneAutomatica && string.IsNullOrWhiteSpace(Classe))
                    {
                        messageList.Add(new EstroAF.MessageItem("Indicare la classe da utilizzarsi per la numerazione automatica", -1, "Classe"));
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
