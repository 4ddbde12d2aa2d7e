using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Manager per la Situazione Ordini Produzione
    /// </summary>
    public class SituazioneOrdiniProduzioneReportManager : CategorieArticoliRptManager
    {
        #region Membri Privati
        protected ReportCommand mServerCommand;
        #endregion

        #region Protected Properties

        /// <summary>
        /// Restituisce l'entita corretta cast
        /// </summary>
        public SituazioneOrdiniProduzioneReportEntity Entity
        {
            // Hard cast: an entity of another type throws InvalidCastException.
            get { return (SituazioneOrdiniProduzioneReportEntity)this.mEntity; }
        }
        #endregion

        #region Controlli
        /// <summary>
        /// Componente che rappresenta il codice del prodotto finito
        /// </summary>
        public CodeControlDescriptor ProdottoFinitoDa
        {
            get;
            protected set;
        }

        /// <summary>
        /// Componente che rappresenta il codice del prodotto finito
        /// </summary>
        public CodeControlDescriptor ProdottoFinitoA
        {
            get;
            protected set;
        }

        public ControlDescriptor ConsideraRevisioni
        {
            get;
            protected set;
        }

        public CodeControlDescriptor IdRevisioneProdottoFinito
        {
            get;
            protected set;
        }

        public CodeControlDescriptor Articolo
        {
            get;
            protected set;
        }

        public ControlDescriptor VisualizzazioneDipendenzeFasi
        {
            get;
            protected set;
        }

		public CodeControlDescriptor Sottocommessa
		{
			get;
			protected set;
		}

		#endregion

		#region Inizialization

		/// <summary>
		/// Inizalizzazione della form
		/// </summary>
		public override void OnInit()
        {
            base.OnInit();

			// Created here because the DistintaBaseDa change handler uses its AlbeTor to read
			// the current revision.
			mServerCommand = CreateCommand<ReportCommand>();

			Sottocommessa.ViewName = "Sottocommesse";
			Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
		}

        /// <summary>
        /// Gestisce il caricamento dati della UI
        /// </summary>
        protected override void OnDataLoaded()
        {
            // Views and lookup filters are set on every data load, not in OnInit, so they are
            // reassigned each time.
            base.OnDataLoaded();

            this.ProdottoFinitoDa.ViewName = "AnagraficaSemilavorati1";
            this.ProdottoFinitoA.ViewName = "AnagraficaSemilavorati1";
            this.IdRevisioneProdottoFinito.ViewName = "RevisioneDistintaBase";
            this.Articolo.ViewName = "AnagraficaArticoli";
            
            //Attivo il filtro di database per dalla revisione
            this.IdRevisioneProdottoFinito.BrowserFilter = IdRevisioneProdottoFinito_BrowserFilter;

            //Funzioni di filtro sulle distinte base
            this.ProdottoFinitoDa.BrowserFilter = ProdottoFinitoDa_BrowserFilter;
            this.ProdottoFinitoA.BrowserFilter = ProdottoFinitoA_BrowserFilter;

            // With GestioneRevisioni off, both revision controls start locked.
            this.ConsideraRevisioni.IsReadOnly = !Entity.GestioneRevisioni;
            this.IdRevisioneProdottoFinito.IsReadOnly = !Entity.GestioneRevisioni;
            // Overrides the revision lock just set. Depending on ConsideraRevisioni, it clears
            // ProdottoFinitoA or resets the revision to 0. The next line then locks the revision
            // whatever the outcome.
            this.GestisciAbilitazioneRevisione();

            //Ricarico per il caso di caricamento del report
            this.IdRevisioneProdottoFinito.IsReadOnly = true;

            // Locked at load whatever TipoStampa holds; only a later TipoStampa change unlocks it.
            this.VisualizzazioneDipendenzeFasi.IsReadOnly = true;

			Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
		}

        /// <summary>
        /// Overload dell'evento di dataChanged
        /// </summary>
        /// <param name="e">args</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                // Editing the start bill re-reads its revision only when revisions are considered.
                // Otherwise the revision is locked but its value is kept.
                case "DistintaBaseDa":
	                //Se è attiva la gestione revisione e c'è un inizio distinta 
	                //si determina la revisione attuale e si imposta come revisione iniziale
	                if (Entity.ConsideraRevisioni && !string.IsNullOrWhiteSpace(Entity.ProdottoFinitoDa))
	                {
		                this.IdRevisioneProdottoFinito.IsReadOnly = false;
		                // An invalid result sets the revision to 0, the same value used when
		                // revisions are turned off.
		                Pellarex.DistintaBase.DistintaBaseInfo info = Pellarex.DistintaBase.AlbeTorDistintaBase.GetRevisioneDistintaBase(this.mServerCommand.AlbeTor, Entity.ProdottoFinitoDa);
		                if (info.IsValid)
			                Entity.IdRevisioneProdottoFinito = info.IdRevisione;
		                else
			                Entity.IdRevisioneProdottoFinito = 0;
	                }
	                else
		                this.IdRevisioneProdottoFinito.IsReadOnly = true;
	                break;
				case "ConsideraRevisioni":
                    this.GestisciAbilitazioneRevisione();
                    break;
                case "TipoStampa":
                    // Sintetica locks the phase-dependency option and any other print type unlocks
                    // it. The option's value is not changed.
                    if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                        VisualizzazioneDipendenzeFasi.IsReadOnly = true;
                    else
                        VisualizzazioneDipendenzeFasi.IsReadOnly = false;
                    break;
                case "Commessa":
	                // Any change of Commessa clears Sottocommessa, which stays locked while
	                // Commessa is null or empty.
	                this.Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
	                Entity.Sottocommessa = string.Empty;
	                break;
			}
		}

        /// <summary>
        /// Funzione di filtro sulla distinta base da
        /// </summary>
        /// <param name="arg"></param>
        private void ProdottoFinitoDa_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.ConsideraDateValidita)
            {
                //Configuro browser effettivamente attivi
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione AND TipoDistinta ";
                // ForceWherePattern names these parameters by their first argument, so
                // DataFineValidita, FineValiditaNulla, TipoArticoloProduzione and TipoDistinta
                // must match it. With application date D, a bill ending on D or with no end is
                // kept, and one ending the day before D is dropped.
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.Equal, null));
            }
            
            //Filtro su tipo articolo produzione
            //Semilavorati e finiti
            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "PRDSemilavoratiDistinta", DataType.Int,
                Operator.Equal, TipoArticoloProduzione.Semilavorato));
            //Tipologia distinta produzione
            arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int,
                Operator.Equal, TipoDistintaBase.DistintaBase));
        }

        /// <summary>
        /// Funzione di filtro sulla distinta base Fino a
        /// </summary>
        /// <param name="arg"></param>
        private void ProdottoFinitoA_BrowserFilter(BrowserFilterArg arg)
        {
            // Same filter as ProdottoFinitoDa, so both ends of the range list the same bills.
            if (Entity.ConsideraDateValidita)
            {
                //Configuro browser effettivamente attivi
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione AND TipoDistinta ";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.Equal, null));
            }

            //Filtro su tipo articolo produzione
            //Semilavorati e finiti
            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "PRDSemilavoratiDistinta", DataType.Int,
                Operator.Equal, TipoArticoloProduzione.Semilavorato));
            //Tipologia distinta produzione
            arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int,
                Operator.Equal, TipoDistintaBase.DistintaBase));
        }

        /// <summary>
        /// Funzione di filtro sull'ID della revisione
        /// </summary>
        private void IdRevisioneProdottoFinito_BrowserFilter(BrowserFilterArg arg)
        {
            // Without a start bill no filter is added, and revisions of every bill are listed.
            if (!string.IsNullOrWhiteSpace(Entity.ProdottoFinitoDa))
            {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String,
                    Operator.Equal, Entity.ProdottoFinitoDa));
                arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDDistintaTesta", DataType.Int,
                    Operator.Equal, TipoDistintaBase.DistintaBase));
            }
        }

        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // A whitespace-only Commessa adds no filter, so sub-orders of every Commessa are
            // listed.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
			}
        }

        /// <summary>
        /// Gestisce abilitazione codice distinta vs revisione in base alla checkbox
        /// </summary>
        private void GestisciAbilitazioneRevisione()
        {
            // With revisions on, the range collapses to the start bill: the end bill is cleared
            // and locked, and a revision can be chosen. With revisions off, the end bill reopens
            // and the revision is locked and reset to 0.
            if (Entity.ConsideraRevisioni)
            {
                ProdottoFinitoA.IsReadOnly = true;
                Entity.ProdottoFinitoA = string.Empty;
                IdRevisioneProdottoFinito.IsReadOnly = false;
            }
            else
            {
                ProdottoFinitoA.IsReadOnly = false;
                IdRevisioneProdottoFinito.IsReadOnly = true;
                Entity.IdRevisioneProdottoFinito = 0;
            }
        }
        #endregion
    }
}
