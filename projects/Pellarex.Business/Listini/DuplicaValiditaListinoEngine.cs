/*
 * Duplicates one validity period of a price list into a new validity period. Read copies the list
 * and validity ids, the dates, the maximum product row id and the temp tables from the
 * ListinoDuplicaValiditaParamEntity into the entity. Action on the "Ok" key runs
 * InserisciValiditaListino. That method picks the next validity id and inserts a master row. It
 * copies the source validity's product rows and quantity rows under the new id, then refreshes
 * both temp tables and returns them. Read must run before Action, because the inserts take every
 * value from the entity.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;


using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;




namespace Pellarex.Listini
{
    public class DuplicaValiditaListinoEngine : ModalEngineBase
    {


        protected DuplicaValiditaListinoEngine(string itemName) : base(itemName)
        {
        }


        protected DuplicaValiditaListinoEntity Entity { get { return mEntity as DuplicaValiditaListinoEntity; } }




        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            ListinoDuplicaValiditaParamEntity entityParam = param as ListinoDuplicaValiditaParamEntity;

            Entity.DataInizioValidita = entityParam.DataInizioValidita;
            Entity.DataFineValidita = entityParam.DataFineValidita;
            Entity.IdListino = entityParam.IdListino;
            Entity.IdValidita = entityParam.IdValidita;
            Entity.TabellaListino = entityParam.TabellaListino;
            Entity.TabellaQuantita = entityParam.TabellaQuantita;
            Entity.MaxIdRigaProdotti = entityParam.MaxIdRigaProdotti;
            return Entity;
        }


        /// <summary>
        /// Only the "Ok" key does any work; any other key returns an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string key)
        {

            ResultEntity result = new ResultEntity();
            if (key == "Ok")
            {
                result = InserisciValiditaListino();
            }

            return result;
        }


        private ResultEntity InserisciValiditaListino()
        {
            ResultEntity result = new ResultEntity();
            ListinoDataLayer dataLayer = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");
            DataParameters queryParameters = new DataParameters();

            queryParameters.Add(new DataParameter("IdListino", DataType.Int, Entity.IdListino));
            // The new validity id is the highest found plus one: a list whose top validity id is 3
            // gets 4. At this point the parameter set holds only IdListino.
            int maxIdValidita = dataLayer.MaxIdValidita(queryParameters) + 1;

            // These parameters are added after the lookup, so they serve only the master insert.
            // The new id and NrRiga are written into the SQL text rather than passed as
            // parameters.
            queryParameters.Add(new DataParameter("IdValidita", DataType.Int, Entity.IdValidita));
            queryParameters.Add(new DataParameter("DataInizio", DataType.Date, Entity.DataInizioValidita));
            queryParameters.Add(new DataParameter("DataFine", DataType.Date, Entity.DataFineValidita));
            queryParameters.Add(new DataParameter("MaxIdRigaProdotti", DataType.Int, Entity.MaxIdRigaProdotti));
            queryParameters.Add(new DataParameter("@TempTableColumnStateAdded", DataType.Int, TempTableColumnState.Added));

            // The new master row is always numbered 0.
            int nrRiga = 0;
            StringBuilder query = new StringBuilder();
            var db = DataDBFactory.DBCreate();

            // The master row takes maxIdValidita as its IdValidita and is marked with the Added
            // state. The source IdValidita parameter is not referenced in this statement.
            query.AppendFormat("INSERT INTO {0} (IdListino, IdValidita, NrRiga, DataInizioValidita, DataFineValidita, MaxIdRigaProdotti, StatoOperazione) ", Entity.TabellaListino.Master.TableName);
            query.AppendFormat("VALUES (@IdListino, {0}, {1} , @DataInizio, @Datafine, @MaxIdRigaProdotti, @TempTableColumnStateAdded) ", maxIdValidita, nrRiga);
            db.ExecuteCommand(query.ToString(), queryParameters);

            // A fresh parameter set holding only the Added state serves both copies. Their list
            // and validity ids are formatted into the SQL text.
            queryParameters = new DataParameters();
            queryParameters.Add(new DataParameter("@TempTableColumnStateAdded", DataType.Int, TempTableColumnState.Added));

            query.Clear();
            // Copies every product row of the source validity into the Slave table under the new
            // validity id. IdRiga and NrRiga are kept, UltimaModifica is stamped with the server's
            // current time, and each row is marked Added.
            query.AppendFormat("INSERT INTO {0} (IdListino, IdValidita, IdRiga, NrRiga, CodArt, CodUnMis, ValoreUnitario, ", Entity.TabellaListino.Slave.TableName);
            query.Append("PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto, UtilizzaScalaQta, UltimaModifica, Descrizione, StatoOperazione) ");
            query.AppendFormat("SELECT IdListino, {0}, IdRiga, NrRiga, CodArt, CodUnMis, ValoreUnitario, ", maxIdValidita);
            query.Append("PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto, UtilizzaScalaQta, GETDATE(), Descrizione, @TempTableColumnStateAdded ");
            query.AppendFormat("FROM {0} ", Entity.TabellaListino.Slave.TableName);
            query.AppendFormat("WHERE idListino = {0} AND idValidita = {1}", Entity.IdListino, Entity.IdValidita);
            db.ExecuteCommand(query.ToString(), queryParameters);

            query.Clear();
            // Copies the quantity scale rows of the source validity the same way. They keep their
            // IdRiga, so they still match their product rows under the new validity id.
            query.AppendFormat("INSERT INTO {0} (IdListino, IdValidita, IdRiga, IdRigaQta, NrRigaQta, QtaDa, QtaA, ValoreUnitario, ", Entity.TabellaQuantita.TableName);
            query.Append("PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto, StatoOperazione) ");
            query.AppendFormat("SELECT IdListino, {0}, IdRiga, IdRigaQta, NrRigaQta, QtaDa, QtaA, ValoreUnitario, ", maxIdValidita);
            query.Append(" PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto, @TempTableColumnStateAdded ");
            query.AppendFormat("FROM {0} ", Entity.TabellaQuantita.TableName);
            query.AppendFormat("WHERE idListino = {0} AND idValidita = {1} ", Entity.IdListino, Entity.IdValidita);
            db.ExecuteCommand(query.ToString(), queryParameters);

            //Aggiorno le tabelle Temp
            Refresh((TempTable1N)Entity.TabellaListino);
            Refresh((TempTable)Entity.TabellaQuantita);
            // Both temp tables are reloaded after the inserts and returned in Data, so the caller
            // receives the new validity together with its rows.
            result.Data.Add(Entity.TabellaListino);
            result.Data.Add(Entity.TabellaQuantita);

            return result;
        }
    }
}
