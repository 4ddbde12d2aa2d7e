/*
 * Card engine for ticket activity codes. After every kind of read (blank, by key, copy or
 * template), it looks up a mail template id in SysMailTemplate. LeggiModelli tries the default
 * Ticket template first, then any Ticket template, then any Root template, and stops at the first
 * hit. TemplateFound is set only for Ticket matches.
 */
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Reflection;

namespace Pellarex.CRM
{   
	public class CodiciAttivitaTicketEngine : CardEngineBase
    {
        #region Constructor
        protected CodiciAttivitaTicketEngine (string item) : base(item)
        {
        }
        #endregion
            
        #region Properties
        protected CodiciAttivitaTicketEntity Entity
        {
            get { return (CodiciAttivitaTicketEntity)mBusinessEntity; }
        }
        #endregion
            
        #region Read
        protected override AbstractCardEntity Read()
        {
			base.Read();
            this.LeggiModelli();
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            this.LeggiModelli();
            return Entity;
        }
		#endregion

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            this.LeggiModelli();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            this.LeggiModelli();
            return Entity;
        }

        /// <summary>
        /// TemplateFound starts false on every call, so a later read never keeps an earlier result;
        /// IdTemplateDefault is written only when a query returns a row, otherwise it keeps its
        /// previous value.
        /// </summary>
        private void LeggiModelli()
        {
            Entity.TemplateFound = false;
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            string sql;
            DataParameters dataParams = new DataParameters();
            dataParams.Add(new DataParameter("ItemName", DataType.String, "Ticket"));

            // First choice is the Ticket template marked IsDefault; if several rows match, the
            // first one returned is taken.
            sql = "SELECT IdTemplate FROM SysMailTemplate WHERE ItemName = @ItemName AND IsDefault = 1";
            db.ExecuteRead(dt, sql, dataParams);
            if (dt.Rows.Count > 0)
            {
                Entity.IdTemplateDefault = dt.Rows[0].GetField<int>("IdTemplate");
                Entity.TemplateFound = true;
                return;
            }

            // Second choice is any Ticket template, whether it is the default or not.
            sql = "SELECT IdTemplate FROM SysMailTemplate WHERE ItemName = @ItemName";
            db.ExecuteRead(dt, sql, dataParams);
            if (dt.Rows.Count > 0)
            {
                Entity.IdTemplateDefault = dt.Rows[0].GetField<int>("IdTemplate");
                Entity.TemplateFound = true;
                return;
            }


            // The last choice reuses the second query with ItemName switched to Root; a hit here
            // sets IdTemplateDefault but leaves TemplateFound false.
            dataParams.Remove("ItemName");
            dataParams.Add(new DataParameter("ItemName", DataType.String, "Root"));

            db.ExecuteRead(dt, sql, dataParams);
            if (dt.Rows.Count > 0)
            {
                Entity.IdTemplateDefault = dt.Rows[0].GetField<int>("IdTemplate");
            }
        }
    }
}
