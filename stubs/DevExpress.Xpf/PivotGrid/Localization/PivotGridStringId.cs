// Stand-in for the DevExpress pivot grid localization (assembly DevExpress.PivotGrid.Core,
// namespace DevExpress.XtraPivotGrid.Localization), which no package registry serves. Only the
// members the project calls are here, written from those calls.

namespace DevExpress.XtraPivotGrid.Localization
{
    /// <summary>
    /// Ids of the pivot grid's interface strings that the project translates.
    /// </summary>
    public enum PivotGridStringId
    {
        DataHeadersTotalOneValueName,
        FldHeader_id,
        DataHeadersTotalNameFormatString,
        DropDataItemHere,
        DropRowFieldsHere,
        DropColumnFieldsHere,
        DropFilterFieldsHere,
        SortByThisRow,
        SortByThisColumn,
        Popup_HideFilterArea,
        Prompt_Menu_Caption,
        UpdateFullData,
        PrefilterCaption,
        Popup_MenuCollapse,
        Popup_MenuCollapseAll,
        Popup_MenuExpand,
        Popup_MenuExpandAll,
        FieldListCaption,
        Popup_HidePrefilterArea,
        HideFieldList,
        Popup_HidePrefilter,
        FilterEditorCaption,
        FilterList,
        MenuCollapse,
        MenuCollapseAll,
        MenuExpand,
        MenuExpandAll,
        MenuHeadersTotal,
        MenuHideFilterEditor,
        MenuHideFilterEditorFilters,
        MenuHideFilterList,
        MenuRefreshData,
        MenuShowFieldsInHeaders,
        MenuShowFilterEditor,
        MenuShowFilterList,
        MenuShowOnlyColFieldsInHeaders,
        MenuSortRowsBySpecificColumn,
        MenuSortRowsBySpecificValue,
        PopupColumnHeaderText,
        PopupDataHeaderText,
        PopupFilterHeaderText,
        PopupRowHeaderText
    }
}
