/*
 * Drives a screen for authorizing or de-authorizing payment distinte. OnInit creates the server
 * command and attaches lookup views and filters. The user then sets an operation type and filters
 * on the entity. OnAllowAction enables an action only when that type matches and a list of
 * distinte to process is loaded. OnAction sends the action with the whole entity to the server,
 * then clears the filters and the list. Changing the operation type clears them in the same way.
 */
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{
    public class AutorizzazioneDistintePagamentiManager : UIManagerBase
    {
        public AutorizzazioneDistintePagamentiEntity Entity
        {
            get { return mEntity as AutorizzazioneDistintePagamentiEntity; }
        }

        /// <summary>
        /// Created in OnInit and used by OnAction and OnDataChanged, so OnInit must run before
        /// either of them.
        /// </summary>
        protected ActionViewCommand mServerCommand;
        
        public AutorizzazioneDistintePagamentiManager()
        { }

        public CodeControlDescriptor Distinta                           { get; protected set; }
        public ListViewControlDescriptor Distinte                       { get; protected set; }
        public ListViewControlDescriptor Scadenze                       { get; protected set; }
        public CodeControlDescriptor ClasseAutorizzazione               { get; protected set; }
        public CodeControlDescriptor IdBancaDitta                       { get; protected set; }
        public CodeControlDescriptor ClasseNumerazione                  { get; protected set; }

        /// <summary>
        /// The descriptor properties are dereferenced here without checks, so they must already be
        /// assigned when OnInit runs.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
            
            Distinte.UserSelect = Distinte_UserSelect;

            Distinta.ViewName = "GestionePagamenti";
            Distinta.BrowserFilter = Distinta_BrowserFilter;

            ClasseAutorizzazione.ViewName = "ClasseAutorizzazione";
            ClasseAutorizzazione.BrowserFilter = ClasseAutorizzazione_BrowserFilter;

            IdBancaDitta.ViewName = "BancheDitta";
            ClasseNumerazione.ViewName = "NumerazioneDistintePagamenti";
            ClasseNumerazione.BrowserFilter = ClasseNumerazione_BrowserFilter;
        }
        
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Autorizzazione":
                    // Both actions need DistinteDaAutorizzare to be non-null, so they stay
                    // disabled after OnAction or a type change sets it to null.
                    return Entity.TipoOperazioneAutorizzazione == Enum.TipoOperazioneAutorizzazione.Autorizzazione && Entity.DistinteDaAutorizzare != null;
                case "Disautorizzazione":
                    // De-authorizing is offered for two operation types: Deautorizzazione and
                    // AutorizzazioneSenzaDistinta.
                    return (Entity.TipoOperazioneAutorizzazione == Enum.TipoOperazioneAutorizzazione.Deautorizzazione || Entity.TipoOperazioneAutorizzazione == Enum.TipoOperazioneAutorizzazione.AutorizzazioneSenzaDistinta) && Entity.DistinteDaAutorizzare != null;
                default:
                    return base.OnAllowAction(action);
            }
        }
        
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    mServerCommand.ExecuteAction("Refresh", Entity);
                    break;

                case "Autorizzazione":
                case "Disautorizzazione":
                    // The action name doubles as the server action name and as the first word of
                    // the success text. For example, "Autorizzazione" yields "Autorizzazione
                    // avvenuta con successo".
                    var result = mServerCommand.ExecuteAction(action, Entity);
                    if (result != null)
                        ClientCommand.ShowUserMessage(new TextItem($"{action} avvenuta con successo", -1));

                    // Filters and list are reset even when the result is null, so the user must
                    // reload before acting again.
                    PulisciFiltri();
                    Entity.DistinteDaAutorizzare = null;

                    break;
            }
            
            // Every action, handled here or not, is also passed to the base class.
            base.OnAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case nameof(AutorizzazioneDistintePagamentiEntity.DaDataDistinta):
                    // An empty date is skipped. Otherwise the fiscal year is computed from the
                    // date through the server command's AlbeTor and stored on the entity.
                    if (!DBHelper.IsNullDate(Entity.DaDataDistinta))
                        Entity.SetEsercizioDataDistinta(Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DaDataDistinta));
                    break;
                case nameof(AutorizzazioneDistintePagamentiEntity.TipoOperazioneAutorizzazione):
                    // A new operation type invalidates the selection made for the previous one.
                    PulisciFiltri();
                    Entity.DistinteDaAutorizzare = null;
                    break;
                default:
                    base.OnDataChanged(e);
                    break;
            }
        }

        /// <summary>
        /// Resets the distinta id and bank to 0 and both class codes to empty strings.
        /// </summary>
        private void PulisciFiltri()
        {
            Entity.IdDistinta = 0;
            Entity.BancaDitta = 0;
            Entity.ClasseAutorizzazione = string.Empty;
            Entity.Classe = string.Empty;
        }

        private void Distinta_BrowserFilter(BrowserFilterArg obj)
        {
            // Excludes distinte still in the InAttesaDistinta state.
            obj.Filters.Add(new DataParameter("DistinteAutorizzazioni", "StatoDistinta", "COGDistinte", DataType.Int, Operator.NotEqual, Enum.TipoStatoDistinteIncassiPagamenti.InAttesaDistinta));
            // Keeps only distinte whose authorization state is DaAutorizzare.
            obj.Filters.Add(new DataParameter("DistinteAutorizzata", "StatoAutorizzazione", "COGDistinte", DataType.Int, Operator.Equal, Enum.StatoAutorizzazione.DaAutorizzare));
        }

        private void Distinte_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                // Keeps the list window open and opens the selected distinta's card in
                // GestionePagamenti by its IdDistinta.
                arg.CloseWindow = false;
                var row = arg.CurrentItem as RigaDistintaDaAutorizzare;
                ClientCommand.ShowActiveCard("GestionePagamenti", row.IdDistinta);
            }
        }

        private void ClasseAutorizzazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("ClasseAutorizzazione", "SoloGestioneDistintePagamenti", null, DataType.Boolean, Operator.Equal, true));
        }

        private void ClasseNumerazione_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits numbering classes to the fiscal year held in EsercizioDistintaEDI.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.EsercizioDistintaEDI.CodiceEsercizio));
        }

        private void MessaggioAutorizzaDisautorizza(ResultEntity result, string action)
        {
            // Reports success only when a result exists and carries no messages.
            if (result != null && !result.HasMessages)
                ClientCommand.ShowUserMessage(new TextItem($"{action} avvenuta con successo", -1));
        }
    }
}
