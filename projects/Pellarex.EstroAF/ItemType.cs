namespace Pellarex.EstroAF
{
    using System.Linq;

    /// <summary>
    /// Possibili tipi elemento del menu
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public enum ItemType
    {
        /// <summary>
        /// Tipo non trovato nella lista
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        None = 0,
        /// <summary>
        /// Cartella (che può contenere altri menù)
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Folder = 1,
        /// <summary>
        /// Apertura del pannello di navigazione su un archivio
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Card = 2,
        /// <summary>
        /// Apertura di una vista di azioni
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        ActionView = 3,
        /// <summary>
        /// Apertura di una vista dati (scheda anagrafica)
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        DataView = 5,
        /// <summary>
        /// Apertura di un report (documento rpt)
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Report = 6,
        /// <summary>
        /// Apertura del pannello di navigazione senza la toolbar
        /// Specialmente utilizzato per la navigazione sui dati di sessione
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        CardOneRow = 8,
        /// <summary>
        /// Deprecato
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        ActiveCard = 9,
        /// <summary>
        /// Apertura vista personalizzata (es. Statistiche)
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        DataQuery = 10,
        /// <summary>
        /// Viste filtri su cubo
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Slicer = 11,
        /// <summary>
        /// Viste pivot su cubo
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Pivot = 13,
        /// <summary>
        /// Apertura di una finestra modale
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Modal = 20,
        /// <summary>
        /// Apertura di un programma esterno (es. Excel)
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Exe = 21,
        /// <summary>
        /// not supported
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Wizard = 22,
        /// <summary>
        /// Apertura di una finestra widget
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Widget = 23,
        /// <summary>
        /// La scheda viene generata automaticamente in base ai permessi di sicurezza dell'utente
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        CardAuto = 24,
        /// <summary>
        /// Il report viene generato automaticamente in base ai permessi di sicurezza dell'utente
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        ReportAuto = 25,
        /// <summary>
        /// codewindow type
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        CodeWindow = 26,
        /// <summary>
        /// the menu is pivot from a dataquery
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        PivotDataquery = 27,
        /// <summary>
        /// the menu is an excel dataquery
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        ExcelDataQuery = 28,
        /// <summary>
        /// Entry types of the navigator's lists (menu items, info entries, documents, dashboards,
        /// ...), appended after the menu types so that the stored values do not shift.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Item = 29,
        [System.Runtime.Serialization.EnumMember]
        Info = 30,
        [System.Runtime.Serialization.EnumMember]
        Document = 31,
        [System.Runtime.Serialization.EnumMember]
        Summary = 32,
        [System.Runtime.Serialization.EnumMember]
        SubSummary = 33,
        [System.Runtime.Serialization.EnumMember]
        ExternalBrowser = 34,
        [System.Runtime.Serialization.EnumMember]
        Dashboard = 35,
        [System.Runtime.Serialization.EnumMember]
        Search = 36,
        [System.Runtime.Serialization.EnumMember]
        Download = 37,
        [System.Runtime.Serialization.EnumMember]
        PowerBi = 38,
        [System.Runtime.Serialization.EnumMember]
        DocumentCenter = 39,
        [System.Runtime.Serialization.EnumMember]
        DaerOptions = 40,
        [System.Runtime.Serialization.EnumMember]
        Exam = 41,
        [System.Runtime.Serialization.EnumMember]
        Program = 42,
        [System.Runtime.Serialization.EnumMember]
        Event = 43,
        [System.Runtime.Serialization.EnumMember]
        PrintReport = 44,
        [System.Runtime.Serialization.EnumMember]
        DataListCustomizable = 45,
        [System.Runtime.Serialization.EnumMember]
        ModalCard = 46,
        [System.Runtime.Serialization.EnumMember]
        ExcelService = 47,
        [System.Runtime.Serialization.EnumMember]
        DataList = 48,
        [System.Runtime.Serialization.EnumMember]
        SingleCard = 49,
        [System.Runtime.Serialization.EnumMember]
        EditWizard = 50,
        [System.Runtime.Serialization.EnumMember]
        ListWizard = 51,
        /// <summary>
        /// Entry types the configurator's security groups and data queries name.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        GridEdit = 52,
        [System.Runtime.Serialization.EnumMember]
        LaserForm = 53,
        [System.Runtime.Serialization.EnumMember]
        RelationalGridRelational = 54,
        [System.Runtime.Serialization.EnumMember]
        HierarchicalGrid = 55,
        [System.Runtime.Serialization.EnumMember]
        InsertEditInfo = 56,
        [System.Runtime.Serialization.EnumMember]
        InsertEditInfoAutomatic = 57,
        [System.Runtime.Serialization.EnumMember]
        MasterDetail = 58,
        [System.Runtime.Serialization.EnumMember]
        MasterDetails12 = 59,
        [System.Runtime.Serialization.EnumMember]
        ReportDatalist = 60,
        [System.Runtime.Serialization.EnumMember]
        DashboardInsert = 61,
        [System.Runtime.Serialization.EnumMember]
        PopupDataset = 62,
        [System.Runtime.Serialization.EnumMember]
        VerticalListing = 63,

    }
}
