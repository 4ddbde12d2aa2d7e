/*
 * Describes one imported balance-sheet row on top of RigaImportataBase. It uses plain
 * auto-properties that are serialized and tagged with column names, and its string fields carry
 * StringLen values of 20, 80 or 50.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaBilancioImportatoBase : RigaImportataBase
    {
        public RigaBilancioImportatoBase()
        {
            
        }

        [DataMember()]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember()]
        [Column(Name = "CodConto")]
        [StringLen(20)]
        public string CodConto { get; set; }

        [DataMember()]
        [Column(Name = "Descrizione")]
        [StringLen(80)]
        public string Descrizione { get; set; }

        [DataMember()]
        [Column(Name = "TipoConto")]
        [StringLen(50)]
        public string TipoConto { get; set; }

        [DataMember()]
        [Column(Name = "Sezione")]
        [StringLen(50)]
        public string Sezione { get; set; }

        [DataMember()]
        [Column(Name = "Formato")]
        [StringLen(50)]
        public string Formato { get; set; }

        /// <summary>
        /// This is a non-nullable bool, so a newly built row has it false until it is assigned.
        /// </summary>
        [DataMember()]
        [Column(Name = "RigaNonPiuAttiva")]
        public bool RigaNonPiuAttiva { get; set; }
    }
}
