/*
 * Lets the user list accounting entries through filters and delete the selected ones. "Refresh"
 * loads the candidates into a temp table through a stored procedure. "Cancella" reads the rows
 * marked IsSelected from that table. It deletes each through the ScrittureBilanci card engine, so
 * that engine's own checks and update logic apply. Messages from that engine are prefixed with the
 * entry's details and collected into one result. The list is then reloaded so deleted entries
 * disappear.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class CancellazioneScrittureEngine : ActionViewEngineBase
    {
        protected CancellazioneScrittureEngine(string itemName) : base(itemName)
        {
        }

        protected CancellazioneScrittureEntity Entity => mEntity as CancellazioneScrittureEntity;

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // Unlike the base, a new empty result is used, so nothing returned by the base action
            // is carried over.
            ResultEntity result = new ResultEntity();
            switch (actionName)
            {
                case "Refresh":
                    Refresh(result, false);
                    break;
                case "Cancella":
                    DataDB db = DataDBFactory.DBCreate();
                    StringBuilder sql = new StringBuilder();
                    sql.AppendFormat("SELECT * FROM {0} ", Entity.Scritture.TableName);
                    // Selection is read back from the temp table, where the client has set the
                    // IsSelected flag.
                    sql.AppendFormat("WHERE IsSelected = 1 ");
                    var righeDaCancellare = db.ExecuteRead<System.Collections.Generic.List<RigaScritturaDaCancellare>>(sql.ToString());
                    if (righeDaCancellare.Count == 0)
                    {
                        result.MessageList.Add(new MessageItem("Selezionare almeno una documento da cancellare", -1,
                            MessageType.Error));
                        return result;
                    }

                    // One engine instance is reused, loading each entry in turn by IdScrittura.
                    var scrittureBilanciEngine =CreateEngine<ScrittureBilanciEngine>("ScrittureBilanci");
                    foreach (var riga in righeDaCancellare)
                    {
                        var entityScritturaDaEliminare =
                            scrittureBilanciEngine.ExecuteRead<ScrittureBilanciEntity>(riga.IdScrittura, false);
                        entityScritturaDaEliminare.EntityState = CardEntityState.Deleted;
                        // The update runs only when the deletion checks return no messages.
                        // Otherwise the check messages are reported and that entry is left alone.
                        var messageList = scrittureBilanciEngine.ExecuteCheckEntity();
                        if (messageList.Count == 0)
                        {
                            var esito = scrittureBilanciEngine.ExecuteUpdate();
                            // Messages from one entry do not stop the loop; the remaining selected
                            // entries are still processed.
                            if (!esito.MessageList.IsEmpty)
                            {
                                foreach (var messageItem in esito.MessageList)
                                {
                                    StringBuilder testoMessaggio = new StringBuilder();
                                    testoMessaggio.AppendFormat("Scrittura {0} del periodo {1} - Causale {2}",entityScritturaDaEliminare.Causale,entityScritturaDaEliminare.Periodo,entityScritturaDaEliminare.Causale);
                                    result.MessageList.Add(new MessageItem(testoMessaggio.ToString()+messageItem.Text, -1,
                                        messageItem.Type));
                                }
                            }
                          
                        }
                        else
                        {
                            foreach (var messageItem in messageList)
                            {
                                StringBuilder testoMessaggio = new StringBuilder();
                                testoMessaggio.AppendFormat("Scrittura {0} del periodo {1} - Causale {2}",entityScritturaDaEliminare.Causale,entityScritturaDaEliminare.Periodo,entityScritturaDaEliminare.Causale);
                                result.MessageList.Add(new MessageItem(testoMessaggio.ToString()+messageItem.Text, -1,
                                    messageItem.Type));
                            }
                        }
                    }

                    // Reloads with afterDelete true, so an empty list after deleting everything
                    // gives no "nothing found" error.
                    Refresh(result, true);
                    break;
            }

            return result;
        }

        private ResultEntity Refresh(ResultEntity result, bool afterDelete)
        {
            if (Entity.Scritture != null)
            {
                // The previous temp table is dropped and cleared before the new query, so a failed
                // search leaves Entity.Scritture null.
                DropTempTable(Entity.Scritture);
                Entity.Scritture = null;
            }

            var paramSp = Entity.GetDataParameters("Refresh");
            // Adds the current user name to the filter parameters taken from the entity.
            paramSp.Add(new DataParameter("UserName", DataType.String, UserContext.Current.User));

            TempTable scritture=null;
            scritture = CreateTempTableSP<RigaScritturaDaCancellare>("Scritture", "CNSReadCancellazioneScritture", paramSp,"Periodo,Azienda, Causale");
            
            // An empty result only counts as an error for a user search; after a deletion an empty
            // table is still returned.
            if (scritture.IsEmpty && !afterDelete)
            {
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1,
                    MessageType.Error));
            }
            else
            {
                if ( Entity.Scritture != null)
                {
                    DropTempTable(Entity.Scritture);
                }

                Entity.Scritture = scritture;
                // The new temp table is stored on the entity and also added to result.Data for the
                // client.
                Refresh(Entity.Scritture);
                result.Data.Add(Entity.Scritture);
            }

            return result;
        }
    }
}
