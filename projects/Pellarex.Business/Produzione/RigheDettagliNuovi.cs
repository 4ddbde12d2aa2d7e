/*
 * Plain data class pairing a document id and row id with two decimal quantities.
 */
namespace Pellarex.Produzione
{
    public class RigheDettagliNuovi
    {
        public int IdDocumento { get; set; }
        public int IdRiga{ get; set; }
        public decimal QuantitaRiga { get; set; }
        public decimal QuantitaRigaBase { get; set; }
        /// <summary>
        /// Does nothing, so every property starts at zero until set.
        /// </summary>
        public RigheDettagliNuovi()
        {

        }
    }


}
