namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Values of ExportItemEntity.ExportSchemaValue, the position in the export schema combo:
    /// Minimal (0, shown as "Standard") exports the minimal properties of the item, Standard
    /// (1, "Tutte le proprietà") exports every property, and 2 onwards select a named schema.
    /// Constants rather than an enum, so they can be compared with the int value.
    /// </summary>
    public static class ExportSchemaEnum
    {
        public const int Minimal = 0;

        public const int Standard = 1;
    }
}
