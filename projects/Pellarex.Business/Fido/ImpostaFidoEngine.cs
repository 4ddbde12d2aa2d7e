/*
 * Handles the page where credit limits are set for a list of customers held in a temp table. Read
 * applies the company credit settings. Action serves three named actions: Refresh rebuilds the
 * customer list through a stored procedure, SelezionaGriglia sets the selection flag on every row,
 * and Save validates the list before passing its table name to the save procedure. One database
 * object is created in the constructor and shared by the actions.
 */
#region Usings

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Fido;
using Pellarex.Vendite;
using System;
using System.Data;
using System.Text;

#endregion

namespace Pellarex.Fido
{
    public class ImpostaFidoEngine : ActionViewEngineBase
    {
        #region Constructors

        /// <summary>
        /// Created once per engine instance and used by Save, SelezionaGriglia and
        /// ClienteDuplicato.
        /// </summary>
        protected DataDB mdb;
        protected ImpostaFidoEngine(String itemName) : base(itemName)
        {
            mdb = DataDBFactory.DBCreate();
        }
        #endregion

        #region Public Properties
        protected ImpostaFidoEntity Entity
        {
            get
            {
                return mEntity as ImpostaFidoEntity;
            }
        }
        #endregion

        #region Private Methods

        protected override AbstractActionViewEntity Read(Pellarex.EstroAF.GenericParamEntity param)
        {
            ImpostaFidoEntity entity = base.Read(param) as ImpostaFidoEntity;
            ParametriAziendaFido paramAziendaFido = AlbeTorCommon.GetParametriAziendaFido(AlbeTor);
            // Invalid parameters leave the entity exactly as the base read produced it.
            if (paramAziendaFido.IsValid)
            {
                entity.SetParametriAziendaFido(paramAziendaFido);
            }
            return entity;
        }

        /// <summary>
        /// No checks are added beyond the base; validation for Save happens inside Action.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
        }

        protected override ResultEntity Action(string actionName)
        {
            switch (actionName)
            {
                case "Refresh":
                    {
                        ResultEntity result = new ResultEntity();
                        DataParameters dp = mEntity.GetDataParameters(actionName);

                        // With validity dates enabled the procedure gets the application date as
                        // the end-of-validity reference; otherwise it gets DBHelper.NullDateValue.
                        if (Entity.AbilitaGestioneDateValidita)
                        {
                            dp.Add(new DataParameter("@DataFineValidita", DataType.Date, UserContext.Current.DataApplicazione));
                        }
                        else
                        {
                            dp.Add(new DataParameter("@DataFineValidita", DataType.Date, DBHelper.NullDateValue));
                        }
                        // The procedure fills the ClientiFido temp table, sorted by
                        // RagioneSociale, which is returned in the result data.
                        TempTable tmp = CreateTempTableSP<RigaFidoEntity>(
                            "ClientiFido",
                            "ATTImpostaFido_Find",
                            dp,
                            "RagioneSociale");
                        result.Data.Add(tmp);
                        return result;
                    }

                case "Save":
                    {
                        ResultEntity result = new ResultEntity();

                        // Both checks run before the early return, so duplicates and a missing
                        // selection are reported together; saving stops only if any message is an
                        // error.
                        ClienteDuplicato(Entity, result);
                        CheckClienteSelezionato(Entity, result);
                        if (result.MessageList.HasErrors) return result;

                        DataParameters dp = mEntity.GetDataParameters(actionName);
                        // The save procedure receives the temp table name and the current user.
                        dp.Add(new DataParameter("NomeTabella", DataType.String, Entity.ClientiFido.TableName));
                        dp.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));

                        mdb.ExecuteStoredProc("ATTImpostaFido_Save", dp);
                        result.MessageList.Add(new MessageItem("Aggiornamento Eseguito Correttamente", -1, MessageType.Info));
                        return result;
                    }

                case "SelezionaGriglia":

                    // Sets IsSelected on every row to the single @IsSelected value from the entity
                    // parameters, selecting or clearing the whole grid at once.
                    String sqlQry = String.Format("UPDATE {0} SET IsSelected = @IsSelected", Entity.ClientiFido.TableName);
                    DataParameters parameters = mEntity.GetDataParameters(actionName);
                    mdb.ExecuteCommand(sqlQry, parameters);
                    // This action returns a null result.
                    return null;

                default:
                    // Unknown action names also return null.
                    return null;
            }
        }

        private void ClienteDuplicato(ImpostaFidoEntity entity, ResultEntity resultEntity)
        {
            StringBuilder sb = new StringBuilder();
            // Groups the list by customer id and name; every group with more than one row gives
            // one error, so a customer listed three times yields a single message with its name.
            sb.AppendFormat("SELECT IdAnagrafica, RagioneSociale, COUNT(*) FROM {0} GROUP BY IdAnagrafica, RagioneSociale HAVING COUNT(*) > 1", entity.ClientiFido.TableName);
            DataTable dt = new DataTable();
            mdb.ExecuteRead(dt, sb.ToString());
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    resultEntity.MessageList.Add(new MessageItem("Il cliente {0} è presente più volte nella lista dei clienti da aggiornare.", -1, Pellarex.EstroAF.MessageType.Error, dt.Rows[i].Field<string>("RagioneSociale")));
                }
            }
        }

        private void CheckClienteSelezionato(ImpostaFidoEntity entity, ResultEntity resultEntity)
        {
            // Uses its own database object instead of mdb.
            var db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT IdAnagrafica FROM {0} WHERE IsSelected = 1", entity.ClientiFido.TableName);
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString());
            // When no row has IsSelected = 1, a message is added without any message type being
            // passed.
            if (dt.Rows.Count == 0)
            {
                resultEntity.MessageList.Add(new MessageItem("Nessun cliente selezionato.", -1));
            }

        }
        #endregion

    }
}
