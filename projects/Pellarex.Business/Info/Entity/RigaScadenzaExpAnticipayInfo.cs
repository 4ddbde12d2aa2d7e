/*
 * Maps each field of the export row to a constant whose text is the field name, so column lookups
 * and change notifications use one spelling.
 */
namespace Pellarex.Info.Entity
{
    /// <summary>
    /// Property names of RigaScadenzaExpAnticipay, the invoice-advance export row: its temp-table
    /// columns and the names its change notifications carry.
    /// </summary>
    public static class RigaScadenzaExpAnticipayInfo
    {
        /// <summary>
        /// Being const, these values are copied into every referencing assembly when it compiles.
        /// Renaming a column here needs those assemblies rebuilt and the matching row property
        /// renamed too.
        /// </summary>
        public const string RagioneSociale = "RagioneSociale";
        public const string PartitaIva = "PartitaIva";
        public const string CodiceFiscale = "CodiceFiscale";
        public const string DataDocumento = "DataDocumento";
        public const string NumeroDocumento = "NumeroDocumento";
        public const string TipoDocumento = "TipoDocumento";
        public const string Valuta = "Valuta";
        public const string Segno = "Segno";
        public const string Importo = "Importo";
        public const string DataScadenza = "DataScadenza";
        public const string ModalitaPagamento = "ModalitaPagamento";
        public const string FlagDistinta = "FlagDistinta";
        public const string FlagInsoluto = "FlagInsoluto";
        public const string ImportoPagato = "ImportoPagato";
        public const string DataPagamento = "DataPagamento";
        public const string IdPrimaNota = "IdPrimaNota";
    }
}
