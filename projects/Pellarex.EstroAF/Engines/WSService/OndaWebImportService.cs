/*
 * Accepts an XML import request from a web service call, queues the import as a thread pool work
 * item and replies at once with a scheduled message, before the import finishes. The work item
 * passes Item and Xml to CoreEngine.XmlImport. When the result carries errors, or the import
 * throws, SalvaXml stores the XML in AZRIncomingData with an error state and a text log built from
 * the result's messages and data. Exceptions raised while handling a failure are swallowed, so the
 * work item never lets an exception escape.
 */
using Pellarex.EstroAF.Core;
using Newtonsoft.Json;
using System;
using System.Text;

namespace Pellarex.EstroAF.Engines.WSService
{
    public class OndaWebImportService : IWSCustomEngine
    {
        internal OndaWebImportService() { }

        public WSResult ExecuteAction(DataParameters parameters)
        {
            // The lambda captures the parameters collection and reads it only when the work item
            // runs, after ExecuteAction has returned.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                // These are declared outside the try so the catch can still save whatever item,
                // xml and result were set before the failure; each may still be null.
                string xml = null;
                string item = null;
                ResultEntity result = null;
                try
                {
                    CoreEngine engine = new CoreEngine();
                    XmlImportExportEntity parametersEntity = new XmlImportExportEntity();
                    item = Convert.ToString(parameters["Item"].Value);
                    xml = Convert.ToString(parameters["Xml"].Value);
                    parametersEntity.Item = item;
                    parametersEntity.Xml = xml;
                    result = engine.XmlImport(parametersEntity);

                    // A null result is treated as success here; only a result whose message list
                    // reports errors is saved.
                    if(result != null && result.MessageList.HasErrors)
                    {
                        SalvaXml(item, xml, result);
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        // The notification uses the current user context's tenant as seen on the
                        // worker thread; if it fails, saving is still attempted below.
                        AppConfig.InsertNotification(UserContextCore.Current.IdTenant, NotificationCategory.OnlineServices, new TextItem("Importazione Xml da Web", -1), e);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        SalvaXml(item, xml, result);

                    }
                    catch (Exception)
                    {
                    }
                }
            });

            return new WSResult(JsonConvert.SerializeObject(new { Message = "Operazione Schedulata" }));
        }

        /// <summary>
        /// Builds a readable log and an errors-only text from result, then inserts one row in the
        /// error state; with a null result both texts are empty, but the row is still written.
        /// </summary>
        private static void SalvaXml(string item, string xml, ResultEntity result)
        {
            StringBuilder resultDetails = new StringBuilder();
            StringBuilder errors = new StringBuilder();

            if (result != null)
            {
                foreach (MessageItem messageItem in result.MessageList)
                {
                    // Every message is cast to TextItem to read its text; errors go into both
                    // texts, while warnings and any other type go only into the log.
                    switch (messageItem.Type)
                    {
                        case MessageType.Error:
                            {
                                resultDetails.AppendLine(string.Format("Errore: {0}", ((TextItem)messageItem).Text));
                                errors.AppendLine(((TextItem)messageItem).Text);
                                break;
                            }
                        case MessageType.Warning:
                            {
                                resultDetails.AppendLine(string.Format("Warning: {0}", ((TextItem)messageItem).Text));
                                break;
                            }
                        default:
                            {
                                resultDetails.AppendLine(string.Format("Info: {0}", ((TextItem)messageItem).Text));
                                break;
                            }
                    }
                }

                if(result.Data.Contains("FileLog"))
                {
                    var file = result.Data.Get<byte[]>("FileLog");
                    // FileLog holds bytes that are decoded as UTF-8 and appended to the log.
                    resultDetails.AppendLine("Log: " + new string(Encoding.UTF8.GetChars(file)));
                }

                if(result.Data.Contains("PrimaryKeys"))
                {
                    var primaryKeys = result.Data.Get<System.Collections.Generic.List<object>>("PrimaryKeys");

                    // Keys are joined with commas; for example, keys 5 and 7 give "Chiavi
                    // importate: 5, 7".
                    resultDetails.AppendLine("Chiavi importate: " + string.Join(", ", primaryKeys.ToArray()));
                }

                if(result.Data.Contains("MessaggiErrore"))
                {
                    var errorMessages = result.Data.Get<IPagedData1N>("MessaggiErrore");

                    if(errorMessages != null && !errorMessages.Master.IsEmpty)
                    {
                        var db = DataDBFactory.DBCreate();
                        // Brackets are stripped because INFORMATION_SCHEMA holds bare names; the
                        // table is read only if that lookup finds it, with rows ordered by
                        // IDColumn.
                        var tableName = errorMessages.Slave.TableName.Replace("[", "").Replace("]","");
                        var tableExists = db.ExecuteScalar<string>("select TABLE_NAME from INFORMATION_SCHEMA.TABLES where [TABLE_NAME] = @table", new DataParameter("table", DataType.String, tableName));
                        if(!string.IsNullOrEmpty(tableExists))
                        {
                            var tableMessages = new System.Data.DataTable();
                            db.ExecuteRead(tableMessages, string.Format("SELECT [NodoErrore], [TipoErrore], [DescrizioneErrore] FROM [{0}] order by [IDColumn]", tableName));
                            foreach (System.Data.DataRow dr in tableMessages.Rows)
                            {
                                // Each row adds its error type and description to the log.
                                resultDetails.AppendLine("TipoErrore: " + dr.GetField<int>("TipoErrore") + " Errore: " + dr.GetField<string>("DescrizioneErrore"));
                            }
                        }
                    }
                }
            }

            var dataDB = DataDBFactory.DBCreate();
            var menuItem = AppConfig.GetMenuItem(item);
            // When item matches no menu entry, a fixed fallback description is stored instead.
            string description = menuItem != null ? menuItem.Description : "Importazione da web fallita";

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Data", DataType.String, xml));
            parameters.Add(new DataParameter("@DataOperazione", DataType.Date, DateTime.Now));
            parameters.Add(new DataParameter("@Item", DataType.String, item));
            // ImportState is always Error, since both callers reach this method only for failed or
            // error-bearing imports.
            parameters.Add(new DataParameter("@ImportState", DataType.Int, (int)Pellarex.EstroAF.Online.IncomingDataState.Error));
            parameters.Add(new DataParameter("@Description", DataType.String, description));
            parameters.Add(new DataParameter("@ImportLog", DataType.String, resultDetails.ToString()));
            parameters.Add(new DataParameter("@LastError", DataType.String, errors.ToString()));
            // The next ID is the current maximum plus one, so an empty table starts at 1. It is read
            // in the insert itself under UPDLOCK and HOLDLOCK, so two saves never take the same ID.
            dataDB.ExecuteCommand("INSERT INTO [AZRIncomingData]([ID], [Data], [Item], [ImportState], [DataOperazione], [Description], [ImportLog], [LastError]) " +
                "SELECT ISNULL(MAX([ID]), 0) + 1, @Data, @Item, @ImportState, @DataOperazione, @Description, @ImportLog, @LastError FROM [AZRIncomingData] WITH (UPDLOCK, HOLDLOCK)", parameters);
        }
    }
}
