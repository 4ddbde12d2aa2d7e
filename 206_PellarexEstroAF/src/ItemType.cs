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

    }
}
