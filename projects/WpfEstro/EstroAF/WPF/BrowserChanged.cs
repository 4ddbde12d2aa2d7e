/*
 * Shared UI enums and one delegate for the WPF layer: syntax highlighter kinds, icon glyph codes,
 * tree item templates and notification icon kinds, plus a generic browser event handler.
 * IconImages is by far the largest, and several of its names share one value.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// SQL is zero, so an unset field of this type reads as SQL.
    /// </summary>
    public enum SyntaxHighLighterType
    {
        SQL = 0,
        XML = 1
    }

    /// <summary>
    /// Each value is a character code below 0xFFFF, so it fits in one char. Names with equal values
    /// are aliases of the same member; ToString or Enum.GetName on such a value returns only one of
    /// them, which may not be the name written in code.
    /// </summary>
    public enum IconImages
    {
        /// <summary>
        /// Zero marks no icon and is the default of any field of this type.
        /// </summary>
        None = 0,
        AddressCard = 0xf2bb,
        /// <summary>
        /// Same value as AddressCard, so the two compare equal.
        /// </summary>
        AddressBook = 0xf2bb,
        AlignJustify = 0xf039,
        AngleDoubleDown = 0xf103,
        AngleDoubleLeft = 0xf100,
        AngleDoubleRight = 0xf101,
        AngleDoubleUp = 0xf102,
        AngleDown = 0xf107,
        AngleLeft = 0xf104,
        AngleRight = 0xf105,
        AngleUp = 0xf106,
        ArrowCircleLeft = 0xf0a8,
        ArrowLeft = 0xf060,
        Bars = 0xf0c9,
        Bell = 0xf0f3,
        Binoculars = 0xf1e5,
        Bookmark = 0xf02e,
        BookOpen = 0xf518,
        /// <summary>
        /// Hex letter case does not matter; 0xF5DA and 0xf5da are the same number.
        /// </summary>
        BookReader = 0xF5DA,
        Bug = 0xf188,
        Calendar = 0xf133,
        CalendarAlt = 0xf073,
        CalendarCheck = 0xf274,
        CalendarDay = 0xf783,
        CalendarWeek = 0xf784,
        CashRegister = 0xf788,
        ChartLine = 0xf201,
        ChartPie = 0xf200,
        Check = 0xf00c,
        CheckDouble = 0xf560,        
        CheckSquare = 0xf14a,
        ChevronCircleLeft = 0xf137,
        ChevronCircleRight = 0xf138,
        ChevronDown = 0xf078,
        ChevronLeft = 0xf053,
        ChevronRight = 0xf054,
        ChevronUp = 0xf077,
        Clock = 0xf017,
        City = 0xF64F,
        Circle = 0xf111,
        CloudUploadAlt = 0xf382,
        Code = 0xf121,
        Cog = 0xf013,
        Cogs = 0xf085,
        Columns = 0xf0db,
        Conservation = 0xf477,
        Copy = 0xf0c5,
        DotCircle = 0xf192,
        Edit = 0xf044,
        EllipsisH = 0xf141,
        EllipsisV = 0xf142,
        Envelope = 0xf0e0,
        EnvelopeOpenText = 0xF658,
        ExchangeAlt = 0xf362,
        ExclamationCircle = 0xf06a,
        Expand = 0xf065,
        ExpandAlt = 0xf424,
        ExpandAllArrow = 0xf31e,
        File = 0xf15b,
        FileArchive = 0xf1c6,
        FileAlt = 0xf15c,
        FileCode = 0xF1C9,
        FileDownload = 0xf56d,
        FileExcel = 0xf1c3,
        FileExport = 0xf56e,
        FileImport = 0xf56f,
        /// <summary>
        /// Same value as Conservation, so the two compare equal.
        /// </summary>
        FileMedical = 0xf477,
        Filter = 0xf0b0,
        Folder = 0xf07b,
        FolderOpen = 0xf07c,
        FolderPlus = 0xF65E,
        Heart = 0xf004,
        Home = 0xf015,
        IdCardAlt = 0xf47F,
        InfoCircle = 0xf05a,
        Key = 0xf084,
        Landmark = 0xF66F,
        LayerGroup = 0xF5FD,
        Link = 0xf0c1,
        List = 0xf03a,
        Lock = 0xf023,
        Minus = 0xf068,
        Moon = 0xf186,
        Passport = 0xf5ab,
        Pen = 0xf304,
        PenAlt = 0xf305,
        Plus = 0xf067,
        Print = 0xf02f,
        Save = 0xf0c7,
        Search = 0xf002,
        SearchPlus = 0xf00e,
        SearchMinus = 0xf010,
        Square = 0xf0c8,
        Star = 0xf005,
        StickyNote = 0xf249,
        Sync = 0xf021,
        SyncAlt = 0xf2f1,
        Sun = 0xf185,
        Table = 0xf0ce,
        TrashAlt = 0xf2ed,
        TrashRestore = 0xF829,
        TrashRestoreAlt = 0xF82A,
        Times = 0xf00d,
        Toolbox = 0xf552,
        Question = 0xf128,
        Undo = 0xf0e2,
        User = 0xf007,
        UserCircle = 0xf2bd,
        UserClock = 0xf4fd,
        UserCog = 0xf4fe,
        UserCogs = 0xf509,
        UserPlus = 0xf234,
        WindowClose = 0xf410,
        WindowMaximize = 0xf2d0,
        WindowMinimize = 0xf2d1,
        WindowRestore = 0xf2d2,
        Company = 0xf0a0,
        Shield = 0xf3ED,
        UserEdit = 0xf4ff,
        /// <summary>
        /// Same value as UserPlus.
        /// </summary>
        UserAdd = 0xf234,
        System = 0xf26c,
        /// <summary>
        /// Same value as Link.
        /// </summary>
        Online = 0xf0c1,
        Tasks = 0xf0Ae,
        Download = 0xf019,
        Upload = 0xf093,
        Group = 0xf500,
        Laptop = 0xf109,
        Share = 0xf1e1,
        Licence = 0xf56c,
        List2 = 0xf022,
        /// <summary>
        /// Same value as StickyNote.
        /// </summary>
        PublicNotes = 0xf249,
        SignBook = 0xF573,
        // Glyphs named by the command icons of EstroAppCommands, at their Font Awesome 5 code points.
        TimesCircle = 0xf057,
        PlusCircle = 0xf055,
        MinusCircle = 0xf056,
        PlusSquare = 0xf0fe,
        PaperClip = 0xf0c6,
        Sign_Out = 0xf2f5,
        Sign_In = 0xf2f6,
        Bolt = 0xf0e7,
        Certificate = 0xf0a3,
        ArrowLeftAlt = 0xf30a,
        ArrowRightAlt = 0xf30b,
        ExternalNewLink = 0xf35d,
        NewspaperOutlined = 0xf1ea,
        FileImgOutlined = 0xf1c5,
        FileWordOutlined = 0xf1c2,
        FileInvoiceOutlined = 0xf570,
        AdjustOutlined = 0xf042,
        ScrollOutlined = 0xf70e,
        RandomOutlined = 0xf074,
        PenNibOutlined = 0xf5ad
    }

    /// <summary>
    /// The constraint lets one delegate type serve every argument class derived from
    /// BrowserBaseArg, with handlers getting the exact type and no cast.
    /// </summary>
    public delegate void BrowserHandler<T>(Object sender, T e) where T : BrowserBaseArg;

    /// <summary>
    /// WithoutImage is zero and is therefore the default.
    /// </summary>
    public enum TreeViewItemTemplate
    {
        WithoutImage = 0,
        WithImage = 1
    }

    /// <summary>
    /// Info is zero and is therefore the default.
    /// </summary>
    public enum NotificationIcons
    {
        Info = 0,
        Error = 1,
        Warning = 2,
        WebLink = 3
    }

}
