/*
 * Supplies mail settings as a MailSettingsEDI, whatever entity name is asked for, by reading the
 * row for one tenant, database source and email type from the AppConfig database.
 */
namespace Pellarex.EstroAF.Engines.Factory
{
    public class MailSettingsAlbeTor : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(MailSettingsEDI);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // EmailType has no default, so it must be among the provider's Parameters; it is added
            // to the query unchanged.
            var emailType = Parameters.FindByName("EmailType");
            if (emailType == null)
            {
                throw new System.ArgumentException("Indicare il parametro EmailType");
            }

            var db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            var parameters = new DataParameters();

            // IDTenant and DBSource are taken from Parameters when given, otherwise from the
            // current user context, so a caller may override either one alone.
            if (!Parameters.Contains("IDTenant"))
            {
                parameters.Add(new DataParameter("IDTenant", DataType.Int, Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant));
            }
            else
            {
                parameters.Add(Parameters["IDTenant"]);
            }

            if (!Parameters.Contains("DBSource"))
            {
                parameters.Add(new DataParameter("DBSource", DataType.String, UserContext.Current.DatabaseInfo.DBSource));
            }
            else
            {
                parameters.Add(Parameters["DBSource"]);
            }

            parameters.Add(emailType);

            var ret = db.ExecuteRead<MailSettingsEDI>(@"SELECT * FROM [DBSourceMailSettings] WHERE [IDTenant] = @IDTenant AND [DBSource] = @DBSource AND [EmailType] = @EmailType", parameters);
            // Settings count as valid only with a non-empty SMTP server and a positive port; for
            // example, port 0 marks them invalid even when a server is set.
            ret.IsValid = !string.IsNullOrEmpty(ret.SmtpServer) && ret.SmtpPort > 0;
            return ret;
        }
    }
}
