/*
 * Drives a carrier card. On load it applies a fixed mask to the four phone fields when the
 * settings ask for phone formatting, and it locks IdAnagrafica unless the id is manual. It enables
 * actions by entity state or by the entity's role flags. It dispatches the VAT search and the
 * actions that open the same IdAnagrafica in the client, supplier, agent or carrier card. When a
 * shipping-service row's IdServizio changes, it fills the row description through AlbeTorTrasporti
 * using the command created in OnInit.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Trasporti;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaVettoriManager : AnagraficaManager
    {
        /// <summary>
        /// Restituisce l'entità gestita dal manager
        /// </summary>
        public AnagraficaVettoriEntity Entity => (AnagraficaVettoriEntity)mEntity;

        /// <summary>
        /// Descrittore di controllo che rappresenta la proprietà Entity.CostiTrasporto.CodCatCosto
        /// </summary>
        public CodeControlDescriptor CostiTrasporto_CodCatCosto { get; protected set; }

        public override void OnInit()
        {
            // The command's AlbeTor is used later to look up shipping services, so it is
            // created at init.
            mServerCommand = CreateCommand<CardCommand>();
            // Binds the transport cost category lookup to the CategorieCostiTrasporto view.
            CostiTrasporto_CodCatCosto.ViewName = "CategorieCostiTrasporto";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Masks are set only when the setting is on; otherwise the four phone controls are
            // left as they are.
            if (Entity.Impostazioni.UtilizzaFormattazioneCampiTelefonici)
            {
                Telefono.Mask = "#00000000000000";
                Telefono2.Mask = "#00000000000000";
                Portatile.Mask = "#00000000000000";
                Fax.Mask = "#00000000000000";
            }
            // IdAnagrafica is editable only when IdAnagraficaManuale is true.
            IdAnagrafica.IsReadOnly = !Entity.IdAnagraficaManuale;
        }


        /// <summary>
        /// VerificaAnagrafica is allowed only in state None. RicercaPartitaIVA is allowed in state
        /// None or Added. Each open-card action is allowed only if the entity has the matching
        /// role. Any other action is allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "VerificaAnagrafica":
                    {
                        return Entity.EntityState == CardEntityState.None;
                    }
                case "RicercaPartitaIVA":
                    {
                        if (Entity.EntityState == CardEntityState.None || Entity.EntityState == CardEntityState.Added)
                        {
                            return true;
                        }
                        return false;
                    }
                case "ApriAnagraficaCliente":
                    {
                        return Entity.IsCliente;
                    }
                case "ApriAnagraficaFornitore":
                    {
                        return Entity.IsFornitore;
                    }
                case "ApriAnagraficaAgente":
                    {
                        return Entity.IsAgente;
                    }
                case "ApriAnagraficaVettore":
                    {
                        return Entity.IsVettore;
                    }
                default:
                    {
                        return true;
                    }
            }
        }

        protected override void OnAction(string action)
        {
            // Base handling runs for every action before dispatch; actions not listed below get
            // only the base handling.
            base.OnAction(action);
            switch (action)
            {
                case "RicercaPartitaIVA":
                    {
                        OnAction_RicercaPartitaIVA();
                        break;
                    }
                case "ApriAnagraficaCliente":
                    {
                        ApriAnagraficaCliente(Entity.IdAnagrafica);
                        break;
                    }
                case "ApriAnagraficaFornitore":
                    {
                        ApriAnagraficaFornitore(Entity.IdAnagrafica);
                        break;
                    }
                case "ApriAnagraficaAgente":
                    {
                        ApriAnagraficaAgente(Entity.IdAnagrafica);
                        break;
                    }
                case "ApriAnagraficaVettore":
                    {
                        ApriAnagraficaVettore(Entity.IdAnagrafica);
                        break;
                    }
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == nameof(Entity.RigheServiziSpedizioneVettori))
            {
                var currItem = (RigaServiziSpedizioneVettori)e.CurrentItem;

                switch (e.Property)
                {
                    // The change is raised on IdServizio, but the lookup uses the row's
                    // CodServizio. A blank code, or a code whose lookup result is not valid,
                    // leaves the description empty.
                    case nameof(RigaServiziSpedizioneVettori.IdServizio):
                        if (!string.IsNullOrWhiteSpace(currItem.CodServizio))
                        {
                            // Depends on mServerCommand, which is only assigned in OnInit.
                            var s = AlbeTorTrasporti.GetServiziSpedizione(mServerCommand.AlbeTor, currItem.CodServizio);
                            if (s.IsValid)
                            {
                                currItem.Descrizione = s.Descrizione;
                            }
                            else
                            {
                                currItem.Descrizione = string.Empty;
                            }
                        }
                        else
                        {
                            currItem.Descrizione = string.Empty;
                        }
                        break;



                }
            }

        }
        private void OnAction_RicercaPartitaIVA()
        {
            // Passes Vettore as the anagrafica type to the general VAT search.
            OnAction_RicercaPartitaIVA(TipoAnagrafica.Vettore);
        }

        private void ApriAnagraficaCliente(int idAnagrafica)
        {
            // An id of 0 opens nothing; otherwise the AnagraficaClienti card is shown for that id.
            if (idAnagrafica != 0)
            {
                ClientCommand.ShowCard("AnagraficaClienti", idAnagrafica);
            }
        }

        private void ApriAnagraficaFornitore(int idAnagrafica)
        {
            // Same guard as above; opens the AnagraficaFornitori card.
            if (idAnagrafica != 0)
            {
                ClientCommand.ShowCard("AnagraficaFornitori", idAnagrafica);
            }
        }

        private void ApriAnagraficaAgente(int idAnagrafica)
        {
            // Same guard; opens the AnagraficaAgenti card.
            if (idAnagrafica != 0)
            {
                ClientCommand.ShowCard("AnagraficaAgenti", idAnagrafica);
            }
        }
        private void ApriAnagraficaVettore(int idAnagrafica)
        {
            // Same guard; opens the AnagraficaVettori card.
            if (idAnagrafica != 0)
            {
                ClientCommand.ShowCard("AnagraficaVettori", idAnagrafica);
            }
        }


    }
}
