/*
 * Drives the mail-template card: it fills the entity on each kind of read, keeps up to four file
 * attachments plus a list of DMS attachments, and validates the template before saving. On read,
 * stored attachment rows are copied into four fixed slots (name and content). Before saving,
 * PrepareUpdate rebuilds the attachment rows from those slots, and DeletePreviousData clears both
 * attachment tables for the template. Every read path refreshes the mail-service flag from
 * IsEmailServiceActive, so the card always shows its current state.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Anagrafiche
{
    public class ModelliInvioMailEngine : CardEngineBase
    {
        protected ModelliInvioMailEngine(string item) : base(item) { }

        /// <summary>
        /// Typed view of the inherited mBusinessEntity; every member below reads and writes through
        /// this cast.
        /// </summary>
        protected ModelliInvioMailEntity Entity { get { return (ModelliInvioMailEntity)mBusinessEntity; } }

        /// <summary>
        /// Read path for a new, empty card.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            // A new template starts with an empty HTML skeleton instead of a blank body;
            // PrepareUpdate restores the same skeleton if the body is cleared.
            Entity.Testo = "<!DOCTYPE html> <html> <head> </head> <body>  </body> </html>";

            Entity.ServizioMailAttivo = IsEmailServiceActive();

            return Entity;
        }

        /// <summary>
        /// Loads a stored template and copies its attachment rows into the four fixed slots the
        /// card edits.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            Entity.ServizioMailAttivo = IsEmailServiceActive();

            // The row's IdRiga picks the slot, for example a row with IdRiga 3 fills Allegato3 and
            // BinaryAllegato3. A row numbered outside 1 to 4 matches no branch and is not shown;
            // if two rows share a number, the later row wins.
            foreach (InvioMailTemplateAllegato allegato in Entity.RigheAllegati)
            {
                if (allegato.IdRiga == 1)
                {
                    Entity.Allegato1 = allegato.FileName;
                    // The stored bytes are wrapped in a new MemoryStream so the binary field can
                    // serve them as a stream.
                    Entity.BinaryAllegato1 = new BinaryResultEntity(new MemoryStream(allegato.FileContent));
                }
                if (allegato.IdRiga == 2)
                {
                    Entity.Allegato2 = allegato.FileName;
                    Entity.BinaryAllegato2 = new BinaryResultEntity(new MemoryStream(allegato.FileContent));
                }
                if (allegato.IdRiga == 3)
                {
                    Entity.Allegato3 = allegato.FileName;
                    Entity.BinaryAllegato3 = new BinaryResultEntity(new MemoryStream(allegato.FileContent));
                }
                if (allegato.IdRiga == 4)
                {
                    Entity.Allegato4 = allegato.FileName;
                    Entity.BinaryAllegato4 = new BinaryResultEntity(new MemoryStream(allegato.FileContent));
                }
            }

            return Entity;
        }

        /// <summary>
        /// Template and copy reads only refresh the mail-service flag; attachment slots are left as
        /// the base read sets them.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.ServizioMailAttivo = IsEmailServiceActive();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            Entity.ServizioMailAttivo = IsEmailServiceActive();
            return Entity;
        }

        /// <summary>
        /// Deletes every attachment row of both kinds for the template. PrepareUpdate marks all
        /// current rows as Added, so the saved set is exactly the rows on the card.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);

            string sql = string.Empty;

            // A single parameter collection serves both DELETE statements, since each uses only
            // the template id.
            DataParameters par = new DataParameters { new DataParameter("@IdTemplateSelezionato", DataType.Int, Entity.IdTemplate) };

            sql = "DELETE SysMailTemplateAttachments WHERE IdTemplate = @IdTemplateSelezionato";
            db.ExecuteCommand(sql, par);

            sql = "DELETE SysMailTemplateDMSAttachments WHERE IdTemplate = @IdTemplateSelezionato";
            db.ExecuteCommand(sql, par);
        }

        /// <summary>
        /// Turns the card's state into the rows that are persisted.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            if (string.IsNullOrWhiteSpace(Entity.Testo))
                Entity.Testo = "<!DOCTYPE html> <html> <head> </head> <body>  </body> </html>";

            // The list is emptied first, so only the slots that are filled now produce rows and a
            // cleared slot drops its attachment.
            Entity.RigheAllegati.Clear();

            if (!string.IsNullOrWhiteSpace(Entity.Allegato1))
            {
                InvioMailTemplateAllegato al = new InvioMailTemplateAllegato();
                al.IdTemplate = Entity.IdTemplate;
                // Only the file name is kept, without any directory part of the path held in the
                // slot.
                al.FileName = Path.GetFileName(Entity.Allegato1);
                al.FileContent = Entity.BinaryAllegato1.Bytes;
                // Size is stored in kilobytes as a decimal, for example 2048 bytes gives 2 and
                // 1536 bytes gives 1.5.
                al.Size = Convert.ToDecimal(Entity.BinaryAllegato1.Bytes.Length) / 1024;
                al.State = EntityState.Added;
                Entity.RigheAllegati.Add(al);
            }

            if (!string.IsNullOrWhiteSpace(Entity.Allegato2))
            {
                InvioMailTemplateAllegato al = new InvioMailTemplateAllegato();
                al.IdTemplate = Entity.IdTemplate;
                al.FileName = Path.GetFileName(Entity.Allegato2);
                al.FileContent = Entity.BinaryAllegato2.Bytes;
                al.Size = Convert.ToDecimal(Entity.BinaryAllegato2.Bytes.Length) / 1024;
                al.State = EntityState.Added;
                Entity.RigheAllegati.Add(al);
            }

            if (!string.IsNullOrWhiteSpace(Entity.Allegato3))
            {
                InvioMailTemplateAllegato al = new InvioMailTemplateAllegato();
                al.IdTemplate = Entity.IdTemplate;
                al.FileName = Path.GetFileName(Entity.Allegato3);
                al.FileContent = Entity.BinaryAllegato3.Bytes;
                al.Size = Convert.ToDecimal(Entity.BinaryAllegato3.Bytes.Length) / 1024;
                al.State = EntityState.Added;
                Entity.RigheAllegati.Add(al);
            }

            if (!string.IsNullOrWhiteSpace(Entity.Allegato4))
            {
                InvioMailTemplateAllegato al = new InvioMailTemplateAllegato();
                al.IdTemplate = Entity.IdTemplate;
                al.FileName = Path.GetFileName(Entity.Allegato4);
                al.FileContent = Entity.BinaryAllegato4.Bytes;
                al.Size = Convert.ToDecimal(Entity.BinaryAllegato4.Bytes.Length) / 1024;
                al.State = EntityState.Added;
                Entity.RigheAllegati.Add(al);
            }

            // DMS attachments are renumbered from 1 in list order and all marked Added, so gaps
            // left by removed rows disappear.
            if (Entity.RigheAllegatiDMS.Count > 0)
            {
                int idRiga = 1;
                foreach (InvioMailTemplateAllegatoDMS allegato in Entity.RigheAllegatiDMS)
                {
                    allegato.IdTemplate = Entity.IdTemplate;
                    allegato.IdRiga = idRiga;
                    allegato.State = EntityState.Added;
                    idRiga++;
                }
            }

        }

        /// <summary>
        /// Adds messages, not exceptions: a question when no send addresses exist, and errors for a
        /// duplicate name or a second default template.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters par = new DataParameters();
            DataTable dt = new DataTable();

            if (Entity.RigheInvioMail.Count == 0)
                messageList.Add(new MessageItem("Attenzione non sono stati indicati indirizzi per l'invio mail sulla griglia di Configurazione Invio si desidera salvare comunque?", -1, MessageType.Question));

            // Name uniqueness per menu item is checked for new cards, including those created from a template.
            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.NewFromTemplate)
            {
                sql.Append("SELECT IdTemplate FROM SysMailTemplate ");
                sql.Append("WHERE ItemName = @ItemName AND TemplateName = @TemplateName ");

                par.Add(new DataParameter("@ItemName", DataType.String, Entity.ItemName));
                par.Add(new DataParameter("@TemplateName", DataType.String, Entity.TemplateName));

                // Two templates clash when they share both ItemName and TemplateName.
                dt = new DataTable();
                db.ExecuteRead(dt, sql.ToString(), par);
                if (dt.Rows.Count > 0)
                    messageList.Add(new MessageItem("Esiste già un modello con questo nome per l'Opzione di menu specificata.", -1, MessageType.Error));
            }

            // At most one template per ItemName may be the default; the current template is left
            // out by its IdTemplate, so re-saving the existing default does not report itself.
            if(Entity.IsDefault)
            {
                // The builder may still hold the first query, so it is cleared; the parameters are
                // rebuilt for the same reason.
                sql.Clear();
                sql.Append("SELECT IdTemplate FROM SysMailTemplate ");
                sql.Append("WHERE ItemName = @ItemName ");
                sql.Append("AND IsDefault = @IsDefault And IdTemplate <> @IdTemplate");

                par = new DataParameters();

                par.Add(new DataParameter("@ItemName", DataType.String, Entity.ItemName));
                par.Add(new DataParameter("@IsDefault", DataType.Boolean, true));
                par.Add(new DataParameter("@IdTemplate", DataType.Int, Entity.IdTemplate));

                dt = new DataTable();
                db.ExecuteRead(dt, sql.ToString(), par);

                if (dt.Rows.Count > 0)
                    messageList.Add(new MessageItem("Esiste già un Template di default per l'Opzione di menu inserita.", -1, MessageType.Error));
            }

        }

    }
}
