/*
 * Shows the agents linked to the logged-in user as a data view. Read stores the current user's
 * login on the entity, and the Refresh action uses it to fill a temporary table with that user's
 * agent rows and the agents' registry names.
 */
using System;
using System.Text;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
	public class UtentiAgentiEngine : DataViewEngineBase 
	{
		protected UtentiAgentiEngine(string itemName) : base(itemName) { }

		protected UtentiAgentiEntity Entity
		{
			get { return mEntity as UtentiAgentiEntity; }
		}

		protected override AbstractDataViewEntity Read(GenericParamEntity param)
		{
			mEntity = base.Read(param);
            // Refresh reads UtenteLogin, so Read must run before any action.
            Entity.UtenteLogin = UserContext.Current.User;
            return Entity;
      
		}

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
           
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;

            // Only "Refresh" is handled; any other action name returns null.
            if (actionName == "Refresh")
            {
                result = EffettuaRefresh();

            }

            return result;
        }     

        private ResultEntity EffettuaRefresh()
        {
            ResultEntity result = new ResultEntity();
            var datapars = new DataParameters();
            datapars.Add(new DataParameter("@UtenteLogin", DataType.String, Entity.UtenteLogin));
            var sb = new StringBuilder();

            sb.Append("SELECT ATTUtentiAgentiTesta.UtenteLogin, ATTUtentiAgentiRighe.*, STDAnagrafiche.RagioneSociale ");
            // SELECT INTO targets the TempTablePlaceHolder value; CreateTempTable then gets this
            // text under the name RigheUtentiAgenti.
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("FROM ATTUtentiAgentiTesta INNER JOIN ATTUtentiAgentiRighe ");
            sb.Append("ON ATTUtentiAgentiTesta.IdUtenteAgente = ATTUtentiAgentiRighe.IdUtenteAgente ");
            // The left join keeps rows whose IdAgente has no STDAnagrafiche record, with a null
            // RagioneSociale.
            sb.Append("LEFT JOIN STDAnagrafiche ON ATTUtentiAgentiRighe.IdAgente = STDAnagrafiche.IdAnagrafica ");
            sb.Append("WHERE UtenteLogin = @UtenteLogin ");

            // The result carries a single data entry, the temporary table of RigaUtenteAgente
            // rows.
            result.Data.Add(CreateTempTable<RigaUtenteAgente>("RigheUtentiAgenti", sb.ToString(), datapars));
            return result;
        }
    }
}
