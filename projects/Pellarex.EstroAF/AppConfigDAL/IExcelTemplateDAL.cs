/*
 * Declares one lookup that returns the Excel export templates for an item name.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.AppConfigDAL
{
     public interface IExcelTemplateDAL
    {
        List<ExportExcelTemplate> GetExcelTemplateName(string itemName);
    }
}
