/*
 * Handles a notes data record tied to one notes table, company and period. Each load links the
 * entity to its table definition and recomputes the totals of every row. Before saving, it rejects
 * a record that repeats another record's table, company and period.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Linq;

namespace Pellarex.Consolidati
{

    public class NotaIntegrativaDatiEngine : CardEngineBase
    {
        #region Properties

        protected NotaIntegrativaDatiEntity Entity => (NotaIntegrativaDatiEntity)mBusinessEntity;


        #endregion

        #region Constructors

        protected NotaIntegrativaDatiEngine(string item) : base(item)
        {
        }
        #endregion

        #region CheckUpdate

        /// <summary>
        /// A record with the same table, company and period but a different IdNIDati counts as a
        /// duplicate. Any such row adds a blocking error.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            var validationInfo = new RowValidations();
            var sql = @"select * from CNSNotaIntegrativaDatiTeste where IdNITabella = @IdTabella
and CodAzienda = @CodAzienda
and CodPeriodo = @Codperiodo
and IdNIDati <> @Id";

            var db = DataDBFactory.DBCreate();
            var dt = new System.Data.DataTable();
            var dps = new DataParameters();
            dps.Add(new DataParameter("@IdTabella", DataType.Int, Entity.IdTabellaNotaIntegrativa));
            dps.Add(new DataParameter("@CodAzienda", DataType.String, Entity.Azienda));
            dps.Add(new DataParameter("@Codperiodo", DataType.String, Entity.Periodo));
            dps.Add(new DataParameter("@Id", DataType.Int, Entity.IdNIDati));


            db.ExecuteRead(dt, sql, dps);
            if (dt.Rows.Count != 0)
            {
                messageList.Add(new MessageItem("Esiste già un record inserito con queste caratteristiche", -1, MessageType.Error));
            }
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }
        #endregion

        #region Read

        protected override AbstractCardEntity Read()
        {
            base.Read();
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            mBusinessEntity = base.Read(pkValue, onlyBrowsing);
            // The table definition is loaded from the id read with the record, so it must follow
            // the base read.
            Entity.SetTabella(AlbeTorConsolidati.GetNotaIntegrativaTabella(AlbeTor, Entity.IdTabellaNotaIntegrativa), false);
            foreach (var item in Entity.RigheNotaIntegrativaDati)
            {
                Entity.CalcolaTotaliRiga(item);
                // After the row totals are recomputed, each row is set back to Unchanged. Only
                // this overload does so; the copy path keeps whatever state the rows have.
                item.State = EntityState.Unchanged;
            }
            
            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            Entity.SetTabella(AlbeTorConsolidati.GetNotaIntegrativaTabella(AlbeTor, Entity.IdTabellaNotaIntegrativa), false);
            foreach (var item in Entity.RigheNotaIntegrativaDati)
            {
                Entity.CalcolaTotaliRiga(item);
            }
            return Entity;
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.SetTabella(AlbeTorConsolidati.GetNotaIntegrativaTabella(AlbeTor, Entity.IdTabellaNotaIntegrativa), false);
            return Entity;
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);
        }
        #endregion

    }
}
