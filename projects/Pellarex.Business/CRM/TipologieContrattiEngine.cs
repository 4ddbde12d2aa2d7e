/*
 * Card engine for contract types. Loading an existing type queries CRMContratti for any contract
 * with that type code and, if one is found, sets TipologiaContrattoUtilizzata. A copy from another
 * entity clears the flag. Blank reads and the update steps pass through to the base class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Text;
using System.Data;

namespace Pellarex.CRM
{
    public class TipologieContrattiEngine : CardEngineBase
    {
        #region Constructor
        protected TipologieContrattiEngine(string item) : base(item)
        {
        }
        #endregion

        #region Properties
        protected TipologieContrattiEntity Entity
        {
            get { return (TipologieContrattiEntity)mBusinessEntity; }
        }
        #endregion

        #region Read
        protected override AbstractCardEntity Read()
        {
            return base.Read();
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The stored type is loaded first, so Entity.TipologiaContratto holds the code bound
            // to @CodTipologia.
            base.Read(pkValue, onlyBrowsing);

            // Verifico se la Tipologia del contratto aperta è gia stata utilizzata all'interno di Contratti effettivi

            StringBuilder sql = new StringBuilder();

            DataParameters dataParams = new DataParameters();

            dataParams.Add(new DataParameter("@CodTipologia", DataType.String, Entity.TipologiaContratto));

            sql.Clear();
            // TOP 1 limits the result to one row, because only whether any row exists is tested.
            sql.Append("SELECT TOP 1 IdDoc ");
            sql.Append("FROM CRMContratti ");
            sql.Append("WHERE CodTipologiaContratto = @CodTipologia ");

            DataDB db = DataDBFactory.DBCreate();

            System.Data.DataTable dtTmp = new System.Data.DataTable();

            db.ExecuteRead(dtTmp, sql.ToString(), dataParams);

            // Nothing resets the flag when no row is found; it keeps the value base.Read produced.
            if (dtTmp.Rows.Count > 0)
            {
                Entity.TipologiaContrattoUtilizzata = true;
            }

            return Entity;
        }
        #endregion

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            // The copy starts marked as unused, whatever the source's flag was.
            Entity.TipologiaContrattoUtilizzata = false;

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
