/*
 * Drives the dialog that generates a sales offer or customer order from a chosen source: a ticket
 * contract, a quote, a production order or a bill of materials. OnInit creates the server command
 * and binds each code field to its lookup view and filter. OnDataChanged cascades edits, so that
 * picking a document type resets and re-derives the property and numbering class, and picking a
 * source type resets the search keys and which of them are editable. Lookups of properties,
 * numbering and revisions go through mServerCommand.AlbeTor. The Refresh and Ok actions are sent
 * to the server, and Ok keeps the result.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.DistintaBase;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Manager di generazione documento da Ticket 
    /// </summary>
    public class GenerazioneDocumentoDaTicketManager : UIManagerBase
    {
        /// <summary>
        /// Comando verso il server
        /// </summary>
        protected ModalCommand mServerCommand;

        /// <summary>
        /// Codice proprietà
        /// </summary>
        public CodeControlDescriptor CodiceProprieta { get; protected set; }

        /// <summary>
        /// Classe di numerazione
        /// </summary>
        public CodeControlDescriptor Classe { get; protected set; }

        /// <summary>
        /// Tipo documento
        /// </summary>
        public CodeControlDescriptor TipoDocumento { get; protected set; }

        /// <summary>
        /// Codice ricerca
        /// </summary>
        public CodeControlDescriptor CodiceRicerca { get; protected set; }

        /// <summary>
        /// Codice ricerca distintabase
        /// </summary>
        public CodeControlDescriptor CodiceRicercaDistintaBase { get; protected set; }

        /// <summary>
        /// Indica se tener conto delle revisioni
        /// </summary>
        public ControlDescriptor ConsideraRevisioni { get; protected set; }

        /// <summary>
        /// Indica se effettuare la numerazione automatica
        /// </summary>
        public ControlDescriptor NumeraDocumento { get; protected set; }

        /// <summary>
        /// Indica se registrare il documento generato
        /// </summary>
        public ControlDescriptor RegistraDocumento { get; protected set; }

        /// <summary>
        /// Id della revisione della distintabase in fase di selezione
        /// </summary>
        public CodeControlDescriptor IdRevisione { get; protected set; }

        /// <summary>
        /// Id dell'anagrafica
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        /// <summary>
        /// Entity
        /// </summary>
        public new GenerazioneDocumentoDaTicketEntity Entity => (GenerazioneDocumentoDaTicketEntity)this.mEntity;

        /// <inheritdoc />
        public override void OnInit()
        {
            // The data-change handlers and ImpostaClasseDocumentoDaProprieta read AlbeTor from
            // this command.
            mServerCommand = this.CreateCommand<ModalCommand>();
            // The initial views and the read-only RegistraDocumento match the offer branch of the
            // TipoDocumento case in OnDataChanged, so the form starts out set up for an offer.
            TipoDocumento.ViewName = "TipologieDocumento";
            TipoDocumento.BrowserFilter = TipoDocumento_BrowserFilter;
            CodiceProprieta.ViewName = "ProprietaOfferteDiVendita";
            CodiceProprieta.BrowserFilter = CodiceProprieta_BrowserFilter;
            Classe.ViewName = "CodClasseOfferteVendita";
            Classe.BrowserFilter = CodClasse_BrowserFilter;
            IdRevisione.ViewName = "RevisioneDistintaBase";
            IdRevisione.BrowserFilter = IdRevisione_BrowserFilter;
            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.IsReadOnly = true;
            CodiceRicerca.ViewName = "ContrattiTicketIntervento";
            CodiceRicerca.BrowserStart = CodiceRicerca_BrowserStart;
            CodiceRicerca.BrowserFilter = CodiceRicerca_BrowserFilter;
            CodiceRicercaDistintaBase.ViewName = "AnagraficaSemilavorati4";
            // The bill-of-materials code shares CodiceRicerca's filter, which branches on
            // TipoDocumentoSelezione and applies the bill-type restriction when that selection is
            // DistintaBase.
            CodiceRicercaDistintaBase.BrowserFilter = CodiceRicerca_BrowserFilter;
            RegistraDocumento.IsReadOnly = true;
        }

        /// <inheritdoc />
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Applies the editable or locked state of the search fields for the loaded
            // TipoDocumentoSelezione.
            ImpostaRicerca();
        }

        /// <inheritdoc />
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case nameof(Entity.TipoDocumento):
                    // The class and property codes belong to the previous type's lookup views, so
                    // they are cleared together with both flags before the views are switched.
                    Entity.Classe = string.Empty;
                    Entity.CodiceProprieta = string.Empty;
                    Entity.NumeraDocumento = false;
                    Entity.RegistraDocumento = false;

                    // Offers keep registration locked. Every other type uses the order views and
                    // lets the user register the document.
                    if (Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
                    {
                        CodiceProprieta.ViewName = "ProprietaOfferteDiVendita";
                        Classe.ViewName = "CodClasseOfferteVendita";
                        RegistraDocumento.IsReadOnly = true;
                    }
                    else
                    {
                        CodiceProprieta.ViewName = "ProprietaOrdineDaCliente";
                        Classe.ViewName = "CodClasseOrdiniAttivi";
                        RegistraDocumento.IsReadOnly = false;
                    }

                    // Runs only after the views are switched and the fields are cleared, so the
                    // default property it may fill in belongs to the new type.
                    this.ImpostaProprieta();
                    break;

                case nameof(Entity.TipoDocumentoSelezione):
                    // Old keys point into a different lookup, so they are cleared.
                    // ConsideraRevisioni goes back to the entity's GestioneRevisioni before the
                    // fields are relocked.
                    Entity.CodiceRicerca = 0;
                    Entity.CodiceRicercaDistintaBase = string.Empty;
                    Entity.IdRevisione = 0;
                    Entity.ConsideraRevisioni = Entity.GestioneRevisioni;
                    this.ImpostaRicerca();
                    break;

                case nameof(Entity.CodiceProprieta):
                    // Reloads the chosen property by its code and derives the numbering class from
                    // it.
                    var proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.CodiceProprieta);
                    this.ImpostaClasseDocumentoDaProprieta(proprieta);
                    break;

                case nameof(Entity.ConsideraRevisioni):
                    this.GestisciAbilitazioneRevisione();
                    break;

                case nameof(Entity.RegistraDocumento):
                    // Registering requires numbering, so NumeraDocumento is forced on and locked.
                    // Unticking registration only unlocks it and leaves it true until the user
                    // changes it.
                    if (Entity.RegistraDocumento == true)
                    {
                        Entity.NumeraDocumento = true;
                        NumeraDocumento.IsReadOnly = true;
                    }
                    else
                    {
                        NumeraDocumento.IsReadOnly = false;
                    }

                    break;

                case nameof(Entity.CodiceRicercaDistintaBase):
                    // Any earlier revision is dropped first. A new one is fetched only for a
                    // bill-of-materials selection with revisions considered; otherwise IdRevisione
                    // stays 0.
                    Entity.IdRevisione = 0;

                    if (Entity.TipoDocumentoSelezione == TipologiaDocumento.DistintaBase && Entity.ConsideraRevisioni)
                    {
                        var info = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.CodiceRicercaDistintaBase);

                        Entity.IdRevisione = info.IdRevisione;
                    }

                    break;
            }
        }

        /// <inheritdoc />
        protected override void OnAction(string action)
        {
            // Refresh discards the server's answer. Ok stores it even when it is null. Cancel and
            // any other action do nothing here.
            switch (action)
            {
                case "Refresh":
                    mServerCommand.ExecuteAction(action, Entity);
                    break;

                case "Ok":
                    var risultato = mServerCommand.ExecuteAction(action, Entity);

                    Entity.Result = risultato;

                    // The error rows panel opens only when a result came back and its message list
                    // has errors.
                    if (risultato != null && risultato.MessageList.HasErrors)
                        this.DynamicContainers.Show("RigheErrori");

					break;

				case "Cancel":
                    break;
			}
		}

		/// <summary>
		/// Imposta la classe del documento in base alla proprietà
		/// </summary>
		/// <param name="proprietaDocumento"></param>
		protected virtual void ImpostaClasseDocumentoDaProprieta(ProprietaDocumentoVendita proprietaDocumento)
		{
			// Offers take ClasseOfferta from the property, and every other type takes
			// ClasseOrdine.
			var classeNumerazione = string.Empty;

			if (Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
			{
				classeNumerazione = proprietaDocumento.ClasseOfferta;
			}
			else
			{
				classeNumerazione = proprietaDocumento.ClasseOrdine;
			}

			// The class is checked against the numbering for this document type, the application
			// date, the external family and the commercial register. An invalid class leaves
			// Classe empty so the user must pick one.
			var result = AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, Entity.TipoDocumento, UserContext.Current.DataApplicazione, TipoFamigliaDocumento.Esterno, TipoRegistro.Commerciale, classeNumerazione);

			if (result.IsValid == true)
			{
				Entity.Classe = classeNumerazione;
			}
			else
			{
				Entity.Classe = string.Empty;
			}
		}

		/// <summary>
		/// Imposta la proprietà a seconda del tipo documento nella prima scheda
		/// </summary>
		protected virtual void ImpostaProprieta()
		{
			// A fixed default property code is loaded per document type. For example, choosing an
			// offer loads that code's property; when the property is valid and does not require
			// movement details, its code and derived class are filled in.
			ProprietaDocumentoVendita proprieta = null;
			if (Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
			{
				proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, "POFV");
			}
			else
			{
				proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, "PORD");
			}
			// The same condition as CodiceProprieta_BrowserFilter, so a default is applied only
			// when the browser could list it. Otherwise both fields stay empty, as cleared by the
			// caller.
			if (proprieta.IsValid == true && proprieta.DettagliMovimentazioneObbligatori == false)
			{
				Entity.CodiceProprieta = proprieta.CodiceProprieta;
				ImpostaClasseDocumentoDaProprieta(proprieta);
			}
		}

        /// <summary>
        /// Imposta la ricerca in base alla tipologia documento
        /// </summary>
        protected virtual void ImpostaRicerca()
        {
            // Everything is locked first, and then only the fields for the current source type are
            // unlocked. A type not listed below leaves all four fields locked.
            CodiceRicerca.IsReadOnly = true;
            CodiceRicercaDistintaBase.IsReadOnly = true;
            ConsideraRevisioni.IsReadOnly = true;
            IdRevisione.IsReadOnly = true;

            switch (Entity.TipoDocumentoSelezione)
            {
                case TipologiaDocumento.OrdineProduzione:
                    // The view is switched here, so the Nessuno/Preventivo branch has to set the
                    // ticket-contract view back.
                    CodiceRicerca.ViewName = "OrdineProduzione";
                    CodiceRicerca.IsReadOnly = false;
                    break;

                case TipologiaDocumento.DistintaBase:
                    CodiceRicercaDistintaBase.IsReadOnly = false;
                    // For example, with GestioneRevisioni false the revisions toggle stays locked,
                    // and the revision can be picked only when ConsideraRevisioni is already true.
                    ConsideraRevisioni.IsReadOnly = Entity.GestioneRevisioni ? false : true;
                    IdRevisione.IsReadOnly = Entity.ConsideraRevisioni ? false : true;
                    break;

                case TipologiaDocumento.Nessuno:
                case TipologiaDocumento.Preventivo:
                    CodiceRicerca.IsReadOnly = false;
                    CodiceRicerca.ViewName = "ContrattiTicketIntervento";
                    break;
            }
        }

        /// <summary>
        /// Abilita la selezione della revisione
        /// </summary>        
        protected virtual void GestisciAbilitazioneRevisione()
        {
            // Turning revisions off clears IdRevisione so that no stale revision is kept with the
            // selection.
            if (Entity.ConsideraRevisioni)
            {
                IdRevisione.IsReadOnly = false;
            }
            else
            {
                IdRevisione.IsReadOnly = true;
                Entity.IdRevisione = 0;
            }
        }

        private void CodiceRicerca_BrowserStart(BrowserStartArg arg)
        {
            // Only for production orders the browser opens with key 2; other source types leave
            // the start key untouched.
            if (Entity.TipoDocumentoSelezione == TipologiaDocumento.OrdineProduzione)
            {
                arg.Key = (short)2;
            }
        }

        private void CodiceRicerca_BrowserFilter(BrowserFilterArg arg)
        {
            // The filter is added only when a customer is set (IdAnagrafica not 0). Otherwise
            // quote and contract lookups are not restricted.
            if (Entity.TipoDocumentoSelezione == TipologiaDocumento.Preventivo || Entity.TipoDocumentoSelezione == TipologiaDocumento.Nessuno)
            {
                if (Entity != null && Entity.IdAnagrafica != 0)
                {
                    // The pattern combines the named parameters below: the customer matches on the
                    // header alias C or the rows alias CC, and Disattivo is either null or 0.
                    arg.Filters.ForceWherePattern = "(ClienteTesta OR ClienteRighe) AND (DisattivoNullo OR DisattivoZero) ";

                    arg.Filters.Add(new DataParameter("ClienteTesta", "IdAnagrafica", "C", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
                    arg.Filters.Add(new DataParameter("ClienteRighe", "IdAnagrafica", "CC", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
                    arg.Filters.Add(new DataParameter("DisattivoNullo", "Disattivo", "C", DataType.Boolean, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DisattivoZero", "Disattivo", "C", DataType.Boolean, Operator.Equal, 0));
                }
            }
            else
            {
                if (Entity.TipoDocumentoSelezione == TipologiaDocumento.OrdineProduzione)
                {
                    // Production orders are limited to registered ones.
                    arg.Filters.Add(new DataParameter("Registrato", "Registrato", "PRDDocTeste", DataType.Int, Operator.Equal, true));
                }
                else
                {
                    if (Entity.TipoDocumentoSelezione == TipologiaDocumento.DistintaBase)
                    {
                        // Bills of materials of type GeneraleDiTerzista are excluded.
                        arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistintaENeutre", DataType.Int, Operator.NotEqual, TipoDistintaBase.GeneraleDiTerzista));
                    }
                }
            }
        }

        private void IdRevisione_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoDocumentoSelezione == TipologiaDocumento.DistintaBase)
            {
                // Revisions are limited to the bill code already chosen, so the user should pick a
                // code before a revision.
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.CodiceRicercaDistintaBase));
            }
        }

        private void TipoDocumento_BrowserFilter(BrowserFilterArg arg)
        {
            // Only customer orders and sales offers can be picked, and the pattern ORs the two
            // parameters.
            arg.Filters.ForceWherePattern = "(OrdineCliente OR OfferteCliente)";

            arg.Filters.Add(new DataParameter("OrdineCliente", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OrdineDaCliente));
            arg.Filters.Add(new DataParameter("OfferteCliente", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, TipologiaDocumento.OffertaDiVendita));
        }
        
        private void CodiceProprieta_BrowserFilter(BrowserFilterArg filters)
        {
            // Properties that require movement details are hidden, which matches the check in
            // ImpostaProprieta.
            filters.Filters.Add(new DataParameter("DettagliObbligatori", nameof(ProprietaDocumentoOperativo.DettagliMovimentazioneObbligatori), null, DataType.Boolean, Operator.Equal, false));
        }

        private void CodClasse_BrowserFilter(BrowserFilterArg filters)
        {
            // Numbering classes are limited to the year of the application date.
            filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }
    }
}
