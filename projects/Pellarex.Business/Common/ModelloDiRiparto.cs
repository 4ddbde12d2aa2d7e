/*
 * Describes one distribution model, with a code, a description, a TipoRipartizione and its rows.
 * It is tagged under the ModelliRiparto and PianoContiAnalitico card item names, like
 * RigaModelloDiRiparto.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "ModelliRiparto", "PianoContiAnalitico" })]
    public class ModelloDiRiparto : EntityDataInfoBase
    {
        // Starts the row list empty rather than null. Data contract deserialization does not run
        // this constructor, so a deserialized instance holds only what the data carries.
        public ModelloDiRiparto()
        {
            RigheModelloDiRiparto = new List<RigaModelloDiRiparto>();
        }

        #region Base properties
        [DataMember]
        [Column(Name = "CodRiparto")]
        public string CodRiparto { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "TipoRipartizione")]
        public TipoRipartoAnalitico TipoRipartizione { get; set; }
        #endregion

        [DataMember]
        public List<RigaModelloDiRiparto> RigheModelloDiRiparto { get; set; }
    }
}
