namespace Pellarex.Acquisti
{
    /// <summary>
    /// Numbering of the physical document rows. Physical rows are numbered from 1, so the rows
    /// before the first one end at Progressivo 0: a fictitious row with IdRiga above it is a row
    /// of the document.
    /// </summary>
    public static class RigheFisiche
    {
        public static class PrimaRigaFisica
        {
            public const int Progressivo = 0;
        }
    }
}
