namespace Pellarex.Magazzino
{
    public partial class MovimentiMagazzinoManager
    {
        /// <summary>
        /// Nomi delle tabelle slave del movimento (righe, dettagli di movimentazione, testata). Ogni costante vale il proprio nome.
        /// </summary>
        public static class DataSlaves
        {
            public const string DettagliMovimentazione = "DettagliMovimentazione";
            public const string RigheDocumento = "RigheDocumento";
            public const string Testa = "Testa";
        }
    }
}
