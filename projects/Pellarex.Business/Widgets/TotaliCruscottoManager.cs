/*
 * Widget manager for dashboard totals. It asks the server to reload its entity when
 * DisponibilitaArticoli or Articolo changes, but in both cases only while DisponibilitaArticoli is
 * not null. The WidgetCommand it uses is created in OnInit, which must run before any data change
 * reaches ReadData.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex;

namespace Pellarex.Widgets
{
    public class TotaliCruscottoManager : UIWidgetManagerBase
    {
        public TotaliCruscottoEntity Entity
        {
            get
            {
                return (TotaliCruscottoEntity)this.mEntity;
            }
        }


        private WidgetCommand mServerCommand;



        public TotaliCruscottoManager()
            : base()
        {
        }

        /// <summary>
        /// Property names are compared as literal strings, so they must match the entity's property
        /// names exactly for a reload to happen.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "DisponibilitaArticoli":
                    {
                        if(Entity.DisponibilitaArticoli != null)
                        {
                            ReadData();
                        }
                        break;
                    }
                    
                // An Articolo change also reloads only when DisponibilitaArticoli is not null, the
                // same condition as the case above.
                case "Articolo":
                    {
                        if(Entity.DisponibilitaArticoli != null)
                        {
                            ReadData();
                        }
                        break;
                    }
                
            }
        }

        /// <summary>
        /// Sends the whole entity with no further checks; only errors are shown, and warnings are
        /// not.
        /// </summary>
        private void ReadData()
        {
            mServerCommand.ExecuteAction("ReadData", Entity,
                result =>
                {


                    if (result.MessageList.HasErrors == true)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Widget Totali"), result.MessageList);
                    }
                });
        }

        protected override void OnInit()
        {
            base.OnInit();

            mServerCommand = this.CreateCommand<WidgetCommand>();


        }
    }
}
