/*
 * Engine for removing rows from the master-data history table STDAnagraficheStorico. Refresh fills
 * a master/detail temp table in which the records are linked to their history rows by
 * IdAnagrafica. Cancella deletes each history row whose IdAnagrafica and IdRiga match a detail row
 * with IsSelected = 1. For any action other than Cancel, CheckEntity adds a warning when no detail
 * row is selected.
 */
namespace Pellarex.Anagrafiche
{
    #region Using Directives.
    using System;
    using System.Text;

    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    using Pellarex.Anagrafiche;
    using Pellarex.Common;
    #endregion

    /// <summary>
    /// Classe CancellazioneStoricizzazioneEngine
    /// </summary>
    public class CancellazioneStoricizzazioneEngine : ActionViewEngineBase
    {
        #region Properties

        /// <summary>
        /// Null when mEntity is not a CancellazioneStoricizzazioneEntity, because of the as cast.
        /// </summary>
        protected CancellazioneStoricizzazioneEntity Entity { get { return mEntity as CancellazioneStoricizzazioneEntity; } }

        #endregion

        #region Ctor

        protected CancellazioneStoricizzazioneEngine(string itemName)
            : base(itemName)
        { 

        }

        #endregion

        #region Protected

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            DataDB db = DataDBFactory.DBCreate();



            switch (actionName)
            {
                case "Refresh":
                    LeggiAnagrafiche(result);
                    break;

                case "Cancella":
                    StringBuilder sql = new StringBuilder();
                    // Joining on both IdAnagrafica and IdRiga removes only the selected history
                    // rows, not every history row of the same record.
                    sql.AppendFormat("DELETE Anagrafiche FROM STDAnagraficheStorico Anagrafiche ");
                    sql.AppendFormat("INNER JOIN {0} Cancellare ", Entity.CancellazioneStoricizzazione.Slave.TableName);
                    sql.AppendFormat("ON Anagrafiche.IdAnagrafica = Cancellare.IdAnagrafica AND Anagrafiche.IdRiga = Cancellare.IdRiga ");
                    sql.AppendFormat("WHERE IsSelected = 1 ");

                    db.ExecuteCommand(sql.ToString());

                    break;

            }

            return result;
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            // Skipped when there is no detail collection or the action is Cancel, so cancelling
            // never needs a selection.
            if (Entity.CancellazioneStoricizzazione != null && action != "Cancel")
            {
                DataDB db = DataDBFactory.DBCreate();
                System.Data.DataTable dt = new System.Data.DataTable();
                StringBuilder cmd = new StringBuilder();
                cmd.AppendFormat("SELECT IdAnagrafica FROM {0} ", Entity.CancellazioneStoricizzazione.Slave.TableName);
                cmd.AppendFormat("WHERE IsSelected = 1 ");
                db.ExecuteRead(dt, cmd.ToString());

                if (dt.Rows.Count <= 0)
                    messageList.Add(new MessageItem("E' necessario selezionare almeno una riga di storicizzazione", -1, MessageType.Warning));
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Lettura Anagrafiche
        /// </summary>
        private void LeggiAnagrafiche(ResultEntity result)
        {
            // The temp table query takes its parameters from the entity's Refresh parameter set.
            DataParameters param = Entity.GetDataParameters("Refresh");


            PropertyRelation rapporto = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Int);

            // Master and detail rows are linked by the IdAnagrafica relation declared just above.
            var anagrafiche = CreateTempTable1NSP<RigaAnagraficaCancellazione, RigaAnagraficaCancellazioneDettaglio>("CancellazioneStoricizzazione", "STDCancellazioneStoricizzazione", param, rapporto, "RagioneSociale", "DataAnagrafica");



            // When no master row matches, only the warning is returned and no grid data is added
            // to the result.
            if (anagrafiche.Master.IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non ci sono Documenti che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));
                return;
            }
            result.Data.Add(anagrafiche);
        }

        #endregion
    }
}
