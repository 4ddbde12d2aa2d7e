/*
 * Loads, checks and saves a user of the current tenant together with its security row, properties,
 * group memberships, e-mail settings and allowed DB sources. The read paths fill the entity
 * through the base class, decode the stored passwords and attach the related lists. PrepareUpdate
 * encodes the passwords again and prunes rows before Update writes. Update deletes and reinserts:
 * DeleteOldData clears every child table for the user, SetIDTenant stamps each child row as Added,
 * and the lists are written again. CheckUpdate adds messages about mixing Locked and unlocked
 * groups and about SMTP credentials on DB sources that use OAuth2.
 */
namespace Configurator
{
    #region usings

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.License;
    #endregion

    public class UsersEngine : CommonEngineBase
    {
        private UsersEngine(string itemName) : base(itemName) { }


        public UsersEntity Entity => (UsersEntity)this.mBusinessEntity;

        #region read/update

        protected override AbstractCardEntity Read()
        {
            // Controllo diritti utente per operazioni su questa entita'
            CheckSecurityFlag();

            // Leggo il tracciato della tabella
            base.Read();

            // Only tenant 1 counts as not multi-tenant; the flag is passed as the IsMultiTenant
            // parameter to the ParametriEstro lookup.
            var isMultiTenant = false;

            if (UserContextCore.Current.IdTenant != 1)
                isMultiTenant = true;

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultiTenant));
            ParametriBelveNor parametri = AlbeTor.GetEntityDataInfo<ParametriBelveNor>(
                "ParametriEstro", parameters);

            // Security applies only when both the LeggeSicurezza parameter and the user context's
            // SecurityEnabled are true.
            Entity.ApplySecurity = parametri.LeggeSicurezza && UserContextCore.Current.SecurityEnabled;

            // A new user belongs to no group yet, so every group of the tenant is offered as
            // available.
            Entity.RowsVacantGroups = GetGruppiResiduiInNuovo();
            // The list is built against whatever Entity.UserName holds at this point; DB sources
            // with no matching UserDBsources row come back unselected.
            Entity.AvaiableDBSources = ReadAvaiableDBSources();
            Entity.TFAEnabled = false;

            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // Controllo diritti utente per operazioni su questa entita'
            CheckSecurityFlag();

            base.Read(pkValue, onlyBrowsing);

            // The primary key is the user name; it is written back onto the entity so every query
            // below filters by it.
            Entity.UserName = (string)pkValue;
            // Passwords are stored encoded and are decoded here for editing; PrepareUpdate encodes
            // them again before writing. PasswordConfirm and PasswordOld start equal to the stored
            // password.
            Entity.Password = Base64Helper.Decrypt(Entity.Password);
            Entity.PasswordConfirm = Entity.Password;
            Entity.PasswordOld = Entity.Password;
            Entity.DBPassword = Base64Helper.Decrypt(Entity.DBPassword);
            // GooglePassword is kept only when a GoogleID is set; otherwise it is cleared rather
            // than decoded. PrepareUpdate applies the same rule.
            if(string.IsNullOrEmpty(Entity.GoogleID))
                Entity.GooglePassword = null;
            else Entity.GooglePassword = Base64Helper.Decrypt(Entity.GooglePassword);

            var isMultiTenant = false;

