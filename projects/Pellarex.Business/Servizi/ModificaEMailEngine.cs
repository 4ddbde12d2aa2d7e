/*
 * Edits one stored e-mail in a modal. Read copies the key, dates, state, addresses, subject and
 * HTML body from the named parameters into the entity. The "Ok" action writes all of them back to
 * the SYSEmail row with that key and returns the saved values in result.Data.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Classe per il modale di modifica della EMail
    /// </summary>
    public class ModificaEMailEngine : ModalEngineBase
    {
        protected ModificaEMailEntity Entity
        {
            get { return (ModificaEMailEntity)mEntity; }
        }

        protected ModificaEMailEngine(string itemName)
            : base(itemName)
        {

        }

        #region Metodi Generici
        /// <summary>
        /// lettura dei dati della mail dai parametri
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base result is assigned to mEntity first, so the Entity property casts the newly
            // read object rather than an older one.
            mEntity = base.Read(param);
            Entity.EMailKey = Convert.ToString(param.Parameters.FindByName("EMailKey").Value);

            // InsertDate, SentDate and StatoEMail are unboxed directly, so a null or differently
            // typed value throws InvalidCastException. The string fields go through
            // Convert.ToString, which turns null into an empty string.
            Entity.InsertDate = (DateTime)param.Parameters.FindByName("InsertDate").Value;
            Entity.SentDate = (DateTime)param.Parameters.FindByName("SentDate").Value;
            Entity.StatoEMail = (EMailState)param.Parameters.FindByName("StatoEMail").Value;
            Entity.To = Convert.ToString(param.Parameters.FindByName("To").Value);
            Entity.ReplyTo = Convert.ToString(param.Parameters.FindByName("ReplyTo").Value);
            Entity.Cc = Convert.ToString(param.Parameters.FindByName("Cc").Value);
            Entity.Bcc = Convert.ToString(param.Parameters.FindByName("Bcc").Value);
            Entity.Subject = Convert.ToString(param.Parameters.FindByName("Subject").Value);
            Entity.Html = Convert.ToString(param.Parameters.FindByName("Html").Value);

            return mEntity;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionName"></param>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            // Only "Ok" does anything; any other action name returns an empty result.
            switch (actionName)
            {
                case "Ok":
                    //eseguo il salvataggio
                    SalvaEMail(result);
                    break;
            }

            return result;
        }

        /// <summary>
        /// salvo le modifiche alla mail
        /// </summary>
        /// <param name="result"></param>
        private void SalvaEMail(ResultEntity result)
        {
            StringBuilder sql = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            // Every column is sent as a typed parameter and all of them are overwritten, including
            // fields the user did not change.
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("EMailKey", DataType.String, Entity.EMailKey));
            dataParameters.Add(new DataParameter("StatoEMail", DataType.Int, (int)Entity.StatoEMail));
            dataParameters.Add(new DataParameter("InsertDate", DataType.Date, Entity.InsertDate));
            dataParameters.Add(new DataParameter("SentDate", DataType.Date, Entity.SentDate));
            dataParameters.Add(new DataParameter("To", DataType.String, Entity.To));
            dataParameters.Add(new DataParameter("ReplyTo", DataType.String, Entity.ReplyTo));
            dataParameters.Add(new DataParameter("Cc", DataType.String, Entity.Cc));
            dataParameters.Add(new DataParameter("Bcc", DataType.String, Entity.Bcc));
            dataParameters.Add(new DataParameter("Subject", DataType.String, Entity.Subject));
            dataParameters.Add(new DataParameter("Html", DataType.String, Entity.Html));

            sql.Clear();
            sql.Append("UPDATE SYSEmail ");
            sql.Append("SET [State] = @StatoEMail, InsertDate = @InsertDate, SentDate = @SentDate, ");
            sql.Append("[To] = @To, ReplyTo = @ReplyTo, Cc = @Cc, Bcc = @Bcc, [Subject] = @Subject, Html = @Html ");
            // The update is limited to the row or rows whose key equals the edited EMailKey.
            sql.Append("WHERE EMAilKey = @EMAilKey ");
            db.ExecuteCommand(sql.ToString(), dataParameters);

            // Returns the saved values under the same names used by Read, with the state converted
            // to int.
            result.Data.Add("EMailKey", Entity.EMailKey);
            result.Data.Add("StatoEMail", (int)Entity.StatoEMail);
            result.Data.Add("InsertDate", Entity.InsertDate);
            result.Data.Add("SentDate", Entity.SentDate);
            result.Data.Add("To", Entity.To);
            result.Data.Add("ReplyTo", Entity.ReplyTo);
            result.Data.Add("Cc", Entity.Cc);
            result.Data.Add("Bcc", Entity.Bcc);
            result.Data.Add("Subject", Entity.Subject);
            result.Data.Add("Html", Entity.Html);
        }
        #endregion
    }
}
