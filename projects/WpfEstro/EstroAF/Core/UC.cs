namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Nomi usati dai manager dei dialoghi di import ed export: proprietà dell'entity, azioni
    /// del dialogo e del motore, comandi custom gestiti dalle finestre Import ed Export.
    /// </summary>
    public static class UC
    {
        // Azioni
        public const string Ok = "Ok";
        public const string ImportFolder = "ImportFolder";
        public const string Export = "Export";
        public const string CheckState = "CheckState";

        // Proprietà dell'entity
        public const string SourcePath = "SourcePath";
        public const string UIImportType = "UIImportType";
        public const string UIExportType = "UIExportType";
        public const string DestinationFolder = "DestinationFolder";

        // Comandi custom delle finestre Import ed Export
        public const string SetBusyIndicator = "CST_SetBusyIndicator";
        public const string UnsetBusyIndicator = "CST_UnsetBusyIndicator";
        public const string Close = "CST_Close";
        public const string CallCheckState = "CST_CallCheckState";
    }
}
