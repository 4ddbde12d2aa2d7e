/*
 * Card engine for a fee code (Canone). Loading an existing record also checks CRMContrattiCanoni
 * for any contract row that uses that code, and if one exists it flags the entity as in use
 * through CanoneUtilizzato. Copying from another entity clears that flag, so the copy starts as
 * unused. The blank read and the update steps add nothing to the base behaviour.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Text;
using System.Data;

namespace Pellarex.CRM
{
    public class CanoniEngine : CardEngineBase
    {
        #region Constructor
        protected CanoniEngine(string item) : base(item)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Typed view of the base class's mBusinessEntity; the cast throws InvalidCastException if
        /// mBusinessEntity holds any other entity type.
        /// </summary>
        protected CanoniEntity Entity
        {
            get { return (CanoniEntity)mBusinessEntity; }
        }
        #endregion

        #region Read
        protected override AbstractCardEntity Read()
        {
            return base.Read();
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // Verifico se il Codice Canone aperto è gia stato utilizzato all'interno di Contratti effettivi

            StringBuilder sql = new StringBuilder();

            DataParameters dataParams = new DataParameters();

            dataParams.Add(new DataParameter("@CodCanone", DataType.String, Entity.Canone));

            sql.Clear();
            // TOP 1 is enough because only whether a matching row exists matters, not how many
            // there are.
            sql.Append("SELECT TOP 1 IdDoc ");
            sql.Append("FROM CRMContrattiCanoni ");
            sql.Append("WHERE CodCanone = @CodCanone ");

            DataDB db = DataDBFactory.DBCreate();

            System.Data.DataTable dtTmp = new System.Data.DataTable();

            db.ExecuteRead(dtTmp, sql.ToString(), dataParams);

            // The flag is only ever set to true here; when no row is found it keeps whatever value
            // base.Read left.
            if (dtTmp.Rows.Count > 0)
            {
                Entity.CanoneUtilizzato = true;
            }

            return Entity;
        }
        #endregion
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            Entity.CanoneUtilizzato = false;

            return Entity;
        }

        #region Update
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
        }
     
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }
        
        protected override void Update(DataDB db)
        {
            base.Update(db);
        }
        #endregion
    }
}
