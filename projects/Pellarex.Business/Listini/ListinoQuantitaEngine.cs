/*
 * Edits the quantity scale of a single price list row in a modal. Read loads the quantity rows
 * matching IdListino, IdValidita and IdRiga into a working temp table built by the derived class.
 * It also keeps the names of the caller's validity, product and quantity tables. On "Ok",
 * UpdateRigheQuantita first sets the unit of measure, then validates the rows. On errors it
 * returns the temp table with its messages; otherwise it replaces that row's quantities in the
 * caller's quantity table with the temp table's content.
 */
using System;
using System.Linq;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Listini
{
    public abstract class ListinoQuantitaEngine : ModalEngineBase
    {
        #region Abstract method

        /// <summary>
        /// Derived classes build the temp table from a SELECT ... INTO query whose target is
        /// TempTablePlaceHolder, using the given where parameters.
        /// </summary>
        protected abstract TempTable CreaTempTableListinoQuantita(string name, string sqlQuery, DataParameters parametriWhere);

        #endregion



        protected ListinoQuantitaEngine(string itemName)
            : base(itemName)
        {

        }


        protected ListinoQuantitaEntity Entity { get { return mEntity as ListinoQuantitaEntity; } }


        protected override AbstractModalEntity Read(GenericParamEntity param)
        {

            // The base result is stored in mEntity so that Entity, which casts mEntity, already
            // points to it when the fields below are set.
            mEntity = base.Read(param);
            ListinoQuantitaParamEntity entityParam = param as ListinoQuantitaParamEntity;
            StringBuilder query = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters queryParameters = new DataParameters();

            queryParameters.Add(new DataParameter("@IdListino", DataType.Int, entityParam.IdListino));
            queryParameters.Add(new DataParameter("@IdValidita", DataType.Int, entityParam.IdValidita));
            queryParameters.Add(new DataParameter("@IdRiga", DataType.Int, entityParam.IdRiga));

            query.AppendFormat("SELECT IdListino, IdValidita, IdRiga, IdRigaQta, NrRigaQta, QtaDa, QtaA, ValoreUnitario, ");
            // TabellaQuantita is a table name. It is read here and later becomes
            // TabellaActiveCardQuantita, the target of the DELETE and INSERT in
            // UpdateRigheQuantita.
            query.AppendFormat("PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto, CodListino, CodArt, UtilizzaScalaQta, StatoOperazione INTO {0} FROM {1} ", TempTablePlaceHolder, entityParam.TabellaQuantita);
            query.Append("WHERE IdListino = @IdListino AND IdValidita = @IdValidita AND IdRiga = @IdRiga");

            // The modal edits a copy of just this row's quantities, so the caller's table stays
            // untouched until the checks pass on "Ok".
            Entity.RigheQuantita = CreaTempTableListinoQuantita("RigheQuantita", query.ToString(), queryParameters);

            Entity.TabellaActiveCardValidita = entityParam.TabellaValidita;
            Entity.TabellaActiveCardProdotti = entityParam.TabellaProdotti;
            Entity.TabellaActiveCardQuantita = entityParam.TabellaQuantita;
            Entity.CodListino = entityParam.CodListino;
            Entity.IdListino = entityParam.IdListino;
            Entity.IdValidita = entityParam.IdValidita;
            Entity.IdRiga = entityParam.IdRiga;
            Entity.Prodotto = entityParam.Prodotto;
            Entity.NumeroSconti = entityParam.NumeroSconti;

            return Entity;
        }


        /// <summary>
        /// Azioni associate ai bottoni.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected override ResultEntity Action(string key)
        {
            ResultEntity result = new ResultEntity();

            if (key == "Ok")
            {
                result = UpdateRigheQuantita();
            }

            return result;
        }


        /// <summary>
        /// Left empty so the base check does nothing; validation happens inside UpdateRigheQuantita
        /// through CheckQuantita instead.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            //Attivo il controllo errori solo sul pulsante Ok
        }


        private ResultEntity UpdateRigheQuantita()
        {
            ResultEntity result = new ResultEntity();
            ListinoDataLayer dataLayer = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");
            DataDB db = DataDBFactory.DBCreate();


            //Aggiorno la colonna CodUnMis con il Prodotto della Active Card
            db.ExecuteCommand(dataLayer.GetSqlStringCommand(SqlCommand.DominioListini_UpdateCodUnMis, Entity.RigheQuantita.TableName,
                                                                  string.Empty, string.Empty));

            //Controlli sulle righe quantita
            dataLayer.CheckQuantita(result.MessageList, Entity.TabellaActiveCardValidita, Entity.TabellaActiveCardProdotti, Entity.RigheQuantita.TableName);

            // On errors the temp table is reloaded and sent back with the messages, and the
            // caller's quantity table is left unchanged.
            if (result.MessageList.HasErrors)
            {
                Refresh(Entity.RigheQuantita);
                result.Data.Add(Entity.RigheQuantita);
            }
            else
            {
                //Elimino le precedenti quantita
                StringBuilder query = new StringBuilder();
                // The delete and then the insert replace all quantity rows of this list row. Rows
                // removed in the modal disappear and edited rows are rewritten.
                DataParameters queryParameters = new DataParameters();
                queryParameters.Add(new DataParameter("@IdListino", DataType.Int, Entity.IdListino));
                queryParameters.Add(new DataParameter("@IdValidita", DataType.Int, Entity.IdValidita));
                queryParameters.Add(new DataParameter("@IdRiga", DataType.Int, Entity.IdRiga)); 


                query.AppendFormat("DELETE FROM {0} ", Entity.TabellaActiveCardQuantita);
                query.Append("WHERE IdListino = @IdListino and IdValidita = @IdValidita and  IdRiga = @IdRiga");
                db.ExecuteCommand(query.ToString(), queryParameters);

                query.Clear();
                // The copy keeps TempTableColumnState and StatoOperazione from the temp table, so
                // each row's edit state carries over. There is no WHERE, since the temp table was
                // loaded for this IdRiga only.
                query.AppendFormat("INSERT INTO {0} (IdListino, IdValidita, IdRiga, IdRigaQta, NrRigaQta, QtaDa, QtaA, ValoreUnitario, ", Entity.TabellaActiveCardQuantita);
                query.Append(" PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto, CodListino, CodArt, UtilizzaScalaQta,TempTableColumnState, StatoOperazione) ");
                query.Append("SELECT IdListino, IdValidita, IdRiga, IdRigaQta, NrRigaQta, QtaDa, QtaA, ValoreUnitario, ");
                query.AppendFormat("PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto, CodListino, CodArt, UtilizzaScalaQta,TempTableColumnState, StatoOperazione FROM {0} ", Entity.RigheQuantita.TableName);
                db.ExecuteCommand(query.ToString());
            }

            // On success the result carries neither data nor errors.
            return result;
        }
    }
}
