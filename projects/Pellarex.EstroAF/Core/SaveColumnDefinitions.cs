/*
 * Bundles what is saved for column definitions: a property path, a list of user names, column
 * definition infos, grid settings and a data list view customization.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class SaveColumnDefinitions
    {
        public string PropertyPath { get; set; }

        public List<string> UserNameList { get; set; }

        public List<UserColumnDefinitionInfo> UserColumnDefinitionInfoList { get; set; }

        public UserGridSettings UserGridSettings { get; set; }

        public DataListViewCustomization DataListViewCustomization { get; set; }
    }

    public class DataListViewCustomization
    {
        public string Sql { get; set; }
        public string TableName { get; set; }
        public string PrimaryKey { get; set; }
        /// <summary>
        /// Defaults to true, unlike an unset bool, so a customization created without setting this
        /// flag uses simple mode.
        /// </summary>
        public bool UseSimpleMode { get; set; } = true;
    }
}
