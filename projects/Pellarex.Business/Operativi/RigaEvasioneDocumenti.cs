/*
 * Holds four integer ids, each bound through a Column attribute to a result column of the same
 * name.
 */
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    public class RigaEvasioneDocumenti
    {
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo { get; set; }

        [Column(Name = "IdDoc")]
        public int IdDoc { get; set; }

        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [Column(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione { get; set; }
    }
}
