/*
 * Card engine for consolidation exchange-rate fixings. Each read, including reads from a template,
 * sets the fixing period to the balance period that contains the application date. Before a new
 * card is saved, a stored procedure checks that no conflicting direct, inverse or fixed rate
 * already exists between the two currencies.
 */
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class CambiConsolidatiEngine : CardEngineBase
    {
        protected CambiConsolidatiEngine(string item) : base(item)
        {
        }

        protected CambiConsolidatiEntity Entity => (CambiConsolidatiEntity)mBusinessEntity;

        protected override AbstractCardEntity Read()
        {
            var periodo = base.Read();
            // The base read fills the entity. Only the period is then overwritten, based on the
            // date part of the application date.
            Entity.PeriodoFixing =AlbeTorConsolidati.GetPeriodoBilancioFromData(AlbeTor,UserContext.Current.DataApplicazione.Date).CodicePeriodo;
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            var val = base.ReadFromTemplate(templateName);
            Entity.PeriodoFixing =AlbeTorConsolidati.GetPeriodoBilancioFromData(AlbeTor,UserContext.Current.DataApplicazione.Date).CodicePeriodo;
            return Entity;
        }
        
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // The conflict check runs only for new cards; edits and deletions get just the base
            // checks.
            if (Entity.EntityState==CardEntityState.Added)
            {
                OkInsert(messageList);
            }
        }

        const short TROVATO_CAMBIO_DIRETTO = 1;
        const short TROVATO_CAMBIO_INVERSO = 2;
        const short TROVATO_CAMBIO_FISSO_DIRETTO = 3;
        const short TROVATO_CAMBIO_FISSO_INVERSO = 4;
        /// <summary>
        /// The stored procedure can return this code, but no message is attached to it below.
        /// </summary>
        const short TROVATI_FIXING_PRECEDENTI= 5;
        private bool OkInsert(MessageList messageList)
        {
          var db =  DataDBFactory.DBCreate();
          DataTable dt = new DataTable();
          var param = new DataParameters();
          param.Add(new DataParameter("@Divisa1",DataType.String,Entity.Divisa1));
          param.Add(new DataParameter("@Divisa2",DataType.String,Entity.Divisa2));
          param.Add(new DataParameter("@PeriodoFixing",DataType.String,Entity.PeriodoFixing));
          param.Add(new DataParameter("@Fisso",DataType.Boolean,true));
          // Fisso is always passed as true. Each returned row carries a short "Messaggio" code.
          db.ExecuteStoredProc(dt,"CNSFixing_AllowInsert",param);
          foreach (DataRow row in dt.Rows)
          {
              // Codes 1 to 4 each add one blocking error. Any other code adds nothing.
              if (row.GetField<short>("Messaggio")==TROVATO_CAMBIO_DIRETTO)
              {
                  messageList.Add(new MessageItem("In questa data è già stato impostato un cambio diretto",-1, MessageType.Error));
              }
              else if (row.GetField<short>("Messaggio")==TROVATO_CAMBIO_INVERSO)
              {
                  messageList.Add(new MessageItem("In questa data è già stato impostato un cambio inverso",-1, MessageType.Error));
              }
              else if (row.GetField<short>("Messaggio")==TROVATO_CAMBIO_FISSO_DIRETTO)
              {
                  messageList.Add(new MessageItem("Tra le due divise è già stato impostato un cambio diretto fisso",-1, MessageType.Error));
              }
              else if (row.GetField<short>("Messaggio")==TROVATO_CAMBIO_FISSO_INVERSO)
              {
                  messageList.Add(new MessageItem("Tra le due divise è già stato impostato un cambio inverso fisso",-1, MessageType.Error));
              }
              
          }

          // Also false when the base checks had already added messages; CheckUpdate ignores this
          // value and relies on messageList.
          return messageList.IsEmpty;
        }
    }
}
