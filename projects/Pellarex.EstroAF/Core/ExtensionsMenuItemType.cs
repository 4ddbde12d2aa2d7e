/*
 * Kinds of item an extensions menu can open; most come as a plain and an Override pair, cards and
 * reports also have an Auto variant, plus data query kinds.
 */
namespace Pellarex.EstroAF.Core
{
    public enum ExtensionsMenuItemType
    {
        Card,
        CardOverride,
        CardAuto,
        Report,
        ReportOverride,
        ReportAuto,
        ActionView,
        ActionViewOverride,
        Wizard,
        WizardOverride,
        Dataview,
        DataviewOverride,
        ActiveCard,
        ActiveCardOverride,
        Modal,
        ModalOverride,
        DataQuery,
        CardMonoRow,
        PivotDaraQuery,
        ExcelDataQuery
    }
}
