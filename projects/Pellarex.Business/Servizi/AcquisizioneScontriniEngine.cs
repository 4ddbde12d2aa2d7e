/*
 * Runs a receipt-acquisition step. On the "Execute" action it reads one connector configuration
 * row, then calls the connector data layer with a synchronization request whose last-execution
 * date comes from the entity's acquisition date. Read sets that date from the current user
 * context's application date, so Read is expected to run before Action.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Enums = Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class AcquisizioneScontriniEngine : ActionViewEngineBase
    {
        protected AcquisizioneScontriniEngine(string itemName)
            : base(itemName)
        {
        }

        protected AcquisizioneScontriniEntity Entity
        {
            // The cast assumes the base engine stored an AcquisizioneScontriniEntity in mEntity;
            // any other type throws InvalidCastException.
            get { return (AcquisizioneScontriniEntity)mEntity; }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // This replaces any acquisition date loaded by the base read.
            Entity.DataAcquisizione = UserContext.Current.DataApplicazione;

            return mEntity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // The base action runs for every action name, and its result is returned as-is; only
            // "Execute" adds the connector call.
            ResultEntity result = base.Action(actionName);

            if (actionName == "Execute")
            {
                DateTime lastExecution = DateTime.MinValue;
                int frequency = 1;
                string uri = string.Empty;
                GetConfigurazione(ref lastExecution, ref frequency, ref uri);

                // The configured LastExecution is replaced here, so only frequency and uri from
                // configuration reach the request. For example, an acquisition date of 10:00 sends
                // 12:00, and a null date sends DateTime.MinValue.
                lastExecution = DBHelper.IsNullDate(Entity.DataAcquisizione) ? DateTime.MinValue : Entity.DataAcquisizione.AddHours(2);

                DataParameters dp = new DataParameters()
                {
                    new DataParameter("IdRiga", DataType.Int, 8),
                    new DataParameter("TipoSincronizzazione", DataType.Int, Enums.TipoSincronizzazioneConnettoreTilby.OrdiniAggiornatiClessidra),
                    new DataParameter("LastExecution", DataType.Date, lastExecution),
                    new DataParameter("Frequency", DataType.Int, frequency),
                    new DataParameter("OrdinamentoEsecuzione",DataType.Int,8),
                    new DataParameter("URI",DataType.String,uri)
                };
                CreateDataLayer<ConnettoreTilbyDataLayer>("ConnettoreTilbyDataLayer").ExecuteAction(dp);
                
            }

            return result;
        }

        /// <summary>
        /// Reads the fixed row IdConfigurazione 1, IdRiga 8. If no row matches, the caller's
        /// defaults stay unchanged.
        /// </summary>
        private void GetConfigurazione(ref DateTime lastExecution, ref int frequency, ref string uri)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            string query = @"SELECT LastExecution, Frequency, URI FROM STDConfigurazioneConnettoreTilbyRighe 
                           WHERE IdConfigurazione = 1 AND IdRiga = 8 ";
            DataTable dt = new DataTable();
            dataDB.ExecuteRead(dt, query);

            if (dt.Rows.Count > 0)
            {
                if (!DBHelper.IsNullDate(DataTableHelper.GetField<DateTime>(dt.Rows[0], "LastExecution")))
                {
                    lastExecution = DataTableHelper.GetField<DateTime>(dt.Rows[0], "LastExecution");
                }
                else
                {
                    lastExecution = DateTime.MinValue;
                }

                frequency = DataTableHelper.GetField<int>(dt.Rows[0], "Frequency");
                uri = DataTableHelper.GetField<string>(dt.Rows[0], "URI");
            }
        }

    }
}
