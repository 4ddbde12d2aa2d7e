/*
 * Card engine for statistical data records. A blank new record gets the year of the application
 * date as Anno; all other reads and the update steps defer to the base class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Analitica;

namespace Pellarex.CRM
{   
	public class DatiIstatEngine : CardEngineBase
    {
        #region Constructor
        protected DatiIstatEngine(string item) : base(item)
        {
        }
        #endregion
            
        #region Properties
        protected DatiIstatEntity Entity
        {
            get { return (DatiIstatEntity)mBusinessEntity; }
        }
        #endregion
            
        #region Read
        protected override AbstractCardEntity Read()
        {
			base.Read();
            // The year is cast to short to fit Anno; years up to 32767 fit, so a year such as 2000
            // converts without loss.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            return base.Read(pkValue, onlyBrowsing);
        }
		#endregion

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
