using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines.Core;
using Pellarex.EstroAF.Engines.Factory;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.Engines
{
    /// <summary>
    /// Classe di base dei motori
    /// </summary>
    public abstract class CommonBusinessBase : ICustomGetEntityDataInfo
    {
        /// <summary>
        /// Built with this engine as invoker, so every data request made through AlbeTor first
        /// passes through CustomizeGetEntityDataInfo.
        /// </summary>
        readonly MinoTroFactory mAlbeTor;
        protected string mItemName = "";

        /// <summary>
        /// Costruttore di base
        /// </summary>
        /// <param name="itemName"></param>
        protected CommonBusinessBase(string itemName)
        {
            mItemName = itemName;
            mAlbeTor = new MinoTroFactory(this);
        }

        /// <summary>
        /// Factory per servizi di interrogazioni multiple
        /// </summary>
        protected MinoTroFactory AlbeTor
        {
            get { return mAlbeTor; }
        }

        /// <summary>
        /// Ottiene l'item della business facility Contatori
        /// </summary>
        /// <param name="tableName">Nome della tabella per la quale si richiede il nuovo valore</param>
        /// <returns>Valore richiesto</returns>
        protected int GetNextCounter(string tableName)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            dataDB.Open();
            int ret = 0;
            DataParameters ps = new DataParameters();
            ps.Add(new DataParameter("@TableName", DataType.String, tableName));
            ps.Add(new DataParameter("@RetValue", DataType.Int, ret, StoredProcedureDirection.Output));
            dataDB.ExecuteStoredProc("SYSGetNextCounter", ps);
            // ps[1] is @RetValue only because of the order of the Add calls above; reordering them
            // would read the table name back instead.
            ret = (int)ps[1].Value;
            dataDB.Close();
            return ret;
        }

        /// <summary>
        /// Crea un motore dall'item desiderato
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <returns></returns>
        protected virtual T CreateEngine<T>(string itemName) where T : CommonBusinessBase
        {
            var engine = EngineFactory.CreateEngine<T>(itemName);
            // Card engines created from here are flagged with CreatedByNoCardEngine; any other
            // engine type is returned unchanged.
            CardEngineBase cardEngine = engine as CardEngineBase;
            if (cardEngine != null)
                cardEngine.CreatedByNoCardEngine = true;
            return engine;
        }

        /// <summary>
        /// Ritorna il datalayer richiesto
        /// </summary>
        /// <typeparam name="T">Classe di DataLayer</typeparam>
        /// <param name="dalName">Nome della risorsa utilizzata dal DataLayer richiesto</param>
        /// <returns></returns>
        protected T CreateDataLayer<T>(string dalName) where T : DataLayerBase
        {
            return DataLayerFactory.CreateDataLayer<T>(mItemName, dalName);
        }

        /// <summary>
        /// Ottiene un riferimento alle informazioni sul menu di invocazione della funzionalità
        /// </summary>
        public MenuItemConfig MenuItemInfo { get; set; }

        /// <summary>
        /// Invia una email
        /// </summary>
        /// <param name="entity">Entity contenente le informazioni necessarie all'invio dell'email</param>
        /// <returns></returns>
        protected ResultEntity SendEMail(EMailEntity entity)
        {
            CoreEngine coreEngine = new CoreEngine();
            return coreEngine.SendEMail(entity);
        }

        #region Gestione E-Mail

        /// <summary>
        /// Ottiene un oggetto email compilato
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// L'email avrà l'HTML vuoto, e verrà utilizzato il Template di sistema predefinito
        /// </remarks>
        public EMailEntity ExecuteGetMail()
        {
            return ExecuteGetMail(0, null);
        }

        /// <summary>
        /// Ottiene un oggetto email compilato
        /// </summary>
        /// <param name="idTemplate">ID del template da utilizzare, 0 = utilizza il template di sistema predefinito</param>
        /// <param name="entity">ID entità da utilizzare per comporre il template, può essere nulla</param>
        /// <returns></returns>
        /// <remarks>
        /// Adesso viene utilizzato anche il Database predefinito dell'utente
        /// </remarks>
        public EMailEntity ExecuteGetMail(int idTemplate, AbstractBindableEntity entity = null)
        {
            var uentity = AppConfig.GetUser(UserContextCore.Current.User);

            EMailEntity mail = new EMailEntity()
            {
                EMailKey = Guid.NewGuid().ToString(),
                EmailState = EMailState.Waiting,
                InsertDate = DateTime.Now,
                IsEmailServiceActive = this.IsEmailServiceActive(),
                EmailLayout = this.GetDBSourceEmailLayout(),
                UseGenericTemplate = false,
            };

            // The template sets Html before the signature is added, so the signature always lands
            // after the template text.
            FillMailEntity2(mail, idTemplate, entity);

            // A signature entry for the current DBSource wins even when it is empty; in that case
            // nothing is appended and the user's general Sign is not used.
            var userEmailInfo = uentity.UserEmailForDbSources.FirstOrDefault(x => x.DBSource == UserContextCore.Current.DatabaseInfo.DBSource);
            if (userEmailInfo != null)
                mail.Html = this.AppendSignature(mail, userEmailInfo.Signature);
            else if (!string.IsNullOrEmpty(uentity.Sign))
                mail.Html = this.AppendSignature(mail, uentity.Sign);
            return mail;
        }

        private string AppendSignature(EMailEntity entity, string signature)
        {
            //se è HTML, dovrebbe contenere html, head, body , ma noi prendiamo soltanto il Body
            if (!string.IsNullOrEmpty(signature))
            {
                string toApply = signature;
                // Only the body content of a full HTML signature is kept. Singleline lets the
                // match span lines, and a body tag with attributes does not match, so the whole
                // signature is used then.
                var match = Regex.Match(signature, "<body>(?<theBody>.*)<\\/body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (match.Success)
                    toApply = match.Groups["theBody"].Value;
                if (Regex.Match(entity.Html, "<body>(?<theBody>.*)<\\/body>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Success)
                {
                    // Rewrites the closing tag in lower case so the case-sensitive string Replace
                    // below finds it; "</BODY>" becomes "</body>". Every closing body tag gets the
                    // signature.
                    var newValue = Regex.Replace(entity.Html, "\\<\\/body\\>", "</body>", RegexOptions.IgnoreCase);
                    entity.Html = newValue.Replace("</body>", "<br/> " + toApply + "</body>");
                }
                else
                    entity.Html = entity.Html + "<br/>" + toApply;
            }
            return entity.Html;
        }

        /// <summary>
        /// Ritorna il Layout legato al DBSource in uso
        /// </summary>
        /// <returns></returns>
        private string GetDBSourceEmailLayout()
        {
            return UserContext.Current.DatabaseInfo.EmailLayout;
        }

        /// <summary>
        /// Riempie un'entity Email con i valori presi dal template selezionato
        /// </summary>
        /// <param name="mail">Entity da compilare con i valori del template</param>
        /// <param name="idTemplate">ID del template da utilizzare</param>
        /// <param name="entity">Entità da utilizzare per comporre il template</param>
        private void FillMailEntity2(EMailEntity mail, int idTemplate, AbstractBindableEntity entity)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataTable dtMail = new DataTable();
            DataRow rowMail = this.ReadTemplateDataRow(db, mItemName, idTemplate);

            mail.Subject = rowMail.GetField<string>("oggetto");
            mail.Html = rowMail.GetField<string>("testo");
            mail.DelayDate = DBHelper.NullDateValue;
            // idtemplate is read from the row, not taken from the argument, because idTemplate 0
            // resolves to some other template.
            mail.idTemplate = rowMail.GetField<int>("idtemplate");
            mail.TemplateName = rowMail.GetField<string>("TemplateName");
            mail.MailType = rowMail.GetField<MailType>("TipoMail");
            // The comparison ignores case, so "Root" and "ROOT" both mark a generic template.
            mail.UseGenericTemplate = rowMail.GetField<string>("ItemName").ToLower() == "root";

            // Must follow the idtemplate assignment, since the attachment query filters on
            // mail.idTemplate.
            AddTemplateAttachments(db, mail);

            var reportEntity = entity as AbstractReportEntity;
            // Only report entities contribute default DMS attachments.
            if (reportEntity != null)
                AddDefaultCardAttachments(mail, reportEntity);

            // fase 2: cerchiamo di mettere "Reply To" e "Bcc"
            var prm = new DataParameters();
            // Reply-To and BCC depend on the mail type, which comes from the template row, so this
            // step must follow the template read.
            prm.Add(new DataParameter("EmailType", DataType.Int, mail.MailType));
            var mailSettings = this.AlbeTor.GetEntityDataInfo<MailSettingsEDI>("DBSourceMailSettings", prm);
            mail.ReplyTo = mailSettings.ReplyTo;
            mail.Bcc = mailSettings.BCCEmail;

            // The provider runs last, so it can override anything set above, including ReplyTo and
            // Bcc.
            IFillMailProvider provider = GetFillMailProvider();
            if (provider != null)
                provider.Fill(mail);
        }

        /// <summary>
        /// Lookup order: an explicit id, or an error if it is missing; otherwise the item's
        /// template for the current user, then the item default, then any item template; with no
        /// item template, the default Root template, or an error.
        /// </summary>
        private DataRow ReadTemplateDataRow(DataDB db, string itemName, int idTemplate)
        {
            var prms = new DataParameters();
            prms.Add(new DataParameter("itemName", DataType.String, itemName));
            prms.Add(new DataParameter("idTemplate", DataType.Int, idTemplate));

            var dtMail = new DataTable();
            if (idTemplate != 0)
            {
                db.ExecuteRead(dtMail, "select * from SysMailTemplate where idtemplate = @idTemplate", prms);
                if (dtMail.Rows.Count == 0)
                    throw new Exception((new TextItem("Generazione mail: manca il template con id = {0}", -1, idTemplate.ToString()).Text));
            }
            else
            {
                if (!string.IsNullOrEmpty(itemName))
                {
                    db.ExecuteRead(dtMail, "select * from SysMailTemplate where itemName = @itemName", prms);
                    if (dtMail.Rows.Count == 0)
                        return this.ReadTemplateDataRow(db, null, 0);
                    else
                    {
                        // Quotes are doubled so a user name with an apostrophe stays one string
                        // literal in the filter; a null user matches only rows with an empty
                        // UtenteLogin.
                        dtMail.DefaultView.RowFilter = "UtenteLogin = '" + (UserContext.Current.User ?? "").Replace("'", "''") + "'";
                        if (dtMail.DefaultView.Count > 0)
                            return dtMail.DefaultView[0].Row;
                        else
                        {
                            dtMail.DefaultView.RowFilter = "IsDefault <> 0";
                            if (dtMail.DefaultView.Count != 0)
                                return dtMail.DefaultView[0].Row;
                            else
                                return dtMail.Rows[0];
                        }
                    }
                }
                else
                {
                    db.ExecuteRead(dtMail, "select * from SysMailTemplate where itemName = 'Root' and IsDefault <> 0", prms);
                    if (dtMail.Rows.Count == 0)
                        throw new Exception((new TextItem("Generazione mail: manca il template richiesto", -1).Text));
                }
            }
            // Reached only from the explicit-id and Root branches, which have both checked that a
            // row exists.
            return dtMail.Rows[0];
        }

        private void AddTemplateAttachments(DataDB db, EMailEntity mail)
        {
            var prm = new DataParameters();
            prm.Add(new DataParameter("IdTemplate", "IdTemplate", "a", DataType.Int, Operator.Equal, mail.idTemplate));

            var attachments = db.ExecuteRead<List<TemplateEMailFile>>(@"
                select a.IdTemplate, a.IdRiga, a.Name, a.Size
                from SysMailTemplateAttachments a
                where a.IdTemplate = @IdTemplate
            ", prm);
            foreach (var attachment in attachments)
                mail.AddAttachment(attachment);

            if (UserContextCore.Current.IsModuleActive(92))
            {
                // CodGroup joins the same parameter set, so the generated WHERE filters on both
                // the template id and the user's groups. Only documents whose class security
                // allows viewing to one of those groups are attached.
                prm.Add(new DataParameter("CodGroup", "CodGroup", "s", DataType.String, Operator.In, GetUserGroups()));
                var docinfos = db.ExecuteRead<List<DMSDocInfo>>(@"
                    select d.*
                    from SysMailTemplateDMSAttachments a
                    inner join DMSDocInfo d on d.IdDoc = a.IdDoc
                    inner join DMSClassi c on c.IdClasse = d.IdClasse
                    inner join DMSClassiSicurezza s ON s.IdClasse = c.IdClasse
                    where " + DataParametersConverter.ToDbWhereStatement(prm) + @"
                    and s.Visualizzazione = 1
                ", prm);

                foreach (var dinfo in docinfos)
                    mail.AddAttachment(new DMSEMailFile(dinfo));
            }
        }

        private string[] GetUserGroups()
        {
            var ids = UserContext.Current.GetData("GroupList") as string;
            // GroupList is a semicolon-separated string; "A;B" gives { "A", "B" }.
            return ids.Split(';');
        }

        private void AddDefaultCardAttachments(EMailEntity mail, AbstractReportEntity reportEntity)
        {
            // Gated on the same module as the DMS template attachments.
            if (!UserContextCore.Current.IsModuleActive(92))
                return;

            var report = reportEntity.DmsReportAttachment();
            if (report == null)
                return;

            var dms = new DMSEngineCore();
            var attachments = dms.ReadDocumentAttachment(report.ItemName, report.PkLink);
            // Only documents flagged AttachToEmailByDefault are attached.
            foreach (var dinfo in attachments.DocInfoList.Where(d => d.AttachToEmailByDefault))
                mail.AddAttachment(new DMSEMailFile(dinfo));
        }

        /// <summary>
        /// Ritorna un motore di compilazione parametri del MAIL 
        /// </summary>
        /// <returns></returns>
        protected virtual IFillMailProvider GetFillMailProvider()
        {
            return null;
        }

        /// <summary>
        /// Riempie un'entity email
        /// </summary>
        /// <param name="mail">Entity da compilare</param>
        /// <param name="idTemplate">Id del template da utilizzare</param>
        /// <remarks>
        /// Versione DEPRECATA
        /// </remarks>
        [Obsolete("Non più supportata dalla 2.2. Utilizzare override di GetFillMailProvider", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void FillMailEntity(EMailEntity mail, int idTemplate)
        {
        }

        #endregion

        /// <summary>
        /// Ritorna se e' attivo il servizio di spedizione mail
        /// </summary>
        public bool IsEmailServiceActive()
        {
            return AppConfig.IsEmailServiceActive();
        }

        /// <summary>
        /// Ritorna se e' attivo il servizio agent
        /// </summary>
        public bool IsAgentActive()
        {
            return AppConfig.IsAgentActive();
        }

        #region Gestione Recent

        /// <summary>
        /// Aggiorna la lista degli elementi proposti in recente per l'utente corrente
        /// </summary>
        /// <param name="itemName">item dell'engine invocato</param>
        /// <param name="pkValue">Valore della chiave dell'anagrafica</param>
        /// <param name="isNumeric">True = La PK è numerica, false = la PK non è numerica</param>
        internal virtual void UpdateRecents(string itemName, string pkValue, bool isNumeric)
        {
            // non salviamo i recents se è in modalita' configuratore
            if (UserContext.Current.ExistData("IsConfigurator"))
                return;

            // At most five recents are kept per user and item.
            int maxNumberRecents = 5;
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@UserName", DataType.String, UserContextCore.Current.User));
            pars.Add(new DataParameter("@Item", DataType.String, itemName));
            DataTable tabRecents = new DataTable();
            db.ExecuteRead(tabRecents, "SELECT * FROM [SysUserRecents] WHERE [UserName] = @UserName AND [Item] = @Item Order by [LastAccess] DESC", pars);

            // A record that is already listed only gets its timestamp refreshed, so no duplicate
            // rows are created.
            var rowTochange = tabRecents.Rows.Cast<DataRow>().FirstOrDefault(a => a.Field<string>("PkValue") == pkValue);
            if (rowTochange != null)
                rowTochange["LastAccess"] = DateTime.Now;
            else
            {
                DataRow newRow = tabRecents.NewRow();
                newRow["UserName"] = UserContext.Current.User;
                newRow["Item"] = itemName;
                newRow["PkValue"] = pkValue;
                newRow["IsNumeric"] = isNumeric;
                newRow["LastAccess"] = DateTime.Now;
                tabRecents.Rows.Add(newRow);
            }
            DataView dv = tabRecents.AsDataView();
            // Sorting after the update puts the touched or new row first, so Skip drops only older
            // ones. With five stored rows and a new record, the sixth and oldest row is deleted.
            dv.Sort = "LastAccess DESC";
            // ToList materializes the rows before Delete, which takes deleted rows out of the view
            // while it is being enumerated.
            dv.OfType<DataRowView>().Skip(maxNumberRecents).ToList().ForEach(a => a.Delete());

            // Writes the inserted, modified and deleted rows back in one call.
            db.ExecuteUpdate(tabRecents, "SELECT * FROM [SysUserRecents] WHERE [UserName] = @UserName AND [Item] = @Item", pars);
        }

        protected void RemoveRecents(DataDB db, string itemName, string pkValue)
        {
            // non salviamo i recents se è in modalita' configuratore
            if (!UserContext.Current.ExistData("IsConfigurator"))
            {
                DataParameters pars = new DataParameters();
                pars.Add(new DataParameter("@UserName", DataType.String, UserContextCore.Current.User));
                pars.Add(new DataParameter("@Item", DataType.String, itemName));
                pars.Add(new DataParameter("@PkValue", DataType.String, pkValue));
                DataTable tabRecents = new DataTable();
                // Runs on the caller's database object, so it shares whatever connection the
                // caller uses.
                db.ExecuteRead(tabRecents, "DELETE FROM [SysUserRecents] WHERE [UserName] = @UserName AND [Item] = @Item AND [PkValue] = @PkValue", pars);
            }
        }

        /// <summary>
        /// Ritorna la lista dei record che per i quali l'utente corrente ha richiamato la card, in ordine di recency 
        /// </summary>
        /// <returns>Lista di <see cref="RecentItem"/></returns>
        public List<RecentItem> ReadRecents()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@UserName", DataType.String, UserContextCore.Current.User));
            pars.Add(new DataParameter("@Item", DataType.String, mItemName));
            DataTable tabRecents = new DataTable();
            db.ExecuteRead(tabRecents, "SELECT * FROM [SysUserRecents] WHERE [UserName] = @UserName AND [Item] = @Item Order by [LastAccess] DESC", pars);

            var recents = new List<RecentItem>();
            foreach (DataRow r in tabRecents.Rows)
            {
                var recentItem = new RecentItem();
                recentItem.Item = mItemName;
                recentItem.PkValue = r.GetField<string>("PkValue");
                recentItem.IsNumeric = r.GetField<bool>("IsNumeric");
                recentItem.LastAccess = r.GetField<DateTime>("LastAccess");
                // Descriptions stay null here; an OnReadRecents override can fill them.
                recentItem.Descriptions = null;
                recents.Add(recentItem);
            }

            // The hook receives the list newest first and may change it before it is returned.
            OnReadRecents(recents);

            return recents;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void OnReadRecents(List<RecentItem> recents)
        {
        }
        #endregion

        #region Gestione Timeline

        /// <summary>
        /// Aggiunge un nuovo evento alla timeline del record specificato
        /// </summary>
        /// <param name="itemName">Identificativo dell'item/item</param>
        /// <param name="pkValue">Pk del record</param>
        /// <param name="userName">Utente che ha prodotto l'evento</param>
        /// <param name="htmlContent">Contenuto</param>
        /// <param name="db">Database opzionale sul quale agire</param>
        /// <remarks>
        /// Non viene generate la notifica all'utente
        /// </remarks>
        protected void AppendTimelineEvent(string itemName, object pkValue, string userName, string htmlContent, DataDB db = null)
        {
            var cardConfig = AppConfig.GetCardEngineConfig(itemName);
            // When the timeline is disabled for the item, nothing is written.
            if (!cardConfig.TimelineEnabled)
                return;

            // A new database object is created only when the caller passes none.
            db = db ?? DataDBFactory.DBCreate();

            var entity = new SysTimelineEventEntity() { ItemName = itemName, PkValue = pkValue.ToString(), UserName = userName, HtmlContent = htmlContent };

            var DAL = new SysTimelineDAL();
            DAL.AppendTimelineEvent(db, entity);
        }
        #endregion

        #region EDICache
        [Obsolete("Non più utilizzato dalla versione 3.0, utilizzare attributo EDICachable", true)]
        protected void ClearCachedEDIWithParameters()
        {
        }

        /// <summary>
        /// Fa il clear della cache dell'EDI specificato
        /// </summary>
        /// <param name="itemName">Nome dell'edi sul quale fare il clear della chache</param>
        protected void ClearEDICache(string itemName)
        {
            // Only the entries for this name are removed; the rest of the cache stays.
            EDIProviderCacheStorage.Instance.Remove(itemName);
        }

        /// <summary>
        /// Fa il clear di tutta la cache dell'ediprovider
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void ClearEDICacheAll()
        {
            // The clear runs on a thread-pool thread, so this method returns before the cache is
            // empty and an immediate read can still hit old entries.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                EDIProviderCacheStorage.Instance.Clear();
            });
        } 
        #endregion

        #region ICustomGetEntityDataInfo
        /// <summary>
        /// Explicit implementation that forwards to a protected virtual method, so subclasses
        /// customize requests without exposing the interface member.
        /// </summary>
        void ICustomGetEntityDataInfo.OnCustomizeGetEntityDataInfo(string entityName, CustomGetEdiOptions options)
        {
            this.CustomizeGetEntityDataInfo(entityName, options);
        }

        protected virtual void CustomizeGetEntityDataInfo(string entityName, CustomGetEdiOptions options)
        {
        }
        #endregion ICustomGetEntityDataInfo

    }
}
