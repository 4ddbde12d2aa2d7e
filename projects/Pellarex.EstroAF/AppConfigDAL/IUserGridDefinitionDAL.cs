/*
 * Declares per-user grid column definitions for an item. Callers can set them for many users at
 * once, read them for one user, clear them for a property and user, or read them for a property
 * path grouped by string key.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.AppConfigDAL
{
    public interface IUserGridDefinitionDAL
    {
        /// <summary>
        /// userGridSettings travels with the column list, so both are written in the same call.
        /// </summary>
        bool SetColumnDefinitions(string itemName, string propertyName, List<string> userNameList, List<UserColumnDefinitionInfo> userColumnDefintionInfo, UserGridSettings userGridSettings);
        UserGridDefinitions GetColumnDefinitions(string itemName, string userName);
        /// <summary>
        /// Reports success as a bool, like SetColumnDefinitions.
        /// </summary>
        bool ClearColumnDefinitions(string itemName, string propertyName, string userName);
        Dictionary<string, UserGridDefinitions> GetUserGridSettings(string itemName, string propertyPath);
    }
}