            if (UserContextCore.Current.IdTenant != 1)
                isMultiTenant = true;

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultiTenant));
            ParametriBelveNor parametri = AlbeTor.GetEntityDataInfo<ParametriBelveNor>(
                "ParametriEstro", parameters);

            Entity.ApplySecurity = parametri.LeggeSicurezza && UserContextCore.Current.SecurityEnabled;

            // Only the groups the user does not already belong to are offered as available.
            Entity.RowsVacantGroups = GetGruppiResidui(Entity.UserName);
            Entity.AvaiableDBSources = ReadAvaiableDBSources();
            Entity.UserEmails = GetUserEmails(Entity.UserName);

            // The same tenant and user parameters serve the three queries below.
            var p = new DataParameters();
            p.Add(new DataParameter("@IDTenant", DataType.Decimal, UserContextCore.Current.IdTenant));
            p.Add(new DataParameter("@UserName", DataType.String, Entity.UserName));

            var parms = p;
            //userSecurity
            string query = "SELECT * FROM  UserSecurity WHERE UserName = @UserName AND IDTenant = @IDTenant ";
            Entity.UserSecurity = GetDataDB().ExecuteRead<UserSecurity>(query, parms);
            // A user with no UserSecurity row gets an empty object, so SetIDTenant and
            // PrepareUpdate can set its fields without a null check.
            if (Entity.UserSecurity == null)
                Entity.UserSecurity = new UserSecurity();

            // Properties
            query = "SELECT * FROM  UserProperties WHERE UserName = @UserName AND IDTenant = @IDTenant ";
            Entity.RowsProperties = GetDataDB().ExecuteRead<ObservableList<RowProperty>>(query, parms);

            //Gruppi
            query = "SELECT * FROM Groups INNER JOIN UserGroups on Groups.CodGroup = UserGroups.CodGroup and Groups.IDTenant = UserGroups.IDTenant WHERE UserName = @UserName AND Groups.IDTenant = @IDTenant ";
            // The join matches both CodGroup and IDTenant, so a group code shared by another
            // tenant does not bring in that tenant's memberships.
            Entity.RowGroups = GetDataDB().ExecuteRead<ObservableList<RowGroup>>(query, parms);

            // The signature text is not shown in the list; a fixed marker shows that one exists.
            // Entries without a signature keep SignatureOnDisplay unchanged.
            foreach (var item in Entity.UserEmails)
            {
                if (!string.IsNullOrEmpty(item.Signature))
                {
                    item.SignatureOnDisplay = "Firma presente";
                }
            }

            return Entity;
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            // Se sono in delete, non modifico, cancello direttamente i gruppi che sono di tipo New
            Entity.RowGroups.Where(a => a.State == EntityState.Detached || a.State == EntityState.Deleted).ToList().ForEach(a =>
            {
                Entity.RowGroups.Remove(a);
            });

            // Se sono in delete, non modifico, cancello direttamente le properties che sono di tipo New
            Entity.RowsProperties.Where(a => a.State == EntityState.Detached || a.State == EntityState.Deleted).ToList().ForEach(a =>
            {
                Entity.RowsProperties.Remove(a);
            });

            var p = new DataParameters();
            p.Add(new DataParameter("@IDTenant", DataType.Decimal, UserContextCore.Current.IdTenant));
            p.Add(new DataParameter("@UserName", DataType.String, Entity.UserName));

            var parms = p;
            // Reads the stored password, with NULL or a missing row treated as an empty string, to
            // compare it with the edited value.
            var passwordOld = GetDataDB().ExecuteScalar("select isnull(Password, '') as Password from Users where UserName = @UserName and IDTenant = @IDTenant ", parms)?.ToString() ?? string.Empty;

            // PasswordChangeDate moves to now only when the decoded stored password differs from
            // the edited plain text. For example, a stored encoding of "abc" and an edited "abc"
            // leave the date unchanged.
            if (!Base64Helper.Decrypt(passwordOld).Equals(Entity.Password))
                Entity.PasswordChangeDate = DateTime.Now;

            // A new user's access date starts equal to its password change date.
            if (Entity.EntityState == CardEntityState.Added)
                Entity.UserAccessDate = Entity.PasswordChangeDate;

            // Encoding must come after the comparison above, which needs the plain-text value.
            Entity.Password = Base64Helper.Encrypt(Entity.Password);
            Entity.DBPassword = Base64Helper.Encrypt(Entity.DBPassword);

            if(string.IsNullOrEmpty(Entity.GoogleID))
                Entity.GooglePassword = null;
            else Entity.GooglePassword = Base64Helper.Encrypt(Entity.GooglePassword);

            // Any modified record loses its Predefined flag.
            if (Entity.State == EntityState.Modified)
                Entity.Predefined = false;

            // The security row is always marked Added, because Update deletes the user's
            // UserSecurity row before writing this one.
            Entity.UserSecurity.State = EntityState.Added;
        }

        /// <summary>
        /// Deletes the user's rows for the current tenant from UserSecurity, UserProperties,
        /// UserGroups, UserDbsources and UserEmails, and from Users only when deleteTesta is true.
        /// Update passes false for add and modify, where the Users row is written afterwards, and
        /// true for delete. Every command runs on the db passed by the caller.
        /// </summary>
        private void DeleteOldData(DataDB db, bool deleteTesta)
        {
            #region delete testa and all relations

            var p = new DataParameters();
            p.Add(new DataParameter("@IDTenant", DataType.Decimal, UserContextCore.Current.IdTenant));
            p.Add(new DataParameter("@UserName", DataType.String, Entity.UserName));

            var parms = p;

            var deleteQuery = new System.Text.StringBuilder();

            if (deleteTesta)
            {
                deleteQuery.Clear();
                deleteQuery.Append("DELETE FROM Users ");
                deleteQuery.Append("where IDTenant = @IDTenant ");
                deleteQuery.Append("AND UserName = @UserName ");

                db.ExecuteCommand(deleteQuery.ToString(), parms);
            }

            // Elimino UserSecurity
            deleteQuery.Clear();
            deleteQuery.Append("DELETE FROM UserSecurity ");
            deleteQuery.Append("where IDTenant = @IDTenant ");
            deleteQuery.Append("AND UserName = @UserName ");

            db.ExecuteCommand(deleteQuery.ToString(), parms);

            // Elimino RowProperty
            deleteQuery.Clear();
            deleteQuery.Append("DELETE FROM UserProperties ");
            deleteQuery.Append("where IDTenant = @IDTenant ");
            deleteQuery.Append("AND UserName = @UserName ");

            db.ExecuteCommand(deleteQuery.ToString(), parms);

            // Elimino RowGroup
            deleteQuery.Clear();
            deleteQuery.Append("DELETE FROM UserGroups ");
            deleteQuery.Append("where IDTenant = @IDTenant ");
            deleteQuery.Append("AND UserName = @UserName ");

            db.ExecuteCommand(deleteQuery.ToString(), parms);

            // Elimino RowDBSources
            deleteQuery.Clear();
            deleteQuery.Append("DELETE FROM UserDbsources ");
            deleteQuery.Append("WHERE UserName = @UserName ");
            deleteQuery.Append("AND IDTenant = @IDTenant");

            db.ExecuteCommand(deleteQuery.ToString(), parms);

            // UserEmails is cleared as well; SetIDTenant then marks every e-mail row Added so that
            // all of them are inserted again.
            db.ExecuteCommand("DELETE FROM UserEmails WHERE UserName = @UserName AND IDTenant = @IDTenant", parms);
            #endregion
        }

        /// <summary>
        /// Stamps the current tenant and the user name on the entity and on every child row, and
        /// marks group, property and e-mail rows Added. This is needed because DeleteOldData has
        /// just removed their stored rows, so each one must be inserted again, including rows that
        /// did not change.
        /// </summary>
        private void SetIDTenant()
        {
            Entity.IDTenant = UserContextCore.Current.IdTenant;

            foreach (var rows in Entity.RowGroups)
            {
                rows.IDTenant = UserContextCore.Current.IdTenant;
                rows.UserName = Entity.UserName;
                rows.State = EntityState.Added;
            }

            foreach (var rows in Entity.RowsProperties)
            {
                rows.IDTenant = UserContextCore.Current.IdTenant;
                rows.UserName = Entity.UserName;
                rows.State = EntityState.Added;
            }

            foreach (var item in Entity.UserEmails)
            {
                item.IDTenant = UserContextCore.Current.IdTenant;
                item.UserName = Entity.UserName;
                item.State = EntityState.Added;
            }

            // UserSecurity only gets its keys here; PrepareUpdate has already set its Added state.
            Entity.UserSecurity.IDTenant = Entity.IDTenant;
            Entity.UserSecurity.UserName = Entity.UserName;
        }

        protected override void Update(DataDB db)
        {
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    // Children are deleted first and then rebuilt from the entity's lists, so
                    // those lists must hold the complete new content; anything missing from them
                    // is lost.
                    DeleteOldData(db, false);

                    // Aggiorno tenant entità
                    SetIDTenant();

                    // The card state decides whether the Users row is inserted or updated.
                    Entity.State = (Entity.EntityState == CardEntityState.Added ? EntityState.Added : EntityState.Modified);
                    // The select limits the target to the current tenant's Users rows.
                    db.ExecuteUpdate(Entity, "Select * from Users where [IdTenant] = "+ UserContextCore.Current.IdTenant.ToString());

                    db.ExecuteUpdate(Entity.UserSecurity, "SELECT * FROM UserSecurity");
                    db.ExecuteUpdate(Entity.RowsProperties, "SELECT * FROM UserProperties");
                    db.ExecuteUpdate(Entity.RowGroups, "SELECT * FROM UserGroups");
                    db.ExecuteUpdate(Entity.UserEmails, "SELECT * FROM UserEmails");
                    // Only DB sources marked Selected are inserted. All UserDbsources rows were
                    // deleted above, so clearing a selection removes the user's access to that
                    // source.
                    var dbList = Entity.AvaiableDBSources.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).ToList();
                    dbList.ForEach(a =>
                    {
                        a.State = Pellarex.EstroAF.EntityState.Added;
                        a.UserName = Entity.UserName;
                        a.IDTenant = UserContextCore.Current.IdTenant;
                    });

                    db.ExecuteUpdate(dbList, "SELECT * FROM UserDBsources");

                    //cancellao anche la cache so il password è stata cambiata
                    if(Entity.PasswordChanged)
                        CacheManager.Clear();
                    break;
                case CardEntityState.Deleted:
                    // For a deletion DeleteOldData also removes the Users row, together with every
                    // related row.
                    DeleteOldData(db, true);
                    db.ExecuteUpdate(Entity, "Select * from Users");
                    break;
            }
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            // Leggo le info dal tracciato della tabella
            base.ReadFromTemplate(templateName);

            var isMultiTenant = false;

            if (UserContextCore.Current.IdTenant != 1)
                isMultiTenant = true;

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultiTenant));
            // The same security rule as the read paths; no related lists are loaded for a
            // template.
            ParametriBelveNor parametri = AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", parameters);
            Entity.ApplySecurity = parametri.LeggeSicurezza && UserContextCore.Current.SecurityEnabled;

            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            // The base result replaces mBusinessEntity, so Entity below refers to the returned
            // object.
            mBusinessEntity = base.ReadFromEntity(entity);
            var isMultiTenant = false;

            if (UserContextCore.Current.IdTenant != 1)
                isMultiTenant = true;

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultiTenant));
            ParametriBelveNor parametri = AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", parameters);
            Entity.ApplySecurity = parametri.LeggeSicurezza && UserContextCore.Current.SecurityEnabled;

            // Both passwords are cleared and TFA is switched off, so credentials never carry over
            // from the source entity.
            Entity.DBPassword = string.Empty;
            Entity.Password = string.Empty;
            Entity.TFAEnabled = false;

            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            LicenseReader.GetLicenseEntry();

            // Groups and mail settings are read through the AppConfig connection.
            var db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
            var inSelection = new StringBuilder();
            var codGroups = new List<object>();
            // CONTROLLO SELEZIONE GRUPPI
            // CONTROLLO GRUPPI PREDEFINITI E PERSONALIZZATI
            Entity.RowGroups.ToList().ForEach(a => { inSelection.AppendFormat("@CodGroup{0},", codGroups.Count); codGroups.Add(a.CodGroup); });

            // Wraps the placeholders in parentheses and drops the trailing comma, giving
            // "(@CodGroup0,@CodGroup1,@CodGroup2)".
            var temp = inSelection.ToString();
            temp = "(" + temp;
            temp = temp.Remove(temp.Count() - 1);
            temp += ")";

            inSelection.Clear();
            inSelection.Append("SELECT * ");
            inSelection.Append("FROM Groups ");
            inSelection.AppendFormat("WHERE IDTenant = @IDTenant AND CodGroup IN {0}", temp.ToString());

            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("IDTenant", DataType.Decimal, UserContextCore.Current.IdTenant));
            for (var i = 0; i < codGroups.Count; i++)
                parms.Add(new DataParameter("@CodGroup" + i, DataType.String, codGroups[i]));
            var res = db.ExecuteRead<List<GroupEntity>>(inSelection.ToString(), parms);
            // Locked groups count as predefined and the rest as custom. The error is added only
            // when the selection holds at least one of each, for example 2 locked and 1 unlocked;
            // all-locked or all-custom selections pass.
            var gruppiPred = res.Count(a => a.Locked);
            var gruppiPers = res.Count - gruppiPred;

            if (gruppiPred != 0 && gruppiPers != 0)
                messageList.Add(new MessageItem("Sono stati selezionati gruppi predefiniti e personalizzati, questa configurazione non è consigliata per la gestione della sicurezza. Per ottenere il giusto risultato è consigliato utilizzare solo il gruppo personalizzato configurato correttamente.", -1, MessageType.Error));


            if (Entity.UserEmails?.Count > 0)
            {
                // Collects the DB sources of e-mail rows that carry an SMTP user or password; rows
                // without credentials are not checked.
                var dbsource = Entity.UserEmails.Where(e => !string.IsNullOrEmpty(e.SmtpUser) || !string.IsNullOrEmpty(e.SmtpPassword)).Select(e => e.DBSource).ToList();
                if (dbsource.Count > 0)
                {
                    DataParameters parametri = new DataParameters();
                    parametri.Add(new DataParameter("IDTenant", "IDTenant", "D", DataType.Decimal, Operator.Equal, UserContextCore.Current.IdTenant));
                    parametri.Add(new DataParameter("EmailType", "EmailType", "D", DataType.Decimal, Operator.Equal, MailType.Normal));
                    parametri.Add(new DataParameter("SmtpAuthenticationType", "SmtpAuthenticationType", "D", DataType.Decimal, Operator.Equal, SmtpAuthenticationType.OAuth2));
                    parametri.Add(new DataParameter("DBSources", "DBSource", "D", DataType.String, Operator.In, dbsource));

                    parms = parametri;
                    // Finds which of those DB sources have normal mail settings with OAuth2 SMTP
                    // authentication, and adds a warning listing them.
                    var listMail = db.ExecuteRead<List<UserEmail>>("select D.DBSource from DBSourceMailSettings D where " + DataParametersConverter.ToDbWhereStatement(parms), parms);
                    if (listMail.Count > 0)
                        messageList.Add(new MessageItem($"Le aziende ({string.Join(", ", listMail.Select(d => d.DBSource))}) dispongono di autenticazione SMTP tramite OAuth2, le credenziali inserite non possono essere utilizzate.", -1, MessageType.Warning));
                }
            }
        }

        private List<RowDBSources> ReadAvaiableDBSources()
        {
            StringBuilder query = new StringBuilder();
            query.Append("select d.DBSource, isnull(ud.UserName, @UserName) as UserName, isnull(CAST(len(ud.UserName) as bit), 0) as IsSelected, d.IDTenant ");
            query.Append("from DBSources d left join UserDBsources ud on (d.DBSource = ud.DBSource and ud.UserName = @UserName) and ud.idtenant = @IDTenant ");
            query.Append("where d.IDTenant = @IDTenant ");

            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, Entity.UserName));
            parameters.Add(new DataParameter("@IDTenant", DataType.Decimal, UserContextCore.Current.IdTenant));

            return DataDBFactory.DBCreate().ExecuteRead<List<RowDBSources>>(query.ToString(), parameters);
        }

        /// <summary>
        /// All groups of the tenant, read through the AppConfig connection.
        /// </summary>
        private ObservableList<RowGroup> GetGruppiResiduiInNuovo()
        {
            StringBuilder query = new StringBuilder();
            query.Append("select * ");
            query.Append("from groups ");
            query.Append("where idtenant = @IdTenant");

            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@IDTenant", DataType.Decimal, UserContextCore.Current.IdTenant));

            return DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString()).ExecuteRead<ObservableList<RowGroup>>(query.ToString(), parameters);
        }

        /// <summary>
        /// The tenant's groups, without those already linked to this user in UserGroups.
        /// </summary>
        private ObservableList<RowGroup> GetGruppiResidui(string user)
        {
            StringBuilder query = new StringBuilder();
            query.Append("select * ");
            query.Append("from groups ");
            query.Append("where CodGroup not in (select codgroup from usergroups where idtenant = @IDTenant and username = @UserName) ");
            query.Append("and idtenant = @IDTenant ");



            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, user));
            parameters.Add(new DataParameter("@IDTenant", DataType.Decimal, UserContextCore.Current.IdTenant));

            return DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString()).ExecuteRead<ObservableList<RowGroup>>(query.ToString(), parameters);
        }

        /// <summary>
        /// All e-mail settings rows of the user in the current tenant.
        /// </summary>
        private ObservableList<UserEmail> GetUserEmails(string userName)
        {
            var query = $"select * from UserEmails where idtenant = @IdTenant and UserName = @UserName";
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@UserName", DataType.String, userName));
            parameters.Add(new DataParameter("@IDTenant", DataType.Decimal, UserContextCore.Current.IdTenant));

            return DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString()).ExecuteRead<ObservableList<UserEmail>>(query, parameters);
        }
        #endregion
    }
}
