/*
 * Holds the managers of the warehouse quick-info widgets, each casting the base mEntity to its own
 * entity type and creating a WidgetCommand in OnInit. Each one reacts in OnDataChanged to a fixed
 * set of property names by running the server-side ReadData action on its entity and showing the
 * returned messages under the widget title. ArticoloInfoManager reads only when an article code is
 * set, shows warnings as well, and opens the MonitorArticoli data view for the current article.
 * The other managers read without any check and report errors only.
 */
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    #region [ Widget Articolo Info ]

    public class ArticoloInfoManager : UIWidgetManagerBase
    {
        /// <summary>
        /// Created in OnInit and used both by ReadData and by the ApriCruscottoArticoli action,
        /// which fetches the MonitorArticoli entity through it.
        /// </summary>
        private WidgetCommand mServerCommand;

        public ArticoloInfoEntity Entity { get { return (ArticoloInfoEntity)mEntity; } }

        protected override void OnInit()
        {
            mServerCommand = CreateCommand<WidgetCommand>();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // Each of the eleven listed property names falls through to one ReadData call,
                // where a blank Articolo then stops it.
                case "Articolo":
                case "Deposito":
                case "Quantita":
                case "Causale1":
                case "Causale2":
                case "Deposito1":
                case "Deposito2":
                case "DataDocumento":
                case "UnitaMisura":
                case "DataRegistrazione":
                case "CardEntityState":
                    ReadData();
                    break;
            }
        }

        private void ReadData()
        {
            // A null, empty or whitespace article code skips the server call.
            if(!string.IsNullOrWhiteSpace(Entity.Articolo))
            {
                mServerCommand.ExecuteAction("ReadData", this.Entity, (result) => 
                {
                    // Warnings open the message box too, not only errors.
                    if(result.MessageList.HasErrors || result.MessageList.HasWarnings)
                    {
                        ClientCommand.ShowUserMessage( new TextItem("Disponibilità Articolo"), result.MessageList);
                    }
                });
            }
        }
        
        protected override void OnAction(string action)
        {
            if(action == "ApriCruscottoArticoli")
            {
                // Gets the MonitorArticoli entity through the server command. If it comes back
                // null, nothing opens; otherwise the current article is copied into it before the
                // view is shown.
                var data = mServerCommand.GetEntity<Magazzino.CruscottoArticoliEntity>("MonitorArticoli");
                if(data != null)
                {
                    data.Articolo = Entity.Articolo;
                    ClientCommand.ShowDataView("MonitorArticoli", data);
                }
            }
            else
                base.OnAction(action);
        }


    }
    #endregion [ Widget Articolo Info ]

    #region [ Costi Cruscotto ]
    /// <summary>
    /// Manager del widget costi nel modulo magazzino
    /// </summary>
    public class CostiCruscottoManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        /// <summary>
        /// Casts mEntity; if the bound entity is of another type, the cast throws.
        /// </summary>
        public CostiCruscottoEntity Entity { get { return (CostiCruscottoEntity)mEntity; } }

        public CostiCruscottoManager()
        {

        }

        protected override void OnInit()
        {
            mServerCommand = CreateCommand<WidgetCommand>();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // Reloads on the article, warehouse, calculation date or DisponibilitaArticoli,
                // with no check on any of them before the server call.
                case "Articolo":
                case "Magazzino":
                case "DataCalcolo":
				case "DisponibilitaArticoli":
                    ReadData();
                    break;
            }
        }

        private void ReadData()
        {
            mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
            {
                if (result.MessageList.HasErrors)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Widget Costi"), result.MessageList);
                }
            });
        }
    }
    #endregion [ Costi Cruscotto ]

    #region [ Widget Progressivi Cruscotto ]

    public class ProgressiviCruscottoManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public ProgressiviCruscottoEntity Entity { get { return (ProgressiviCruscottoEntity)mEntity; } }

        public ListViewControlDescriptor Progressivi { get; protected set; }

        public ProgressiviCruscottoManager()
        {

        }

        protected override void OnInit()
        {
            mServerCommand = CreateCommand<WidgetCommand>();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
				// DisponibilitaArticoli is the only property that reloads this widget.
				case "DisponibilitaArticoli":
                    ReadData(); 
                    break;
            }
        }

        private void ReadData()
        {
            mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
            {
                if (result.MessageList.HasErrors)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Widget Progressivi"), result.MessageList);
                }
            });
        }
    }

    #endregion [ Widget Progressivi Cruscotto ]

    #region [Widget Tracciabilita Matricole Info]
    
    public class TracciabilitaMatricoleInfoManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public TracciabilitaMatricoleInfoEntity Entity { get { return (TracciabilitaMatricoleInfoEntity)mEntity; } }

        public TracciabilitaMatricoleInfoManager()
        {

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // Only an IdMatricola change triggers a reload, and it is sent without any check
                // on the id.
                case "IdMatricola":
                    ReadData();
                    break;
            }
        }

        protected override void OnInit()
        {
            // base.OnInit runs before the command is created; this is the only manager in this
            // file that calls it.
            base.OnInit();
            mServerCommand = CreateCommand<WidgetCommand>();
        }

        private void ReadData()
        {
            mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
            {
                if (result.MessageList.HasErrors)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Widget Tracciabilità Matricole"), result.MessageList);
                }
            });
        }
    }
	#endregion [Widget Tracciabilità Matricole Info]
}
