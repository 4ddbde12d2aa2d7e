namespace Pellarex.Magazzino
{
    /// <summary>
    /// Dettaglio (lotto/matricola) di una riga di magazzino. Serve alle entità di report che
    /// prendono il nome della colonna con nameof.
    /// </summary>
    public class MagDettaglio
    {
        /// <summary>
        /// Id della matricola del dettaglio
        /// </summary>
        public int IdMatricola { get; set; }
    }
}
