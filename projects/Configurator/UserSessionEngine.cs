/*
 * Lists the current tenant's live user sessions and handles two view actions on them. Read builds
 * the entity through the base class and attaches the session list. Action answers "ExpireSession"
 * by marking the selected session Terminated and "RefreshData" by simply re-reading. Both actions
 * return the list serialized under the "SessionList" key. ReadSessions is the one query shared by
 * all three paths, so they always show the same filter and order.
 */
namespace Configurator
{
    #region usings

    using System;
    using System.Collections.Generic;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    #endregion

    public class UserSessionEngine : ActionViewEngineBase
    {
        private UserSessionEngine(string itemName) : base(itemName) { }

        public UserSessionEntity Entity => mEntity as UserSessionEntity;

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // base.Read must produce a UserSessionEntity for the session list to be attached to
            // it.
            var result = base.Read(param) as UserSessionEntity;

            result.Sessions = new ObservableList<SessionEntity>(ReadSessions());
            return result;
        }

        private List<SessionEntity> ReadSessions()
        {
            var db = DataDBFactory.DBCreate();
            var param = new DataParameter("IDTenant", DataType.Decimal, UserContextCore.Current.IdTenant);
            // Expired and Terminated sessions are filtered out in SQL, so a session ended by
            // ExpireSession drops out of the next read; the most recently accessed sessions come
            // first.
            var list = db.ExecuteRead<List<SessionEntity>>($"SELECT * FROM SysUserSessions WHERE IDTenant = @IDTenant AND SessionState not in ({(int)UserSessionState.Expired}, {(int)UserSessionState.Terminated}) order by LastAccess desc", param);

            list.ForEach(a =>
            {
                // LastAccessTime is the display text of LastAccess, formatted with the current
                // user's "Data" format entry.
                a.LastAccessTime = a.LastAccess.ToLongFormat(UserContext.Current.FormatInfoList["Data"]);
            });

            return list;
        }

        #region override

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;
            switch (actionName)
            {
                case "ExpireSession":
                    result = new ResultEntity();
                    // Marks the session held in Entity.Session as Terminated, identified by
                    // tenant, user name, DB source, workstation and process id, with a message
                    // naming the acting user and the current time converted by ToIt.
                    new CoreEngine().UpdateSession(UserContextCore.Current.IdTenant, Entity.Session.UserName, Entity.Session.DBSource, Entity.Session.Workstation, Entity.Session.ProcessId, UserSessionState.Terminated, $"La sessione è stata terminata dall'utente {UserContext.Current.User}", DateTime.UtcNow.ToIt(), null);
                    // The list is read again after the update, so the returned data no longer
                    // contains the terminated session.
                    result.Data.Add("SessionList", SerializeHelper.DataContractSerialize(ReadSessions()));
                    break;
                case "RefreshData":
                    result = new ResultEntity();
                    result.Data.Add("SessionList", SerializeHelper.DataContractSerialize(ReadSessions()));
                    break;
                default:
                    // Any other action name is unsupported and throws.
                    throw new NotImplementedException();
            }

            return result;
        }
        #endregion
    }
}
