/*
 * Card screen for navigator shortcuts: the MenuItem picker browses the ESCodeShortcut view, and
 * choosing an item fills the description. Template actions are allowed only for tenant 1, and
 * three built-in menu items cannot be deleted.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class NavigatorShortcutsManager : CommonUIManager
    {
        private CardCommand mServerCommand;
        public CodeControlDescriptor MenuItem { get; protected set; }
        public NavigatorShortcutsEntity Entity => (NavigatorShortcutsEntity)mEntity;

        public NavigatorShortcutsManager()
        {

        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
            MenuItem.ViewName = "ESCodeShortcut";
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "SelectTemplate":
                case "SaveTemplate":
                case "DeleteTemplate":
                    // Returning false blocks the action. Breaking out lets the base decide, so
                    // tenant 1 still depends on the base rules.
                    if (UserContextCore.Current.IdTenant != 1)
                        return false;
                    break;

                case "Delete":
                    if (Entity != null)
                    {
                        // Shortcuts for OrdiniCliente, AnagraficaClienti and AnagraficaArticoli
                        // cannot be deleted. Other items fall through to the base check.
                        switch (Entity.MenuItem)
                        {
                            case "OrdiniCliente":
                            case "AnagraficaClienti":
                            case "AnagraficaArticoli":
                              return false;
                        }
                    }

                    break;
            }
            return base.OnAllowAction(action);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if(e.Property == "MenuItem")
            {
                if (string.IsNullOrWhiteSpace(Entity.MenuItem))
                {
                    Entity.Description = string.Empty;
                }
                else
                {
                    // Joins the text of a "Nuovo" TextItem and the picked row's description with
                    // one space. A blank menu item empties the description instead.
                    Entity.Description = string.Format("{0} {1}", new TextItem("Nuovo").Text, MenuItem.LastBrowserResult.Description);
                }
            }
        }
    }
}
