/*
 * Card engine for mailing lists. It sets CanDelete: a new card can always be deleted, and a card
 * read by key can be deleted only if no row in SysReportSchedules refers to its IdMailingList.
 */
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
    public class MailingListEngine : CardEngineBase
	{
		#region Constructors
		protected MailingListEntity Entity
		{
			get
			{
				return (MailingListEntity)mBusinessEntity;
			}
		}

		protected MailingListEngine(string item)
			: base(item)
		{
		}
		#endregion

		#region Read
		protected override AbstractCardEntity Read()
		{
			// Stores the base result back into mBusinessEntity before the typed Entity property is
			// used.
			mBusinessEntity = base.Read();

			Entity.CanDelete = true;

			return mBusinessEntity;
		}

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            mBusinessEntity = base.Read(pkValue, onlyBrowsing);

			DataTable dtResults = new DataTable();

			// TOP 1 is enough because only the existence of a referencing schedule matters.
			string sql = "select top 1 * from SysReportSchedules where IdMailingList = @IdMailingList";

			DataDBFactory.DBCreate().ExecuteRead(dtResults, sql, new DataParameter("IdMailingList", DataType.Int, Entity.IdMailingList));

			if (dtResults.Rows.Count > 0)
			{
				Entity.CanDelete = false;
			}
			else
			{
				Entity.CanDelete = true;
			}
			
			return mBusinessEntity;
        }
		#endregion
	}
}
