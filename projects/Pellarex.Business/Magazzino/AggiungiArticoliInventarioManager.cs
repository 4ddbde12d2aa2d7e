/*
 * Drives a dialog where the user lists new articles to add to an inventory. Each load starts the
 * row list empty. Choosing an article code in a row copies the description from the last browser
 * result into that row. The article browser only offers articles whose NoMagazzino flag is false.
 * On Ok the whole entity goes to the server action "AggiungiArticoli", and its reply becomes the
 * dialog result.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Magazzino
{
    public class AggiungiArticoliInventarioManager : UIManagerBase
    {


        protected ModalCommand mServerCommand;

        public new AggiungiArticoliInventarioEntity Entity
        {
            get { return (AggiungiArticoliInventarioEntity)mEntity; }
        }

        public GridControlDescriptor RigheArticoliNuovi { get; protected set; }
        public CodeControlDescriptor RigheArticoliNuovi_Articolo { get; protected set; }
        /// <summary>
        /// Sets up the row grid and the article lookup. Both descriptors are dereferenced here, so
        /// they must already be non-null when OnInit runs.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();


            // Lets the user append new rows directly in the grid.
            RigheArticoliNuovi.AllowAddNew = true;

            RigheArticoliNuovi_Articolo.ViewName = "AnagraficaArticoli";
            // The browser calls Articolo_BrowserFilter each time it opens.
            RigheArticoliNuovi_Articolo.BrowserFilter = Articolo_BrowserFilter;

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Replaces the row list with a new empty one on every load, so rows held by the entity
            // before loading are discarded.
            Entity.RigheArticoliNuovi = new ObservableList<RigaAggiungiArticoliInventario>();
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    // Result holds whatever the server action returns; Cancel below clears it to
                    // null instead.
                    Entity.Result = mServerCommand.ExecuteAction("AggiungiArticoli", Entity);
                    break;
                case "Cancel":
                    Entity.Result = null;

                    break;
                default:
                    break;
            }

        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            RigaAggiungiArticoliInventario currentItem = e.CurrentItem as RigaAggiungiArticoliInventario;
            // Reacts only to the Articolo column of the RigheArticoliNuovi grid; changes to other
            // columns or grids fall through.
            if (e.DataSlave == "RigheArticoliNuovi" && e.Property == "Articolo")
            {
                // A blank or whitespace code leaves the existing description alone.
                if (!string.IsNullOrWhiteSpace(currentItem.Articolo))
                {
                    currentItem.Descrizione = RigheArticoliNuovi_Articolo.LastBrowserResult.Description;
                }
            }



        }
        /// <summary>
        /// Forces the "NoMagazzino" where pattern and adds NoMagazzino = false, so only articles
        /// with that flag cleared are listed.
        /// </summary>
        private void Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "NoMagazzino";
            arg.Filters.Add(new DataParameter("NoMagazzino", "NoMagazzino", null, DataType.Boolean, Operator.Equal, false));
        }

    }
}
