/*
 * Lets the current user list and delete the pivot layouts saved for one item name. Read takes the
 * item name from the "itemName" parameter and loads the matching rows of
 * SysPivotDataQueryDefinition into Entity.RigheTemplatePivot. The "CancellaRiga" action deletes
 * the selected layout and returns the refreshed list under "Righe". Both queries filter on
 * Entity.ItemName and the current user, so Read must set the item name before any action runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Services;
using Pellarex.Acquisti;
using Pellarex.Vendite;
using Pellarex.Operativi;
using Pellarex.Magazzino;

namespace Pellarex.Common
{
    public class LoadLayoutPivotEngine : ModalEngineBase
    {
        protected LoadLayoutPivotEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Uses a direct cast, so a mismatched entity type throws InvalidCastException instead of
        /// returning null.
        /// </summary>
        protected LoadLayoutPivotEntity Entity
        {
            get
            {
                return (LoadLayoutPivotEntity)mEntity;
            }
        }

        /// <summary>
        /// Lettura.
        /// </summary>
        /// <param name="param">Parametro generico.</param>
        /// <returns>Ritorna l'entita del modal.</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // With a null param, the item name and the layout list stay unset.
            if (param != null)
            {
                Entity.ItemName = System.Convert.ToString(param.Parameters.FindByName("itemName").Value);
                List<RigaTemplatePivot> righeLayout = this.GetRigheLayout();
                Entity.RigheTemplatePivot = new ObservableList<RigaTemplatePivot>(righeLayout);
            }
            return mEntity;
        }

        /// <summary>
        /// Definizione delle azioni eseguibili.
        /// </summary>
        /// <param name="actionName">Nome azione.</param>
        /// <returns>Ritorna una entita di risultato.</returns>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = new ResultEntity();

            if (actionName == "CancellaRiga")
            {
                this.CancellaRiga();
                List<RigaTemplatePivot> righe = this.GetRigheLayout();
                // The refreshed list goes back in the result data under "Righe";
                // Entity.RigheTemplatePivot itself is not updated here.
                resultEntity.Data.Add("Righe", righe);
                return resultEntity;
            }
            return base.Action(actionName);
        }

        /// <summary>
        /// Metodo di Get per il caricamento dei layout disponibili in base all'ItemName (GrigliaPivot).
        /// </summary>
        /// <returns></returns>
        private List<RigaTemplatePivot> GetRigheLayout()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sqlGet = new StringBuilder();
            sqlGet.Append("SELECT LayoutName, PivotSettings, DateModified, IsDefault ");
            sqlGet.Append("FROM SysPivotDataQueryDefinition ");
            // Only the current user's layouts are returned; other users' layouts for the same item
            // name stay hidden.
            sqlGet.Append("WHERE ItemName  = @itemName AND UserName = @userName");

            DataParameters paramGet = new DataParameters();
            paramGet.Add(new DataParameter("@itemName", Pellarex.EstroAF.DataType.String, Entity.ItemName));
            paramGet.Add(new DataParameter("@userName", Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.UserContext.Current.User));

            return db.ExecuteRead<List<RigaTemplatePivot>>(sqlGet.ToString(), paramGet);
        }

        /// <summary>
        /// Metodo per la cancellazione del layout dalla tabella di sistema.
        /// </summary>
        private void CancellaRiga()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sqlDelete = new StringBuilder();
            sqlDelete.Append("DELETE SysPivotDataQueryDefinition ");
            // A layout is identified by item name, layout name and user, and
            // Entity.RigaSelezionata must be set before this runs.
            sqlDelete.Append("WHERE ItemName  = @itemName AND LayoutName = @layoutName AND UserName = @userName");

            DataParameters paramDelete = new DataParameters();
            paramDelete.Add(new DataParameter("@itemName", Pellarex.EstroAF.DataType.String, Entity.ItemName));
            paramDelete.Add(new DataParameter("@layoutName", Pellarex.EstroAF.DataType.String, Entity.RigaSelezionata.LayoutName));
            paramDelete.Add(new DataParameter("@userName", Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.UserContext.Current.User));

            db.ExecuteCommand(sqlDelete.ToString(), paramDelete);
        }
    }
}
