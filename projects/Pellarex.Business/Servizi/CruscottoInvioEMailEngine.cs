/*
 * Drives a dashboard of outgoing mail stored in SysEmail. Read and every refresh rebuild a temp
 * table of mail rows filtered by the entity's user, date, recipient, subject and state fields,
 * dropping the previous table first. Action lets the user open one mail with its attachments,
 * resubmit a sent or failed mail, or mark one as deleted. Saving writes the mail and its
 * attachments to SysEmail and SysEMailAttachments. It then makes sure the tenant and database pair
 * is registered in the Email table of the AppConfig database.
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
   /// Engine per la gestione della visualizzazione del cruscotto di viasualizzazione email inviate
   /// </summary>
   public class CruscottoInvioEMailEngine: DataViewEngineBase
   {
      /// <summary>
      /// Inizializza una nuova istanza dell'engine per la gestione del dominio
      /// </summary>
      /// <param name="itemName">Nome dell'entity</param>
      protected CruscottoInvioEMailEngine(string itemName) : base(itemName)
      {
      }

      /// <summary>
      /// Restituisce l'oggetto Entity disponibile all'interno dell'engine
      /// </summary>
      protected CruscottoInvioEMailEntity Entity
      {
         // Null until Read assigns mEntity, or when the stored entity is of a different type.
         get { return this.mEntity as CruscottoInvioEMailEntity; }
      }

      /// <summary>
      /// Legge l'entity a partire dai parametri dell'entity di input
      /// </summary>
      /// <param name="param">Entity di input</param>
      /// <returns>Entity che contiene i parametri letti dalla store procedure</returns>
      protected override AbstractDataViewEntity Read(GenericParamEntity param)
      {
         this.mEntity = base.Read(param);
         // The grid table is built here, after base.Read, because its filters come from the entity
         // just read.
         this.Entity.RigheEMail = this.CreateTempTableEMailInviate();
         return this.mEntity;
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
         // The base action runs first, and a new ResultEntity stands in when it returns null, so
         // the cases below can always add data or messages.
         var result = base.Action(actionName) ?? new ResultEntity();

         switch (actionName)
         {
            case "Refresh":
               this.Refresh(result);
               break;
            case "LeggiEmail":
               // ChiaveEmailSelezionata is the EMailKey of the row the user picked in the grid.
               EMailEntity email = this.LeggiEmail(this.Entity.ChiaveEmailSelezionata);

               if (email != null)
               {
                  // The mail is serialized with DataContractSerialize and stored under the key
                  // Result.
                  result.Data.Add("Result", SerializeHelper.DataContractSerialize(email));
               }
               else
               {
                  result.MessageList.Add(new MessageItem("La mail richiesta non è più disponibile, eseguire 'Aggiorna'", -1, MessageType.Error));
               }
               break;
            case "SalvaEmail":
               MessageList messageList = new MessageList();
               // Validation runs first, and nothing is written when it reports errors; those
               // errors are returned instead.
               this.Entity.EmailModificata.CheckIsValid(messageList);
               
               if (messageList.HasErrors)
               {
                  result.MessageList.AddRange(messageList);
               }
               else
               {
                  this.SalvaEmail(this.Entity.EmailModificata);
                  this.Refresh(result);
               }
               break;
            case "CMCancellaEMail":
               // A null or empty key adds an error message and leaves both the table and the grid
               // untouched.
               if (!string.IsNullOrEmpty(this.Entity.ChiaveEmailSelezionata))
               {
                  this.CancellaEMail(this.Entity.ChiaveEmailSelezionata);
                  this.Refresh(result);
               }
               else
               {
                  result.MessageList.Add(new MessageItem("Selezionare una mail per procedere con la sua rimozione", -1, MessageType.Error));
               }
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
         TempTable righeEmail = this.CreateTempTableEMailInviate();

         result.Data.Add(righeEmail);
      }

      private EMailEntity LeggiEmail(string chiaveEmail)
      {
         DataDB dataDB = DataDBFactory.DBCreate();
         DataParameters parameters = new DataParameters();
         // One parameter set serves both queries, since mail and attachments share the EMailKey
         // column.
         parameters.Add(new DataParameter("Key", DataType.String, chiaveEmail));

         EMailEntity email = dataDB.ExecuteRead<EMailEntity>("SELECT * FROM [SysEmail] WHERE [EMailKey] = @Key", parameters);
         if (email != null)
         {
            // Attachments are loaded only when the mail row exists, and they are appended to the
            // entity's list.
            List<EMailFile> allegati = dataDB.ExecuteRead<List<EMailFile>>("SELECT * FROM [SysEMailAttachments] WHERE [EMailKey] = @Key", parameters);
            email.AttachmentFiles.AddRange(allegati);
            email.IsEmailServiceActive = this.IsEmailServiceActive();
         }

         return email;
      }

      private void SalvaEmail(EMailEntity emailModificata)
      {
         // A sent mail is resubmitted as a new record, while a failed one is queued again in
         // place; any other state leaves State as it came.
         switch (emailModificata.EmailState)
         {
            case EMailState.Sent:
               emailModificata.State = EntityState.Added;
               emailModificata.EmailState = EMailState.Waiting;
               // The fresh key makes the copy a separate row, so the sent original stays in
               // SysEmail.
               emailModificata.EMailKey = Guid.NewGuid().ToString();
               // Delay and sent dates are reset to the framework null date, and the insert date
               // becomes now.
               emailModificata.DelayDate = EstroAF.DBHelper.NullDateValue;
               emailModificata.InsertDate = DateTime.Now;
               emailModificata.SentDate = EstroAF.DBHelper.NullDateValue;
               // Each attachment is re-keyed to the new mail and marked Added, so copies are
               // inserted instead of the original attachment rows being changed.
               emailModificata.AttachmentFiles.ForEach(a =>
               {
                  var allegato = a as EMailFile;
                  allegato.State = EntityState.Added;
                  allegato.EMailKey = emailModificata.EMailKey;
                  allegato.AttachmentKey = Guid.NewGuid().ToString();
               });
               break;
            case EMailState.Error:
               emailModificata.EmailState = EMailState.Waiting;
               emailModificata.State = EntityState.Modified;
               break;
         }

         // Only a mail in Added or Modified state gets written; an Unchanged mail skips both
         // database steps.
         if (emailModificata.State != EntityState.Unchanged)
         {
            DataDB dataDB = DataDBFactory.DBCreate();
            dataDB.ExecuteUpdate(emailModificata, "SELECT * FROM [SysEmail]");
            dataDB.ExecuteUpdate(emailModificata.AttachmentFiles, "SELECT * FROM [SysEMailAttachments]");

            // A second DataDB on the AppConfig connection string holds the Email table of tenant
            // and DBSource pairs.
            dataDB = DataDBFactory.DBCreate(Pellarex.EstroAF.ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            DataParameters parameters = new DataParameters();
            // The unboxing cast requires GetData("IdTenant") to hold an int; a null value throws
            // here.
            parameters.Add(new DataParameter("IdTenant", DataType.Int, (int)UserContext.Current.GetData("IdTenant")));
            parameters.Add(new DataParameter("DBSource", DataType.String, UserContext.Current.DatabaseInfo.DBSource));
            
            // The count check makes the insert happen only once per tenant and database pair.
            if (dataDB.ExecuteScalar<int>("SELECT Count(*) FROM [Email] WHERE [IdTenant] = @IdTenant AND [DBSource] = @DBSource", parameters) == 0)
            {
               dataDB.ExecuteCommand("INSERT INTO [Email]([IDTenant], [DBSource]) VALUES(@IdTenant, @DBSource)", parameters);
            }   

         }

      }

      #region Temp Tables

      /// <summary>
      /// Crea la tabella temporanea con il contenuto del cruscotto Email
      /// </summary>
      /// <returns></returns>
      private TempTable CreateTempTableEMailInviate()
      {
         var parameters = new DataParameters();
         // Any temp table left by an earlier build is dropped first, so each refresh replaces it
         // rather than leaving the old one behind.
         if (this.Entity?.RigheEMail != null && !string.IsNullOrWhiteSpace(this.Entity.RigheEMail.TableName))
         {
            this.DropTempTable(this.Entity.RigheEMail);
         }

         // Html is cast to varchar(max) in the select, and the {0} slot receives the temp-table
         // placeholder.
         var sqlStatement = @"
                SELECT [EMailKey], [To] as Destinatario, [ReplyTo], [Cc], [Bcc], [Subject] as Oggetto, [InsertDate], [SentDate], [State] as StatoEMail, [Error], cast([Html] as varchar(max)) as [Html] 
                INTO {0}
                FROM [SYSEmail] 
            ";

         sqlStatement = string.Format(sqlStatement, this.TempTablePlaceHolder);

         // Conditions are collected here and joined with AND; when none apply, no WHERE clause is
         // added.
         var where = new List<string>();

         // Only the user named SuperUser sees every mail; any other user sees only rows whose
         // UserName is their own.
         if (UserContext.Current.User != "SuperUser")
         {
            parameters.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));
            where.Add("UserName = @Utente");
         }

         if (!Pellarex.EstroAF.DBHelper.IsNullDate(this.Entity.DataInvioDa))
         {
            // SentDate is converted to Date, so the time of day is ignored and both bounds include
            // their whole day.
            parameters.Add(new DataParameter("DataInvioDa", DataType.Date, this.Entity.DataInvioDa));
            where.Add("CONVERT(Date,SentDate) >= @DataInvioDa");
         }

         if (!Pellarex.EstroAF.DBHelper.IsNullDate(this.Entity.DataInvioA))
         {
            parameters.Add(new DataParameter("DataInvioA", DataType.Date, this.Entity.DataInvioA));
            where.Add("CONVERT(Date,SentDate) <= @DataInvioA");
         }

         if (!string.IsNullOrWhiteSpace(this.Entity.Destinatario))
         {
            // Both text filters match anywhere in the column; a subject of only spaces still
            // filters, because it is tested with IsNullOrEmpty.
            parameters.Add(new DataParameter("To", DataType.String, this.Entity.Destinatario));
            where.Add("[To] LIKE '%' + @To + '%'");
         }

         if (!string.IsNullOrEmpty(this.Entity.Oggetto))
         {
            parameters.Add(new DataParameter("Subject", DataType.String, this.Entity.Oggetto));
            where.Add("[Subject] LIKE '%' + @Subject+ '%'");
         }

         if (this.Entity.StatoEmail != StatoEmail.Nessuno)
         {
            // Each dashboard state maps to the stored EMailState value compared against the State
            // column; Nessuno adds no condition.
            switch (this.Entity.StatoEmail)
            {
               case StatoEmail.InUscita:
                  parameters.Add(new DataParameter("StatoMail", DataType.Int, EMailState.Waiting));
                  break;
               case StatoEmail.Inviata:
                  parameters.Add(new DataParameter("StatoMail", DataType.Int, EMailState.Sent));
                  break;
               case StatoEmail.InvioFallito:
                  parameters.Add(new DataParameter("StatoMail", DataType.Int, EMailState.Error));
                  break;
               case StatoEmail.Cancellato:
                  parameters.Add(new DataParameter("StatoMail", DataType.Int, EMailState.Deleted));
                  break;
            }

            where.Add("[State] = @StatoMail");
         }


         if (where.Count > 0)
         {
            sqlStatement = string.Concat(sqlStatement, " WHERE ", string.Join(" AND ", where.ToArray()));
         }

         // The ORDER BY goes after the WHERE, so the newest inserted mail comes first.
         return this.CreateTempTable<RigaEMail>("RigheEMail", string.Format("{0} ORDER BY [InsertDate] DESC", sqlStatement), parameters);
      }

      private void CancellaEMail(string emailKey)
      {
         DataDB dataDB = DataDBFactory.DBCreate();
         DataParameters parameters = new DataParameters();
         // A delete only sets the state to Deleted, and the row stays in SYSEmail.
         parameters.Add(new DataParameter("State", DataType.Int, EMailState.Deleted));
         parameters.Add(new DataParameter("EmailKey", DataType.String, emailKey));
         dataDB.ExecuteCommand("UPDATE [SYSEmail] SET [State] = @State WHERE [EMAilKey] = @EmailKey ", parameters);
         this.Refresh(this.Entity.RigheEMail);
      }
      #endregion
   }
}
