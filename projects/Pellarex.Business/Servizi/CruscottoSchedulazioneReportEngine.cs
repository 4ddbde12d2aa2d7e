/*
 * Backs a read-only dashboard of scheduled report executions. Refresh, reached through Action,
 * rebuilds a temp table that joins the SysReportScheduleslog log with SysReportSchedules. The rows
 * are filtered by execution date and schedule state and returned as the result's data. The
 * previous temp table is dropped before each rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Vendite;
using System.Windows;
using System;

namespace Pellarex.Servizi
{
   /// <summary>
   /// Engine per la gestione del cruscotto di visualizzzazione log report schedulate
   /// </summary>
   public class CruscottoSchedulazioneReportEngine: DataViewEngineBase
   {
      /// <summary>
      /// Inizializza una nuova istanza dell'engine per la gestione del dominio
      /// </summary>
      /// <param name="itemName">Nome dell'entity</param>
      protected CruscottoSchedulazioneReportEngine(string itemName) : base(itemName)
      {
      }

      /// <summary>
      /// Restituisce l'oggetto Entity disponibile all'interno dell'engine
      /// </summary>
      protected CruscottoSchedulazioneReportEntity Entity
      {
         // Null until the base class assigns mEntity, or when the entity is not a
         // CruscottoSchedulazioneReportEntity.
         get { return this.mEntity as CruscottoSchedulazioneReportEntity; }
      }

      /// <summary>
      /// Controlla la validità dell'entity
      /// </summary>
      /// <param name="messageList">Lista messaggi</param>
      protected override void CheckEntity(MessageList messageList)
      {
         base.CheckEntity(messageList);
      }

      /// <summary>
      /// Override del metodo Action
      /// </summary>
      /// <param name="actionName">Nome azione da eseguire</param>
      /// <returns></returns>
      protected override ResultEntity Action(string actionName)
      {
         // The base action runs first and a new ResultEntity replaces a null result; names other
         // than Refresh return it unchanged.
         var result = base.Action(actionName) ?? new ResultEntity();

         switch (actionName)
         {
            case "Refresh":
               this.Refresh(result);
               break;
        }  
         return result;
      }

      /// <summary>
      /// Metodo di aggiornamento del cruscotto configuratore gestionale
      /// </summary>
      /// <param name="result">Dati di ritorno da Response</param>
      private void Refresh(ResultEntity result)
      {
         TempTable righeLog = this.CreateTempTableLogReportSchedule();

         result.Data.Add(righeLog);
      }

      #region Temp Tables

      /// <summary>
      /// Crea la tabella temporanea con il contenuto del cruscotto log report scheduled
      /// </summary>
      /// <returns></returns>
      private TempTable CreateTempTableLogReportSchedule()
      {
         var parameters = new DataParameters();
         // The previous log table is dropped only when one exists with a name; on the first
         // refresh nothing is dropped.
         if (Entity?.RigheLog != null && !string.IsNullOrWhiteSpace(Entity.RigheLog.TableName))
         {
            this.DropTempTable(Entity.RigheLog);
         }
                  
         // The inner join keeps only log rows whose schedule name still exists in
         // SysReportSchedules; style 108 turns LastExecutionTime into hh:mm:ss for the Time
         // column.
         var sqlStatement = @"
                select L.*, S.Description, S.ReportItemNameDescription, CONVERT(varchar(8), cast(LastExecutionTime as time), 108) [Time] 
                INTO {0}
                from SysReportScheduleslog L inner join SysReportSchedules S on L.schedulename = S.schedulename
            ";

         sqlStatement = string.Format(sqlStatement, this.TempTablePlaceHolder);
         
         // Conditions are joined with AND; with none set, every joined row is listed.
         var where = new List<string>();
         // Both date bounds compare LastExecution inclusively and are skipped when the framework
         // null date is set.
         if (!Pellarex.EstroAF.DBHelper.IsNullDate(Entity.DataInvioDa))
         {
            parameters.Add(new DataParameter("DataInvioDa", DataType.Date, Entity.DataInvioDa));
            where.Add("LastExecution >= @DataInvioDa");
         }

         if (!Pellarex.EstroAF.DBHelper.IsNullDate(Entity.DataInvioA))
         {
            parameters.Add(new DataParameter("DataInvioA", DataType.Date, Entity.DataInvioA));
            where.Add("LastExecution <= @DataInvioA");
         }

         // Nessuno means every state; any other value filters ScheduleState.
         if (Entity.StatoSchedulazione != ReportScheduleExecutionState.Nessuno)
         {
            parameters.Add(new DataParameter("StatoSchedulazione", DataType.Int, Entity.StatoSchedulazione));
            where.Add("ScheduleState = @StatoSchedulazione");
         }
         
         if (where.Count > 0)
         {
            sqlStatement = string.Concat(sqlStatement, " WHERE ", string.Join(" AND ", where.ToArray()));
         }

         // The newest execution time comes first, and the rows are typed by RigaSchedulazione
         // under the grid name RigheLog.
         return this.CreateTempTable<RigaSchedulazione>("RigheLog", string.Format("{0} ORDER BY [LastExecutionTime] DESC", sqlStatement), parameters);
      }

      #endregion
   }
}
