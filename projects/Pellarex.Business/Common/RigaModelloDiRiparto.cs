/*
 * Holds one row of a distribution model: the owning CodRiparto, the codes CodCDC, CodSottoCdc and
 * CodContoAnalitico, the account description, a percentage and notes. All of these are serialized
 * and tied to columns.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "ModelliRiparto", "PianoContiAnalitico" })]
    public class RigaModelloDiRiparto : EntityDataInfoBase
    {
        public RigaModelloDiRiparto()
        {
            
        }

        [DataMember]
        [Column(Name = "CodRiparto")]
        public string CodRiparto { get; set; }

        [DataMember]
        [Column(Name = "CodCdc")]
        public string CodCDC { get; set; }

        [DataMember]
        [Column(Name = "CodSottoCdc")]
        public string CodSottoCdc { get; set; }

        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string CodContoAnalitico { get; set; }

        // DescrizioneContoAnalitico maps to column DescrizionePDC, the only property here whose
        // column name differs by more than letter case.
        [DataMember]
        [Column(Name = "DescrizionePDC")]
        public string DescrizioneContoAnalitico { get; set; }

        // PercRiparto is a plain decimal with no range check in this class.
        [DataMember]
        [Column(Name = "PercRiparto")]
        public decimal PercRiparto { get; set; }

        [DataMember]
        [Column(Name = "Annotazioni")]
        public string Annotazioni { get; set; }
    }
}
