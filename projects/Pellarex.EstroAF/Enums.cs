/*
 * Declares enums shared across the framework: MyHome areas and actions, OAuth2 and SMTP settings,
 * query operators, password status, task scheduling, table column states, tracing kinds, message
 * buttons and results, session states and widget kinds. Members are numbered implicitly from zero
 * unless a value is given, so the first member is the default. Enums marked [DataContract] carry
 * [EnumMember] on every member.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    public enum MyFolderElementType
    {
        All,
        Folder,
        File,
    }

    public enum MyHomeAction
    {
        None,
        New,
        Update,
        Delete,
        Rename,
        Open,
        NewSubscription,
        ListSubscription,
        Refresh,
        Share,
        Download,
        Upload,
        Reply,
        Forward,
    }

    public enum MyHomeArea
    {
        Folder,
        Postit,
        Reminder,
        Feed,
        FeedSubscription,
        FolderOnly,
        FolderElement,
        CloudSections,
        CloudDocuments,
        Alerts,
        Favorites,
        History,
        Shortcuts,
        Messages,
        Widgets,
        Dashboards,
        Links,
    }

    /// <summary>
    /// [EnumMember] without a Value serializes each member by its name, so renaming a member
    /// changes what is written and read, while reordering does not.
    /// </summary>
    [DataContract]
    public enum OAuth2Provider
    {
        [EnumMember]
        None,
        [EnumMember]
        Generic,
        [EnumMember]
        MicrosoftEntraID,
    }

    [DataContract]
    public enum Operator
    {
        [EnumMember]
        Equal,
        [EnumMember]
        NotEqual,
        [EnumMember]
        Greater,
        [EnumMember]
        GreatEqual,
        [EnumMember]
        Less,
        [EnumMember]
        LessEqual,
        [EnumMember]
        Like,
        [EnumMember]
        In,
        [EnumMember]
        Between,
        [EnumMember]
        NotLike,
        [EnumMember]
        StartsWith,
        [EnumMember]
        NoOperator,
        [EnumMember]
        NotIn,
    }

    /// <summary>
    /// None is the zero default and stays distinct from Valid.
    /// </summary>
    public enum PasswordStatus
    {
        None,
        Valid,
        TooShort,
        NotStrong,
        ContainUserToken,
        Unchanged,
        TooLong,
    }

    public enum ProductType
    {
        iQVision,
        iQ,
    }

    public enum RefreshOptions
    {
        MasterAndSlave,
        OnlySlave,
    }

    public enum RestAuthentication
    {
        None,
        BasicAuth,
        Bearer,
        Custom,
    }

    public enum SchAccountProcType
    {
        None,
        ProductionConnector,
        TilbyConnector,
    }

    public enum SchTaskScheduleType
    {
        MINUTE,
        HOURLY,
        DAILY,
        WEEKLY,
        MONTHLY,
        ONCE,
        ONLOGON,
        ONIDLE,
        ONEVENT,
    }

    public enum SelectDefinitionMode
    {
        Auto,
        Manual,
    }

    [DataContract]
    public enum SmtpAuthenticationType
    {
        [EnumMember]
        Auto,
        [EnumMember]
        Basic,
        [EnumMember]
        OAuth2,
    }

    /// <summary>
    /// None is the last member, so the zero default is Auto, not None.
    /// </summary>
    [DataContract]
    public enum SmtpEncryptionType
    {
        [EnumMember]
        Auto,
        [EnumMember]
        SSL,
        [EnumMember]
        TLS,
        [EnumMember]
        None,
    }

    /// <summary>
    /// Starts at 1, so the zero default is not a named member; InputOutput's value 3 equals Input |
    /// Output numerically, though the enum is not marked [Flags].
    /// </summary>
    public enum StoredProcedureDirection
    {
        Input = 1,
        Output = 2,
        InputOutput = 3,
    }

    [DataContract]
    public enum TempTableColumnIsSelected
    {
        [EnumMember]
        Unselected,
        [EnumMember]
        Selected,
        [EnumMember]
        PartiallySelected,
    }

    public enum TempTableColumnState
    {
        Unchanged,
        Added,
        Modified,
        Deleted,
    }

    public enum TextType
    {
        Text,
        Email,
    }

    public enum TimeInputFormat
    {
        HourMinute,
        HourMinuteSecond,
        ProcessingTime,
    }

    public enum TracePerformanceCategory
    {
        Controlli,
        Grid,
        Manager,
        Window,
        Collection,
        ServiceAgent,
        Engine,
    }

    public enum TracePerformanceType
    {
        Start,
        Stop,
    }

    public enum TraceWCFType
    {
        Start,
        End,
        Fault,
        Compress,
    }

    /// <summary>
    /// Explicit values leave 2 unused; casting 2 to this enum yields an unnamed value rather than
    /// an error.
    /// </summary>
    public enum UserMessageButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4,
    }

    /// <summary>
    /// None is 0 and the values jump from 2 to 6, so 3 to 5 have no names here.
    /// </summary>
    public enum UserMessageResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
        Retry = 8,
    }

    /// <summary>
    /// Unknown is the zero default, so an unset state reads as Unknown rather than Valid.
    /// </summary>
    [DataContract]
    public enum UserSessionState
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Valid,
        [EnumMember]
        Suspended,
        [EnumMember]
        Resumed,
        [EnumMember]
        Expired,
        [EnumMember]
        Terminated,
    }

    public enum VersionEnum
    {
        Nothing,
        Release,
        Fix,
        NotUpgradable,
    }

    /// <summary>
    /// None is 0 and the named kinds start at 10, so 1 to 9 are unused.
    /// </summary>
    [DataContract]
    public enum WidgetType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Context = 10,
        [EnumMember]
        Detail = 11,
        [EnumMember]
        StandardAction = 12,
    }
}
