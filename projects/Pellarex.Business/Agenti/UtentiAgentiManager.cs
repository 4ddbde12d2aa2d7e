namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.Enum;

    /// <summary>
    /// UtentiAgenti (Manager component of UtentiAgenti)
    ///</summary>
    public class UtentiAgentiManager : UIManagerBase
    {
        /// <summary>
        /// Entity (Main entity)
        ///</summary>
        public UtentiAgentiEntity Entity => (UtentiAgentiEntity)this.mEntity;

        /// <summary>
        /// grdAgenti 
        ///</summary>
        public ListViewControlDescriptor grdAgenti
        {
            get;
            protected set;
        }
        /// <summary>
        /// UtenteLogin 
        ///</summary>
        public ControlDescriptor UtenteLogin
        {
            get;
            protected set;
        }
        /// <summary>
        /// mServerCommand
        ///</summary>
        protected DataViewCommand mServerCommand;

        /// <summary>
        /// OnInit (AF internal method)
        ///</summary>
        public override void OnInit()
        {
            // mServerCommand is automatic created
            mServerCommand = CreateCommand<DataViewCommand>();
        }


        /// <summary>
        /// OnDataLoaded 
        ///</summary>
        protected override void OnDataLoaded()
        {
            // Please, don't remove the call to base.OnDataLoaded();
            base.OnDataLoaded();
            // The login user is display-only on this view.
            this.UtenteLogin.IsReadOnly = true;
        }
        protected override void OnAction(string action)
        {
            switch (action)
            {
                // Refresh is run on the server here and returns without calling base.OnAction, so
                // the default handling is skipped; other actions fall through to the base.
                case "Refresh":
                    {
                        ResultEntity result = mServerCommand.ExecuteAction(action, Entity);
                        this.Risultati(result);
                        return;
                    }
                default:
                    break;
            }
            base.OnAction(action);
        }
        /// <summary>
        /// When the result has errors RigheUtentiAgenti keeps its previous rows.
        /// </summary>
        private void Risultati(ResultEntity result)
        {
            // Per prima cosa vedo se ho errori, in caso positivo nn faccio nulla e il sistema stampa gli errori
            if (!result.MessageList.HasErrors)
            {
                this.Entity.RigheUtentiAgenti = result.Data.Get<TempTable>("RigheUtentiAgenti");
            }
        }
    }
}
