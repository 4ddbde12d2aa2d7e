/*
 * Drives the carrier export screen by action name. Read presets the date range to the current
 * month, and Refresh loads candidate documents into the RigheDocumenti selection table through a
 * stored procedure. Save requires at least one selected row, then loads the category's plug-in and
 * runs its hooks in a fixed order. ComponiMail and InviaMail build and send a mail with
 * Entity.Files attached and then log the export. The selection table's IsSelected column links the
 * steps: it is checked before Save, cleared for rejected documents, and used to stamp exported
 * documents with the log id. Virtual hooks let EsportazioneRitiriEngine reuse the whole flow.
 */
namespace Pellarex.Trasporti
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;
    using System.Data;
using Pellarex.Common;

    /// <summary>
    /// Engine di <B>EsportazioneVettoriEngine</B>
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generato.")]
    public class EsportazioneVettoriEngine :ActionViewEngineBase
    {
        #region Protected Constructors.

        /// <summary>
        /// Costruisce l&#39;Engine di <SEE CREF="EsportazioneVettoriEngine"/>
        /// </summary>
        /// <param name="itemName">Nome descrittore <SEE CREF="BusinessEntityAttribute"/>.</param>
        protected EsportazioneVettoriEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Protected Properties.

        /// <summary>
        /// Entity di borsellino EsportazioneVettoriEntity
        /// </summary>
        protected EsportazioneVettoriEntity Entity
        {
            get
            {
                // Action-view engines keep their entity in mEntity, so Read must assign it before
                // this property is used.
                return (EsportazioneVettoriEntity)this.mEntity;
            }
        }

        #endregion

        /// <summary>
        /// Read
        /// </summary>
        /// <param name="param">parametro generico.</param>
        /// <returns>Entity letta.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "From FrameWork")]
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The base read runs first so these defaults replace whatever it set; an application
            // date of 15 March gives 1 March to 31 March.
            this.mEntity = base.Read(param);
            this.Entity.DallaDataDocumento = DateHelper.FirstDayOfMonth(UserContext.Current.DataApplicazione);
            this.Entity.AllaDataDocumento = DateHelper.LastDayOfTheMonth(UserContext.Current.DataApplicazione);
            this.Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            return this.mEntity;
        }
        /// <summary>
        /// Check Entity
        /// </summary>
        /// <param name="messageList"></param>
        /// <param name="action"></param>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
            // Refresh collects all three date and category errors together instead of stopping at
            // the first one.
            switch (action)
            {
                case "Refresh":
                    if (this.Entity.IdCategoriaVettori == 0)
                    {
                        messageList.Add(new MessageItem($"Impostare una Categoria Vettori.", -1, MessageType.Error));
                    }
                    if (DBHelper.IsNullDate(this.Entity.DallaDataDocumento) || DBHelper.IsNullDate(this.Entity.AllaDataDocumento))
                    {
                        messageList.Add(new MessageItem($"Impostare un intervallo di date per effettuare la ricerca", -1, MessageType.Error));
                    }
                    // A range such as the 31st to the 1st of the same month is rejected here.
                    if (DateTime.Compare(this.Entity.DallaDataDocumento, this.Entity.AllaDataDocumento) > 0)
                    {
                        messageList.Add(new MessageItem($"Impossibile impostare Dalla Data Documento maggiore di Alla Data Documento", -1, MessageType.Error));
                    }
                    break;
                case "Save":
                    // Save is blocked only when no row of the selection table has IsSelected = 1.
                    this.ControllaDocumentiSelezionati(messageList);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Eseguo un're-action verso l'engine.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            // An unknown action name throws NotImplementedException instead of returning an empty
            // result.
            switch (actionName)
            {
                case "Refresh":
                    this.EseguiRefresh(result);
                    break;
                case "Save":
                    this.EseguiEsportazione(result);
                    break;
                case "ComponiMail":
                    // The mail is only built and serialized under the key "mail" here; nothing is
                    // sent until InviaMail.
                    result.Data.Add("mail", SerializeHelper.DataContractSerialize(this.ComponiMailEntity(), false));
                    break;
                case "InviaMail":
                    // The mail is sent first, then the files are logged and the selected documents
                    // are stamped; any log check errors are returned in the result.
                    EseguiInvioMail();
                    result.MessageList.AddRange(InserisciLog(this.Entity.Files));
                    break;
                default:
                    throw new NotImplementedException();
            }

            return result;
        }
        private void EseguiEsportazione(ResultEntity result)
        {
            CategoriaVettori categoriaVettori = AlbeTorTrasporti.GetCategorieVettori(this.AlbeTor, this.Entity.IdCategoriaVettori);
            // For an invalid category nothing runs and the result comes back empty, without a
            // message.
            if (categoriaVettori.IsValid)
            {
                DataDB db = DataDBFactory.DBCreate();
                DataParameters parametersEsecuzione = new DataParameters();
                // Only the name of the selection table is passed, so the data procedure and the
                // plug-in reach the selected rows through it.
                parametersEsecuzione.Add(new DataParameter(@"@TempTableSelezione", DataType.String, this.Entity.RigheDocumenti.TableName));
                EseguiEsportazioneVettoreDLL(db, categoriaVettori, parametersEsecuzione, result);
                // Returns the category's InvioTramiteMail flag under the key InviaMail.
                result.Data.Add("InviaMail", categoriaVettori.InvioTramiteMail);

            }
        }

        protected virtual string GetStoredInvioDati(CategoriaVettori categoriaVettori)
        {
            return categoriaVettori.StoreProcedureLetturaDati;
        }

        private void EseguiRefresh(ResultEntity result)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter(@"@IdCategoriaVettori", DataType.Int, this.Entity.IdCategoriaVettori));
            parameters.Add(new DataParameter(@"@DallaDataDoc", DataType.Date, this.Entity.DallaDataDocumento));
            parameters.Add(new DataParameter(@"@AllaDataDoc", DataType.Date, this.Entity.AllaDataDocumento));
            // The refresh procedure's rows are loaded as RigaSelezioneDocumenti under the name
            // RigheDocumenti, ordered by DataDocumento ascending. Later steps use this table's
            // name to read, deselect and stamp documents.
            result.Data.Add(CreateTempTableSP<RigaSelezioneDocumenti>("RigheDocumenti", GetStoredRefresh(), parameters, "DataDocumento asc"));
        }

        protected virtual string GetStoredRefresh()
        {
            return "TRAGetDocumentiDaInviare";
        }

        private void EseguiInvioMail()
        {
            // Attachments are cleared and the files read again from disk, so repeating InviaMail
            // does not duplicate attachments.
            this.Entity.MailEntity.AttachmentFiles.Clear();
            foreach (string file in this.Entity.Files)
            {
                FileInfo fileInfo = new FileInfo(file);
                this.Entity.MailEntity.AddAttachment(fileInfo.Name, File.ReadAllBytes(file));
            }

            this.Entity.MailEntity.State = EntityState.Modified;

            SendEMail(this.Entity.MailEntity);
        }

        /// <summary>
        /// Saves one log record through the InviiEsportazioneVettori engine, with one row per file
        /// holding its name and full text. Only when the record's check passes is it updated and
        /// are the selected documents stamped with its IdEsportazione. The check messages are
        /// returned either way.
        /// </summary>
        protected virtual MessageList InserisciLog(List<string> files)
        {
            InviiEsportazioneVettoriEngine invioVettoriEngine = this.CreateEngine<InviiEsportazioneVettoriEngine>("InviiEsportazioneVettori");
            InviiEsportazioneVettoriEntity invioVettoriEntity = invioVettoriEngine.ExecuteRead<InviiEsportazioneVettoriEntity>();
            invioVettoriEntity.WarningOff = true;
            invioVettoriEntity.Descrizione = this.GetDescrizioneLogEntity();
            invioVettoriEntity.IdCategoriaVettori = this.Entity.IdCategoriaVettori;
            invioVettoriEntity.DataEsportazione = DateTime.Now;
            // Time is stored as seconds since midnight at minute resolution; for example, 14:35
            // gives 14*3600 + 35*60 = 52500.
            invioVettoriEntity.OraEsportazione = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60;
            foreach (string file in files)
            {
                FileInfo fileInfo = new FileInfo(file);
                RigheEsportazioneVettori righeEsportazione = invioVettoriEntity.InviiEsportazioneVettoriRighe.CreateRow();
                righeEsportazione.Descrizione = fileInfo.Name;
                // Each file's content is stored as text, so the whole file is read into the log
                // row.
                righeEsportazione.ContenutoFile = File.ReadAllText(file);
                righeEsportazione.State = EntityState.Modified;
                invioVettoriEntity.InviiEsportazioneVettoriRighe.Add(righeEsportazione);
            }

            invioVettoriEntity.State = EntityState.Modified;
            MessageList errori = invioVettoriEngine.ExecuteCheckEntity();
            if (!errori.HasErrors)
            {
                invioVettoriEngine.ExecuteUpdate();
                // Stamping runs only after a successful update, so a failed check leaves the
                // documents unstamped.
                this.AggiornaDDT(invioVettoriEntity.IdEsportazione);
            }

            return errori;
        }

        protected virtual void AggiornaDDT(int idEsportazione)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter(@"@IdEsportazioneVettori", DataType.Int, idEsportazione));
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"update T ");
            sb.AppendLine(@"set T.IdEsportazioneVettori = @IdEsportazioneVettori ");
            sb.AppendFormat(@"from {0} T ", this.GetTableNameAggiornaDDT());
            sb.AppendFormat(@"inner join {0} on T.IdDoc = {0}.IdDoc ", this.Entity.RigheDocumenti.TableName);
            sb.AppendLine("where IsSelected = 1");
            db.ExecuteCommand(sb.ToString(), parameters);
        }

        protected virtual string GetTableNameAggiornaDDT()
        {
            return "ATTDocTeste";
        }

        protected virtual string GetDescrizioneLogEntity()
        {
            TextItem text = new TextItem("Esportazione vettore {0} del {1}", -1);
            // Day and month are not zero-padded, so day 5 of month 3 reads "5/3/" followed by the
            // year.
            string data = string.Format("{0}/{1}/{2}", UserContext.Current.DataApplicazione.Day,
                                                        UserContext.Current.DataApplicazione.Month,
                                                        UserContext.Current.DataApplicazione.Year);
            CategoriaVettori categoriaVettori = AlbeTorTrasporti.GetCategorieVettori(this.AlbeTor, this.Entity.IdCategoriaVettori);
            // The category is read again here so the description shows its Descrizione.
            return string.Format(text.Text, categoriaVettori.Descrizione, data);
        }

        protected virtual string GetNomeDLL(CategoriaVettori categoriaVettori)
        {
            return categoriaVettori.NomeDll;
        }

        /// <summary>
        /// Reads the export data if a procedure is set, then creates the plug-in from its qualified
        /// name. It runs OnInit, OnBefore, CheckDocuments, Action and OnAfter in that order. In FTP
        /// mode it then logs the files that the plug-in's Action listed.
        /// </summary>
        protected virtual void EseguiEsportazioneVettoreDLL(DataDB db, CategoriaVettori categoriaVettori, DataParameters parametersEsecuzione, ResultEntity result)
        {
            DataTable datiEsportazioneVettore = new DataTable();

            // Without a data procedure the plug-in receives an empty DataTable.
            if (!string.IsNullOrWhiteSpace(GetStoredInvioDati(categoriaVettori)))
            {
                datiEsportazioneVettore = GetLetturaDatiEsportazione(db, categoriaVettori, parametersEsecuzione);
            }

            string nomeDLL = GetNomeDLL(categoriaVettori);
            // This relies on the "Class, Assembly" form that CategorieVettoriEngine checks on
            // save; a name with no comma makes arr[1] throw IndexOutOfRangeException.
            string[] arr = nomeDLL.Trim().Split(new[] { ',' });
            string className = arr[0].Trim();
            string nameSpace = arr[1].Trim();

            string file = ExtensionPathHelper.GetPath(Convert.ToInt32(UserContext.Current.GetData("IdTenant")));
            string dllPathName = Path.Combine(file, "bin", nameSpace) + ".dll";

            // If the created object does not implement IInvioVettori, the rest of the export is
            // skipped without a message.
            IInvioVettori invioVettori = TypeHelper.Create(nomeDLL) as IInvioVettori;
            if (invioVettori != null)
            {
                EsportazioneVettoriParamEntity esportazioneVettoriParam = GetParametriEsportazioneVettori();
                esportazioneVettoriParam.DocumentiDaInviare = datiEsportazioneVettore;
                esportazioneVettoriParam.Parameters = parametersEsecuzione;
                esportazioneVettoriParam.CategoriaVettori = categoriaVettori;

                invioVettori.OnInit(esportazioneVettoriParam);

                invioVettori.OnBefore();
                // The errors are returned under the key "Errors", and their documents are
                // deselected before Action runs. The selection table already excludes rejected
                // documents when Action and the later stamping run.
                List<RigaEsportazioneVettoriErrore> errori = invioVettori.CheckDocuments();
                result.Data.Add("Errors", errori);
                AggiornaNonEsportati(errori);
                invioVettori.Action(result);
                invioVettori.OnAfter();

                // In FTP mode Action must put a List<string> under the key "filesToSend" for
                // logging to happen; a value of another type gives null and is skipped. In mail
                // mode logging happens in InviaMail instead.
                if(categoriaVettori.InvioTramiteFTP)
                {
                    //Inserisco nella tabella LogEsportazioneVettori
                    List<string> filesToSend = new List<string>();
                    if (result.Data.Contains("filesToSend"))
                    {
                        filesToSend = result.Data["filesToSend"] as List<string>;
                        if (filesToSend != null)
                        {
                            result.MessageList.AddRange(this.InserisciLog(filesToSend));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a literal IN list from the nonzero IdDoc values; errors with IdDoc 12, 0 and 30
        /// give "(12,30)". If no IdDoc is nonzero, no query runs.
        /// </summary>
        protected virtual void AggiornaNonEsportati(List<RigaEsportazioneVettoriErrore> errori)
        {
            var listaDoc = errori.Where(err => err.IdDoc != 0).Select(err => err.IdDoc.ToString());
            string strInClause = string.Format("({0})", string.Join(",", listaDoc));

            if (listaDoc.Count() > 0)
            {
                string sql = "Update " + this.Entity.RigheDocumenti.TableName + " set IsSelected = 0 "
                        + " where IdDoc in " + strInClause;

                DataDB db = DataDBFactory.DBCreate();
                db.ExecuteCommand(sql);
            }
        }

        protected virtual EMailEntity ComponiMailEntity()
        {
            // The mail starts from the base mail. The category's settings replace recipients,
            // subject and HTML body, and every file in Entity.Files is attached.
            EMailEntity mail = base.ExecuteGetMail();
            CategoriaVettori categoriaVettori = AlbeTorTrasporti.GetCategorieVettori(this.AlbeTor, this.Entity.IdCategoriaVettori);
            mail.To = categoriaVettori.MailTo;
            mail.Cc = categoriaVettori.MailCC;
            mail.Subject = categoriaVettori.OggettoMail;
            mail.Html = categoriaVettori.MessaggioMail;
            mail.UserName = UserContext.Current.User;

            foreach (string file in this.Entity.Files)
            {
                FileInfo fileInfo = new FileInfo(file);
                mail.AddAttachment(fileInfo.Name, File.ReadAllBytes(file));
            }

            return mail;
        }

        protected virtual EsportazioneVettoriParamEntity GetParametriEsportazioneVettori()
        {
            // The database name is passed to the plug-in as NomeDitta.
            return new EsportazioneVettoriParamEntity
            {
                NomeDitta = UserContext.Current.DatabaseInfo.DatabaseName
            };
        }

        protected virtual DataTable GetLetturaDatiEsportazione(DataDB db, CategoriaVettori categoriaVettori, DataParameters parametersEsecuzione)
        {
            DataTable datiEsportazioneVettore = new DataTable();

            // This adds to the same parameter collection that is later given to the plug-in, so
            // the plug-in sees @IdCategoriaVettori only when a data procedure is set.
            parametersEsecuzione.Add(new DataParameter("@IdCategoriaVettori", DataType.Int, categoriaVettori.IdCategoriaVettori));
            db.ExecuteStoredProc(datiEsportazioneVettore, this.GetStoredInvioDati(categoriaVettori), parametersEsecuzione);

            return datiEsportazioneVettore;
        }

        protected virtual void ControllaDocumentiSelezionati(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            // A count of zero selected rows adds the error that blocks Save.
            string sqlCheck = string.Format(@"select count(*) from {0} where IsSelected = 1", this.Entity.RigheDocumenti.TableName);
            if (db.ExecuteScalar<int>(sqlCheck, new DataParameters()) == 0)
            {
                messageList.Add(new MessageItem("Selezionare almeno un documento da inviare tramite il Vettore", -1, MessageType.Error));
            }
        }
    }
}
