/*
 * Holds document and row ids with two row quantities, without column mapping.
 */
namespace Pellarex.Terzisti
{
    public class RigheDettagliNuovi
    {
        public int IdDocumento { get; set; }
        public int IdRiga { get; set; }
        public decimal QuantitaRiga { get; set; }
        public decimal QuantitaRigaBase { get; set; }
    }
}
