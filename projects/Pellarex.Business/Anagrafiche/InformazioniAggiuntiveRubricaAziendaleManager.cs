/*
 * Drives the modal form for extra details of a company address-book contact. OnInit creates the
 * server command and fixes the reference-type lookup, and OnDataLoaded sets phone masks and
 * read-only states from the loaded entity. OnAction either opens the card of the linked registry
 * record or sends the entity to the server on Ok. Every handler reads the entity through the
 * Entity property, so mEntity must already hold an InformazioniAggiuntiveRubricaAziendaleEntity
 * when they run.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// InformazioniAggiuntiveRubricaAziendale Manager
    /// </summary>
    public class InformazioniAggiuntiveRubricaAziendaleManager : UIManagerBase
    {
        #region Command

        /// <summary>
        /// Created in OnInit and used only by the Ok action; it stays null until OnInit has run.
        /// </summary>
        protected ModalCommand mServerCommand;

        #endregion

        #region Descriptors

        /// <summary>
        /// Cognome
        /// </summary>
        public TextControlDescriptor Cognome { get; protected set; }

        /// <summary>
        /// Nome
        /// </summary>
        public TextControlDescriptor Nome { get; protected set; }

        /// <summary>
        /// Mail
        /// </summary>
        public TextControlDescriptor Mail { get; protected set; }

        /// <summary>
        /// Telefono
        /// </summary>
        public TextControlDescriptor Telefono { get; protected set; }

        /// <summary>
        /// Telefono 2
        /// </summary>
        public TextControlDescriptor Telefono2 { get; protected set; }

        /// <summary>
        /// Portatile
        /// </summary>
        public TextControlDescriptor Portatile { get; protected set; }

        /// <summary>
        /// Fax
        /// </summary>
        public TextControlDescriptor Fax { get; protected set; }

        /// <summary>
        /// TipoRiferimento
        /// </summary>
        public CodeControlDescriptor TipoRiferimento { get; protected set; }

        /// <summary>
        /// RagioneSociale
        /// </summary>
        public CodeControlDescriptor RagioneSociale { get; protected set; }

        #endregion

        /// <summary>
        /// InformazioniAggiuntiveRubricaAziendaleEntity
        /// </summary>
        public InformazioniAggiuntiveRubricaAziendaleEntity Entity
        {
            // A direct cast: it throws InvalidCastException if mEntity holds another entity type
            // and returns null if mEntity is null.
            get { return (InformazioniAggiuntiveRubricaAziendaleEntity)mEntity; }
        }

        #region OnInit

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ModalCommand>();

            // The reference-type lookup browses the TipiRiferimenti view, but it is locked here
            // and nothing in this class unlocks it.
            this.TipoRiferimento.ViewName = "TipiRiferimenti";
            this.TipoRiferimento.IsReadOnly = true;
        }

        #endregion

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Masks are set only when the entity asks for formatted phone fields; otherwise the
            // four phone and fax controls keep whatever mask they already had.
            if (this.Entity.UtilizzaFormattazioneCampiTelefonici)
            {
                Telefono.Mask = "#00000000000000";
                Telefono2.Mask = "#00000000000000";
                Portatile.Mask = "#00000000000000";
                Fax.Mask = "#00000000000000";
            }

            // For agents the name fields are locked even on an editable entity, and this branch
            // leaves RagioneSociale's read-only state untouched.
            if (this.Entity.TipoAnagrafica == "Agenti")
            {
                Nome.IsReadOnly = true;
                Cognome.IsReadOnly = true;
            }
            else
            {
                // Only free registries (Liberi) get an editable RagioneSociale, even when the
                // entity itself is read-only; every other non-agent type locks it.
                if (this.Entity.TipoAnagrafica == "Liberi")
                    RagioneSociale.IsReadOnly = false;
                else
                    RagioneSociale.IsReadOnly = true;                

                Nome.IsReadOnly = this.Entity.IsReadOnly;
                Cognome.IsReadOnly = this.Entity.IsReadOnly;
            }

            // Contact fields follow the entity's read-only flag for every registry type, agents
            // included.
            Mail.IsReadOnly = this.Entity.IsReadOnly;
            Telefono.IsReadOnly = this.Entity.IsReadOnly;
            Telefono2.IsReadOnly = this.Entity.IsReadOnly;
            Portatile.IsReadOnly = this.Entity.IsReadOnly;
            Fax.IsReadOnly = this.Entity.IsReadOnly;            
        }


        #region OnAllowAction

        protected override bool OnAllowAction(string action)
        {
            // Ok is disabled on a read-only entity, so the Ok branch of OnAction cannot send such
            // an entity to the server.
            if (action == "Ok")
                return !this.Entity.IsReadOnly;

            return base.OnAllowAction(action);
        }

        #endregion

        #region OnAction

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "VisualizzaAnagrafica":
                    string codiceEntita = string.Empty;

                    // Maps the registry type to the card code passed to ShowCard. For example,
                    // Leads opens AnagraficaLeads, and any unlisted or null type falls back to the
                    // client card.
                    switch(this.Entity.TipoAnagrafica)
                    { 
                        case "Clienti":
                            codiceEntita = "AnagraficaClienti";
                            break;
                        case "Fornitori":
                            codiceEntita = "AnagraficaFornitori";
                            break;
                        case "Leads":
                            codiceEntita = "AnagraficaLeads";
                            break;
                        case "Liberi":
                            codiceEntita = "AnagraficheLibere";
                            break;
                        case "Agenti":
                            codiceEntita = "AnagraficaAgenti";
                            break;
                        default:
                            codiceEntita = "AnagraficaClienti";
                            break;
                    }

                    ClientCommand.ShowCard(codiceEntita, this.Entity.IdAnagrafica);
                    break;
                case "Ok":
                    // The server action's return value is ignored; after the server call, the
                    // entity itself becomes the modal result.
                    this.mServerCommand.ExecuteAction("Ok", this.Entity);
                    this.Entity.Result = this.Entity;
                    break;
            }
        }

        #endregion
    }
}
