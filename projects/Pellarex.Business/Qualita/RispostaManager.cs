namespace Pellarex.Qualita
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.Enum;

    /// <summary>
    /// MANAGER PER IL DETTAGLIO Risposta
    /// </summary>
    public class RispostaManager : UIManagerBase
    {
        #region ---- Attributi ----
        /// <summary>
        /// Dichiara il comando server Card
        /// </summary>
        protected CardCommand mServerCommand;
        #endregion

        #region ---- Properties ----
        /// <summary>
        /// Restituisce l' Entita' Risposta
        /// </summary>
        public RispostaEntity Entity
        {
            // The "as" cast yields null instead of throwing when mEntity holds another type, so
            // callers of Entity must allow for null.
            get { return mEntity as RispostaEntity; }
        }
        #endregion

        #region ---- Costruttori ----
        /// <summary>
        /// Costruttore
        /// </summary>
        public RispostaManager()
        {
        }
        #endregion

        #region ---- Override ----
        /// <summary>
        /// Inizializza il manager
        /// </summary>
        public override void OnInit()
        {
            // This is a card screen, so it uses a CardCommand rather than the ModalCommand of the
            // confirmation dialogs. It overrides no OnAction, so nothing here ever sets a Result.
            mServerCommand = CreateCommand<Pellarex.EstroAF.CardCommand>();
        }
        #endregion
    }

    /// <summary>
    /// Gestisce la creazione delle classi
    /// </summary>
    public class ManagerLocator
    {
        #region ---- Properties ----
        /// <summary>
        /// Classe Risposta.
        /// </summary>
        public RispostaManager Risposta
        {
            // Plain auto-properties: the locator creates no manager itself. Each property holds
            // null until something assigns it, and reading it before then gives null, not a new
            // instance.
            get;
            set;
        }

        /// <summary>
        /// Classe Modulo.
        /// </summary>
        public ModuloManager Modulo
        {
            // Null until assigned, like every other entry in this registry.
            get;
            set;
        }

        /// <summary>
        /// Classe QualificazioneFornitori.
        /// </summary>
        public QualificazioneFornitoriManager QualificazioneFornitori
        {
            get;
            set;
        }

        /// <summary>
        /// Classe CriteriQualificazioneFornitori.
        /// </summary>
        public CriteriQualificazioneFornitoriManager CriteriQualificazioneFornitori
        {
            get;
            set;
        }

        /// <summary>
        /// Classe ClasseCollaudi.
        /// </summary>
        public ClasseCollaudiManager ClasseCollaudi
        {
            get;
            set;
        }

        /// <summary>
        /// Classe RapportoCollaudo.
        /// </summary>
        public RapportoCollaudoManager RapportoCollaudo
        {
            get;
            set;
        }

        /// <summary>
        /// Classe Dichiarazione.
        /// </summary>
        public DichiarazioneManager Dichiarazione
        {
            get;
            set;
        }

        /// <summary>
        /// Classe LivelloIspezione.
        /// </summary>
        public LivelloIspezioneManager LivelloIspezione
        {
            get;
            set;
        }

        /// <summary>
        /// Classe ScaricoAnticipatoDettagli.
        /// </summary>
        public ScaricoAnticipatoDettagliManager ScaricoAnticipatoDettagli
        {
            get;
            set;
        }

        /// <summary>
        /// Classe ConfermaModulo.
        /// </summary>
        public ConfermaModuloManager ConfermaModulo
        {
            // Dialog for confirming a form. When the form is already in use, it forces a new
            // revision.
            get;
            set;
        }

        /// <summary>
        /// Classe ConfermaRapportoCollaudo.
        /// </summary>
        public ConfermaRapportoCollaudoManager ConfermaRapportoCollaudo
        {
            // Dialog for confirming an inspection report. Its warehouse options exclude each
            // other.
            get;
            set;
        }

        /// <summary>
        /// Classe CategoriaFasiCollaudo.
        /// </summary>
        public CategoriaFasiCollaudoManager CategoriaFasiCollaudo
        {
            get;
            set;
        }

        /// <summary>
        /// Classe GenerazioneRapportiCollaudo.
        /// </summary>
        public GenerazioneRapportiCollaudoManager GenerazioneRapportiCollaudo
        {
            get;
            set;
        }

        /// <summary>
        /// Classe SegnalazioneDifettiNonConformita.
        /// </summary>
        public SegnalazioneDifettiNonConformitaManager SegnalazioneDifettiNonConformita
        {
            get;
            set;
        }

        /// <summary>
        /// Classe Stabilimenti.
        /// </summary>
        public StabilimentiManager Stabilimenti
        {
            get;
            set;
        }

        /// <summary>
        /// Classe CategorieQualita.
        /// </summary>
        public CategorieQualitaManager CategorieQualita
        {
            get;
            set;
        }

        /// <summary>
        /// Classe SottoCategorie.
        /// </summary>
        public SottoCategorieManager SottoCategorie
        {
            get;
            set;
        }

        /// <summary>
        /// Classe TipologieQualita.
        /// </summary>
        public TipologieQualitaManager TipologieQualita
        {
            get;
            set;
        }

        /// <summary>
        /// Classe Documentazione.
        /// </summary>
        public DocumentazioneManager Documentazione
        {
            get;
            set;
        }

        /// <summary>
        /// Classe ImpostaQualificazioneFornitori.
        /// </summary>
        public ImpostaQualificazioneFornitoriManager ImpostaQualificazioneFornitori
        {
            get;
            set;
        }

        /// <summary>
        /// Classe RapportoCollaudoReport.
        /// </summary>
        public RapportoCollaudoReportManager RapportoCollaudoReport
        {
            get;
            set;
        }

        /// <summary>
        /// Classe ConfermaDocumentazioneQualita.
        /// </summary>
        public ConfermaDocumentazioneQualitaManager ConfermaDocumentazioneQualita
        {
            // Dialog for confirming a quality document. When the document is already in use, it
            // forces a new revision.
            get;
            set;
        }
        #endregion
    }
}
