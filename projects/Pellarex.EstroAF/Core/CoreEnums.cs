/*
 * Declares small enums for setup states, client bitness, config and folder actions, firewall
 * rules, report options, SDK items, service status and template kinds. All but
 * ReportScheduleFrequency number their members implicitly from zero, so each defaults to its first
 * member and inserting a member shifts the numbers after it.
 */
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    public enum AccessOLEDBState
    {
        Installed,
        NotInstalled,
        Force32,
    }

    public enum ClientTypeEnum
    {
        Bit32,
        Bit64,
    }

    public enum ConfigElementActionEnum
    {
        CreateOrModify,
        Delete,
        ModifyIfExists,
    }

    public enum ConfigElementTypeEnum
    {
        AppSetting,
        ConnectionString,
    }

    public enum FirewallRuleDirection
    {
        In,
        Out,
    }

    public enum FirewallRuleProtocol
    {
        TCP,
        UDP,
    }

    public enum FolderCreateEnum
    {
        DeleteIfExists,
        SkipIfExists,
        CreateTree,
    }

    public enum ReportScheduleExportType
    {
        PDF,
        Excel,
        Native,
    }

    public enum ReportScheduleFrequency
    {
        /// <summary>
        /// NONE is 0 and so the default. The H members carry the same number as the digits in their
        /// names, but M30, W1 and MM1 use 10030, 20001 and 30001, so the value cannot be read as an
        /// hour count for every member.
        /// </summary>
        NONE = 0,
        M30 = 10030,
        H1 = 1,
        H2 = 2,
        H4 = 4,
        H8 = 8,
        H12 = 12,
        H24 = 24,
        W1 = 20001,
        MM1 = 30001,
    }

    public enum ReportScheduleSendMailType
    {
        ElencoDestinatari,
        MailingList,
    }

    public enum ReportViewerType
    {
        None,
        CR,
        DE,
        Native,
    }

    public enum SDKItemType
    {
        None,
        XmlItem,
        RptUserItem,
        BinItem,
        SqlItem,
        ControlEnum,
    }

    public enum ServiceStatus
    {
        Unknown,
        Running,
        Stopped,
        NotInstalled,
    }

    public enum TemplateType
    {
        None,
        Card,
        Report,
        DataView,
        ActionView,
        Batch,
        Modal,
        ActiveCard,
        Wizard,
        /// <summary>
        /// Hidden from IntelliSense in other assemblies but still a member, so it keeps its
        /// implicit slot and later members such as CodeWindow keep their numbers.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        DMSSearch,
        CodeWindow,
        DataQuery,
        ExcelDataQuery,
        ColorTemplates,
        ExtensionTemplates,
    }
}
