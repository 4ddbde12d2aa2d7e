/*
 * Holds fifteen decimal stock quantities for the warehouse as plain settable properties, each
 * tagged with a Column attribute whose name is the property name prefixed with "Qta". The class
 * does no calculation: all values are set from outside.
 */
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class IndiciMagazzino
    {
        /// <summary>
        /// Sets every quantity to decimal.Zero explicitly, so a new instance reads as zero stock in
        /// every column until values are assigned.
        /// </summary>
        public IndiciMagazzino()
        {
            Disponibile = decimal.Zero;
            Giacenza = decimal.Zero;
            ImpegnatoCliente = decimal.Zero;
            ImpegnatoTerzista = decimal.Zero;
            ImpegnatoProduzione = decimal.Zero;
            ImpegnatoPressoTerzista = decimal.Zero;
            ImpegnatoPressoProduzione = decimal.Zero;
            OrdinatoFornitore = decimal.Zero;
            OrdinatoRDA = decimal.Zero;
            OrdinatoProduzione = decimal.Zero;
            OrdinatoTerzista = decimal.Zero;
            Impegnato = decimal.Zero;
            Ordinato = decimal.Zero;
            PresuntoDisponibile = decimal.Zero;
            Vendibile = decimal.Zero;
        }

        /// <summary>
        /// The property name and its Column name differ only by the "Qta" prefix, so renaming a
        /// property leaves its Column name unchanged.
        /// </summary>
        [Column(Name = "QtaDisponibile")]
        public decimal Disponibile { get; set; }

        [Column(Name = "QtaGiacenza")]
        public decimal Giacenza { get; set; }

        [Column(Name = "QtaImpegnatoCliente")]
        public decimal ImpegnatoCliente { get; set; }

        [Column(Name = "QtaImpegnatoTerzista")]
        public decimal ImpegnatoTerzista { get; set; }

        [Column(Name = "QtaImpegnatoProduzione")]
        public decimal ImpegnatoProduzione { get; set; }

        [Column(Name = "QtaImpegnatoPressoTerzista")]
        public decimal ImpegnatoPressoTerzista { get; set; }

        [Column(Name = "QtaImpegnatoPressoProduzione")]
        public decimal ImpegnatoPressoProduzione { get; set; }

        [Column(Name = "QtaOrdinatoFornitore")]
        public decimal OrdinatoFornitore { get; set; }

        [Column(Name = "QtaOrdinatoRDA")]
        public decimal OrdinatoRDA { get; set; }

        [Column(Name = "QtaOrdinatoProduzione")]
        public decimal OrdinatoProduzione { get; set; }

        [Column(Name = "QtaOrdinatoTerzista")]
        public decimal OrdinatoTerzista { get; set; }

        /// <summary>
        /// Impegnato and Ordinato are stored as separate values, and nothing here keeps them equal
        /// to the sum of the Impegnato or Ordinato properties above.
        /// </summary>
        [Column(Name = "QtaImpegnato")]
        public decimal Impegnato { get; set; }

        [Column(Name = "QtaOrdinato")]
        public decimal Ordinato { get; set; }

        [Column(Name = "QtaPresuntoDisponibile")]
        public decimal PresuntoDisponibile { get; set; }

        [Column(Name = "QtaVendibile")]
        public decimal Vendibile { get; set; }
    }
}
