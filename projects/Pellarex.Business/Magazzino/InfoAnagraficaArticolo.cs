namespace Pellarex.Magazzino
{
    /// <summary>
    /// Colonne di MAGAnagraficaArticoli lette dai filtri dei report di magazzino; le entità di
    /// report ne prendono il nome con nameof.
    /// </summary>
    public class InfoAnagraficaArticolo
    {
        /// <summary>
        /// Descrizione dell'articolo
        /// </summary>
        public string Descrizione { get; set; }

        /// <summary>
        /// Codice della famiglia attributi dell'articolo
        /// </summary>
        public string CodFamigliaAttributo { get; set; }
    }
}
