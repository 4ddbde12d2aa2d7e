/*
 * Declares internal storage of user format conditions for an item. One member reads them for a
 * single user, one reads them for a property path grouped by string key, and one writes them.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.AppConfigDAL
{
    internal interface IUserFormatConditionDAL
    {
        List<UserFormatCondition> GetFormatConditions(string itemName, string userName);
        Dictionary<string, List<UserFormatCondition>> GetFormatConditionsByPropertyPath(string itemName, string propertyPath);
        /// <summary>
        /// userList lets one call apply the same conditions to several users; success is reported
        /// as a bool.
        /// </summary>
        bool SetFormatConditions(string itemName, string propertyPath, List<string> userList, List<UserFormatCondition> conditions);
    }
}
