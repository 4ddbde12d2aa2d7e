/*
 * Declares shared enums for document kinds, query operators, paging ranges, web-service call and
 * result kinds and import formats, plus interfaces that let a configuration expose templates,
 * format conditions, grid definitions or widgets.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    #region Enums
    public enum FreeDocumentType
    {
        Folder = 0,
        File,
    }

    public enum OperatorDataQuery
    {
        /// <summary>
        /// NotSet is pinned at 99 so Equal keeps 0; a default-initialised OperatorDataQuery is
        /// therefore Equal, not NotSet.
        /// </summary>
        NotSet = 99,
        Equal = 0,
        NotEqual,
        Greater,
        GreatEqual,
        Less,
        LessEqual,
        Like,
        In,
        Between,
        NotLike,
        NotIn
    }

    public enum RangeConditionPagedData
    {
        None = 0,
        Datalist,
        DataQuery,
        PagedData,
        TempTable,
    }

    public enum WSType
    {
        /// <summary>
        /// Numbering starts at 1 here and in WSResultType, so the default value 0 names no member.
        /// </summary>
        Query = 1,
        StoredProcedure,
        Code
    }
    public enum WSResultType
    {
        DataTable = 1,
        JSon
    }

    public interface ITemplateConfig
    {
        string ItemName { get; set; }
        List<TemplateEntity> Templates { get; set; }
        bool HasTemplate { get; set; }
    }

    public interface IUserFormatConditionConfig
    {
        List<UserFormatCondition> FormatConditions { get; set; }
    }

    public interface IUserGridDefinitionConfig
    {
        UserGridDefinitions UserGridDefinitions { get; set; }
    }

    public interface IWidgetHostConfig
    {
        List<WidgetConfig> Widgets { get; set; }
        bool HasAvailableWidgets { get; set; }
    }

    #endregion

    public enum ImportSourceType
    {
        JSON = 0,
        XML = 1,
        EXCEL = 2,
    }
}
