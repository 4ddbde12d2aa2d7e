namespace Pellarex.Magazzino
{
    /// <summary>
    /// Riga di MAGMovDettaglioRighe (dettaglio dei movimenti di magazzino); le entità di report ne
    /// prendono il nome delle colonne con nameof.
    /// </summary>
    public class MvMagDettaglioRow
    {
        /// <summary>
        /// Codice del deposito del movimento
        /// </summary>
        public string CodDep { get; set; }
    }
}
