/*
 * Declares storage of pivot layouts keyed by item, user and layout name. Separate calls fetch,
 * list, delete or mark a named layout as the default.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.AppConfigDAL
{
    public interface IPivotDataQuerySettingDAL
    {
        /// <summary>
        /// The setting goes in as a raw string and comes back as PivotDataQuerySetting objects.
        /// </summary>
        bool SavePivotSettings(string pivotSetting, string itemName, string userName, string layoutName, bool isDefault);
        /// <summary>
        /// Takes no layout name, unlike GetSpecificPivotSetting, so which layout it returns is up
        /// to the implementation.
        /// </summary>
        PivotDataQuerySetting GetPivotSetting(string itemName, string userName);
        List<PivotDataQuerySetting> GetAllPivotSetting(string itemName, string userName);

        PivotDataQuerySetting GetSpecificPivotSetting(string itemName, string userName, string layoutName);

        bool DeletePivotSetting(string itemName, string userName, string layoutName);

        bool MakePivotSettingDefault(string itemName, string userName, string layoutName);
    }
}
