using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Classe che implementa il TemplateManager
    /// </summary>
    public class TemplateEngine
    {

        /// <summary>
        /// Recupera un template in base alla item di riferimento in base al tipo e al nome indicato
        /// </summary>
        public TemplateEntity Read(TemplateType type, string itemName, string templateName)
        {
            // Returns null when no row matches. Type, item and template name are taken from the
            // arguments, not read from the row.
            TemplateEntity tEntity = null;
            System.Data.DataTable tableTemplate = ReadTemplateCore(type, itemName, templateName);
            if (tableTemplate.Rows.Count > 0)
            {
                var row = tableTemplate.Rows[0];
                tEntity = new TemplateEntity()
                {
                    Category = row.Field<string>("Category"),
                    Type = type,
                    ItemName = itemName,
                    TemplateName = templateName,
                    User = row.Field<string>("User"),
                    Data = row.Field<string>("TemplateXml")
                };
            }
            return tEntity;
        }


        /// <summary>
        /// Metodo che esegue la lettura core del template
        /// </summary>
        private System.Data.DataTable ReadTemplateCore(TemplateType type, string itemName, string templateName)
        {
            // The user is not part of the filter. Callers use only the first row returned for a
            // given type, item and name.
            string sql = @"SELECT * FROM SysTemplates WHERE TemplateType = @Type AND ItemName = @Item AND TemplateName = @Name";

            DataParameters dp = new DataParameters();
            // The enum is passed as an Int32 parameter.
            dp.Add(new DataParameter("Type", DataType.Int, type));
            dp.Add(new DataParameter("Item", DataType.String, itemName));
            dp.Add(new DataParameter("Name", DataType.String, templateName));
           
            DataTable tableTemplate = new DataTable();

            DataDBFactory.DBCreate().ExecuteRead(tableTemplate, sql, dp);
            return tableTemplate;
        }



        /// <summary>
        /// Metodo che aggiorna il modello corrente
        /// </summary>
        public void Update(
                string itemName,
                string templateName,
                TemplateType templateType,
                string category,
                string user,
                bool isCompanyTemplate,
                AbstractBindableEntity entity)
        {


            var templateInfo = new TemplateEntity();
            templateInfo.Type = templateType;
            templateInfo.ItemName = itemName;
            templateInfo.TemplateName = templateName;
            templateInfo.Category = category;
            templateInfo.User = user;
            // A null user marks a company template, and it overrides the user argument.
            if (isCompanyTemplate)
                templateInfo.User = null;
            ((ITemplateEntity)entity).CopyTo(templateInfo, null);
            UpdateCore(templateInfo);
        }

        /// <summary>
        /// Metodo che esegue effettivamente l'aggiornamento 
        /// </summary>
        private void UpdateCore(TemplateEntity templateInfo)
        {
            // Insert or update. When there is no row, a new one is added to the empty result of
            // the same query, so it has the SysTemplates columns. When a row exists, it keeps its
            // key and gets new content, category and user. Version is always written as "2.0".
            var tableTemplate = ReadTemplateCore(templateInfo.Type, templateInfo.ItemName, templateInfo.TemplateName);
            if (tableTemplate.Rows.Count == 0)
            {
                DataRow row = tableTemplate.NewRow();
                row["TemplateType"] = Convert.ToInt32(templateInfo.Type);
                row["ItemName"] = templateInfo.ItemName;
                row["TemplateName"] = templateInfo.TemplateName;
                row["TemplateXml"] = templateInfo.Data;
                row["Category"] = templateInfo.Category;
                row["User"] = templateInfo.User;
                row["Version"] = "2.0";
                tableTemplate.Rows.Add(row);
            }
            else
            {
                DataRow row = tableTemplate.Rows[0];
                row["TemplateXml"] = templateInfo.Data;
                row["Category"] = templateInfo.Category;
                row["User"] = templateInfo.User;
                row["Version"] = "2.0";
            }
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                // ExecuteUpdate writes the added or changed row back using the SysTemplates
                // select. The finally block closes the connection only if it is open.
                db.Open();
                db.ExecuteUpdate(tableTemplate, "SELECT * FROM [SysTemplates]");
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (db.IsConnectionOpened)
                    db.Close();
            }
        }


        /// <summary>
        /// Metodo che effettua l'eliminazione di un template
        /// </summary>
        public void Delete(TemplateType type, string itemName, string templateName)
        {
            string sql = "DELETE FROM SysTemplates WHERE TemplateType = @Type AND ItemName = @Item AND TemplateName = @Name";
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("Type", DataType.Int, type));
            dp.Add(new DataParameter("Item", DataType.String, itemName));
            dp.Add(new DataParameter("Name", DataType.String, templateName));
            DataDBFactory.DBCreate().ExecuteCommand(sql, dp);
        }


        /// <summary>
        /// Metodo che permette di eseguire un template come default per l'item correntemente caricato
        /// </summary>
        public void MakeDefaultTemplate(TemplateType type, string itemName, string templateName)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("Type", DataType.Int, type));
            dp.Add(new DataParameter("Item", DataType.String, itemName));

            // This runs in two steps: first clear the default flag on every template of this type
            // and item, then set it on the named one. If the name matches no row, no template of
            // that item is left as default.
            string sql = "UPDATE SysTemplates SET TemplateDefault = 0 WHERE TemplateType = @Type AND ItemName = @Item";
            db.ExecuteCommand(sql, dp);

            // The Name parameter is added only after the first statement, which does not use it.
            dp.Add(new DataParameter("Name", DataType.String, templateName));
            sql = "UPDATE SysTemplates SET TemplateDefault = 1 WHERE TemplateType = @Type AND ItemName = @Item AND TemplateName = @Name";
            db.ExecuteCommand(sql, dp);
        }



        /// <summary>
        /// Serializza un oggetto template
        /// </summary>
        private string TemplateSerialize(TemplateEntity template)
        {
            DataContractSerializer ser = new DataContractSerializer(template.GetType());
            StringBuilder sb = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(sb);
            ser.WriteObject(writer, template);
            writer.Close();
            return sb.ToString();
        }

        /// <summary>
        /// Metodo che effettua la validazione del nome di un modello
        /// </summary>
        public ResultEntity ValidateTemplateName(string itemName, bool isUserTemplate, TemplateType type, string name)
        {
            var result = new ResultEntity();

            // "base" is reserved in any casing and is refused before any database lookup.
            if (name.ToLower() == "base")
            {
                result.MessageList.Add(
                     new MessageItem("'{0}' non è un nome valido", -1, MessageType.Error, name));
                return result;
            }


            DataDB db = DataDBFactory.DBCreate();
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("TemplateType", DataType.Int, type));
            dp.Add(new DataParameter("ItemName", DataType.String, itemName));
            dp.Add(new DataParameter("TemplateName", DataType.String, name));
            string sql = "SELECT TOP 1 * FROM [SysTemplates] WHERE [TemplateType] = @TemplateType AND [ItemName] = @ItemName AND [TemplateName] = @TemplateName";
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sql, dp);
            // When no row has this name, the name is free and the empty result means success.
            if (dt.Rows.Count == 0)
                return result;

            //Se un utenet è un superuser e sta operando su un modello di compagnia, è comunque possiblel generare un
            //nome uguale ad un modello creato precedentemente dallo stesso superuser ma non può generare un nome
            //uguale ad un modello personale di un altro utente
            var security = AppConfig.GetUserSecurity(UserContext.Current.User);
            // This branch covers a company template handled by superuser or by a user with
            // CompanyTemplateAllow. The name is refused only when the existing row is another
            // user's personal template. A company row (null user) or the caller's own row is
            // accepted.
            if (!isUserTemplate)
            {
                //Entro nell'if se stiamo lavorando su un mdoello di comagnia
                if (UserContext.Current.User.ToLower() == "superuser" || (security != null && security.CompanyTemplateAllow))
                {
                    //Non entro nell'if se il modello è di compagnia (user = null)
                    var user = DataTableHelper.GetField<string>(dt.Rows[0], "user");
                    if (!string.IsNullOrEmpty(user) && user.ToLower() != UserContext.Current.User.ToLower())
                    {
                        result.MessageList.Add(
                            new MessageItem("Il nome del modello è già utilizzato da un altro utente come modello personale, definirne uno differente", -1, MessageType.Error));
                    }
                    return result;
                }
            }
            //Se ho un modello utente lo posso poi riutilizzare e quindi la validazione mi riporta ok
            //Altrimenti in tutti gli altri casi eseguo la validazione come gestione di utenti
            if ((DataTableHelper.GetField<string>(dt.Rows[0], "User") ?? string.Empty).ToLower() == UserContext.Current.User.ToLower())
            {
                return result;
            }
            else
            {
                result.MessageList.Add(
                    new MessageItem("Il nome del modello è già utilizzato da un altro utente, definirne uno differente", -1, MessageType.Error));

            }
            return result;
        }
    }
}
