/*
 * Drives an editing screen for customer commitments. OnInit binds each lookup field to a named
 * view, limits the order class browser to the current application year and stops the row grid from
 * adding or deleting rows. OnAction sends Refresh and Save to a server action command along with
 * the whole entity and keeps the returned ImpegniClienti table on the entity. OnInit creates that
 * command, so it must run before any action.
 */
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class ModificheImpegniClientiManager : UIManagerBase
    {

        #region Properties

        /// <summary>
        /// Casts the base mEntity with "as", so this returns null if the base holds an entity of
        /// another type.
        /// </summary>
        public new ModificheImpegniClientiEntity Entity
        {
            get
            {
                return this.mEntity as ModificheImpegniClientiEntity;
            }
        }

        public CodeControlDescriptor Cliente { get; internal set; }

        public CodeControlDescriptor ClasseOrdine { get; internal set; }

        public CodeControlDescriptor CodiceArticolo { get; internal set; }

        public CodeControlDescriptor CodFamiglia { get; protected set; }

        public CodeControlDescriptor CodMarca { get; protected set; }

        public CodeControlDescriptor CodModello { get; protected set; }

        public GridControlDescriptor Righe { get; protected set; }

        #endregion

        #region Private Member

        protected ActionViewCommand mServerCommand;

        #endregion

        #region Public Members

        public ModificheImpegniClientiManager()
            : base()
        {

        }

        #endregion

        #region Override Member

        public override void OnInit()
        {
            mServerCommand = base.CreateCommand<ActionViewCommand>();

            Cliente.ViewName = "AnagraficaClienti";

            ClasseOrdine.ViewName = "CodClasseOrdiniAttivi";
            ClasseOrdine.BrowserFilter = ClasseOrdine_BrowserFilter;

            CodiceArticolo.ViewName = "AnagraficaArticoliServizi";

            CodFamiglia.ViewName = "Famiglie";
            CodMarca.ViewName = "Marche";
            CodModello.ViewName = "Modelli";

            // Rows cannot be added or removed here because they come only from a Refresh; they can
            // still be edited in place.
            Righe.AllowDelete = false;
            Righe.AllowAddNew = false;
        }

        /// <summary>
        /// Only order classes whose Anno equals the year of the user's application date are listed.
        /// </summary>
        private void ClasseOrdine_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, EstroAF.DataType.Int, EstroAF.Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }

        protected override void OnAction(string action)
        {
            ResultEntity result = null;
            switch (action)
            {
                case "Refresh":
                    result = mServerCommand.ExecuteAction("Refresh", Entity);

                    // Refresh replaces the whole table with the "ImpegniClienti" table returned by
                    // the server.
                    Entity.ImpegniClienti = result.Data.Get<TempTable>("ImpegniClienti");
                    break;
                case "Save":
                    result = mServerCommand.ExecuteAction("Save", Entity);

                    // If the save reports errors, the table is kept so the user still sees the
                    // rows and can correct them.
                    if (!result.MessageList.HasErrors)
                    {
                        Entity.ImpegniClienti = null;
                    }
                    break;
                case "Cancel":
                    {
                        // Cancel drops the loaded rows locally without calling the server.
                        Entity.ImpegniClienti = null;
                        break;

                    }
            }
        }

        #endregion

    }
}
