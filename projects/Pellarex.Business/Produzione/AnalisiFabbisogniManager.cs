using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Classe didatta di supporto per tenere traccia dei dettagli modificati per i fabbisogni da modificare
    /// nel database
    /// </summary>
    public class DettagliModificatiFabbisogni
	{
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="idFabbisogno">IdFabbisogno legato al bufferlist dettaglimodificati</param> 
        public DettagliModificatiFabbisogni(int idFabbisogno)
		{
			IdFabbisogno = idFabbisogno;
		}

		/// <summary>
		/// IdFabbisogno legato al bufferlist dettaglimodificati
		/// </summary>
		public int IdFabbisogno { get; set; }
	}

    /// <summary>
    /// Manager of the requirements analysis wizard: it decides when the final step and printing are
    /// allowed, prints the report and sets the result columns once the "Esito" state is reached.
    /// </summary>
    public class AnalisiFabbisogniManager : AnalisiFabbisogniBaseManager
    {
        #region fields

        /// <summary>
        /// Oggetto che serve ad eseguire la command lato server
        /// </summary>
        protected WizardCommand mServerCommand;

        #endregion

        #region properties

        /// <summary>
        /// Ottiene l'entity
        /// </summary>
        public new AnalisiFabbisogniEntity Entity
        {
            // The base entity is cast on each access; an entity of any other type throws
            // InvalidCastException here.
            get { return (AnalisiFabbisogniEntity)mEntity; }
        }

        #endregion

        /// <summary>
        /// Costruttore per generazione reflection, non rimuovere!
        /// </summary>
        public AnalisiFabbisogniManager() : base()
        {
        }

        /// <summary>
        /// Inizializza il manager
        /// </summary>
        /// <remarks>Utile per inizializzare variabili del manager</remarks>
        public override void OnInit()
        {
            //setup dell'oggetto che serve ad eseguire la command lato server
            mServerCommand = CreateCommand<WizardCommand>();
            base.OnInit();
        }

        /// <summary>
        /// Metodo invocato quando il caricamento dati e' terminato ma non e' stata effettuata
        /// nessuna configurazione del manager
        /// </summary>
        /// <remarks>Utile per spostare tutte le configurazioni nei manager</remarks>
        protected override void OnDataLoaded()
        {
            //chiama il metodo base
            base.OnDataLoaded();
        }

		/// <summary>
		/// Metodo invocato per verificare se un'azione e' possibile
		/// </summary>
		/// <param name="action">Azione</param>
		/// <returns>true se l'azione e' abilitata, altrimenti false</returns>
		/// <remarks>
		/// E' possibile inserire codice nel manager per definire una visibilita' condizionale dei pulsanti base o custom.
		/// Il metodo restituisce true per impostazione predefinita
		/// </remarks>
		protected override bool OnAllowAction(string action)
        {
            //seleziona la riga corrente
            _ = RigheSelezioneAnalisiFabbisogni.CurrentItem;
            
            //in base all'azione
            switch (action)
            {
                 // The final step is allowed only from the "Selezione" state, or for an entity
                 // built from a template that already has selection rows; in any other state it
                 // stays disabled.
                 case "LastPhase":
                    // The base rules are checked first, so neither the state nor the template can
                    // enable the final step once the base refuses it.
                    if (!base.OnAllowAction(action)) return false;

                    //se siamo nella fase 1 puo' eseguire calcola fabbisogni
                    if (Entity.CurrentState == "Selezione")
                        return true;

                    //se l'entity proviene dal template
                    if (Entity.FromTemplate)
                        //controlla che ci sia almeno un fase di selezione
                        return Entity.RigheSelezioneAnalisiFabbisogni != null &&
                            !Entity.RigheSelezioneAnalisiFabbisogni.IsEmpty;

                    //ritorna il valore di default
                    return false;

                // Printing does not consult the base rules: it depends only on having requirement
                // rows and at least one selection row.
                case "StampaAnalisiFabbisogni":
                    //se nell'Entity ci sono le righe fabbisogni e
                    //ci sono righe di selezione
                    if (Entity.RigheFabbisogni != null &&
                        !Entity.RigheSelezioneAnalisiFabbisogni.IsEmpty)
                    {
                        return true;
                    }

                    //altrimenti non abilitata
                    return false;

                // Actions without their own rule keep the base behaviour.
                default:
                    //allow di default
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// Metodo invocato quando viene eseguita un'azione
        /// </summary>
        /// <param name="action">Azione</param>
        /// <remarks>
        /// Il test dei comandi puo' avvenire tramite action o tramite stateTarget che e' stato aggiunto
        /// ai pulsanti del wizard
        /// </remarks>
        protected override void OnAction(string action)
        {
            //esegue la onaction base
            base.OnAction(action);

            //seleziona la riga corrente
            _ = RigheSelezioneAnalisiFabbisogni.CurrentItem;
            // Only printing is handled here; every other action is left to the base call above,
            // which runs first.
            switch (action)
            {
                case "StampaAnalisiFabbisogni":
                    StampaAnalisiFabbisogni();
                    break;
            }
        }



        /// <summary>
        /// Metodo invocato quando viene scaricata un'azione
        /// </summary>
        /// <param name="action">Azione</param>
        protected override void OnAfterAction(string action)
        {
            //esegue il metodo base
            base.OnAfterAction(action);

            switch (action)
            {
                case "NextPhase":
                case "LastPhase":
                    // Both NextPhase and LastPhase can land on "Esito", so columns are set up only
                    // after the action, once the new state is known.
                    if (Entity.CurrentState == "Esito")
                    {
                        ImpostaVisibilitaColonneFabbisogni();
                    }
                    break;
            }
        }


        /// <summary>
        /// Metodo che implementa il comportamento personalizzato alla pressione del pulsante "Stampa analisi fabbisogni
        /// </summary>
        private void StampaAnalisiFabbisogni()
        {
            //prepara i dati da stampare
            AnalisiFabbisogniReportEntity esito = mServerCommand.GetEntity<AnalisiFabbisogniReportEntity>("RptAnalisiFabbisogni");

            //riga fabbisogni
            esito.RigheFabbisogni = Entity.RigheFabbisogni;

            //copia i parametri per la stampa
            esito.EscludiFabbisogniAZero = Entity.EscludiFabbisogniAZero;
            // The report gets the same grouping, dates and netting types used by the analysis, so
            // the printout matches the options chosen.
            esito.RaggruppaArticoloDeposito = Entity.RaggruppaArticoloDeposito;
            esito.DataCalcolo = Entity.DataCalcolo;
            esito.DataPresuntoDisponileAl = Entity.DataPresuntoDisponileAl;
            esito.TipoNettificaProdottiFiniti = Entity.TipoNettificaProdottiFiniti;
            esito.TipoNettificaSemilavorati = Entity.TipoNettificaSemilavorati;
            esito.TipoNettificaMateriePrime = Entity.TipoNettificaMateriePrime;

            //stampa il report
            ClientCommand.ShowReport("RptAnalisiFabbisogni", esito);

        }

        /// <summary>
        /// Imposta la visibilità delle righe della lista da mostrare per la fase esito
        /// </summary>
        private void ImpostaVisibilitaColonneFabbisogni()
        {
            // Clearing first lets columns hidden by an earlier run with grouping on show again
            // when grouping is now off.
            RigheFabbisogni.HiddenColumns.Clear();

            if (Entity.RaggruppaArticoloDeposito)
            {
                // With results grouped by item and warehouse, the bill number and level columns
                // are hidden.
                RigheFabbisogni.HiddenColumns.Add("NumeroDistinta");
                RigheFabbisogni.HiddenColumns.Add("Livello");
            }
        }

        /// <summary>
        /// Metodo invocato per configurare il filtri del browser alla selezione del campo articolo
        /// </summary>
        /// <param name="arg">parametri con cui vengono passati i filtri</param>
        private void Articoli_BrowserFilter(BrowserFilterArg arg)
        {
            //controllo sulla data di fine validità degli articoli
            if (Entity.AbilitaGestioneDateValidita)
            {
                //imposto il wherepattern per forzare il filtro sulle date di validità
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione";
                //aggiunge il filtro data di fine validità compresa
                arg.Filters.Add(new DataParameter("DataFineValidita",
                    "FineValidita",
                    "MAGAnagraficaArticoli",
                    DataType.Date, Operator.GreatEqual,
                    UserContext.Current.DataApplicazione));

                //aggiunge il filtro sulla condizione in or di data null
                arg.Filters.Add(new DataParameter("FineValiditaNulla",
                    "FineValidita",
                    "MAGAnagraficaArticoli",
                    DataType.Date, Operator.Equal, null));
            }

            //controllo degli articoli che siano di tipo articoli di produzione
            arg.Filters.Add(new DataParameter("TipoArticoloProduzione",
                "TipoArticoloProduzione", "MAGAnagraficaArticoli",
                DataType.Int, Operator.Equal, TipoArticoloProduzione.Articolo));
        }


        /// <summary>
        /// Metodo invocato per configurare il filtri del browser alla selezione del campo sottocommessa
        /// </summary>
        /// <param name="arg">parametri con cui vengono passati i filtri</param>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            //costruisce il filtro sulla commessa selezionata
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                arg.Filters.Add(new DataParameter("CodCommessa",
                    "CodCommessa", "ANAMatriceCommesse",
                    DataType.String, Operator.Equal, Entity.Commessa));
        }

    }
}
