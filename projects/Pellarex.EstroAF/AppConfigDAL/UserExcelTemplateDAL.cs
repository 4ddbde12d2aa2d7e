/*
 * Lists the Excel export templates available for an item: the .xlsx files in the tenant's
 * extension folder under XlsUser, in a subfolder named after the item.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pellarex.EstroAF.AppConfigDAL
{
    public class UserExcelTemplateDAL: IExcelTemplateDAL
    {
        #region Constants
        /// <summary>
        /// Subfolder under the tenant extension path that holds the per-item template folders.
        /// </summary>
        private const string XLS_USERS = "XlsUser";
        #endregion

        #region IExcelTemplateDAL Members

        public List<ExportExcelTemplate> GetExcelTemplateName(string itemName)
        {
            // An empty item name, no current user context or a missing folder all yield an empty
            // list, never null.
            if (!string.IsNullOrEmpty(itemName) && UserContext.Current != null)
            {
                try
                {
                    string basePath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), XLS_USERS, itemName);

                    if (Directory.Exists(basePath))
                    {
                        // Only the top folder is searched. For example,
                        // XlsUser/Orders/Summary.xlsx becomes Name "Summary", with the full path
                        // as FileLocation.
                        return Directory.GetFiles(basePath, "*.xlsx")
                                        .Select(a => new ExportExcelTemplate()
                                        {
                                            FileLocation = a,
                                            Name = Path.GetFileNameWithoutExtension(a)
                                        }).ToList();
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the other DAL methods, errors are not swallowed here: the item name
                    // is attached to the exception and it is rethrown.
                    ex.AddInfo("itemName",itemName);
                    throw;
                }
            }
            return new List<ExportExcelTemplate>();
        }

        #endregion
    }
}
