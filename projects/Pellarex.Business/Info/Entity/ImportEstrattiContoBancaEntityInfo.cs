namespace Pellarex.Info.Entity
{
    /// <summary>
    /// Property names of ImportEstrattiContoBancaEntity, the bank statement import card: the names
    /// its change notifications carry.
    /// </summary>
    public static class ImportEstrattiContoBancaEntityInfo
    {
        public const string NomeFile = "NomeFile";
        public const string PathFile = "PathFile";
        public const string ContenutoFile = "ContenutoFile";
        public const string BancaOperante = "BancaOperante";
        public const string IdBancaOperante = "IdBancaOperante";
        public const string DataCreazione = "DataCreazione";
    }
}
