using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    /// <summary>
    /// Wizard entity per gestire l'import da File degli articoli.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImportaListinoEntity : AbstractWizardEntity
    {
        #region Declarations

        /// <summary>
        /// Fields start as null, false or zero. IdListino and IdValidita at zero mean nothing has
        /// been chosen, and the Filtri step rejects that.
        /// </summary>
        private string mSchemaImportazione;
        private string mPercorsoNomeFile;
        private Enum.TipoEstensioneFileImportazione mTipoFileImportaArticoli;
        private bool mAggiungiArticoli;
        /// <summary>
        /// Backs AggiornaDescrizione. Notifications use the property name, not this field's name.
        /// </summary>
        private bool mAggiungiDescrizioni;
        private bool mAggiornaPrezziSconti;
        private TipoDecodificaProdottiFile mDecodificaArticoli;
        private bool mLunghezzaFissa;
        private string mCarattereSeparatore;
        private int mTipoFamiglia;
        /// <summary>
        /// Stays null until assigned. OnIsValid in the Selezione state reads IsEmpty on it without
        /// a null check, so it must be set before that step is validated.
        /// </summary>
        private TempTable mRigheArticoliLetti;
        private TempTable mRigheSimulazione;
        private string mPercorsoFileScarti;
        private bool mGeneraFileDiScarti;
        private bool mListaControllo;
        private bool mWarningBloccanti;
        private string mTemplateNameArticolo;
        private string mTemplateNameServizio;
        private string mListinoEsistente;
        private int mIdListino;
        private int mIdValidita;
        private TipoPrezzoListino mTipoPrezzo;
        private string mDescrizione;
        private string mCategoriaListino;
        private bool mListinoIvato;
        private string mDivisa;
        private Enum.TipoListino mTipoListino;
        private int mIdAnagrafica;
        private TempTable mEsitoPositivo;
        /// <summary>
        /// Scarti and ScartiDaVisualizzazione are separate references. Assigning one never updates
        /// the other.
        /// </summary>
        private AbstractPagedData1N mScarti;
        private AbstractPagedData1N mScartiDaVisualizzazione;
        private string mWriteToFileScarti = null;
        #endregion

        #region Public Interface
        /// <summary>
        /// Ottiene o imposta il codice dello schema di importazione da utilizzare.
        /// </summary>
        [DataMember]
        public string SchemaImportazione
        {
            get { return mSchemaImportazione; }
            set
            {
                // Required from the Filtri step on. Null, empty and whitespace-only values are all
                // rejected there.
                if (mSchemaImportazione != value)
                {
                    this.RaiseNotifyPropertyChanging("SchemaImportazione");
                    mSchemaImportazione = value;
                    this.RaiseNotifyPropertyChanged("SchemaImportazione");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il percorso del file contenente gli articoli da importare.
        /// </summary>
        [DataMember]
        public string PercorsoNomeFile
        {
            get { return mPercorsoNomeFile; }
            set
            {
                if (mPercorsoNomeFile != value)
                {
                    this.RaiseNotifyPropertyChanging("PercorsoNomeFile");
                    mPercorsoNomeFile = value;
                    this.RaiseNotifyPropertyChanged("PercorsoNomeFile");
                }
            }
        }

        /// <summary>
        /// Ottiene e imposta il tipo di file per gli articoli da importare.
        /// </summary>
        [DataMember]
        public Enum.TipoEstensioneFileImportazione TipoFileImportaArticoli
        {
            // TipoEstensioneFile has the same enum type but its own storage, and it raises no
            // notifications. Setting one leaves the other unchanged.
            get { return mTipoFileImportaArticoli; }
            set
            {
                if (mTipoFileImportaArticoli != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFileImportaArticoli");
                    mTipoFileImportaArticoli = value;
                    this.RaiseNotifyPropertyChanged("TipoFileImportaArticoli");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta se aggiungere gli articoli oppure no.
        /// </summary>
        [DataMember]
        public bool AggiungiArticoli
        {
            get { return mAggiungiArticoli; }
            set
            {
                if (mAggiungiArticoli != value)
                {
                    this.RaiseNotifyPropertyChanging("AggiungiArticoli");
                    mAggiungiArticoli = value;
                    this.RaiseNotifyPropertyChanged("AggiungiArticoli");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta se aggiornare la descrizione del prodotto oppure no.
        /// </summary>
        [DataMember]
        public bool AggiornaDescrizione
        {
            get { return mAggiungiDescrizioni; }
            set
            {
                if (mAggiungiDescrizioni != value)
                {
                    this.RaiseNotifyPropertyChanging("AggiornaDescrizione");
                    mAggiungiDescrizioni = value;
                    this.RaiseNotifyPropertyChanged("AggiornaDescrizione");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta se aggiornare i prezzi e sconti dei prodotti oppure no.
        /// </summary>
        [DataMember]
        public bool AggiornaPrezziSconti
        {
            get { return mAggiornaPrezziSconti; }
            set
            {
                if (mAggiornaPrezziSconti != value)
                {
                    this.RaiseNotifyPropertyChanging("AggiornaPrezziSconti");
                    mAggiornaPrezziSconti = value;
                    this.RaiseNotifyPropertyChanged("AggiornaPrezziSconti");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la tipologia di decodifica articolo in cui indico il codice oppure il codice a barre.
        /// </summary>
        [DataMember]
        public TipoDecodificaProdottiFile DecodificaArticoli
        {
            get { return mDecodificaArticoli; }
            set
            {
                if (mDecodificaArticoli != value)
                {
                    this.RaiseNotifyPropertyChanging("DecodificaArticoli");
                    mDecodificaArticoli = value;
                    this.RaiseNotifyPropertyChanged("DecodificaArticoli");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta se il file separa i campi mediante carattere di separazione o lunghezza fissa
        /// </summary>
        [DataMember]
        public bool LunghezzaFissa
        {
            get { return mLunghezzaFissa; }
            set
            {
                if (mLunghezzaFissa != value)
                {
                    this.RaiseNotifyPropertyChanging("LunghezzaFissa");
                    mLunghezzaFissa = value;
                    this.RaiseNotifyPropertyChanged("LunghezzaFissa");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il tipo del file di separazione/lunghezza campi
        /// </summary>
        [DataMember]
        public string CarattereSeparatore
        {
            get { return mCarattereSeparatore; }
            set
            {
                // Separator and fixed-length mode are independent here. A separator can be set
                // while LunghezzaFissa is true, and neither value is validated.
                if (mCarattereSeparatore != value)
                {
                    this.RaiseNotifyPropertyChanging("CarattereSeparatore");
                    mCarattereSeparatore = value;
                    this.RaiseNotifyPropertyChanged("CarattereSeparatore");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il tipo di famiglia a cui appartengono gli articoli
        /// </summary>
        [DataMember]
        public int TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set
            {
                // Plain int with no range check. Zero is stored like any other value.
                if (mTipoFamiglia != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFamiglia");
                    mTipoFamiglia = value;
                    this.RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }


        /// <summary>
        /// Ottiene o imposta il tipo di estensione del file.
        /// </summary>
        [DataMember]
        public Pellarex.Enum.TipoEstensioneFileImportazione TipoEstensioneFile { get; set; }

        /// <summary>
        /// Ottiene o imposta il contenuto del file in importazione
        /// </summary>
        [DataMember]
        [NoTemplate]
        public string ContenutoFile { get; set; }


        /// <summary>
        /// Ottiene o imposta la lista degli articoli da importare presenti nel file.
        /// </summary>
        [DataMember]
        public TempTable RigheArticoliLetti
        {
            get { return mRigheArticoliLetti; }
            set
            {
                // Only replacing the table goes through this setter. Adding or removing rows in
                // the current instance raises no notification here.
                if (mRigheArticoliLetti != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheArticoliLetti");
                    mRigheArticoliLetti = value;
                    this.RaiseNotifyPropertyChanged("RigheArticoliLetti");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la lista del contenuto del file da simulare prima dell'import effettivo.
        /// </summary>
        [DataMember]
        public TempTable RigheSimulazione
        {
            get { return mRigheSimulazione; }
            set
            {
                if (mRigheSimulazione != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheSimulazione");
                    mRigheSimulazione = value;
                    this.RaiseNotifyPropertyChanged("RigheSimulazione");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il percorso del file degli scarti.
        /// </summary>
        [DataMember]
        [StringLen(255)]
        public string PercorsoFileScarti
        {
            get { return mPercorsoFileScarti; }
            set
            {
                // StringLen(255) is not enforced by the setter. The path is required only while
                // GeneraFileDiScarti is true, and it is checked in both Filtri and Simulazione.
                if (mPercorsoFileScarti != value)
                {
                    this.RaiseNotifyPropertyChanging("PercorsoFileScarti");
                    mPercorsoFileScarti = value;
                    this.RaiseNotifyPropertyChanged("PercorsoFileScarti");
                }
            }
        }


        /// <summary>
        /// Ottiene o imposta se generare un file di scarti.
        /// </summary>
        [DataMember]
        public bool GeneraFileDiScarti
        {
            get { return mGeneraFileDiScarti; }
            set
            {
                if (mGeneraFileDiScarti != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraFileDiScarti");
                    mGeneraFileDiScarti = value;
                    this.RaiseNotifyPropertyChanged("GeneraFileDiScarti");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta se generare un elenco di controllo per le righe valide del registro
        /// prima dell'elaborazione definitiva
        /// </summary>
        [DataMember]
        public bool ListaControllo
        {
            // Separate from the wizard state of the same name in GetEntityStates. Setting this
            // only stores the flag and raises notifications.
            get { return mListaControllo; }
            set
            {
                if (mListaControllo != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaControllo");
                    mListaControllo = value;
                    this.RaiseNotifyPropertyChanged("ListaControllo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta flag di bloccaggio della importazione in caso anche di errori non bloccanti
        /// </summary>
        [DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il nome del template da utilizzare per stampare i dati per i prodotti.
        /// </summary>
        [DataMember]
        public string TemplateNameArticolo
        {
            get { return mTemplateNameArticolo; }
            set
            {
                if (mTemplateNameArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("TemplateNameArticolo");
                    mTemplateNameArticolo = value;
                    this.RaiseNotifyPropertyChanged("TemplateNameArticolo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il nome del template da utilizzare per stampare i dati per i servizi.
        /// </summary>
        [DataMember]
        public string TemplateNameServizio
        {
            get { return mTemplateNameServizio; }
            set
            {
                if (mTemplateNameServizio != value)
                {
                    this.RaiseNotifyPropertyChanging("TemplateNameServizio");
                    mTemplateNameServizio = value;
                    this.RaiseNotifyPropertyChanged("TemplateNameServizio");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il listino a cui accompagnare il file importato
        /// </summary>
        [DataMember]
        [StringLen(10)]
        public string ListinoEsistente 
        {
            get { return mListinoEsistente; }
            set
            {
                if (mListinoEsistente != value)
                {
                    this.RaiseNotifyPropertyChanging("ListinoEsistente");
                    mListinoEsistente = value;
                    this.RaiseNotifyPropertyChanged("ListinoEsistente");
                }
            }
        }

        /// <summary>
        /// Oppure definire qui quale listino espliciamente creare
        /// </summary>
        [DataMember]
        public int IdListino
        {
            // Zero means no price list has been chosen, and Filtri rejects it. ListinoEsistente is
            // a separate string and is not checked against this id.
            get { return mIdListino; }
            set
            {
                if (mIdListino != value)
                {
                    this.RaiseNotifyPropertyChanging("IdListino");
                    mIdListino = value;
                    this.RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        /// <summary>
        /// Validità del listino
        /// </summary>
        [DataMember]
        public int IdValidita
        {
            // Zero means no validity has been chosen, and Filtri rejects it.
            get { return mIdValidita; }
            set
            {
                if (mIdValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdValidita");
                    mIdValidita = value;
                    this.RaiseNotifyPropertyChanged("IdValidita");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il tipo prezzo del listino
        /// </summary>
        [DataMember]
        public TipoPrezzoListino TipoPrezzo
        {
            get { return mTipoPrezzo; }
            set
            {
                if (mTipoPrezzo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoPrezzo");
                    mTipoPrezzo = value;
                    this.RaiseNotifyPropertyChanged("TipoPrezzo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la descrizione del nuovo listino
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la categoria di listino
        /// </summary>
        [DataMember]
        [StringLen(10)]
        public string CategoriaListino
        {
            get { return mCategoriaListino; }
            set
            {
                if (mCategoriaListino != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaListino");
                    mCategoriaListino = value;
                    this.RaiseNotifyPropertyChanged("CategoriaListino");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta se il listino è ivato
        /// </summary>
        [DataMember]
        public bool ListinoIvato
        {
            get { return mListinoIvato; }
            set
            {
                if (mListinoIvato != value)
                {
                    this.RaiseNotifyPropertyChanging("ListinoIvato");
                    mListinoIvato = value;
                    this.RaiseNotifyPropertyChanged("ListinoIvato");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la divisa associata al listino
        /// </summary>
        [DataMember]
        [StringLen(4)]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il tipo di listino
        /// </summary>
        [DataMember]
        public Enum.TipoListino TipoListino
        {
            get { return mTipoListino; }
            set
            {
                if (mTipoListino != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoListino");
                    mTipoListino = value;
                    this.RaiseNotifyPropertyChanged("TipoListino");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la anagrafica associata al listino
        /// </summary>
        [DataMember]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // Unlike the report filter, this is not an override and has no filter attribute.
                // ImpostaDatiListiniEsistente copies it from an existing list.
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la tabella temporanea rappresentativa dei prodotti 
        /// che possono essere inseriti nel listino semplificato
        /// </summary>
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                if (mEsitoPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta gli scarti.
        /// </summary>
        [DataMember]
        public AbstractPagedData1N Scarti
        {
            get { return mScarti; }
            set
            {
                if (mScarti != value)
                {
                    this.RaiseNotifyPropertyChanging("Scarti");
                    mScarti = value;
                    this.RaiseNotifyPropertyChanged("Scarti");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la tabella degli scarti pura. Questa tabella viene poi popolata
        /// nella automazione "Visualizza Scarti" facendone la paginazione e lo swap dei criteri
        /// </summary>
        [DataMember]
        public AbstractPagedData1N ScartiDaVisualizzazione
        {
            get { return mScartiDaVisualizzazione; }
            set
            {
                if (mScartiDaVisualizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ScartiDaVisualizzazione");
                    mScartiDaVisualizzazione = value;
                    this.RaiseNotifyPropertyChanged("ScartiDaVisualizzazione");
                }
            }
        }

        [DataMember]
        public string WriteToFileScarti
        {
            // Starts null and has no rule in OnIsValid. PercorsoFileScarti is the path the steps
            // check.
            get{return mWriteToFileScarti;}
            set
            {
                if (mWriteToFileScarti!=value)
                {
                    this.RaiseNotifyPropertyChanging("WriteToFileScarti");
                    mWriteToFileScarti = value;
	                this.RaiseNotifyPropertyChanged("WriteToFileScarti");
                }
            }
        }

        #endregion // Public Interface

        #region Implementation
        /// <summary>
        /// Runs the base checks first, then only those of the current step. ListaControllo, Esito,
        /// a null CurrentState or any unknown state add nothing here. Messages are collected, never
        /// thrown.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            switch (this.CurrentState)
            {
                // The checks are independent, so every missing field of this step is reported at
                // once. Whitespace-only strings count as missing.
                case "Filtri":
                    {
                        if (string.IsNullOrWhiteSpace(this.SchemaImportazione))
                            messageList.Add(new MessageItem("Impostare il Codice Schema per l'importazione del listino.", -1, MessageType.Error, new string[] { "SchemaImportazione" }));
                        if (string.IsNullOrWhiteSpace(this.PercorsoNomeFile))
                            messageList.Add(new MessageItem("Impostare il percorso del file contente gli articoli da importare.", -1, MessageType.Error, new string[] { "NomeFile" }));
                        if (this.IdListino == 0)
                            messageList.Add(new MessageItem("Impostare il Listino per poter continuare.", -1, MessageType.Error, new string[] { "IdListino" }));
                        if (this.IdValidita == 0)
                            messageList.Add(new MessageItem("Impostare la Data di Validità per poter continuare.", -1, MessageType.Error, new string[] { "IdValidita" }));
                        // The scarti path is required only when scarti generation is on. An empty
                        // path with the flag off passes.
                        if (this.GeneraFileDiScarti && string.IsNullOrWhiteSpace(this.PercorsoFileScarti))
                            messageList.Add(new MessageItem("Indicare il nome del file di scarti", -1, "PercorsoFileScarti", MessageType.Error));
                        break;
                    }
                case "Selezione":
                    {
                        // An empty table blocks the step. The table itself must not be null, since
                        // IsEmpty is read directly.
                        if (this.RigheArticoliLetti.IsEmpty)
                            messageList.Add(new MessageItem("Non sono presenti prodotti da importare.", -1, MessageType.Error));

                        break;
                    }
                case "Simulazione":
                    {
                        // Repeats the scarti path rule from Filtri, this time with no field name
                        // attached to the message.
                        if (this.GeneraFileDiScarti && string.IsNullOrWhiteSpace(this.PercorsoFileScarti))
                            messageList.Add(new MessageItem("Impostare il percorso di salvataggio del file degli scarti.", -1, MessageType.Error));
                        break;
                    }
            }
        }

        /// <summary>
        /// The order defines the wizard steps. Each name must match a case label in OnIsValid
        /// exactly, since the switch compares strings case-sensitively. A renamed state silently
        /// loses its checks.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>() { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" };
        }

        /// <summary>
        /// Copies header settings from an existing price list through the setters, so only changed
        /// values notify. IdListino, IdValidita, Descrizione and ListinoEsistente are left as they
        /// are. The argument must not be null, because the first line dereferences it.
        /// </summary>
        public void ImpostaDatiListiniEsistente(Listino listinoEsistente)
        {
            this.CategoriaListino = listinoEsistente.CodCatListino;
            this.Divisa = listinoEsistente.CodDivisa;
            this.TipoListino = listinoEsistente.TipoListino;
            this.ListinoIvato = listinoEsistente.Ivato;
            this.TipoPrezzo = listinoEsistente.TipoPrezzo;
            this.IdAnagrafica = listinoEsistente.IdAnagrafica;
        }
        #endregion // Implementation
    }
}
